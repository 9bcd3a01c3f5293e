/*
 * Holds the timeline mode's settings as an expandable property group that the designer shows and
 * persists as child content. Scalar settings go through ViewState: each getter returns the stored
 * value when one is present and otherwise the matching _Default field. Each setter stores the
 * value and marks the key dirty, some after a range or enum check. The group lists and the header
 * row collection are created on first read and placed into ViewState, while GroupByFields and the
 * TableItemStyle objects are created lazily into private fields. Timescale is derived from the
 * last header row rather than stored.
 */
namespace Rennoria.Web.UI.WebControls;

using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

/// <summary>
/// Summary description for TimelineProProperties.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
[PersistChildren(true)]
public sealed class TimelineProProperties : ModeProperties {

		#region Fields
		/// <summary>
		/// Kept in a private field rather than ViewState, so unlike GroupCssClasses and GroupImages
		/// its contents are not among this object's ViewState entries.
		/// </summary>
		private ArrayList _GroupByFields;
		internal int _DefaultTimeInterval = 1;
		internal int _DefaultDisplayCells = 30;
		internal int _DefaultCellHeight = 30;
		internal int _DefaultCellWidth = 10;
		/// <summary>
		/// Fallback colour for CellBorderColor; it agrees with the DefaultValue attribute
		/// "LightGray" only as long as nothing in the assembly reassigns it.
		/// </summary>
		internal System.Drawing.Color _DefaultCellBorderColor = System.Drawing.Color.LightGray;
		internal string _DefaultSecondFormat = "ss";
		internal string _DefaultMinuteFormat = "mm";
		internal string _DefaultHourFormat = "HH";
		internal string _DefaultDayFormat = "dd";
		internal string _DefaultEmptyGroupDefaultText = "Unassigned";
		internal string _DefaultWeekFormat = "d";
		internal string _DefaultMonthFormat = "MMMM,yyyy";
		internal string _DefaultYearFormat = "yyyy";
		/// <summary>
		/// Not initialised, so it holds the Timescale enum's zero value; the Timescale property
		/// returns it only when HeaderRows is empty.
		/// </summary>
		internal Timescale _DefaultTimescale;
		/// <summary>
		/// Also left at its enum's zero value; InitialExpandStatus returns it until a value is
		/// stored in ViewState.
		/// </summary>
		internal ExpandStatus _DefaultInitialExpandStatus;
		/// <summary>
		/// Private, unlike the other fallbacks, so only this class reads it; the DayNameFormat
		/// getter returns Short while unset.
		/// </summary>
		private DayNameFormat _DefaultDayNameFormat = DayNameFormat.Short;
		/// <summary>
		/// Starts false, so DisplayHeaderRowsForEachGroup reads false until it is set.
		/// </summary>
		internal bool _DefaultDisplayHeaderRowsForEachGroup;
		/// <summary>
		/// Each style field stays null until its property is first read; the getter then creates
		/// and keeps a single instance.
		/// </summary>
		private System.Web.UI.WebControls.TableItemStyle _CellStyle;
		private System.Web.UI.WebControls.TableItemStyle _WeekendCellStyle;
		private System.Web.UI.WebControls.TableItemStyle _DefaultHeaderStyle;
		private System.Web.UI.WebControls.TableItemStyle _YearHeaderStyle;
		private System.Web.UI.WebControls.TableItemStyle _MonthHeaderStyle;
		private System.Web.UI.WebControls.TableItemStyle _WeekHeaderStyle;
		private System.Web.UI.WebControls.TableItemStyle _DayHeaderStyle;
		private System.Web.UI.WebControls.TableItemStyle _HourHeaderStyle;
		private System.Web.UI.WebControls.TableItemStyle _MinuteHeaderStyle;
		private System.Web.UI.WebControls.TableItemStyle _SecondHeaderStyle;
		#endregion

