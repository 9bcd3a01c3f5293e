/*
 * Holds the settings a calendar control reads for its work-week and resource-day views, plus the
 * names of the data fields its items are bound from. Most properties keep their value in the
 * ViewState bag and share one getter pattern. The getter looks up the entry by key and, when it is
 * absent, returns a fallback: an internal _Default field in the two mode classes, and String.Empty
 * in ItemDataProperties. A value therefore enters view state only once it is assigned. The mode
 * setters call SetItemDirty, the numeric setters throw ArgumentOutOfRangeException before storing
 * anything out of range, and DataSource, DataMember and ResourceTemplate live in plain fields
 * outside view state.
 */
using System; 

using System.Collections;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Rennoria.Web.UI.WebControls
{
	/// <summary>
	/// This class defines the WorkWeek mode properties
	/// </summary>
	[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter)),PersistChildren(true)]
	public sealed class WorkWeekProperties : ModeProperties
	{
		/// <summary>
		/// Fallbacks returned while no ViewState entry exists; being internal, other code in the
		/// assembly can change them per instance, and such a change is not itself written to view
		/// state.
		/// </summary>
		internal bool _DefaultShowTimeColumnForEachDay;
		internal bool _DefaultShowBottomHeader;
		internal int _DefaultColumnWidth;

		/// <summary>
		/// The DefaultValue attribute is only metadata for designers and markup persistence; the
		/// getter's real fallback is _DefaultShowTimeColumnForEachDay, which starts as false.
		/// </summary>
		[DefaultValue(false) ,NotifyParentProperty(true), ResDescription("ATT_WorkWeek_ShowTimeColumnForEachDay")]
		public bool ShowTimeColumnForEachDay
		{
			get
			{
				object o = this.ViewState["ShowTimeColumnForEachDay"];
				// Checking for null rather than for true tells an unset entry apart from a stored
				// false, so an explicit false wins even when the default field is true.
				if (o != null) return (bool)o;
				return _DefaultShowTimeColumnForEachDay;
			}
			set
			{
				this.ViewState["ShowTimeColumnForEachDay"] = value;
				// Marking the item dirty makes the StateBag include it when view state is saved,
				// even if it was assigned before tracking started; without this, a value set that
				// early would not be kept across postbacks.
				this.ViewState.SetItemDirty("ShowTimeColumnForEachDay", true);
			}
		}
		[DefaultValue(false) , NotifyParentProperty(true), ResDescription("ATT_WorkWeek_ShowBottomHeader")]
		public bool ShowBottomHeader
		{
			get
			{
				object o = this.ViewState["ShowBottomHeader"];
				// Same lookup as above; _DefaultShowBottomHeader has no initializer, so it starts
				// false like any bool field.
				if (o != null) return (bool)o;
				return _DefaultShowBottomHeader;
			}
			set
			{
				this.ViewState["ShowBottomHeader"] = value;
				this.ViewState.SetItemDirty("ShowBottomHeader",true);
			}
		}
		[DefaultValue(0) , NotifyParentProperty(true), ResDescription("ATT_WorkWeek_ColumnWidth")]
		public int ColumnWidth
		{
			get
			{
				object o = this.ViewState["ColumnWidth"];
				if (o != null) return (int)o;
				return _DefaultColumnWidth;
			}
			set
			{
				// Only negative widths are refused, so 0, the starting default, can be stored; for
				// -5 the exception carries the parameter name WorkWeek.ColumnWidth and the
				// previous value stays in place.
				if (value < 0)
				{
					// The exception message is looked up by key from the assembly's resources
					// before throwing.
					string s = AssemblyResourceManager.GetString("EX_ValueLessThanZero");
					throw new System.ArgumentOutOfRangeException("WorkWeek.ColumnWidth", s);
				}
				this.ViewState["ColumnWidth"] = value;
				this.ViewState.SetItemDirty("ColumnWidth",true);
			}
		}
	}

	/// <summary>
	/// This class defines the ResourceDay mode properties
	/// </summary>
	[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter)),PersistChildren(true)]
	public sealed class ResourceDayProperties : ModeProperties
	{
		/// <summary>
		/// -1 is both the starting fallback and the lowest value the HeaderHeight setter accepts,
		/// matching its DefaultValue attribute.
		/// </summary>
		internal int _DefaultHeaderHeight = -1;
		internal int _DefaultColumnWidth;
		internal string _DefaultNewLinkScript = String.Empty;
		internal bool _DefaultShowBottomHeader;
		/// <summary>
		/// The bools and _DefaultColumnWidth have no initializers, so they start as false and 0;
		/// only the header height and the script defaults are set explicitly.
		/// </summary>
		internal bool _DefaultShowTimeColumnForEachResource;

		[DefaultValue(- 1), NotifyParentProperty(true), ResDescription("ATT_ResourceDay_HeaderHeight")]
		public int HeaderHeight
		{
			get
			{
				object o = this.ViewState["HeaderHeight"];
				if (o != null) return (int)o;
				return _DefaultHeaderHeight;
			}
			set
			{
				// The bound here is -1, not 0: assigning -1 is stored, while -2 throws with the
				// parameter name ResourceDay.HeaderHeight and nothing is written.
				if (value < -1)
				{
					string s = AssemblyResourceManager.GetString("EX_ValueLessThanMinusOne");
					throw new System.ArgumentOutOfRangeException("ResourceDay.HeaderHeight", s);
				}
				this.ViewState["HeaderHeight"] = value;
				this.ViewState.SetItemDirty("HeaderHeight",true);
			}
		}
		[NotifyParentProperty(true), DefaultValue(0), ResDescription("ATT_ResourceDay_ColumnWidth")]
		public int ColumnWidth
		{
			get
			{
				object o = this.ViewState["ColumnWidth"];
				if (o != null) return (int)o;
				return _DefaultColumnWidth;
			}
			set
			{
				// An unset width reads as 0 from _DefaultColumnWidth, but an assigned width must
				// be at least 1, so assigning 0 throws instead of restoring the unset state; 1 is
				// the smallest value that is stored.
				if (value < 1)
				{
					string s = AssemblyResourceManager.GetString("EX_ValueLessThanOne");
					throw new System.ArgumentOutOfRangeException("ResourceDay.ColumnWidth", s);
				}
				this.ViewState["ColumnWidth"] = value;
				this.ViewState.SetItemDirty("ColumnWidth",true);
			}
		}
		[NotifyParentProperty(true), ResDescription("ATT_ResourceDay_NewLinkScript"),DefaultValue("")]
		public string NewLinkScript
		{
			get
			{
				object o = this.ViewState["NewLinkScript"];
				// An absent or null entry yields _DefaultNewLinkScript, which starts as
				// String.Empty; unlike the numeric settings, the text is stored without any check.
				if (o != null) return (string)o;
				return _DefaultNewLinkScript;
			}
			set
			{
				this.ViewState["NewLinkScript"] = value;
				this.ViewState.SetItemDirty("NewLinkScript", true);
			}
		}
		[NotifyParentProperty(true), DefaultValue(false) , ResDescription("ATT_ResourceDay_ShowBottomHeader")]
		public bool ShowBottomHeader
		{
			get
			{
				object o = this.ViewState["ShowBottomHeader"];
				if (o != null) return (bool)o;
				return _DefaultShowBottomHeader;
			}
			set
			{
				this.ViewState["ShowBottomHeader"] = value;
				this.ViewState.SetItemDirty("ShowBottomHeader",true);
			}
		}
		[DefaultValue(false), ResDescription("ATT_ResourceDay_ShowTimeColumnForEachResource"), NotifyParentProperty(true)]
		public bool ShowTimeColumnForEachResource
		{
			get
			{
				object o = this.ViewState["ShowTimeColumnForEachResource"];
				if (o != null) return (bool)o;
				return _DefaultShowTimeColumnForEachResource;
			}
			set
			{
				this.ViewState["ShowTimeColumnForEachResource"] = value;
				this.ViewState.SetItemDirty("ShowTimeColumnForEachResource",true);
			}
		}

		/// <summary>
		/// Kept in a plain field rather than ViewState, so this object does not save the template
		/// in view state.
		/// </summary>
		private ITemplate _resourceTemplate;
		/// <summary>
		/// TemplateContainer tells the page parser that binding expressions inside the template see
		/// a ResourceItem as their Container.
		/// </summary>
		[TemplateContainer(typeof(ResourceItem))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content), ResDescription("ATT_ResourceDay_ResourceTemplate")]
		[NotifyParentProperty(true)]
		[Browsable(false), PersistenceMode(PersistenceMode.InnerProperty)] 
		public ITemplate ResourceTemplate
		{
			get
			{
				return _resourceTemplate;
			}
			set
			{
				_resourceTemplate = value;
			}
		}
	}
	/// <summary>
	/// This defines what fields are used to display the calendar items.
	/// </summary>
	[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
	public sealed class ItemDataProperties : BaseProperties
	{
		/// <summary>
		/// Held only in this field and hidden from designer serialization, so it is neither written
		/// to markup nor kept in view state, and a postback does not bring it back.
		/// </summary>
		private object _DataSource;

		/// <summary>
		/// Starts empty and, like _DataSource, lives outside view state.
		/// </summary>
		private string _DataMember = String.Empty;
		private string _BackColorField = String.Empty;

		[ResDescription("ATT_ItemData_DataSource")]
		[Category("ItemData") , Bindable(true)]
		[DefaultValue(null)]
		[NotifyParentProperty(true)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object DataSource
		{
			get
			{
				// Returns the stored object itself, so the result is either null or whatever last
				// passed the setter's type check.
				return _DataSource;
			}
			set
			{
				// Null is accepted and clears the source; otherwise the value must be an
				// IListSource, such as a DataTable, or an IEnumerable, such as an array. An int,
				// for example, throws ArgumentException and the previous source stays.
				if (value != null && !(value is IListSource || value is IEnumerable)) 
				{
					string s = AssemblyResourceManager.GetString("EX_DS_InvalidDataSource");
					throw new ArgumentException(s, "DataSource");
				}
				_DataSource = value;
			}
		}

		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[ResDescription("ATT_ItemData_DataMember")]
		[Editor("System.Windows.Forms.Design.DataMemberListEditor,System.Design", typeof(System.Drawing.Design.UITypeEditor))]
		public string DataMember
		{
			get
			{
				return this._DataMember;
			}
			set
			{
				// DataMember is stored without any check against the current DataSource; any
				// string, including null, is kept.
				this._DataMember = value;
			}
		}

		[DefaultValue("")]
		[ResDescription("ATT_ItemData_NameField")]
		[NotifyParentProperty(true)]
		public string NameField
		{
			get
			{
				// The getter never returns null: an entry that was never assigned, or was assigned
				// null, yields String.Empty, and every field-name property below follows this same
				// pattern.
				object o = this.ViewState["NameField"];
				if (o != null) return (string)o;
				return String.Empty;
			}
			set
			{
				// Unlike the mode setters, these setters do not call SetItemDirty, so an
				// assignment is saved with view state only if the StateBag is tracking at that
				// moment.
				this.ViewState["NameField"] = value;
			}
		}

		[DefaultValue("")]
		[ResDescription("ATT_ItemData_LocationField")]
		[NotifyParentProperty(true)]
		public string LocationField
		{
			get
			{
				object o = this.ViewState["LocationField"];
				if (o != null) return (string)o;
				return String.Empty;
			}
			set
			{
				this.ViewState["LocationField"] = value;
			}
		}

		[DefaultValue("")]
		[ResDescription("ATT_ItemData_DescriptionField")]
		[NotifyParentProperty(true)]
		public string DescriptionField
		{
			get
			{
				object o = this.ViewState["DescriptionField"];
				if (o != null) return (string)o;
				return String.Empty;
			}
			set
			{
				this.ViewState["DescriptionField"] = value;
			}
		}

		[DefaultValue("")]
		[ResDescription("ATT_ItemData_StartDateField")]
		[NotifyParentProperty(true)]
		public string StartDateField
		{
			get
			{
				object o = this.ViewState["StartDateField"];
				if (o != null) return (string)o;
				return String.Empty;
			}
			set
			{
				this.ViewState["StartDateField"] = value;
			}
		}

		[DefaultValue("")]
		[ResDescription("ATT_ItemData_EndDateField")]
		[NotifyParentProperty(true)]
		public string EndDateField
		{
			get
			{
				object o = this.ViewState["EndDateField"];
				if (o != null) return (string)o;
				return String.Empty;
			}
			set
			{
				this.ViewState["EndDateField"] = value;
			}
		}

		[DefaultValue("")]
		[ResDescription("ATT_ItemData_BackColorField")]
		[NotifyParentProperty(true)]
		public string BackColorField
		{
			get
			{
				object o = this.ViewState["BackColorField"];
				if (o != null) return (string)o;
				return String.Empty;
			}
			set
			{
				this.ViewState["BackColorField"] = value;
			}
		}

		[DefaultValue("")]
		[ResDescription("ATT_ItemData_ForeColorField")]
		[NotifyParentProperty(true)]
		public string ForeColorField
		{
			get
			{
				object o = this.ViewState["ForeColorField"];
				if (o != null) return (string)o;
				return String.Empty;
			}
			set
			{
				this.ViewState["ForeColorField"] = value;
			}
		}

		[DefaultValue("")]
		[ResDescription("ATT_ItemData_NavigateUrlField")]
		[NotifyParentProperty(true)]
		public string NavigateUrlField
		{
			get
			{
				object o = this.ViewState["NavigateUrlField"];
				if (o != null) return (string)o;
				return String.Empty;
			}
			set
			{
				this.ViewState["NavigateUrlField"] = value;
			}
		}
		[DefaultValue("")]
		[ResDescription("ATT_ItemData_CssClassField")]
		[NotifyParentProperty(true)]
		public string CssClassField
		{
			get
			{
				object o = this.ViewState["CssClassField"];
				if (o != null) return (string)o;
				return String.Empty;
			}
			set
			{
				this.ViewState["CssClassField"] = value;
			}
		}

		[DefaultValue("")]
		[ResDescription("ATT_ItemData_SpanningField")]
		[NotifyParentProperty(true)]
		public string SpanningField
		{
			get
			{
				object o = this.ViewState["SpanningField"];
				if (o != null) return (string)o;
				return String.Empty;
			}
			set
			{
				this.ViewState["SpanningField"] = value;
			}
		}
		[DefaultValue("")]
		[ResDescription("ATT_ItemData_ResourceValueField")]
		[NotifyParentProperty(true)]
		public string ResourceValueField
		{
			get
			{
				object o = this.ViewState["ResourceValueField"];
				if (o != null) return (string)o;
				return String.Empty;
			}
			set
			{
				this.ViewState["ResourceValueField"] = value;
			}
		}

		[DefaultValue("")]
		[ResDescription("ATT_ItemData_ProgressField")]
		[NotifyParentProperty(true)]
		public string ProgressField
		{
			get
			{
				object o = this.ViewState["ProgressField"];
				if (o != null) return (string)o;
				return String.Empty;
			}
			set
			{
				this.ViewState["ProgressField"] = value;
			}
		}

		[DefaultValue("")]
		[ResDescription("ATT_ItemData_TimebarBackColorField")]
		[NotifyParentProperty(true)]
		public string TimebarBackColorField
		{
			get
			{
				object o = this.ViewState["TimebarBackColorField"];
				if (o != null) return (string)o;
				return String.Empty;
			}
			set
			{
				this.ViewState["TimebarBackColorField"] = value;
			}
		}

		[DefaultValue("")]
		[ResDescription("ATT_ItemData_TimebarImageUrlField")]
		[NotifyParentProperty(true)]
		public string TimebarImageUrlField
		{
			get
			{
				object o = this.ViewState["TimebarImageUrlField"];
				if (o != null) return (string)o;
				return String.Empty;
			}
			set
			{
				this.ViewState["TimebarImageUrlField"] = value;
			}
		}

		[DefaultValue("")]
		[ResDescription("ATT_ItemData_TimebarColorField")]
		[NotifyParentProperty(true)]
		public string TimebarColorField
		{
			get
			{
				object o = this.ViewState["TimebarColorField"];
				if (o != null) return (string)o;
				return String.Empty;
			}
			set
			{
				this.ViewState["TimebarColorField"] = value;
			}
		}

		[DefaultValue("")]
		[ResDescription("ATT_ItemData_ImportanceField")]
		[NotifyParentProperty(true)]
		public string ImportanceField
		{
			get
			{
				object o = this.ViewState["ImportanceField"];
				if (o != null) return (string)o;
				return String.Empty;
			}
			set
			{
				this.ViewState["ImportanceField"] = value;
			}
		}

		[DefaultValue("")]
		[ResDescription("ATT_ItemData_SensitivityField")]
		[NotifyParentProperty(true)]
		public string SensitivityField
		{
			get
			{
				object o = this.ViewState["SensitivityField"];
				if (o != null) return (string)o;
				return String.Empty;
			}
			set
			{
				this.ViewState["SensitivityField"] = value;
			}
		}
		[DefaultValue("")]
		[ResDescription("ATT_ItemData_IsAllDayEventField")]
		[NotifyParentProperty(true)]
		public string IsAllDayEventField
		{
			get
			{
				object o = this.ViewState["IsAllDayEventField"];
				if (o != null) return (string)o;
				return String.Empty;
			}
			set
			{
				this.ViewState["IsAllDayEventField"] = value;
			}
		}
		[DefaultValue("") , ResDescription("ATT_ItemData_RepeatField")]
		[NotifyParentProperty(true)]
		public string RepeatField
		{
			get
			{
				object o = this.ViewState["RepeatField"];
				if (o != null) return (string)o;
				return String.Empty;
			}
			set
			{
				this.ViewState["RepeatField"] = value;
			}
		}
		[DefaultValue("")]
		[ResDescription("ATT_ItemData_RepeatModeField")]
		[NotifyParentProperty(true)]
		public string RepeatModeField
		{
			get
			{
				object o = this.ViewState["RepeatModeField"];
				if (o != null) return (string)o;
				return String.Empty;
			}
			set
			{
				this.ViewState["RepeatModeField"] = value;
			}
		}
		
		[DefaultValue("")]
		[ResDescription("ATT_ItemData_RepeatPeriodicField")]
		[NotifyParentProperty(true)]
		public string RepeatPeriodicField
		{
			get
			{
				object o = this.ViewState["RepeatPeriodicField"];
				if (o != null) return (string)o;
				return String.Empty;
			}
			set
			{
				this.ViewState["RepeatPeriodicField"] = value;
			}
		}
		[DefaultValue("")]
		[ResDescription("ATT_ItemData_RepeatWeekNumberField")]
		[NotifyParentProperty(true)]
		public string RepeatWeekNumberField
		{
			get
			{
				object o = this.ViewState["RepeatWeekNumberField"];
				if (o != null) return (string)o;
				return String.Empty;
			}
			set
			{
				this.ViewState["RepeatWeekNumberField"] = value;
			}
		}
		[DefaultValue("")]
		[ResDescription("ATT_ItemData_RepeatWeekdayField")]
		[NotifyParentProperty(true)]
		public string RepeatWeekdayField
		{
			get
			{
				object o = this.ViewState["RepeatWeekdayField"];
				if (o != null) return (string)o;
				return String.Empty;
			}
			set
			{
				this.ViewState["RepeatWeekdayField"] = value;
			}
		}
		[DefaultValue("")]
		[ResDescription("ATT_ItemData_RepeatDayOfMonthField")]
		[NotifyParentProperty(true)]
		public string RepeatDayOfMonthField
		{
			get
			{
				object o = this.ViewState["RepeatDayOfMonthField"];
				if (o != null) return (string)o;
				return String.Empty;
			}
			set
			{
				this.ViewState["RepeatDayOfMonthField"] = value;
			}
		}
		[DefaultValue("")]
		[ResDescription("ATT_ItemData_RepeatEndOccurrencesField")]
		[NotifyParentProperty(true)]
		public string RepeatEndOccurrencesField
		{
			get
			{
				object o = this.ViewState["RepeatEndOccurrencesField"];
				if (o != null) return (string)o;
				return String.Empty;
			}
			set
			{
				this.ViewState["RepeatEndOccurrencesField"] = value;
			}
		}
		[DefaultValue("")]
		[ResDescription("ATT_ItemData_RepeatDateAutoAdjustField")]
		[NotifyParentProperty(true)]
		public string RepeatDateAutoAdjustField
		{
			get
			{
				object o = this.ViewState["RepeatDateAutoAdjustField"];
				if (o != null) return (string)o;
				return String.Empty;
			}
			set
			{
				this.ViewState["RepeatDateAutoAdjustField"] = value;
			}
		}
		[DefaultValue("")]
		[ResDescription("ATT_ItemData_RepeatEndDateField")]
		[NotifyParentProperty(true)]
		public string RepeatEndDateField
		{
			get
			{
				object o = this.ViewState["RepeatEndDateField"];
				if (o != null) return (string)o;
				return String.Empty;
			}
			set
			{
				this.ViewState["RepeatEndDateField"] = value;
			}
		}

		[DefaultValue("")]
		[ResDescription("ATT_ItemData_RepeatExcludeDatesField")]
		[NotifyParentProperty(true)]
		public string RepeatExcludeDatesField
		{
			get
			{
				object o = this.ViewState["RepeatExcludeDatesField"];
				if (o != null) return (string)o;
				return String.Empty;
			}
			set
			{
				this.ViewState["RepeatExcludeDatesField"] = value;
			}
		}
		[DefaultValue("")]
		[ResDescription("ATT_ItemData_RepeatIncludeDatesField")]
		[NotifyParentProperty(true)]
		public string RepeatIncludeDatesField
		{
			get
			{
				object o = this.ViewState["RepeatIncludeDatesField"];
				if (o != null) return (string)o;
				return String.Empty;
			}
			set
			{
				this.ViewState["RepeatIncludeDatesField"] = value;
			}
		}

		[DefaultValue("t")]
		[ResDescription("ATT_ItemData_IncludeDateFormat")]
		[NotifyParentProperty(true)]
		public string IncludeDateFormat
		{
			get
			{
				// The bag key is IncludeDateFormatField, not the property name, so code that reads
				// or clears this entry in the bag directly must use that key.
				object o = this.ViewState["IncludeDateFormatField"];
				if (o != null) return (string)o;
				// When unset, the value falls back to "t", the same string as the DefaultValue
				// attribute, so designers treat an unset format as unchanged; calling ToString on
				// a string returns that string.
				return "t".ToString();
			}
			set
			{
				this.ViewState["IncludeDateFormatField"] = value;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[ResDescription("ATT_ItemData_OrderByFields")]
		[NotifyParentProperty(true)]
		public ArrayList OrderByFields
		{
			get
			{
				object o = this.ViewState["OrderByFields"];
				// The first read creates an empty ArrayList and stores it in ViewState, so every
				// later read returns that same instance, and items added through it live in the
				// bag. There is no setter, so callers change the ordering only by editing this
				// list.
				if (o == null)
				{
					o = new ArrayList();
					// Adding items to the list does not mark the entry dirty; whether later
					// changes are saved depends on whether the StateBag was tracking when this
					// store happened.
					this.ViewState["OrderByFields"] = o;
				}
				return (ArrayList) o;
			}
		}
	}
}
