/*
 * Groups the multi-month view settings into an expandable property object that the designer
 * persists as child content. HighlightMode and DisplayMonths read from ViewState and fall back to
 * the internal _Default fields when no entry exists. Their setters validate the value, store it
 * and mark the key dirty. The three TableItemStyle properties have no setter: each getter creates
 * its style on first access and keeps it in a private field, so callers change the returned object
 * rather than replace it.
 */
namespace Rennoria.Web.UI.WebControls;

using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// Summary description for MultiMonthsProperties.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
[PersistChildren(true)]
public sealed class MultiMonthsProperties : ModeProperties {
		#region Fields
		
		private System.Web.UI.WebControls.TableItemStyle _OtherMonthDayAlterStyle;
		private System.Web.UI.WebControls.TableItemStyle _OtherMonthDayHeaderAlterStyle;
		private System.Web.UI.WebControls.TableItemStyle _HighlightStyle;
		/// <summary>
		/// Returned by HighlightMode only while ViewState has no HighlightMode entry; being
		/// internal, other code in the assembly can change this fallback, which leaves the
		/// [DefaultValue(HighlightMode.Week)] attribute unchanged.
		/// </summary>
		internal HighlightMode _DefaultHighlightMode = HighlightMode.Week;
		/// <summary>
		/// Fallback while DisplayMonths is unset: the getter returns 2 until a value is stored, and
		/// after DisplayMonths = 3 it returns 3 from ViewState.
		/// </summary>
		internal int _DefaultDisplayMonths = 2; 
		#endregion

		#region Properties
        /// <summary>
        /// Get/Set the HighlightMode.
        /// </summary>
        [DefaultValue(HighlightMode.Week)]
        [NotifyParentProperty(true)]
        [ResDescription("ATT_MultiMonths_HighlightMode")]
        public HighlightMode HighlightMode {
            get {
                object o;
                // A null entry means the property was never set, which is how the getter tells
                // unset apart from a stored Week or Month.
                o = this.ViewState["HighlightMode"];
                if (o!=null)
                    return (HighlightMode)o;
                return this._DefaultHighlightMode;
            }

            set {
                // Only Month and Week are accepted; any other value, such as an undefined numeric
                // cast, throws.
                if(value!=HighlightMode.Month && value!=HighlightMode.Week) {
                    string exString = AssemblyResourceManager.GetString("EX_InvalidHighlightMode");
                    throw new System.ArgumentOutOfRangeException("MultiMonths.HighlightMode",exString);
                }
                this.ViewState["HighlightMode"] = value;
                // Marking the key dirty makes the StateBag include it when view state is saved,
                // even if the value was set before tracking began.
                this.ViewState.SetItemDirty("HighlightMode",true);
            }
        }
        
		/// <summary>
		/// Gets/Set the DisplayMonths.
		/// </summary>
		[DefaultValue(2)]
		[NotifyParentProperty(true)]
		[ResDescription("ATT_MultiMonths_DisplayMonths")]
		public int DisplayMonths {
			get {
				object o;
				o = this.ViewState["DisplayMonths"];
				if (o!=null)
					return (int)o;
				return this._DefaultDisplayMonths;
			}
			
			set {
                // Zero and negative counts are rejected and 1 is the smallest accepted value, so
                // DisplayMonths = 0 throws and leaves the previous value in place.
                if(value<1) {
                    string exString = AssemblyResourceManager.GetString("EX_ValueLessThanOne");
                    throw new System.ArgumentOutOfRangeException("MultiMonths.DisplayMonths",exString);
                }
                this.ViewState["DisplayMonths"] = value;
				this.ViewState.SetItemDirty("DisplayMonths",true);
			}
		}
        
		/// <summary>
		/// Gets the OtherMonthDayAlterStyle.
		/// </summary>
		[ResDescription("ATT_MultiMonths_OtherMonthDayAlterStyle")]
		[Category("Styles")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public System.Web.UI.WebControls.TableItemStyle OtherMonthDayAlterStyle {
			get{
				// Lazy creation returns the same instance on every later read; the style lives in
				// this field, not among this object's ViewState entries.
				if (this._OtherMonthDayAlterStyle==null)
					this._OtherMonthDayAlterStyle = new System.Web.UI.WebControls.TableItemStyle();
				return this._OtherMonthDayAlterStyle;
			}
		}
        
		/// <summary>
		/// Gets the OtherMonthDayHeaderAlterStyle.
		/// </summary>
		[ResDescription("ATT_MultiMonths_OtherMonthDayHeaderAlterStyle")]
		[Category("Styles")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public System.Web.UI.WebControls.TableItemStyle OtherMonthDayHeaderAlterStyle {
			get{
				if (this._OtherMonthDayHeaderAlterStyle==null)
					this._OtherMonthDayHeaderAlterStyle = new System.Web.UI.WebControls.TableItemStyle();
				return this._OtherMonthDayHeaderAlterStyle;
			}
		}
        
		/// <summary>
		/// Gets the HighlightStyle.
		/// </summary>
		[ResDescription("ATT_MultiMonths_HighlightStyle")]
		[Category("Styles")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public System.Web.UI.WebControls.TableItemStyle HighlightStyle {
			get{
				if (this._HighlightStyle==null)
					this._HighlightStyle = new System.Web.UI.WebControls.TableItemStyle();
				return this._HighlightStyle;
			}
		}

		#endregion
        
}
