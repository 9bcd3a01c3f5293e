namespace Rennoria.Web.UI.WebControls
{
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

	/// <summary>
	/// Settings shared by the MultiMonths, Month, Week and WorkWeek views; simple values live in
	/// ViewState and fall back to the internal default fields when unset.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter)),
	PersistChildren(true)]
	public sealed class MonthWeekProperties : ModeProperties
	{

		#region ### Default View ###

		/// <summary>
		/// Defaults used when ViewState has no entry; a skin file may replace them. They are not
		/// saved, so changing them affects only settings never set.
		/// </summary>
		internal bool _DefaultAbbreviateFirstDay;
		/// <summary>
		/// A skin may change these after construction. That changes what every getter returns for a
		/// key that was never set, but a value already set through a property still wins.
		/// </summary>
		internal bool _DefaultShowCalendarHeader = true;
		internal bool _DefaultShowCurrentMonthDaysOnly;
		internal bool _DefaultShowDayNameAsLink = true;
		internal bool _DefaultShowDayStatistics;
		internal bool _DefaultShowWeekOfYear;
		internal bool _DefaultShowWorkDaysOnly;
		internal bool _DefaultStackWeekendDays;

		/// <summary>
		/// Keep equal to the DefaultValue attribute on CellHeight. The designer compares against
		/// that attribute to decide whether to write the value into markup, so a mismatch can leave
		/// a chosen value unpersisted.
		/// </summary>
		internal int _DefaultCellHeight = 100;
		internal int _DefaultMaxDisplayItems = 0;

		internal string _DefaultDayLinkScript = string.Empty;
		internal string _DefaultMoreScript = string.Empty;
		internal string _DefaultSpecialDaysByWeek = string.Empty;
		internal string _DefaultWeekLinkScript = string.Empty;

		/// <summary>
		/// The getter returns this field without a check, so a value put here bypasses the
		/// four-format rule enforced by the DayNameFormat setter.
		/// </summary>
		internal DayNameFormat _DefaultDayNameFormat = DayNameFormat.Short;
		internal CalendarMode _DefaultDefaultWeekMode = CalendarMode.Week;
		internal MonthWeekTitleFormat _DefaultTitleFormat = MonthWeekTitleFormat.MonthYear;

		#endregion

		#region ### Custom Render Properties ###

		/// <summary>
		/// Label the first shown day of a month with its day number only, not with the month name.
		/// </summary>
		[
		NotifyParentProperty(true),
		ResDescription("ATT_MonthWeek_AbbreviateFirstDay"),
		DefaultValue(false)
		]
		public bool AbbreviateFirstDay
		{
			get
			{
				// Only the setter writes this key, so the cast holds. A null entry means never set
				// and falls back to the default field, which a skin may have changed.
				object o = ViewState["AbbreviateFirstDay"];
				if(o == null)
					return _DefaultAbbreviateFirstDay;
				else
					return (bool)o;
			}
			set
			{
				ViewState["AbbreviateFirstDay"] = value;
				// Forces the entry dirty so it is saved in view state even when it was assigned
				// before tracking began. Without it, such a value would not survive the next
				// postback.
				ViewState.SetItemDirty("AbbreviateFirstDay", true);
			}
		} // AbbreviateFirstDay

		/// <summary>
		/// Height of a day cell in pixels.
		/// </summary>
		[
		NotifyParentProperty(true),
		ResDescription("ATT_MonthWeek_CellHeight"),
		DefaultValue(100)
		]
		public int CellHeight
		{
			get
			{
				object o = ViewState["CellHeight"];
				if(o == null)
					return _DefaultCellHeight;
				else
					return (int)o;
			}
			set
			{
				// Zero passes and only negative heights throw. Nothing is stored before the check,
				// so the previous value is kept on failure.
				if( value < 0 )
					throw new ArgumentOutOfRangeException("MonthWeek.CellHeight", AssemblyResourceManager.GetString("EX_ValueLessThanZero"));

				ViewState["CellHeight"] = value;
				ViewState.SetItemDirty("CellHeight", true);
			}
		} // CellHeight

		/// <summary>
		/// Script of the day name links; empty posts back DayClicked.
		/// </summary>
		[
		NotifyParentProperty(true),
		ResDescription("ATT_MonthWeek_DayLinkScript"),
		DefaultValue("")
		]
		public string DayLinkScript
		{
			get
			{
				object o = ViewState["DayLinkScript"];
				// Assigning null makes the getter return the default again, since null reads as
				// never set. An empty string stays stored and overrides a non-empty skin default.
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

		/// <summary>
		/// Format of the day names in the header row and the cell headers.
		/// </summary>
		[
		NotifyParentProperty(true),
		ResDescription("ATT_MonthWeek_DayNameFormat"),
		DefaultValue(typeof(DayNameFormat), "Short")
		]
		public DayNameFormat DayNameFormat
		{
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
				// Only these four are accepted. Shortest and integers cast to the enum throw, and
				// the stored value is left unchanged.
				if (
					(value == DayNameFormat.FirstTwoLetters) ||
					(value == DayNameFormat.FirstLetter) ||
					(value == DayNameFormat.Full) ||
					(value == DayNameFormat.Short))
				{
					ViewState["DayNameFormat"] = value;
					ViewState.SetItemDirty("DayNameFormat", true);
				}
				else
				{
					string errorMessage = AssemblyResourceManager.GetString("EX_InvalidDayNameFormat");
					throw new ArgumentOutOfRangeException("MonthWeek.DayNameFormat", errorMessage);
				}
			}
		} // DayNameFormat

		/// <summary>
		/// The mode that a click on a week number switches to when AutoSwitchMode is on.
		/// </summary>
		[
		NotifyParentProperty(true),
		ResDescription("ATT_MonthWeek_DefaultWeekMode"),
		DefaultValue(typeof(CalendarMode), "Week")
		]
		public CalendarMode DefaultWeekMode
		{
			get
			{
				object o = ViewState["DefaultWeekMode"];
				if(o == null)
					return _DefaultDefaultWeekMode;
				else
					return (CalendarMode)o;
			}
			set
			{
				// Stored without a range check, unlike DayNameFormat. Any CalendarMode value,
				// including an undefined cast, is kept and returned as is.
				ViewState["DefaultWeekMode"] = value;
				ViewState.SetItemDirty("DefaultWeekMode", true);
			}
		} // DefaultWeekMode

		/// <summary>
		/// Maximum number of items displayed in a day cell; 0 shows all.
		/// </summary>
		[
		NotifyParentProperty(true),
		ResDescription("ATT_MonthWeek_MaxDisplayItems"),
		DefaultValue(0)
		]
		public int MaxDisplayItems
		{
			get
			{
				object o = ViewState["MaxDisplayItems"];
				if(o == null)
					return _DefaultMaxDisplayItems;
				else
					return (int)o;
			}
			set
			{
				// Zero is accepted; negative values throw before anything is stored.
				if( value < 0 )
					throw new ArgumentOutOfRangeException("MonthWeek.MaxDisplayItems", AssemblyResourceManager.GetString("EX_ValueLessThanZero"));

				ViewState["MaxDisplayItems"] = value;
				ViewState.SetItemDirty("MaxDisplayItems", true);
			}
		} // MaxDisplayItems

		/// <summary>
		/// Script of the "more" links; empty posts back DayClicked.
		/// </summary>
		[
		NotifyParentProperty(true),
		ResDescription("ATT_MonthWeek_MoreScript"),
		DefaultValue("")
		]
		public string MoreScript
		{
			get
			{
				object o = ViewState["MoreScript"];
				if(o == null)
					return _DefaultMoreScript;
				else
					return (string)o;
			}
			set
			{
				ViewState["MoreScript"] = value;
				ViewState.SetItemDirty("MoreScript", true);
			}
		} // MoreScript

		/// <summary>
		/// Show the row of day names above the weeks.
		/// </summary>
		[
		NotifyParentProperty(true),
		ResDescription("ATT_MonthWeek_ShowCalendarHeader"),
		DefaultValue(true)
		]
		public bool ShowCalendarHeader
		{
			get
			{
				object o = ViewState["ShowCalendarHeader"];
				if(o == null)
					return _DefaultShowCalendarHeader;
				else
					return (bool)o;
			}
			set
			{
				ViewState["ShowCalendarHeader"] = value;
				ViewState.SetItemDirty("ShowCalendarHeader", true);
			}
		} // ShowCalendarHeader

		/// <summary>
		/// Set whether to show the browser cell scrollbars.
		/// </summary>
		[
		NotifyParentProperty(true),
		ResDescription("ATT_Mode_ShowCellScrollbars"),
		DefaultValue(false)
		]
		public bool ShowCellScrollbars
		{
			get
			{
				object o = this.ViewState["ShowCellScrollbars"];
				// The default field used here is inherited; it is not one of the defaults declared
				// in this class.
				return((o == null) ? this._DefaultShowCellScrollbars : (bool)(o));
			}
			set
			{
				this.ViewState["ShowCellScrollbars"] = value;
				this.ViewState.SetItemDirty("ShowCellScrollbars", true);
			}
		}

		/// <summary>
		/// Leave the days of other months out of the month views.
		/// </summary>
		[
		NotifyParentProperty(true),
		ResDescription("ATT_MonthWeek_ShowCurrentMonthDaysOnly"),
		DefaultValue(false)
		]
		public bool ShowCurrentMonthDaysOnly
		{
			get
			{
				object o = ViewState["ShowCurrentMonthDaysOnly"];
				if(o == null)
					return _DefaultShowCurrentMonthDaysOnly;
				else
					return (bool)o;
			}
			set
			{
				ViewState["ShowCurrentMonthDaysOnly"] = value;
				ViewState.SetItemDirty("ShowCurrentMonthDaysOnly", true);
			}
		} // ShowCurrentMonthDaysOnly

		/// <summary>
		/// Render the day headers as links.
		/// </summary>
		[
		NotifyParentProperty(true),
		ResDescription("ATT_MonthWeek_ShowDayNameAsLink"),
		DefaultValue(true)
		]
		public bool ShowDayNameAsLink
		{
			get
			{
				object o = ViewState["ShowDayNameAsLink"];
				if(o == null)
					return _DefaultShowDayNameAsLink;
				else
					return (bool)o;
			}
			set
			{
				ViewState["ShowDayNameAsLink"] = value;
				ViewState.SetItemDirty("ShowDayNameAsLink", true);
			}
		} // ShowDayNameAsLink

		/// <summary>
		/// Show the number of events of a day as the tooltip of its header.
		/// </summary>
		[
		NotifyParentProperty(true),
		ResDescription("ATT_MonthWeek_ShowDayStatistics"),
		DefaultValue(false)
		]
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

		/// <summary>
		/// Show a week number column.
		/// </summary>
		[
		NotifyParentProperty(true),
		ResDescription("ATT_MonthWeek_ShowWeekOfYear"),
		DefaultValue(false)
		]
		public bool ShowWeekOfYear
		{
			get
			{
				object o = ViewState["ShowWeekOfYear"];
				if(o == null)
					return _DefaultShowWeekOfYear;
				else
					return (bool)o;
			}
			set
			{
				ViewState["ShowWeekOfYear"] = value;
				ViewState.SetItemDirty("ShowWeekOfYear", true);
			}
		} // ShowWeekOfYear

		/// <summary>
		/// Show only the days from StartWorkDay to EndWorkDay.
		/// </summary>
		[
		NotifyParentProperty(true),
		ResDescription("ATT_MonthWeek_ShowWorkDaysOnly"),
		DefaultValue(false)
		]
		public bool ShowWorkDaysOnly
		{
			get
			{
				object o = ViewState["ShowWorkDaysOnly"];
				if(o == null)
					return _DefaultShowWorkDaysOnly;
				else
					return (bool)o;
			}
			set
			{
				ViewState["ShowWorkDaysOnly"] = value;
				ViewState.SetItemDirty("ShowWorkDaysOnly", true);
			}
		} // ShowWorkDaysOnly

		/// <summary>
		/// Days of the week drawn with SpecialDayStyle, one character per day from Sunday; "1" marks
		/// a day, e.g. "1000001".
		/// </summary>
		[
		NotifyParentProperty(true),
		ResDescription("ATT_MonthWeek_SpecialDaysByWeek"),
		DefaultValue("")
		]
		public string SpecialDaysByWeek
		{
			get
			{
				object o = ViewState["SpecialDaysByWeek"];
				if(o == null)
					return _DefaultSpecialDaysByWeek;
				else
					return (string)o;
			}
			set
			{
				// Stored as given; neither the length nor the characters are checked here.
				ViewState["SpecialDaysByWeek"] = value;
				ViewState.SetItemDirty("SpecialDaysByWeek", true);
			}
		} // SpecialDaysByWeek

		/// <summary>
		/// Stack Saturday and Sunday in one column.
		/// </summary>
		[
		NotifyParentProperty(true),
		ResDescription("ATT_MonthWeek_StackWeekendDays"),
		DefaultValue(false)
		]
		public bool StackWeekendDays
		{
			get
			{
				object o = ViewState["StackWeekendDays"];
				if(o == null)
					return _DefaultStackWeekendDays;
				else
					return (bool)o;
			}
			set
			{
				ViewState["StackWeekendDays"] = value;
				ViewState.SetItemDirty("StackWeekendDays", true);
			}
		} // StackWeekendDays

		/// <summary>
		/// Format of the calendar title.
		/// </summary>
		[
		NotifyParentProperty(true),
		ResDescription("ATT_MonthWeek_TitleFormat"),
		DefaultValue(typeof(MonthWeekTitleFormat), "MonthYear")
		]
		public MonthWeekTitleFormat TitleFormat
		{
			get
			{
				object o = ViewState["TitleFormat"];
				if(o == null)
					return _DefaultTitleFormat;
				else
					return (MonthWeekTitleFormat)o;
			}
			set
			{
				// Any MonthWeekTitleFormat value is kept without a check.
				ViewState["TitleFormat"] = value;
				ViewState.SetItemDirty("TitleFormat", true);
			}
		} // TitleFormat

		/// <summary>
		/// Script of the week number links; empty posts back WeekClicked.
		/// </summary>
		[
		NotifyParentProperty(true),
		ResDescription("ATT_MonthWeek_WeekLinkScript"),
		DefaultValue("")
		]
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

		#endregion

		#region ### Styles ###

		/// <summary>
		/// Null until the property is first read. Go through the property, not the field, or check
		/// for null.
		/// </summary>
		private TableItemStyle _DayHeaderStyle;

		/// <summary>
		/// There is no setter, so markup and code fill the returned instance in place. Content
		/// serialization makes the designer write its sub-properties rather than replace the
		/// object.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		ResDescription("ATT_MonthWeek_DayHeaderStyle"),
		NotifyParentProperty(true),
		Category("Styles"),
		PersistenceModeAttribute(PersistenceMode.InnerProperty)]
		public TableItemStyle DayHeaderStyle
		{
			// Styles are created on first access and are not kept in this object's ViewState.
			get
			{
				// The returned instance is never null, so inner markup and page code can set
				// values on it without creating one.
				if (this._DayHeaderStyle == null)
				{
					this._DayHeaderStyle = new TableItemStyle();
				}
				return this._DayHeaderStyle;
			}
		}

		private TableItemStyle _DayStyle;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		ResDescription("ATT_MonthWeek_DayStyle"),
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

		private TableItemStyle _HolidayHeaderStyle;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		ResDescription("ATT_MonthWeek_HolidayHeaderStyle"),
		NotifyParentProperty(true),
		Category("Styles"),
		PersistenceModeAttribute(PersistenceMode.InnerProperty)]
		public TableItemStyle HolidayHeaderStyle
		{
			get
			{
				if (this._HolidayHeaderStyle == null)
				{
					this._HolidayHeaderStyle = new TableItemStyle();
				}
				return this._HolidayHeaderStyle;
			}
		}

		private TableItemStyle _HolidayStyle;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		ResDescription("ATT_MonthWeek_HolidayStyle"),
		NotifyParentProperty(true),
		Category("Styles"),
		PersistenceModeAttribute(PersistenceMode.InnerProperty)]
		public TableItemStyle HolidayStyle
		{
			get
			{
				if (this._HolidayStyle == null)
				{
					this._HolidayStyle = new TableItemStyle();
				}
				return this._HolidayStyle;
			}
		}

		private TableItemStyle _OtherMonthDayHeaderStyle;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		ResDescription("ATT_MonthWeek_OtherMonthDayHeaderStyle"),
		NotifyParentProperty(true),
		Category("Styles"),
		PersistenceModeAttribute(PersistenceMode.InnerProperty)]
		public TableItemStyle OtherMonthDayHeaderStyle
		{
			get
			{
				if (this._OtherMonthDayHeaderStyle == null)
				{
					this._OtherMonthDayHeaderStyle = new TableItemStyle();
				}
				return this._OtherMonthDayHeaderStyle;
			}
		}

		private TableItemStyle _OtherMonthDayStyle;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		ResDescription("ATT_MonthWeek_OtherMonthDayStyle"),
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

		private TableItemStyle _SelectedDayHeaderStyle;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		ResDescription("ATT_MonthWeek_SelectedDayHeaderStyle"),
		NotifyParentProperty(true),
		Category("Styles"),
		PersistenceModeAttribute(PersistenceMode.InnerProperty)]
		public TableItemStyle SelectedDayHeaderStyle
		{
			get
			{
				if (this._SelectedDayHeaderStyle == null)
				{
					this._SelectedDayHeaderStyle = new TableItemStyle();
				}
				return this._SelectedDayHeaderStyle;
			}
		}

		private TableItemStyle _SelectedDayStyle;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		ResDescription("ATT_MonthWeek_SelectedDayStyle"),
		NotifyParentProperty(true),
		Category("Styles"),
		PersistenceModeAttribute(PersistenceMode.InnerProperty)]
		public TableItemStyle SelectedDayStyle
		{
			get
			{
				if (this._SelectedDayStyle == null)
				{
					this._SelectedDayStyle = new TableItemStyle();
				}
				return this._SelectedDayStyle;
			}
		}

		private TableItemStyle _SpecialDayHeaderStyle;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		ResDescription("ATT_MonthWeek_SpecialDayHeaderStyle"),
		NotifyParentProperty(true),
		Category("Styles"),
		PersistenceModeAttribute(PersistenceMode.InnerProperty)]
		public TableItemStyle SpecialDayHeaderStyle
		{
			get
			{
				if (this._SpecialDayHeaderStyle == null)
				{
					this._SpecialDayHeaderStyle = new TableItemStyle();
				}
				return this._SpecialDayHeaderStyle;
			}
		}

		private TableItemStyle _SpecialDayStyle;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		ResDescription("ATT_MonthWeek_SpecialDayStyle"),
		NotifyParentProperty(true),
		Category("Styles"),
		PersistenceModeAttribute(PersistenceMode.InnerProperty)]
		public TableItemStyle SpecialDayStyle
		{
			get
			{
				if (this._SpecialDayStyle == null)
				{
					this._SpecialDayStyle = new TableItemStyle();
				}
				return this._SpecialDayStyle;
			}
		}

		private TableItemStyle _TodayHeaderStyle;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		ResDescription("ATT_MonthWeek_TodayHeaderStyle"),
		NotifyParentProperty(true),
		Category("Styles"),
		PersistenceModeAttribute(PersistenceMode.InnerProperty)]
		public TableItemStyle TodayHeaderStyle
		{
			get
			{
				if (this._TodayHeaderStyle == null)
				{
					this._TodayHeaderStyle = new TableItemStyle();
				}
				return this._TodayHeaderStyle;
			}
		}

		private TableItemStyle _TodayStyle;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		ResDescription("ATT_MonthWeek_TodayStyle"),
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

		private TableItemStyle _WeekendHeaderStyle;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		ResDescription("ATT_MonthWeek_WeekendHeaderStyle"),
		NotifyParentProperty(true),
		Category("Styles"),
		PersistenceModeAttribute(PersistenceMode.InnerProperty)]
		public TableItemStyle WeekendHeaderStyle
		{
			get
			{
				if (this._WeekendHeaderStyle == null)
				{
					this._WeekendHeaderStyle = new TableItemStyle();
				}
				return this._WeekendHeaderStyle;
			}
		}

		private TableItemStyle _WeekendStyle;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		ResDescription("ATT_MonthWeek_WeekendStyle"),
		NotifyParentProperty(true),
		Category("Styles"),
		PersistenceModeAttribute(PersistenceMode.InnerProperty)]
		public TableItemStyle WeekendStyle
		{
			get
			{
				if (this._WeekendStyle == null)
				{
					this._WeekendStyle = new TableItemStyle();
				}
				return this._WeekendStyle;
			}
		}

		private TableItemStyle _WeekHeaderStyle;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		ResDescription("ATT_MonthWeek_WeekHeaderStyle"),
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

		#endregion

	}
}
