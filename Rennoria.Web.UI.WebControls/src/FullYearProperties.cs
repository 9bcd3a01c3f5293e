/*
 * Holds the full-year view's settings as an expandable property object: display options, link
 * scripts and cell styles. Each scalar property reads from ViewState under its own name and falls
 * back to the matching internal _Default field when nothing is stored. Each setter stores the
 * value and marks the entry dirty. Style properties are created on first access and kept in
 * private fields, not in ViewState.
 */
namespace Rennoria.Web.UI.WebControls
{
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

	[TypeConverter(typeof(ExpandableObjectConverter)),
	PersistChildren(true)]
	public sealed class FullYearProperties : BaseProperties
	{

		#region ### Default View ###

		/// <summary>
		/// Fallbacks returned while ViewState holds no entry. They are internal and writable, so
		/// any code in the assembly can change what the getters report for unset properties. The
		/// bool fields start false and the strings empty, matching the DefaultValue attributes.
		/// </summary>
		internal DayNameFormat _DefaultDayNameFormat = DayNameFormat.Short;						
		internal bool _DefaultShowWeekOfYear;

		internal bool _DefaultShowDayStatistics;
		internal bool _DefaultShowWeekStatistics;
		internal bool _DefaultShowMonthStatistics;

		internal string _DefaultMonthLinkScript = string.Empty;
		internal string _DefaultWeekLinkScript = string.Empty;
		internal string _DefaultDayLinkScript = string.Empty;
        		
		#endregion

		#region ### Custom Render Properties ###

		private TableItemStyle _MonthHeaderStyle;

		[DefaultValue(typeof(DayNameFormat), "Short"),
		ResDescription("ATT_FullYear_DayNameFormat"),
		NotifyParentProperty(true)]
		public DayNameFormat DayNameFormat
		{
			// A null entry means the property was never set, so the fallback applies; a stored
			// entry is unboxed directly.
			get
			{
				object o = ViewState["DayNameFormat"];
				if(o == null)
					return _DefaultDayNameFormat;
				else
					
					return (DayNameFormat)o;
			}
			set
			{
				// Only the four listed formats are accepted. Any other value, such as an integer
				// cast to the enum, throws ArgumentOutOfRangeException with the message stored
				// under EX_InvalidDayNameFormat, and the stored value is left unchanged.
				if (
					(value == DayNameFormat.FirstTwoLetters) ||
					(value == DayNameFormat.FirstLetter) ||
					(value == DayNameFormat.Full) ||
					(value == DayNameFormat.Short))
				{
					ViewState["DayNameFormat"] = value;
					// Marking the entry dirty makes it part of the saved view state even when it
					// was assigned before tracking began.
					ViewState.SetItemDirty("DayNameFormat", true);
				}
				else
				{
                    string errorMessage = AssemblyResourceManager.GetString("EX_InvalidDayNameFormat");
                    throw new System.ArgumentOutOfRangeException("FullYear.DayNameFormat", errorMessage);
				}
			}
		} // DayNameFormat
		
		[DefaultValue(typeof(bool), "False"),
		ResDescription("ATT_FullYear_ShowWeekOfYear"),
		NotifyParentProperty(true)]
		public bool ShowWeekOfYear
		{
			get
			{
				// A stored entry is cast straight to bool; in this class only the setter below
				// writes this key.
				object o = ViewState["ShowWeekOfYear"];
				if(o == null)
					return _DefaultShowWeekOfYear;
				else					
					return (bool)o;
			}
			set
			{
				// Storing false still creates an entry, so later reads return the stored false
				// rather than the fallback, even if the fallback field changes.
				ViewState["ShowWeekOfYear"] = value;
				ViewState.SetItemDirty("ShowWeekOfYear", true);
			}
		} // ShowWeekOfYear
		
		[DefaultValue(typeof(bool), "False"),
		ResDescription("ATT_FullYear_ShowDayStatistics"),
		NotifyParentProperty(true)]
		public bool ShowDayStatistics
		{
			get
			{
				object o = ViewState["ShowDayStatistics"];
				if(o == null)
					return _DefaultShowDayStatistics;
				else					
					return (bool)o;
			}
			set
			{
				ViewState["ShowDayStatistics"] = value;
				ViewState.SetItemDirty("ShowDayStatistics", true);
			}
		} // ShowDayStatistics
			
	
		[DefaultValue(typeof(bool), "False"),
		ResDescription("ATT_FullYear_ShowWeekStatistics"),
		NotifyParentProperty(true)]
		public bool ShowWeekStatistics
		{
			get
			{
				object o = ViewState["ShowWeekStatistics"];
				if(o == null)
					return _DefaultShowWeekStatistics;
				else					
					return (bool)o;
			}
			set
			{
				ViewState["ShowWeekStatistics"] = value;
				ViewState.SetItemDirty("ShowWeekStatistics", true);
			}
		} // ShowWeekStatistics
			
		
		[DefaultValue(typeof(bool), "False"),
		ResDescription("ATT_FullYear_ShowMonthStatistics"),
		NotifyParentProperty(true)]
		public bool ShowMonthStatistics
		{
			get
			{
				// The same fallback rule applies: an unset entry returns
				// _DefaultShowMonthStatistics.
				object o = ViewState["ShowMonthStatistics"];
				if(o == null)
					return _DefaultShowMonthStatistics;
				else					
					return (bool)o;
			}
			set
			{
				ViewState["ShowMonthStatistics"] = value;
				ViewState.SetItemDirty("ShowMonthStatistics", true);
			}
		} // ShowMonthStatistics
        