		#region Properties
        /// <summary>
        /// Gets/Set the GroupByFields.
        /// </summary>
        [Browsable(false)]
        [NotifyParentProperty(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [ResDescription("")]
        public ArrayList GroupByFields {
            get {
                // Created on first read; callers fill the returned list directly because the
                // property has no setter.
                if(this._GroupByFields == null)
                    this._GroupByFields = new ArrayList();

                return this._GroupByFields;
            }
        }
		
		
		/// <summary>
        /// Gets/Set the GroupCssClasses.
        /// </summary>
        [Browsable(false)]
        [NotifyParentProperty(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [ResDescription("")]
        public ArrayList GroupCssClasses {
            get {
                object o;
                o = ViewState["GroupCssClasses"];
                // Storing the new list in ViewState on first read means merely reading the
                // property creates an entry, and later Add calls change that stored list in place
                // without any SetItemDirty call.
                if (o==null){
                    o = new ArrayList();
                    ViewState["GroupCssClasses"] =o;
                }
                return (ArrayList)o;
            }
        }

        /// <summary>
        /// Gets/Set the GroupImages.
        /// </summary>
        [Browsable(false)]
        [NotifyParentProperty(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [ResDescription("")]
        public ArrayList GroupImages {
            get {
                object o;
                o = ViewState["GroupImages"];
                // Same create-and-store pattern as GroupCssClasses, under its own ViewState key.
                if (o==null){
                    o = new ArrayList();
                    ViewState["GroupImages"] =o;
                }
                // The cast assumes the entry under this key is an ArrayList; in this class only
                // this getter writes that key.
                return (ArrayList)o;
            }
        }
        /// <summary>
        /// Gets the HeaderRows.
        /// </summary>
        [Browsable(false)]
        [NotifyParentProperty(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [ResDescription("ATT_TimelinePro_HeaderRows")]
        public TimelineProHeaderRowCollection HeaderRows {
            get{
                object o;
                o = ViewState["HeaderRows"];
                // Created and stored on first read like the group lists; Timescale reads this
                // collection, so adding rows changes the derived timescale.
                if (o==null){
                    o = new TimelineProHeaderRowCollection();
                    ViewState["HeaderRows"] =o;
                }
                return (TimelineProHeaderRowCollection)o;
            }
        }

        /// <summary>
        /// Gets the Timescale.
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        [NotifyParentProperty(true)]
        [ResDescription("ATT_TimelinePro_Timescale")]
        internal Timescale Timescale {
            get{
                // The last header row decides the result: with three rows the timescale is
                // HeaderRows[2], and with no rows the internal default is returned.
                int rows = this.HeaderRows.Count;
                if (rows>0){
                    // The indexer requires every entry in HeaderRows to be a Timescale value.
                    return this.HeaderRows[rows-1];
                }
                // The internal fallback applies only to an empty collection; there is no ViewState
                // entry for Timescale itself.
                return this._DefaultTimescale;
			}
        }

        /// <summary>
        /// Gets/Set the TimeInterval.
        /// </summary>
        [DefaultValue(1)]
        [NotifyParentProperty(true)]
        [ResDescription("ATT_TimelinePro_TimeInterval")]
        public int TimeInterval {
            get {
                object o;
                o = ViewState["TimeInterval"];
                if (o!=null)
                    return (int)o;
                return this._DefaultTimeInterval;
            }

            // No range check, unlike DisplayCells: zero and negative intervals are stored as
            // given.
            set {
                ViewState["TimeInterval"] = value;
                // Marking the key dirty makes the StateBag save it with view state even if it was
                // set before tracking started.
                ViewState.SetItemDirty("TimeInterval",true);
			}
        }
		/// <summary>
		/// Gets/Set the DisplayCells.
		/// </summary>
		[Category("TimelinePro Mode")]
		[DefaultValue(30)]
		[NotifyParentProperty(true)]
		[ResDescription("ATT_TimelinePro_DisplayCells")]
        public int DisplayCells {
			get {
				object o;
				o = ViewState["DisplayCells"];
				if (o!=null)
					return (int)o;
				return this._DefaultDisplayCells;
			}
			
			set {
                // At least one cell is required: 1 is stored, while 0 throws
                // ArgumentOutOfRangeException naming TimelinePro.DisplayCells.
                if(value<1) {
                    string exString = AssemblyResourceManager.GetString("EX_ValueLessThanOne");
                    throw new System.ArgumentOutOfRangeException("TimelinePro.DisplayCells",exString);
                }
				// Validation runs before the store, so a rejected value never reaches ViewState.
				ViewState["DisplayCells"] = value;
				ViewState.SetItemDirty("DisplayCells",true);
			}
		}
        
		/// <summary>
		/// Gets/Set the CellHeight.
		/// </summary>
		[NotifyParentProperty(true)]
		[DefaultValue(30)]
		[ResDescription("ATT_TimelinePro_CellHeight")]
        public int CellHeight {
			get {
				object o;
				o = ViewState["CellHeight"];
				if (o!=null)
					return (int)o;
				return this._DefaultCellHeight;
			}
			
			set {
				// Zero is allowed here while negatives throw: CellHeight = 0 is stored, and
				// CellHeight = -1 throws and keeps the old value.
				if(value<0) {
                    string exString = AssemblyResourceManager.GetString("EX_ValueLessThanZero");
                    throw new System.ArgumentOutOfRangeException("TimelinePro.CellHeight",exString);
                }
                ViewState["CellHeight"] = value;
				ViewState.SetItemDirty("CellHeight",true);
			}
		}
        
		/// <summary>
		/// Gets/Set the CellWidth.
		/// </summary>
		[ResDescription("ATT_TimelinePro_CellWidth")]
		[DefaultValue(10)]
		[NotifyParentProperty(true)]
        public int CellWidth {
			get {
				object o;
				o = ViewState["CellWidth"];
				if (o!=null)
					return (int)o;
				return this._DefaultCellWidth;
			}
			
			set {
				// Same rule as CellHeight: 0 is accepted, and any negative width throws before
				// ViewState is touched.
				if(value<0) {
                    string exString = AssemblyResourceManager.GetString("EX_ValueLessThanZero");
                    throw new System.ArgumentOutOfRangeException("TimelinePro.CellWidth",exString);
                }
                ViewState["CellWidth"] = value;
				ViewState.SetItemDirty("CellWidth",true);
			}
		}
        
		/// <summary>
		/// Gets/Set the CellBorderColor.
		/// </summary>
		[ResDescription("ATT_TimelinePro_CellBorderColor")]
		[TypeConverter(typeof(System.Web.UI.WebControls.WebColorConverter))]
		[DefaultValue(typeof(System.Drawing.Color), "LightGray")]
		[NotifyParentProperty(true)]
        public System.Drawing.Color CellBorderColor {
			// Color is a struct, so the stored value comes back boxed and the cast unboxes it; the
			// setter accepts any colour, including Color.Empty.
			get {
				object o;
				o = ViewState["CellBorderColor"];
				if (o!=null)
					return (System.Drawing.Color)o;
				return this._DefaultCellBorderColor;
			}
			
			set {
                ViewState["CellBorderColor"] = value;
				ViewState.SetItemDirty("CellBorderColor",true);
			}
		}

        /// <summary>
		/// Gets/Set the SecondFormat.
		/// </summary>
		[ResDescription("ATT_TimelinePro_SecondFormat")]
		[DefaultValue("ss")]
		[NotifyParentProperty(true)]
		public string SecondFormat {
			// Any non-null stored string, whatever its content, takes precedence over the "ss"
			// fallback.
			get {
				object o;
				o = ViewState["SecondFormat"];
				if (o!=null)
					return (string)o;
				return this._DefaultSecondFormat;
			}
			
			set {
                ViewState["SecondFormat"] = value;
				ViewState.SetItemDirty("SecondFormat",true);
			}
		}
        
		/// <summary>
		/// Gets/Set the MinuteFormat.
		/// </summary>
		[ResDescription("ATT_TimelinePro_MinuteFormat")]
		[DefaultValue("mm")]
		[NotifyParentProperty(true)]
		public string MinuteFormat {
			get {
				object o;
				o = ViewState["MinuteFormat"];
				if (o!=null)
					return (string)o;
				return this._DefaultMinuteFormat;
			}
			
			set {
                ViewState["MinuteFormat"] = value;
				ViewState.SetItemDirty("MinuteFormat",true);
			}
		}
        
		/// <summary>
		/// Gets/Set the HourFormat.
		/// </summary>
		[ResDescription("ATT_TimelinePro_HourFormat")]
		[DefaultValue("HH")]
		[NotifyParentProperty(true)]
		public string HourFormat {
			get {
				object o;
				o = ViewState["HourFormat"];
				if (o!=null)
					return (string)o;
				return this._DefaultHourFormat;
			}
			
			set {
                ViewState["HourFormat"] = value;
				ViewState.SetItemDirty("HourFormat",true);
			}
		}
        
		/// <summary>
		/// Gets/Set the DayFormat.
		/// </summary>
		[ResDescription("ATT_TimelinePro_DayFormat")]
		[DefaultValue("dd")]
		[NotifyParentProperty(true)]
		public string DayFormat {
			get {
				object o;
				o = ViewState["DayFormat"];
				if (o!=null)
					return (string)o;
				return this._DefaultDayFormat;
			}
			
			set {
                ViewState["DayFormat"] = value;
				ViewState.SetItemDirty("DayFormat",true);
			}
		}
		/// <summary>
		/// Gets/Set the EmptyGroupDefaultText.
		/// </summary>
		[ResDescription("ATT_TimelinePro_EmptyGroupDefaultText")]
		[DefaultValue("Unassigned")]
		[NotifyParentProperty(true)]
		public string EmptyGroupDefaultText {
			get {
				object o;
				o = ViewState["EmptyGroupDefaultText"];
				if (o!=null)
					return (string)o;
				return this._DefaultEmptyGroupDefaultText;
			}
			
			// Unvalidated like the format strings; the getter returns whatever was last stored.
			set {
                ViewState["EmptyGroupDefaultText"] = value;
				ViewState.SetItemDirty("EmptyGroupDefaultText",true);
			}
		}
		/// <summary>
		/// Gets/Set the WeekFormat.
		/// </summary>
		[ResDescription("ATT_TimelinePro_WeekFormat")]
		[DefaultValue("d")]
		[NotifyParentProperty(true)]
		public string WeekFormat {
			get {
				object o;
				o = ViewState["WeekFormat"];
				if (o!=null)
					return (string)o;
				return this._DefaultWeekFormat;
			}
			
			set {
                ViewState["WeekFormat"] = value;
				ViewState.SetItemDirty("WeekFormat",true);
			}
		}
        
        
		/// <summary>
		/// Gets/Set the MonthFormat.
		/// </summary>
		[ResDescription("ATT_TimelinePro_MonthFormat")]
		[DefaultValue("MMMM,yyyy")]
		[NotifyParentProperty(true)]
		public string MonthFormat {
			get {
				object o;
				o = ViewState["MonthFormat"];
				if (o!=null)
					return (string)o;
				return this._DefaultMonthFormat;
			}
			
			set {
                ViewState["MonthFormat"] = value;
				ViewState.SetItemDirty("MonthFormat",true);
			}
		}
        
		/// <summary>
		/// Gets/Set the YearFormat.
		/// </summary>
		[ResDescription("ATT_TimelinePro_YearFormat")]
		[DefaultValue("yyyy")]
		[NotifyParentProperty(true)]
		public string YearFormat {
			get {
				object o;
				o = ViewState["YearFormat"];
				if (o!=null)
					return (string)o;
				return this._DefaultYearFormat;
			}
			
			set {
                ViewState["YearFormat"] = value;
				ViewState.SetItemDirty("YearFormat",true);
			}
		}

		/// <summary>
		/// Gets/Set the InitialExpandStatus.
		/// </summary>
		[ResDescription("ATT_TimelinePro_InitialExpandStatus")]
		[DefaultValue(ExpandStatus.ExpandAll)]
		[NotifyParentProperty(true)]
		public ExpandStatus InitialExpandStatus {
			// Returns the internal fallback until set; the designer's reset value comes from the
			// DefaultValue attribute, not from this field.
			get {
				object o;
				o = ViewState["InitialExpandStatus"];
				if (o!=null)
					return (ExpandStatus)o;
				return this._DefaultInitialExpandStatus;
			}
			
			set {
                // No check is made that the value is a defined ExpandStatus member.
                ViewState["InitialExpandStatus"] = value;
				ViewState.SetItemDirty("InitialExpandStatus",true);
			}
		}
        
		/// <summary>
		/// Gets/Set the DayNameFormat.
		/// </summary>
		[ResDescription("ATT_TimelinePro_DayNameFormat")]
		[DefaultValue(DayNameFormat.Short)]
		public DayNameFormat DayNameFormat {
			// Returns Short when unset, matching the DefaultValue attribute.
			get {
				object o;
				o = ViewState["DayNameFormat"];
				if (o!=null)
					return (DayNameFormat)o;
				return this._DefaultDayNameFormat;
			}
			
			set {
                // Only these four DayNameFormat members pass; any other value, such as
                // DayNameFormat.Shortest or an undefined numeric cast, throws an ArgumentException
                // that carries no parameter name, unlike the range checks above.
                if( value!=DayNameFormat.FirstLetter
                    && value!=DayNameFormat.FirstTwoLetters
                    && value!=DayNameFormat.Full
                    && value!=DayNameFormat.Short) 
                {
                    string exString = AssemblyResourceManager.GetString("EX_InvalidDayNameFormat");
                    throw new System.ArgumentException(exString);
                }
				ViewState["DayNameFormat"] = value;
				ViewState.SetItemDirty("DayNameFormat",true);
			}
		}

		/// <summary>
		/// Get/Set the DisplayHeaderRowsForEachGroup.
		/// </summary>
		[ResDescription("ATT_Timeline_DisplayHeaderRowsForEachGroup")]
		[DefaultValue(false)]
		[NotifyParentProperty(true)]
		public bool DisplayHeaderRowsForEachGroup {
			get {
				object o;
				o = ViewState["DisplayHeaderRowsForEachGroup"];
				if (o!=null)
					return (bool)o;
				return this._DefaultDisplayHeaderRowsForEachGroup;
			}
			
			// Stored as a boxed bool; the getter's null check keeps unset distinct from an
			// explicit false.
			set {
				ViewState["DisplayHeaderRowsForEachGroup"] = value;
				ViewState.SetItemDirty("DisplayHeaderRowsForEachGroup",true);
			}
		}

		/// <summary>
		/// Gets the CellStyle.
		/// </summary>
		[ResDescription("ATT_TimelinePro_CellStyle")]
		[Category("Styles")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public System.Web.UI.WebControls.TableItemStyle CellStyle {
			// Every caller that reads this gets the same instance, and since there is no setter,
			// changing the returned object is the only way to configure it.
			get{
				if (this._CellStyle==null)
					this._CellStyle = new System.Web.UI.WebControls.TableItemStyle();
				return this._CellStyle;
			}
		}

		/// <summary>
		/// Gets the WeekendCell style.
		/// </summary>
		[ResDescription("ATT_TimelinePro_WeekendCellStyle")]
		[Category("Styles")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public System.Web.UI.WebControls.TableItemStyle WeekendCellStyle {
			// A separate instance from CellStyle; nothing in this class merges the two.
			get{
				if (this._WeekendCellStyle==null)
					this._WeekendCellStyle = new System.Web.UI.WebControls.TableItemStyle();
				return this._WeekendCellStyle;
			}
		}

		/// <summary>
		/// Gets the DefaultHeaderStyle.
		/// </summary>
		[ResDescription("ATT_TimelinePro_DefaultHeaderStyle")]
		[Category("Styles")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public System.Web.UI.WebControls.TableItemStyle DefaultHeaderStyle {
			// Created independently of the per-unit header styles below; this class does not copy
			// its settings into them.
			get{
				if (this._DefaultHeaderStyle==null)
					this._DefaultHeaderStyle = new System.Web.UI.WebControls.TableItemStyle();
				return this._DefaultHeaderStyle;
			}
		}

		/// <summary>
		/// Gets the YearHeaderStyle.
		/// </summary>
		[ResDescription("ATT_TimelinePro_YearHeaderStyle")]
		[Category("Styles")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public System.Web.UI.WebControls.TableItemStyle YearHeaderStyle {
			get{
				if (this._YearHeaderStyle==null)
					this._YearHeaderStyle = new System.Web.UI.WebControls.TableItemStyle();
				return this._YearHeaderStyle;
			}
		}

		/// <summary>
		/// Gets the MonthHeaderStyle.
		/// </summary>
		[ResDescription("ATT_TimelinePro_MonthHeaderStyle")]
		[Category("Styles")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public System.Web.UI.WebControls.TableItemStyle MonthHeaderStyle {
			get{
				if (this._MonthHeaderStyle==null)
					this._MonthHeaderStyle = new System.Web.UI.WebControls.TableItemStyle();
				return this._MonthHeaderStyle;
			}
		}

		/// <summary>
		/// Gets the WeekHeaderStyle style.
		/// </summary>
		[ResDescription("ATT_TimelinePro_WeekHeaderStyle")]
		[Category("Styles")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public System.Web.UI.WebControls.TableItemStyle WeekHeaderStyle {
			get{
				if (this._WeekHeaderStyle==null)
					this._WeekHeaderStyle = new System.Web.UI.WebControls.TableItemStyle();
				return this._WeekHeaderStyle;
			}
		}

		/// <summary>
		/// Gets the DayHeaderStyle.
		/// </summary>
		[ResDescription("ATT_TimelinePro_DayHeaderStyle")]
		[Category("Styles")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public System.Web.UI.WebControls.TableItemStyle DayHeaderStyle {
			// Each header style getter follows the same lazy pattern, and reading one never
			// creates the others.
			get{
				if (this._DayHeaderStyle==null)
					this._DayHeaderStyle = new System.Web.UI.WebControls.TableItemStyle();
				return this._DayHeaderStyle;
			}
		}

		/// <summary>
		/// Gets the HourHeaderStyle.
		/// </summary>
		[ResDescription("ATT_TimelinePro_HourHeaderStyle")]
		[Category("Styles")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public System.Web.UI.WebControls.TableItemStyle HourHeaderStyle {
			get{
				if (this._HourHeaderStyle==null)
					this._HourHeaderStyle = new System.Web.UI.WebControls.TableItemStyle();
				return this._HourHeaderStyle;
			}
		}

		/// <summary>
		/// Gets the MinuteHeaderStyle.
		/// </summary>
		[ResDescription("ATT_TimelinePro_MinuteHeaderStyle")]
		[Category("Styles")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public System.Web.UI.WebControls.TableItemStyle MinuteHeaderStyle {
			get{
				if (this._MinuteHeaderStyle==null)
					this._MinuteHeaderStyle = new System.Web.UI.WebControls.TableItemStyle();
				return this._MinuteHeaderStyle;
			}
		}

		/// <summary>
		/// Gets the SecondHeaderStyle.
		/// </summary>
		[ResDescription("ATT_TimelinePro_SecondHeaderStyle")]
		[Category("Styles")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
        public System.Web.UI.WebControls.TableItemStyle SecondHeaderStyle {
			// The last of the lazily created styles; like the others, it is kept in a field rather
			// than in ViewState.
			get{
				if (this._SecondHeaderStyle==null)
					this._SecondHeaderStyle = new System.Web.UI.WebControls.TableItemStyle();
				return this._SecondHeaderStyle;
			}
		}
		
		#endregion
        
}