		[DefaultValue(typeof(string), ""),
		ResDescription("ATT_FullYear_MonthLinkScript"),
		NotifyParentProperty(true)]
		public string MonthLinkScript
		{
			get
			{
				// An empty string that has been stored is returned as is and counts as set,
				// separate from the unset case.
				object o = ViewState["MonthLinkScript"];
				if(o == null)
					return _DefaultMonthLinkScript;
				else					
					return (string)o;
			}
			set
			{
				// The script text is stored and later returned exactly as given.
				ViewState["MonthLinkScript"] = value;
				ViewState.SetItemDirty("MonthLinkScript", true);
			}
		} // MonthLinkScript

		[DefaultValue(typeof(string), ""),
		ResDescription("ATT_FullYear_WeekLinkScript"),
		NotifyParentProperty(true)]
		public string WeekLinkScript
		{
			get
			{
				object o = ViewState["WeekLinkScript"];
				if(o == null)
					return _DefaultWeekLinkScript;
				else					
					return (string)o;
			}
			set
			{
				ViewState["WeekLinkScript"] = value;
				ViewState.SetItemDirty("WeekLinkScript", true);
			}
		} // WeekLinkScript

		[DefaultValue(typeof(string), ""),
		ResDescription("ATT_FullYear_DayLinkScript"),
		NotifyParentProperty(true)]
		public string DayLinkScript
		{
			get
			{
				object o = ViewState["DayLinkScript"];
				if(o == null)
					return _DefaultDayLinkScript;
				else					
					return (string)o;
			}
			set
			{
				ViewState["DayLinkScript"] = value;
				ViewState.SetItemDirty("DayLinkScript", true);
			}
		} // DayLinkScript
        		

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
		ResDescription("ATT_FullYear_MonthHeaderStyle"), 
		NotifyParentProperty(true),
		Category("Styles"),
		PersistenceModeAttribute(PersistenceMode.InnerProperty)]
		public TableItemStyle MonthHeaderStyle
		{
			// Created on first read, so callers never receive null, and there is no setter; the
			// same instance is returned afterwards, and changes to it live in this field.
			get
			{
				if (this._MonthHeaderStyle == null) 
				{
					this._MonthHeaderStyle = new TableItemStyle();
				}
				return this._MonthHeaderStyle;
			}
		}
        
		private TableItemStyle _DayNameStyle;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
		ResDescription("ATT_FullYear_DayNameStyle"), 
		NotifyParentProperty(true),
		Category("Styles"),
		PersistenceModeAttribute(PersistenceMode.InnerProperty)]
		public TableItemStyle DayNameStyle
		{
			get
			{
				if (this._DayNameStyle == null) 
				{
					this._DayNameStyle = new TableItemStyle();
				}
				return this._DayNameStyle;
			}
		}

		private TableItemStyle _DayStyle;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
		ResDescription("ATT_FullYear_DayStyle"), 
		NotifyParentProperty(true),
		Category("Styles"),
		PersistenceModeAttribute(PersistenceMode.InnerProperty)]
		public TableItemStyle DayStyle
		{
			get
			{
				if (this._DayStyle == null) 
				{
					this._DayStyle = new TableItemStyle();
				}
				return this._DayStyle;
			}
		}
		private TableItemStyle _TodayStyle;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
		ResDescription("ATT_FullYear_TodayStyle"), 
		NotifyParentProperty(true),
		Category("Styles"),
		PersistenceModeAttribute(PersistenceMode.InnerProperty)]
		public TableItemStyle TodayStyle
		{
			get
			{
				if (this._TodayStyle == null) 
				{
					this._TodayStyle = new TableItemStyle();
				}
				return this._TodayStyle;
			}
		}
		private TableItemStyle _OtherMonthDayStyle;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
		ResDescription("ATT_FullYear_OtherMonthDayStyle"), 
		NotifyParentProperty(true),
		Category("Styles"),
		PersistenceModeAttribute(PersistenceMode.InnerProperty)]
		public TableItemStyle OtherMonthDayStyle
		{
			get
			{
				if (this._OtherMonthDayStyle == null) 
				{
					this._OtherMonthDayStyle = new TableItemStyle();
				}
				return this._OtherMonthDayStyle;
			}
		}

		private TableItemStyle _WeekHeaderStyle;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
		ResDescription("ATT_FullYear_WeekHeaderStyle"), 
		NotifyParentProperty(true),
		Category("Styles"),
		PersistenceModeAttribute(PersistenceMode.InnerProperty)]
		public TableItemStyle WeekHeaderStyle
		{
			get
			{
				if (this._WeekHeaderStyle == null) 
				{
					this._WeekHeaderStyle = new TableItemStyle();
				}
				return this._WeekHeaderStyle;
			}
		}
		/// <summary>
		/// Follows the same lazy-creation rule as the other style properties: one instance per
		/// object, made on first read.
		/// </summary>
		private TableItemStyle _busyDayStyle;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
		ResDescription("ATT_FullYear_BusyDayStyle"), 
		NotifyParentProperty(true),
		Category("Styles"),
		PersistenceModeAttribute(PersistenceMode.InnerProperty)]
		public TableItemStyle BusyDayStyle
		{
			get
			{
				if (this._busyDayStyle == null) 
				{
					this._busyDayStyle = new TableItemStyle();
				}
				return this._busyDayStyle;
			}
		}
		#endregion

	}
}
