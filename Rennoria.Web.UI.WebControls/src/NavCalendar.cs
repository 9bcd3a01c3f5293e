/*
 * Renders a compact navigation calendar that follows a parent event calendar: depending on the
 * parent's mode it draws a 3x3 grid of years, a 4x3 grid of months, or one or more month grids of
 * days, followed by a today row, all inside one HTML table. Appearance settings live in ViewState
 * and fall back to internal default fields, and each Current*Style property layers a user style
 * over a default CSS class and centre alignment each time it is read. Mode, FirstDay and LastDay
 * derive the picker layout and the covered date span from the parent's Mode and VisibleDate, and
 * SyncParentStatistics pushes that span and the statistics switches to the parent, whose
 * MonthStatistics and DayStatistics counts are then read during rendering. Every link posts back
 * to the parent with a command string and a formatted date, and each generated cell is passed to
 * OnControlCreated before it is written. When tied to a Toolbar, the table is wrapped at run time
 * in a hidden, absolutely positioned div.
 */
namespace Rennoria.Web.UI.WebControls
{
	using System;
	using System.Drawing;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.ComponentModel;
	using static Util;
    using System.Globalization;

	/// <summary>
	/// A scaled-down calendar control.
	/// </summary>
    [
        ToolboxBitmap(typeof(NavCalendar)),
        Designer(typeof(Design.NavCalendarDesigner)),
        ParseChildren(true),
        ToolboxItem(true)
    ]
	public sealed class NavCalendar : BaseChildControl
	{
		/// <summary>
		/// Cache for the resolved toolbar; null means not resolved yet, and the getter tries the
		/// lookup again on each read while it stays null.
		/// </summary>
		private Toolbar _parentToolbar = null;

		/// <summary>
		/// The <c>Toolbar</c> control holding this <c>NavCalendar</c> control.
		/// </summary>
        [
            Browsable(false),
            ResDescription("ATT_NavCalendar_ParentToolbar"),
            Category("Layout")
        ]
		public Toolbar ParentToolbar
		{
			get
			{
				// A lookup happens only while the cache is empty, so once a toolbar is found it is
				// reused and later changes to ParentToolbarId are not looked up again.
				if (_parentToolbar == null)
				{
					// Any failure during the lookup, such as an id that matches nothing, a control
					// that is not a Toolbar, or a missing Page, lands in the catch, so callers
					// must expect null.
					try
					{
						// With no id configured, nothing is looked up and the property stays null
						// unless the setter was used.
						if (ParentToolbarId != string.Empty)
						{
							// Page.FindControl searches the page's own naming container, so the id
							// must be reachable from page level.
							_parentToolbar = (Toolbar) Page.FindControl(ParentToolbarId);
                            // Gives the toolbar a back-reference to this calendar; this
                            // registration is the side effect that OnPreRender relies on.
                            _parentToolbar.ChildNavCalendar = this;
						}
					}
					catch
					{
						// When FindControl returns null, the back-reference assignment above
						// throws, and this reset leaves the cache empty so the next read tries
						// again.
						_parentToolbar = null;
					}
				}
				return _parentToolbar;
			}
			set
			{
				// Precondition: value must be a Toolbar instance, because the back-reference is
				// written on it straight away.
				_parentToolbar = value;
                _parentToolbar.ChildNavCalendar = this;
			}
		}

        /// <summary>
        /// The id of the <c>Toolbar</c> control holding this <c>NavCalendar</c> control.
        /// </summary>
        [
            ResDescription("ATT_NavCalendar_ParentToolbarId"),
            DefaultValue("")
        ]
        public string ParentToolbarId
        {
		    get
		    {
			    // An absent entry means the property was never assigned, so the empty string is
			    // returned; the other ViewState-backed properties below use the same
			    // read-or-default pattern with their own default.
			    object obj = ViewState["ParentToolbarId"];
			    if (obj != null)
			    {
				    return (string) obj;
			    }
			    else
			    {
				    return string.Empty;
			    }
		    }
		    set
		    {
			    ViewState["ParentToolbarId"] = value;
			    // Marking the entry dirty makes it part of the saved view state, so the value
			    // round-trips across postbacks even if it was assigned before view-state tracking
			    // started; each setter below does the same.
			    ViewState.SetItemDirty("ParentToolbarId",true);
		    }
        }

        /// <summary>
        /// The client file (with relative path) describes popup calendar style. (CSS file)
        /// </summary>
        [
            Category("Path"),
            ResDescription("ATT_NavCalendar_PropertySkin"),
            DefaultValue(typeof(string), "Empty")
        ]
        public string PropertySkin
        {
            get
            {
                // A non-empty value makes RenderContents load default properties from the named
                // skin file before anything is drawn.
                object obj = ViewState["PropertySkin"];
                if (obj != null)
                {
                    return (string)obj;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                ViewState["PropertySkin"] = value;
                ViewState.SetItemDirty("PropertySkin", true);
            }
        }

		/// <summary>
		/// If enable day statistics, show the statistics with tool tip if true, to avoid crowding.
		/// </summary>
        [
            DefaultValue(true),
            ResDescription("ATT_NavCalendar_ShowStatisticsToolTipOnly")
        ]
		public bool ShowStatisticsToolTipOnly
		{
			get
			{
				// When true, event counts appear only in the link tooltips; when false, RenderDay
				// and RenderMonthPicker also append "(n)" to the link text.
				object obj = ViewState["ShowStatisticsToolTipOnly"];
				if (obj != null)
				{
					return (bool) obj;
				}
                else
                {
                    return _DefaultShowStatisticsToolTipOnly;
                }
			}
			set
			{
				ViewState["ShowStatisticsToolTipOnly"] = value;
				ViewState.SetItemDirty("ShowStatisticsToolTipOnly",true);
			}
		}

		/// <summary>
        /// The text format to display the statistics of event numbers in tool tip.
		/// </summary>
        [
            ResDescription("ATT_NavCalendar_StatisticsToolTipFormat"),
            DefaultValue("{EventNumber} event(s)")
        ]
		public string StatisticsToolTipFormat
		{
			get
			{
				// The {EventNumber} placeholder is replaced case-insensitively with the count;
				// e.g. with 3 events the default format yields "3 event(s)", and "{eventnumber}"
				// would be replaced too.
				object obj = ViewState["StatisticsToolTipFormat"];
				if (obj != null)
				{
					return (string) obj;
				}
				else
				{
                    return _DefaultStatisticsToolTipFormat;
				}
			}

			set
			{
				ViewState["StatisticsToolTipFormat"] = value;
				ViewState.SetItemDirty("StatisticsToolTipFormat",true);
			}
		}

		/// <summary>
		/// The format of names of days shown in <c>NavCalendar</c>.
		/// </summary>
		[
            DefaultValue(DayNameFormat.Short),
            ResDescription("ATT_NavCalendar_DayNameFormat")
		]
		public DayNameFormat DayNameFormat
		{
			get
			{
				object obj = ViewState["DayNameFormat"];
				if (obj != null)
				{
					return (DayNameFormat) obj;
				}
                else
                {
                    return _DefaultDayNameFormat;
                }
			}

			set
			{
				// Rejects every value outside the four named members, which matters because any
				// integer can be cast to an enum; the message text comes from the assembly
				// resources.
				if(value != DayNameFormat.FirstLetter &&
					value != DayNameFormat.FirstTwoLetters &&
					value != DayNameFormat.Full &&
					value != DayNameFormat.Short )
				{
                    string msg = AssemblyResourceManager.GetString("EX_InvalidDayNameFormat");
                    throw new ArgumentException(msg);
				}
				ViewState["DayNameFormat"] = value;
				ViewState.SetItemDirty("DayNameFormat",true);
			}
		}

		/// <summary>
		/// The text presenting today to user
		/// </summary>
        [
            DefaultValue("Today is: "),
            ResDescription("ATT_NavCalendar_TodayTitle")
        ]
		public string TodayTitle
		{
			get
			{
				// The returned text is placed in a Label in front of the today link in
				// RenderTodayPanelRow.
				object obj = ViewState["TodayTitle"];
				if (obj != null)
				{
					return (string) obj;
				}
				else
				{
                    return _DefaultTodayTitle;
				}
			}
			set
			{
				ViewState["TodayTitle"] = value;
				ViewState.SetItemDirty("TodayTitle",true);
			}
		}

		/// <summary>
		/// The format of date is shown as <c>TodayTitle</c>.
		/// </summary>
        [
            DefaultValue(typeof(DateTimeFormatInfo),"LongDatePattern"),
            ResDescription("ATT_NavCalendar_TodayFormat")
        ]
		public string TodayFormat
		{
			get
			{
				// Without a stored format, each read falls back to the long date pattern of
				// whatever DateTimeFormat the parent exposes at that moment, so this getter needs
				// ParentEventCalendar to be set.
				object obj = ViewState["TodayFormat"];
				if (obj != null)
				{
					return (string) obj;
				}
				else
				{
					return ParentEventCalendar.DateTimeFormat.LongDatePattern;
				}
			}

			set
			{
				ViewState["TodayFormat"] = value;
				ViewState.SetItemDirty("TodayFormat",true);
			}
		}

		/// <summary>
		/// The way to align sub-calendas when they are more than one (for multi months calendar modes).
		/// </summary>
		[
            DefaultValue(typeof(NavCalendarDirection), "Vertical"),
            ResDescription("ATT_NavCalendar_Direction")
		]
		public NavCalendarDirection Direction
		{
			get
			{
				// Vertical stacks each month's table in its own row; Horizontal places them side
				// by side in one row and widens the today row's span (see RenderDayPickers and
				// RenderTodayPanelRow).
				object obj = ViewState["Direction"];
				if (obj != null)
				{
					return (NavCalendarDirection) obj;
				}
                else
                {
                    return _DefaultDirection;
                }
			}
			set
			{
				ViewState["Direction"] = value;
				ViewState.SetItemDirty("Direction",true);
			}
		}
        /// <summary>
        /// Internal defaults like this one are what the getters return when ViewState holds no
        /// entry; they are plain fields, so code in the same assembly can change a fallback without
        /// touching ViewState.
        /// </summary>
        internal NavCalendarDirection _DefaultDirection = NavCalendarDirection.Vertical;
		
		/// <summary>
		/// The hyperlink text of next period.
		/// </summary>
		[
			Category("Appearance"),
            DefaultValue("&gt;"),
            ResDescription("ATT_NavCalendar_NextText")
		]
		public string NextText
		{
			get
			{
				// The defaults are HTML entity strings for ">" and "<"; HyperLink writes its Text
				// without HTML encoding, so they show as arrow characters.
				object obj = ViewState["NextText"];
				if (obj != null)
				{
					return (string) obj;
				}
				else
				{
					return _DefaultNextText;
				}
			}
			set
			{
				ViewState["NextText"] = value;
				ViewState.SetItemDirty("NextText",true);
			}
		}

		/// <summary>
		/// The hyperlink text of previous period.
		/// </summary>
		[
			Category("Appearance"),
            DefaultValue("&lt;"),
            ResDescription("ATT_NavCalendar_PrevText")
		]
		public string PrevText
		{
			get
			{
				object obj = ViewState["PrevText"];
				if (obj != null)
				{
					return (string) obj;
				}
				else
				{
					return _DefaultPrevText;
				}
			}
			set
			{
				ViewState["PrevText"] = value;
				ViewState.SetItemDirty("PrevText",true);
			}
		}

		/// <summary>
		/// If show grid lines of <c>NavCalendar</c>.
		/// </summary>
		[
			Category("Appearance"),
            DefaultValue(true),
            ResDescription("ATT_NavCalendar_ShowGridLines")
		]
		public bool ShowGridLines
		{
			get
			{
				object obj = ViewState["ShowGridLines"];
				if (obj != null)
				{
					return (bool)obj;
				}
				else
				{
					return _DefaultShowGridLines;
				}
			}
			set
			{
				ViewState["ShowGridLines"] = value;
				ViewState.SetItemDirty("ShowGridLines",true);
			}
		}

		/// <summary>
		/// The space between cells.
		/// </summary>
		[
			Category("Layout"),
            DefaultValue(2),
            ResDescription("ATT_NavCalendar_CellPadding")
		]
		public int CellPadding
		{
			get
			{
				object obj = ViewState["CellPadding"];
				if (obj != null)
				{
					return (int) obj;
				}
				else
				{
					return _DefaultCellPadding;
				}
			}
			set
			{
				// -1 is the lowest accepted value; e.g. 0 and -1 are stored, while -2 throws
				// ArgumentOutOfRangeException with a localized message.
				if (value < -1)
				{
                    string msg = AssemblyResourceManager.GetString("EX_ValueLessThanMinusOne");
                    throw new ArgumentOutOfRangeException("CellPadding", msg);
				}
				ViewState["CellPadding"] = value;
				ViewState.SetItemDirty("CellPadding",true);
			}
		}

		/// <summary>
		/// The width of the spaces between rows and columns.
		/// </summary>
		[
			Category("Layout"),
            DefaultValue(0),
            ResDescription("ATT_NavCalendar_CellSpacing")
		]
		public int CellSpacing
		{
			get
			{
				object obj = ViewState["CellSpacing"];
				if (obj != null)
				{
					return (int) obj;
				}
                else
                {
                    return _DefaultCellSpacing;
                }
			}
			set
			{
                // Same lower bound as CellPadding: values below -1 throw.
                if (value < -1)
                {
                    string msg = AssemblyResourceManager.GetString("EX_ValueLessThanMinusOne");
                    throw new ArgumentOutOfRangeException("CellPadding", msg);
                }
				ViewState["CellSpacing"] = value;
				ViewState.SetItemDirty("CellSpacing",true);
			}
		}
        internal int _DefaultCellSpacing = 0;

		/// <summary>
		/// the amount of calenders to be shown.
		/// </summary>
		[
			Category("Appearance"),
            DefaultValue(1),
            ResDescription("ATT_NavCalendar_DisplayMonths")
		]
		public int DisplayMonths
		{
			get
			{
				object obj = ViewState["DisplayMonths"];
				if (obj != null)
				{
					return (int) obj;
				}
				else
				{
					return _DefaultDisplayMonths;
				}
			}
			set
			{
				// At least one month is required; this count sets the loop length in
				// RenderDayPickers, the prev/next step in RenderDayPicker, the end of LastDay, and
				// the today row span in horizontal layout.
				if (value < 1)
				{
                    string msg = AssemblyResourceManager.GetString("EX_ValueLessThanOne");
                    throw new ArgumentOutOfRangeException("DisplayMonths", msg);
				}
				ViewState["DisplayMonths"] = value;
				ViewState.SetItemDirty("DisplayMonths",true);
			}
		}

		/// <summary>
		/// skip first periodes.
		/// </summary>
        [
            Category("Appearance"),
            DefaultValue(0),
            ResDescription("ATT_NavCalendar_MonthOffset")
        ]
		public int MonthOffset
		{
			get
			{
				object obj = ViewState["MonthOffset"];
				if (obj != null)
				{
					return (int) obj;
				}
				else
				{
                    return _DefaultMonthOffset;
				}
			}
            set
            {
                // There is no range check: a negative value starts the day pickers before
                // VisibleDate's month and a positive one after it; e.g. offset 1 with VisibleDate
                // in March starts at April.
                ViewState["MonthOffset"] = value;
                ViewState.SetItemDirty("MonthOffset", true);
            }
		}
        internal int _DefaultMonthOffset = 0;

		/// <summary>
		/// The width of the Calendar control.
		/// </summary>
        [
            Category("Appearance"),
            DefaultValue(typeof(Unit),"100%"),
            ResDescription("ATT_NavCalendar_Width")
        ]
		public override Unit Width
		{
			get
			{
				// Unit.Empty means never set, so the 100% default is reported; assigning
				// Unit.Empty therefore brings back 100%.
				if (base.Width.Equals(Unit.Empty))
				{
					return _DefaultWidth;
				}
				else
				{
					return base.Width;
				}
			}
			set
			{
				base.Width = value;
			}
		}

		/// <summary>
		/// The color of border.
		/// </summary>
        [
            ResDescription("ATT_NavCalendar_BorderColor"),
            Category("Appearance"),
            DefaultValue(typeof(Color), "Gray")
        ]
        public override Color BorderColor
        {
            get
            {
                // Color.Empty means never set, so Gray is reported; assigning Color.Empty brings
                // back Gray.
                if (base.BorderColor.Equals(Color.Empty))
                {
                    return _DefaultBorderColor;
                }
                else
                {
                    return base.BorderColor;
                }
            }
            set
            {
                base.BorderColor = value;
            }
        }

		/// <summary>
        /// If show the statistics of event numbers on days.
		/// </summary>
        [
            DefaultValue(false),
            ResDescription("ATT_NavCalendar_ShowDayStatistics")
        ]
        public bool ShowDayStatistics
        {
            get
            {
                // In day-picker mode SyncParentStatistics copies this flag to the parent's
                // EnableDayStatistics; RenderDay and GetDayStyle read DayStatistics only while it
                // is true.
                object obj = ViewState["ShowDayStatistics"];
                if (obj != null)
                {
                    return (bool)obj;
                }
                else
                {
                    return _DefaultShowDayStatistics;
                }
            }
            set
            {
                ViewState["ShowDayStatistics"] = value;
                ViewState.SetItemDirty("ShowDayStatistics", true);
            }
        }
        internal bool _DefaultShowDayStatistics = false;

		/// <summary>
        /// If show the statistics of event numbers on months.
		/// </summary>
        [
            DefaultValue(false),
            ResDescription("ATT_NavCalendar_ShowMonthStatistics")
        ]
        public bool ShowMonthStatistics
        {
            get
            {
                // In month-picker mode SyncParentStatistics copies this flag to the parent's
                // EnableMonthStatistics; RenderMonthPicker reads MonthStatistics only while it is
                // true.
                object obj = ViewState["ShowMonthStatistics"];
                if (obj != null)
                {
                    return (bool)obj;
                }
                else
                {
                    return _DefaultShowMonthStatistics;
                }
            }
            set
            {
                ViewState["ShowMonthStatistics"] = value;
                ViewState.SetItemDirty("ShowMonthStatistics", true);
            }
        }
        internal bool _DefaultShowMonthStatistics = false;

        /// <summary>
        /// Display a day picker with every day of every month in calendar. The default behavior is to display a month-picker when user clicks on the calendar's title.
        /// </summary>
        [
            DefaultValue(false),
            ResDescription("ATT_NavCalendar_DisplayDayPickerForMonth")
        ]
        public bool DisplayDayPickerForMonth
        {
            get
            {
                // Consulted only when the parent is in Month or MultiMonths mode; see Mode.
                object obj = ViewState["DisplayDayPickerForMonth"];
                if (obj != null)
                {
                    return (bool)obj;
                }
                else
                {
                    return _DefaultDisplayDayPickerForMonth;
                }
            }
            set
            {
                ViewState["DisplayDayPickerForMonth"] = value;
                ViewState.SetItemDirty("DisplayDayPickerForMonth", true);
            }
        }
        internal bool _DefaultDisplayDayPickerForMonth = false;

		/*
		 * The mode of NavCalendar, which is kept same with ParentCalendar.
		 * */
		#region Mode 
        private PickerMode Mode
        {
            get
            {
                // Maps the parent's mode to a picker layout: year modes get the year grid, month
                // modes get the month grid unless DisplayDayPickerForMonth asks for day grids, and
                // week, day and timeline modes get day grids. Any other mode leaves NotSet, so
                // RenderContents draws no picker body, FirstDay and LastDay stay at VisibleDate,
                // and SyncParentStatistics copies no flag.
                PickerMode mode = PickerMode.NotSet;
                switch (ParentEventCalendar.Mode)
                {
                    case CalendarMode.FullYear:
                    case CalendarMode.Year:
                        mode = PickerMode.YearPicker;
                        break;

                    case CalendarMode.MultiMonths:
                    case CalendarMode.Month:
                        if (this.DisplayDayPickerForMonth)
                        {
                            mode = PickerMode.DayPicker;
                        }
                        else
                        {
                            mode = PickerMode.MonthPicker;
                        }
                        break;

                    case CalendarMode.WorkWeek:
                    case CalendarMode.Week:
                    case CalendarMode.OutlookWeek:
                    case CalendarMode.Day:
                    case CalendarMode.ResourceDay:
                    case CalendarMode.GridDay:
                    case CalendarMode.Timeline:
                    case CalendarMode.TimelinePro:
                        mode = PickerMode.DayPicker;
                        break;
                    default:
                        break;
                }
                return mode;
            }
        }
		#endregion

		private DateTime FirstDay
		{
			get
			{
				// Start of the span this picker covers. Year picker: VisibleDate itself. Month
				// picker: 1 January of VisibleDate's year in Calendar. Day picker: first day of
				// the month MonthOffset months after VisibleDate; e.g. VisibleDate 15 March with
				// offset 1 gives 1 April.
				DateTime date = ParentEventCalendar.VisibleDate;
                switch (Mode)
                {
                    case PickerMode.YearPicker:
                        break;

                    case PickerMode.MonthPicker:
                        // Passing Calendar makes year, month and day be read in that calendar
                        // system, matching the GetYear call that produced the year.
                        date = new DateTime(Calendar.GetYear(ParentEventCalendar.VisibleDate), 1, 1, Calendar);
                        break;

                    case PickerMode.DayPicker:
                        date = Util.DateTimeUtil.GetFirstDayOfMonth(
                            Calendar.AddMonths(ParentEventCalendar.VisibleDate, MonthOffset),
                            Calendar);
                        break;

                    default:
                        break;
                }
				return date;
		    }

		}

		private DateTime LastDay
		{
			get
			{
				DateTime date = ParentEventCalendar.VisibleDate;
                switch (Mode)
                {
                    case PickerMode.YearPicker:
                        break;
                    case PickerMode.MonthPicker:
                        // Month picker: adds the year's length minus one to FirstDay, landing on
                        // the last day of that year; e.g. in a 366-day year, 1 January plus 365
                        // days is 31 December.
                        int days = Calendar.GetDaysInYear(Calendar.GetYear(ParentEventCalendar.VisibleDate));
                        date = Calendar.AddDays(FirstDay, days-1);
                        break;

                    case PickerMode.DayPicker:
                        // Day picker: last day of the final displayed month; e.g. VisibleDate in
                        // March with MonthOffset 1 and DisplayMonths 2 moves 2 + 1 - 1 = 2 months
                        // to May, giving 31 May, while FirstDay is 1 April.
                        date = Util.DateTimeUtil.GetLastDayOfMonth(
                            Calendar.AddMonths(ParentEventCalendar.VisibleDate, DisplayMonths + MonthOffset - 1),
                            Calendar);
                        break;
                }
				return date;
            }
		}

		#region Properties for styles

		/// <summary>
		/// The style of year-picker.
		/// </summary>
		[
			Category("Styles"),
			PersistenceMode(PersistenceMode.InnerProperty),
			NotifyParentProperty(true),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
            ResDescription("ATT_NavCalendar_YearStyle")
		]
		public TableItemStyle YearStyle
		{
			get
			{
				// Created lazily on first read; if the control is already tracking view state, the
				// new style starts tracking too, so later changes to it are recorded. The other
				// public style properties use the same pattern.
				if (_yearStyle == null)
				{
					_yearStyle = new TableItemStyle();
					if (IsTrackingViewState)
					{
						((IStateManager) _yearStyle).TrackViewState();
					}
				}
				return _yearStyle;
			}
        }
        /// <summary>
        /// Adds default styles to the customized YearStyle.
        /// </summary>
        private TableItemStyle CurrentYearStyle
        {
            get
            {
                // Builds a new style on every read: the default CSS class and centre alignment are
                // set first, then CopyFrom(YearStyle) overwrites only the properties the user has
                // set, so a user CssClass replaces the default class. Changing the returned object
                // does not change YearStyle.
                TableItemStyle ts = new TableItemStyle();
                ts.CssClass = "qwsec_NC_Year";
                ts.HorizontalAlign = HorizontalAlign.Center;
                ts.CopyFrom(YearStyle);
                return ts;
            }
        }

		/// <summary>
		/// The style of month-picker.
		/// </summary>
		[
			Category("Styles"),
			PersistenceMode(PersistenceMode.InnerProperty),
			NotifyParentProperty(true),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
            ResDescription("ATT_NavCalendar_MonthStyle")
		]
		public TableItemStyle MonthStyle
		{
			get
			{
				if (_monthStyle == null)
				{
					_monthStyle = new TableItemStyle();
					if (IsTrackingViewState)
					{
						((IStateManager) _monthStyle).TrackViewState();
					}
				}
				return _monthStyle;
			}
        }
        /// <summary>
        /// Adds default styles to the customized MonthStyle.
        /// </summary>
        private TableItemStyle CurrentMonthStyle
        {
            get
            {
                // Same layering as CurrentYearStyle, with the month class as the default;
                // RenderMonthPicker applies it to every month except the current one.
                TableItemStyle ts = new TableItemStyle();
                ts.CssClass = "qwsec_NC_Month";
                ts.HorizontalAlign = HorizontalAlign.Center;
                ts.CopyFrom(MonthStyle);
                return ts;
            }
        }

		/// <summary>
		/// The style of day-picker.
		/// </summary>
		[
			Category("Styles"),
			PersistenceMode(PersistenceMode.InnerProperty),
			NotifyParentProperty(true),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
            ResDescription("ATT_NavCalendar_DayStyle")
		]
		public TableItemStyle DayStyle
		{
			get
			{
				if (_dayStyle == null)
				{
					_dayStyle = new TableItemStyle();
					if (IsTrackingViewState)
					{
						((IStateManager) _dayStyle).TrackViewState();
					}
				}
				return _dayStyle;
			}
        }
        /// <summary>
        /// Adds default styles to the customized DayStyle.
        /// </summary>
        private TableItemStyle CurrentDayStyle
        {
            get
            {
                // Base layer for every day cell; GetDayStyle copies the selected, today,
                // other-month and busy styles over it.
                TableItemStyle ts = new TableItemStyle();
                ts.CssClass = "qwsec_NC_Day";
                ts.HorizontalAlign = HorizontalAlign.Center;
                ts.CopyFrom(DayStyle);
                return ts;
            }
        }

		/// <summary>
		/// The style of today.
		/// </summary>
		[
			Category("Styles"),
			PersistenceMode(PersistenceMode.InnerProperty),
			NotifyParentProperty(true),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
            ResDescription("ATT_NavCalendar_TodayStyle")
		]
		public TableItemStyle TodayStyle
		{
			get
			{
				if (_todayStyle == null)
				{
					_todayStyle = new TableItemStyle();
					if (IsTrackingViewState)
					{
						((IStateManager) _todayStyle).TrackViewState();
					}
				}
				return _todayStyle;
			}
        }
        /// <summary>
        /// Adds default styles to the customized TodayStyle.
        /// </summary>
        private TableItemStyle CurrentTodayStyle
        {
            get
            {
                // Same layering; GetDayStyle applies it when a date equals the parent's
                // TodaysDate, after the selected style, so anything it sets wins over selection.
                TableItemStyle ts = new TableItemStyle();
                ts.CssClass = "qwsec_NC_Today";
                ts.HorizontalAlign = HorizontalAlign.Center;
                ts.CopyFrom(TodayStyle);
                return ts;
            }
        }

		/// <summary>
		/// The style of days in range of user's ViewSelector and outside current month.
		/// </summary>
		[
			Category("Styles"),
			PersistenceMode(PersistenceMode.InnerProperty),
			NotifyParentProperty(true),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
            ResDescription("ATT_NavCalendar_OtherMonthDayStyle")
		]
		public TableItemStyle OtherMonthDayStyle
		{
			get
			{
				if (_otherMonthDayStyle == null)
				{
					_otherMonthDayStyle = new TableItemStyle();
					if (IsTrackingViewState)
					{
						((IStateManager) _otherMonthDayStyle).TrackViewState();
					}
				}
				return _otherMonthDayStyle;
			}
        }
        /// <summary>
        /// Adds default styles to the customized OtherMonthDayStyle.
        /// </summary>
        private TableItemStyle CurrentOtherMonthDayStyle
        {
            get
            {
                // Same layering; GetDayStyle applies it to leading and trailing days that belong
                // to a neighbouring month.
                TableItemStyle ts = new TableItemStyle();
                ts.CssClass = "qwsec_NC_OtherMonthDay";
                ts.HorizontalAlign = HorizontalAlign.Center;
                ts.CopyFrom(OtherMonthDayStyle);
                return ts;
            }
        }

		/// <summary>
		/// The style of selected items.
		/// </summary>
		[
			Category("Styles"),
			PersistenceMode(PersistenceMode.InnerProperty),
			NotifyParentProperty(true),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
            ResDescription("ATT_NavCalendar_SelectedItemStyle")
		]
		public TableItemStyle SelectedItemStyle
		{
			get
			{
				if (_selectedItemStyle == null)
				{
					_selectedItemStyle = new TableItemStyle();
					if (IsTrackingViewState)
					{
						((IStateManager) _selectedItemStyle).TrackViewState();
					}
				}
				return _selectedItemStyle;
			}
        }
        /// <summary>
        /// Adds default styles to the customized SelectedItemStyle.
        /// </summary>
        private TableItemStyle CurrentSelectedItemStyle
        {
            get
            {
                // Used for the current year or month in the grids and for days inside the parent's
                // visible range.
                TableItemStyle ts = new TableItemStyle();
                ts.CssClass = "qwsec_NC_SelectedItem";
                ts.HorizontalAlign = HorizontalAlign.Center;
                ts.CopyFrom(SelectedItemStyle);
                return ts;
            }
        }

		/// <summary>
		/// The style of days has events.
		/// </summary>
		[
			Category("Styles"),
			PersistenceMode(PersistenceMode.InnerProperty),
			NotifyParentProperty(true),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
            ResDescription("ATT_NavCalendar_BusyDayStyle")
		]
		public TableItemStyle BusyDayStyle
		{
			get
			{
				if (_busyDayStyle == null)
				{
					_busyDayStyle = new TableItemStyle();
					if (IsTrackingViewState)
					{
						((IStateManager) _busyDayStyle).TrackViewState();
					}
				}
				return _busyDayStyle;
			}
        }
        /// <summary>
        /// Adds default styles to the customized BusyDayStyle.
        /// </summary>
        private TableItemStyle CurrentBusyDayStyle
        {
            get
            {
                // Same layering; applied only to days of the shown month that have a positive
                // event count while ShowDayStatistics is on.
                TableItemStyle ts = new TableItemStyle();
                ts.CssClass = "qwsec_NC_BusyDay";
                ts.HorizontalAlign = HorizontalAlign.Center;
                ts.CopyFrom(BusyDayStyle);
                return ts;
            }
        }

		/// <summary>
		/// The style of title.
		/// </summary>
		[
			Category("Styles"),
			PersistenceMode(PersistenceMode.InnerProperty),
			NotifyParentProperty(true),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
            ResDescription("ATT_NavCalendar_TitleStyle")
		]
		public TableItemStyle TitleStyle
		{
			get
			{
				if (_titleStyle == null)
				{
					_titleStyle = new TableItemStyle();
					if (IsTrackingViewState)
					{
						((IStateManager) _titleStyle).TrackViewState();
					}
				}
				return _titleStyle;
			}
        }
        /// <summary>
        /// Adds default styles to the customized TitleStyle.
        /// </summary>
        private TableItemStyle CurrentTitleStyle
        {
            get
            {
                // Used on the outer title cell and the title text cell, and as the base of
                // CurrentNextPrevStyle.
                TableItemStyle ts = new TableItemStyle();
                ts.CssClass = "qwsec_NC_Title";
                ts.HorizontalAlign = HorizontalAlign.Center;
                ts.CopyFrom(TitleStyle);
                return ts;
            }
        }

		/// <summary>
		/// The style of previous and next hyperlink.
		/// </summary>
		[
			Category("Styles"),
			PersistenceMode(PersistenceMode.InnerProperty),
			NotifyParentProperty(true),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
            ResDescription("ATT_NavCalendar_NextPrevStyle")
		]
		public TableItemStyle NextPrevStyle
		{
			get
			{
				if (_nextprevStyle == null)
				{
					_nextprevStyle = new TableItemStyle();
					if (IsTrackingViewState)
					{
						((IStateManager) _nextprevStyle).TrackViewState();
					}
				}
				return _nextprevStyle;
			}
        }
        /// <summary>
        /// Adds default styles to the customized NextPrevStyle.
        /// </summary>
        private TableItemStyle CurrentNextPrevStyle
        {
            get
            {
                TableItemStyle ts = new TableItemStyle();
                // to inherit the style of title, in case the style of next/prev isn't set explicitly.
                ts.CopyFrom(CurrentTitleStyle); 
                // Set after the title copy so the title's class is replaced, and before
                // NextPrevStyle is copied so a user-set class still wins.
                ts.CssClass = "qwsec_NC_NextPrev";
                ts.CopyFrom(NextPrevStyle);
                return ts;
            }
        }

		/// <summary>
		/// The style of title containing Weeks of year and names of days.
		/// </summary>
		[
			Category("Styles"),
			PersistenceMode(PersistenceMode.InnerProperty),
			NotifyParentProperty(true),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
            ResDescription("ATT_NavCalendar_DayNameStyle")
		]
		public TableItemStyle DayNameStyle
		{
			get
			{
				// Created lazily on first read and reused afterwards.
				if (_DayNameStyle == null)
				{
					_DayNameStyle = new TableItemStyle();
				}
				return _DayNameStyle;
			}
        }
        /// <summary>
        /// Adds default styles to the customized DayNameStyle.
        /// </summary>
        private TableItemStyle CurrentDayNameStyle
        {
            get
            {
                // Same layering as the other Current styles; RenderDayPickerHeaderRow builds it
                // again for each of the seven day-name cells.
                TableItemStyle ts = new TableItemStyle();
                ts.CssClass = "qwsec_NC_DayName";
                ts.HorizontalAlign = HorizontalAlign.Center;
                ts.CopyFrom(DayNameStyle);
                return ts;
            }
        }

        /// <summary>
        /// Represents the style of today panel at bottom of calendar
        /// </summary>
        [
            Category("Styles"),
            PersistenceMode(PersistenceMode.InnerProperty),
            NotifyParentProperty(true),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
            ResDescription("ATT_NavCalendar_TodayPanelStyle")
        ]
        public TableItemStyle TodayPanelStyle
        {
            get
            {
                if (_todayPanelStyle == null)
                {
                    _todayPanelStyle = new TableItemStyle();
                    if (IsTrackingViewState)
                    {
                            ((IStateManager)_todayPanelStyle).TrackViewState();
                    }
                }
                return _todayPanelStyle;
            }
        }
        /// <summary>
        /// Adds default styles to the customized TodayPanelStyle.
        /// </summary>
        private TableItemStyle CurrentTodayPanelStyle
        {
            get
            {
                // Applied to the today cell and again to its label and link, so the panel's
                // colours and font reach the text inside.
                TableItemStyle ts = new TableItemStyle();
                ts.CssClass = "qwsec_NC_TodayPanel";
                ts.HorizontalAlign = HorizontalAlign.Center;
                ts.CopyFrom(TodayPanelStyle);
                return ts;
            }
        }
		#endregion

        #region instance variables
        /// <summary>
        /// Backing fields for the lazily created public style properties; each stays null until its
        /// property is first read.
        /// </summary>
        private TableItemStyle _yearStyle = null;
        private TableItemStyle _monthStyle = null;
        private TableItemStyle _dayStyle = null;
        private TableItemStyle _todayStyle = null;
        private TableItemStyle _otherMonthDayStyle = null;
        private TableItemStyle _selectedItemStyle = null;
        private TableItemStyle _busyDayStyle = null;
        private TableItemStyle _titleStyle = null;
        private TableItemStyle _nextprevStyle = null;
        private TableItemStyle _DayNameStyle = null;
        private TableItemStyle _todayPanelStyle = null;
        #endregion

        /// <summary>
        /// Appended to ClientID to form the id of the hidden popup div; e.g. a ClientID of NavCal1
        /// gives NavCal1_DIV.
        /// </summary>
        internal string DivSuffix = "_DIV";
        /// <summary>
        /// Fallbacks returned by the getters when ViewState has no entry; their values match the
        /// DefaultValue attributes on the corresponding properties.
        /// </summary>
        internal bool _DefaultShowStatisticsToolTipOnly=true;
        internal string _DefaultStatisticsToolTipFormat="{EventNumber} event(s)";
        internal DayNameFormat _DefaultDayNameFormat=DayNameFormat.Short;
        internal string _DefaultTodayTitle = "Today is: ";
        internal string _DefaultNextText = "&gt;";
        internal string _DefaultPrevText = "&lt;";
        internal bool _DefaultShowGridLines=true;
        internal int _DefaultCellPadding=2;
        internal int _DefaultDisplayMonths=1;
        internal Unit _DefaultWidth=Unit.Percentage(100);
        internal Color _DefaultBorderColor = Color.Gray;

		#region override methods

		/// <summary>
		/// Overrides CreateChildControls.
		/// </summary>
		protected override void CreateChildControls()
		{
			// Removes existing children, builds the hierarchy, then clears child view state so
			// stale entries are not applied to newly created children; visible output is written
			// directly by RenderContents rather than through child controls.
			Controls.Clear();

			CreateControlHierarchy();

			ClearChildViewState();
		}

		private void CreateControlHierarchy()
		{
		}

		/// <summary>
		/// Resolving ParentToolbar registers this calendar with the toolbar, so the toolbar has its
		/// NC button even when it renders before this calendar.
		/// </summary>
		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			// Runs after base.OnPreRender; if resolution fails here, RenderContents reads
			// ParentToolbar again and gets another lookup attempt.
			Toolbar toolbar = ParentToolbar;
		}

        #endregion

        #region rendering implements

        /// <summary>
		/// Overrides Render.
		/// </summary>
		protected override void Render(HtmlTextWriter writer)
		{
            // Wraps the incoming writer before base rendering, so the outer tag, its attributes
            // and RenderContents all write through the wrapper.
            ECHtmlTextWriter w = new ECHtmlTextWriter(writer);
            base.Render(w);
		}

		/// <summary>
		/// Overrides RenderContents.
		/// </summary>
		protected override void RenderContents(HtmlTextWriter writer)
		{
            // Returns without drawing when CheckParentAndAlarm reports false; every later step
            // dereferences ParentEventCalendar, so this check must stay first.
            bool checkEnough = CheckParentAndAlarm(writer);
            if (!checkEnough) return;

            // return while it's not supported by edition.
            bool check = Util.Render.EditionCheck(ParentEventCalendar.AuthorizedControls, "NavCalendar");
            if (!check) return;

            // Skin loading happens here, at render time, on every render where PropertySkin is
            // set, and before any of the properties below are read.
            if (this.PropertySkin.Length > 0)
            {
                SkinFileHelper helper = new SkinFileHelper();

                helper.GetNavCalendarDefaultProperties(this, helper.GetPropertySkinFile(this.ParentEventCalendar, this.PropertySkin));
            }

            writer.Write("<!-- Rennoria EventCalendar NavCalendar start -->");

            // Column span for the today row: 1 for day pickers, where each month sits in one outer
            // cell, and 3 for the year and month grids, which are three cells wide.
            int colSpan = 1;
            // A configured id alone is enough to count as a popup, even if the toolbar lookup
            // failed.
            bool popup = ParentToolbar != null ||
                ParentToolbarId.Length > 0;

            bool hide;
            // At design time the table is always shown inline, preceded by a notice if it is a
            // popup; at run time a popup table is wrapped in a div styled display:none.
            if (Util.IsDesignMode(this))
            {
                hide = false;
                if (popup)
                {
                    RenderPopupAlarmForDesignMode(writer);
                }
            }
            else
            {
                hide = popup;
            }

            if (hide)
            {
                // The wrapper div is hidden and absolutely positioned, with a white background and
                // a black border; its id is ClientID followed by DivSuffix.
                writer.AddStyleAttribute("display", "none");
                writer.AddStyleAttribute("position", "absolute");
                writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor, "white");
                writer.AddStyleAttribute("border", Util.Render.GetBorderHtml(Color.Black));
                writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + this.DivSuffix);
                writer.RenderBeginTag(HtmlTextWriterTag.Div);
            }

            // Applies the control's own attributes and style to the table itself, then adds
            // collapsed borders after them.
            AddAttributesToRender(writer);
            writer.AddStyleAttribute(HtmlTextWriterStyle.BorderCollapse, "collapse");

            writer.RenderBeginTag(HtmlTextWriterTag.Table);

            // Chooses the body by picker layout; NotSet draws no body, so only the today row
            // follows.
            switch (Mode)
            {
                case PickerMode.YearPicker:
                    colSpan = 3;
                    RenderYearPicker(writer);
                    break;

                case PickerMode.MonthPicker:
                    colSpan = 3;
                    RenderMonthPicker(writer);
                    break;

                case PickerMode.DayPicker:
                    RenderDayPickers(writer);
                    break;
            }

            // The today row is written in every layout, after the picker body and inside the same
            // table.
            RenderTodayPanelRow(writer, colSpan);
            writer.RenderEndTag(); // table end

            if (hide)
            {
                // The div is closed only if it was opened, matching the earlier hide check, so the
                // tags stay balanced.
                writer.RenderEndTag(); // div end
            }

            writer.Write("<!-- Rennoria EventCalendadr NavCalendar end -->");
		}

       
        private void RenderPopupAlarmForDesignMode(HtmlTextWriter writer)
        {
            // Builds a red, italic, wrapping Panel around a localized notice and renders it
            // straight to the writer; the panel is never added to the control tree.
            Panel alarm = new Panel();
            alarm.ForeColor = Color.Red;
            alarm.Font.Italic = true;
            alarm.Wrap = true;
            alarm.Controls.Add(new LiteralControl(AssemblyResourceManager.GetString("INFO_PopupNavCalendarDesignMode")));
            alarm.RenderControl(writer);
        }

		/// <summary>
		/// The bottom row to represent today's date.
		/// </summary>
		private void RenderTodayPanelRow(HtmlTextWriter writer, int columnSpan)
		{
			TableCell cell = new TableCell();
			// With months side by side the span is multiplied so the cell stretches under all of
			// them; e.g. a span of 1 with 2 months gives 2.
			if (Direction == NavCalendarDirection.Horizontal)
			{
				columnSpan = columnSpan * DisplayMonths;
			}
			cell.ColumnSpan = columnSpan;
			cell.ControlStyle.CopyFrom(CurrentTodayPanelStyle);
			cell.Wrap = false;

			Label todayTitle = new Label();
			// The label takes the same panel style as the cell before
			// ClearUnsafeStyleWithBackground adjusts it; the date link below gets the same pair of
			// steps.
			todayTitle.ControlStyle.CopyFrom(CurrentTodayPanelStyle);
            Util.Render.ClearUnsafeStyleWithBackground(todayTitle);
			todayTitle.Text = TodayTitle;
			cell.Controls.Add(todayTitle);

			HyperLink todayDate = new HyperLink();
			// The visible text uses TodayFormat, but the postback argument is the date part of
			// TodaysDate formatted with the provider's general pattern, so the two strings can
			// differ; this link sends DayClicked, while the other links send NavCalendarClicked.
			todayDate.Text = ParentEventCalendar.TodaysDate.ToString(TodayFormat, ParentEventCalendar.DateTimeFormat);
			todayDate.NavigateUrl =	Util.StringUtil.GetPostBackString(Page, ParentEventCalendar, 
				"DayClicked," + ParentEventCalendar.TodaysDate.Date.ToString(ParentEventCalendar.DateTimeFormat));

			// to disable other behavior of hyper link style.
			todayDate.ControlStyle.CopyFrom(CurrentTodayPanelStyle);
            Util.Render.ClearUnsafeStyleWithBackground(todayDate);
			cell.Controls.Add(todayDate);
			// Because this call comes before RenderControl, whatever is done to the passed link
			// and cell in response still appears in the output; the other OnControlCreated calls
			// follow the same order.
			ControlEventArgs e = new ControlEventArgs(WhichControl.NavCalendar_Today, todayDate, cell, ParentEventCalendar.TodaysDate.Date.ToString(ParentEventCalendar.DateTimeFormat));
			OnControlCreated(e);

			// A spacer row comes first: a single cell holding RenderSpacer output at run time and
			// left empty at design time.
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);		
			writer.RenderBeginTag(HtmlTextWriterTag.Td);	
            if (!Util.IsDesignMode(this))
            {
                Util.Render.RenderSpacer(writer, ParentEventCalendar, "5", "1");
            }
            writer.RenderEndTag(); // td end

			writer.RenderEndTag(); // tr end
			// The today cell then goes in its own row; the TableCell writes its own td.
			writer.RenderBeginTag(HtmlTextWriterTag.Tr); 
			cell.RenderControl(writer);
			writer.RenderEndTag();
		}

		private void RenderTitleRow(HtmlTextWriter writer, string title, DateTime prevDate, DateTime nextDate, int colSpan, bool showPrevNext)
		{
			ControlEventArgs e = null;

			// Writes one outer row whose single cell spans colSpan columns and holds a nested
			// full-width table with up to three cells: prev link, title, next link.
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			// AddAttributesToRender queues attributes for the next RenderBeginTag, which is the td
			// below, not the tr already opened.
			CurrentTitleStyle.AddAttributesToRender(writer);
			writer.AddAttribute(HtmlTextWriterAttribute.Colspan, colSpan.ToString());
			writer.AddAttribute(HtmlTextWriterAttribute.Wrap, "false");
			writer.RenderBeginTag(HtmlTextWriterTag.Td);

			// Zero padding, spacing and border keep the nested table flush inside the title cell.
			writer.AddAttribute(HtmlTextWriterAttribute.Width, Unit.Percentage(100).ToString());
			writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
			writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
			writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");

			writer.RenderBeginTag(HtmlTextWriterTag.Table);
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);

			// The prev and next links appear only when showPrevNext is true; the year and month
			// grids always pass true, and day pickers pass true only for the first month.
			if (showPrevNext)
			{
				// prev
				TableCell cell = new TableCell();
				cell.HorizontalAlign = HorizontalAlign.Left;

				HyperLink link = new HyperLink();
				link.ControlStyle.CopyFrom(CurrentNextPrevStyle);
				link.Text = PrevText;
				// The postback argument is NavCalendarClicked followed by the target date
				// formatted with the parent's DateTimeFormat; the same date string is passed to
				// OnControlCreated below.
				link.NavigateUrl = Util.StringUtil.GetPostBackString(Page, ParentEventCalendar, 
					"NavCalendarClicked," + prevDate.ToString(ParentEventCalendar.DateTimeFormat));
                Util.Render.ClearUnsafeStyle(link);

				cell.Controls.Add(link);
				e = new ControlEventArgs(WhichControl.NavCalendar_Prev, link, cell, prevDate.ToString(ParentEventCalendar.DateTimeFormat));
				OnControlCreated(e);
				cell.RenderControl(writer);
			}

			// title
			TableCell cell2 = new TableCell();
			cell2.ControlStyle.CopyFrom(CurrentTitleStyle);
			cell2.Wrap = false;
			// TableCell writes Text without encoding; here the title comes from a year number or a
			// month name.
			cell2.Text = title;
			// The title cell has no inner control, so the cell itself is passed as the control and
			// the container argument is null.
			e = new ControlEventArgs(WhichControl.NavCalendar_Title, cell2, null, title);
			OnControlCreated(e);
			cell2.RenderControl(writer);

			if (showPrevNext)
			{
				// next
				TableCell cell = new TableCell();
				cell.HorizontalAlign = HorizontalAlign.Right;

				HyperLink link = new HyperLink();
				link.ControlStyle.CopyFrom(CurrentNextPrevStyle);
				link.Text = NextText;
				link.NavigateUrl = Util.StringUtil.GetPostBackString(Page, ParentEventCalendar, 
					"NavCalendarClicked," + nextDate.ToString(ParentEventCalendar.DateTimeFormat));
                Util.Render.ClearUnsafeStyle(link);

				cell.Controls.Add(link);
				e = new ControlEventArgs(WhichControl.NavCalendar_Next, link, cell, nextDate.ToString(ParentEventCalendar.DateTimeFormat));
				OnControlCreated(e);
				cell.RenderControl(writer);
			}
		
			// Closes the four tags opened above in reverse order: inner row, nested table, outer
			// cell, outer row.
			writer.RenderEndTag(); // tr end
			writer.RenderEndTag(); // table end
			writer.RenderEndTag(); // cell end
			writer.RenderEndTag(); // outer tr end
		}

		private void RenderYearPicker(HtmlTextWriter writer)
		{
			// Shows a 3x3 grid of nine consecutive years centred on VisibleDate's year, and
			// prev/next jump nine years so pages follow on without overlap; e.g. 2020 shows 2016
			// to 2024, and next moves to 2029, showing 2025 to 2033.
			int year = Calendar.GetYear(ParentEventCalendar.VisibleDate);
			int month = Calendar.GetMonth(ParentEventCalendar.VisibleDate);
			int day = Calendar.GetDayOfMonth(ParentEventCalendar.VisibleDate);

			RenderTitleRow(writer, 
				year.ToString(), 
				Calendar.AddYears(ParentEventCalendar.VisibleDate, -9),
				Calendar.AddYears(ParentEventCalendar.VisibleDate, 9), 
				3,
				true);

			for (int i=-1; i<2; i++)
			{
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
				for (int j=-1; j<2; j++)
				{
					TableCell cell = new TableCell();
					HyperLink link = new HyperLink();
					// Row i and column j both run from -1 to 1, so the offset i*3+j covers -4 to
					// +4 in reading order.
					int iYear = year + i * 3 + j;
					link.Text = iYear.ToString();
					// Keeps VisibleDate's month and day and clamps the day to the target month's
					// length; e.g. 29 February moved to a non-leap year becomes 28 February.
					int max = Calendar.GetDaysInMonth(iYear, month);
					int t = day > max ? max : day;
					DateTime dt = new DateTime(iYear, month, t, Calendar);
					// The current year gets the selected style and no NavigateUrl, so it is not a
					// link target.
					if(iYear != year)
					{
						cell.ControlStyle.CopyFrom(CurrentYearStyle);
						link.NavigateUrl = Util.StringUtil.GetPostBackString(Page, ParentEventCalendar, 
							"NavCalendarClicked," + dt.ToString(this.DateTimeFormat));
						link.ControlStyle.CopyFrom(CurrentYearStyle);
					}
					else
					{
						cell.ControlStyle.CopyFrom(CurrentSelectedItemStyle);
						link.ControlStyle.CopyFrom(CurrentSelectedItemStyle);
					}
                    Util.Render.ClearUnsafeStyleWithBackground(link);
					cell.Controls.Add(link);
					ControlEventArgs e = new ControlEventArgs(WhichControl.NavCalendar_Year, link, cell, dt.ToString(this.DateTimeFormat));
					OnControlCreated(e);
					cell.RenderControl(writer);
				}
				writer.RenderEndTag();
			}
		}

		private void RenderMonthPicker(HtmlTextWriter writer)
		{
			DateTime date = ParentEventCalendar.VisibleDate;

			int year = Calendar.GetYear(date);
			int month = Calendar.GetMonth(date);

			// Prev and next move a whole year; the grid below is four rows of three months,
			// January to December.
			RenderTitleRow(writer, year.ToString(),
				Calendar.AddYears(date, -1), Calendar.AddYears(date, 1), 3, true);
			int day = Calendar.GetDayOfMonth(date);
			// Three equal columns share the width.
			Unit width = Unit.Percentage(33.3);
			for (int i=0; i<4; i++)
			{

				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
				for (int j=1; j<4; j++)
				{
					TableCell cell = new TableCell();
					cell.Width = width;

					HyperLink link = new HyperLink();
					// Maps row i (0 to 3) and column j (1 to 3) to months 1 to 12; e.g. row 2,
					// column 2 is month 8.
					int iMonth = i * 3 + j;
					link.Text = DateTimeFormat.GetAbbreviatedMonthName(iMonth);
					// show statistics in tool tip if having events on that month.
					if (ShowMonthStatistics)
					{
						// A null or empty statistics table skips the lookup altogether.
						if (ParentEventCalendar.MonthStatistics != null && ParentEventCalendar.MonthStatistics.Count > 0)
						{
							// Month counts are keyed by year*100 + month; e.g. March 2024 is
							// 202403.
							int designator = year * 100 + iMonth;
							if (ParentEventCalendar.MonthStatistics.ContainsKey(designator))
							{
								int n = (int)ParentEventCalendar.MonthStatistics[designator];
								// A zero count adds neither text nor tooltip.
								if (n > 0)
								{
									if (!ShowStatisticsToolTipOnly)
									{
										link.Text += "(" + n.ToString()+")";
									}

									string msg = StatisticsToolTipFormat;
									msg = Util.StringUtil.IgnoreCaseReplace(msg, "{EventNumber}", n.ToString());
									link.ToolTip = msg;
								}
							}
						}
					}
					// Clamps VisibleDate's day to the month's length; e.g. from 31 January the
					// February link carries 28 or 29 February and the April link 30 April.
					int max = Calendar.GetDaysInMonth(year, iMonth);
					int t = day;
					if (t > max)
					{
						t = max;
					}
					DateTime dt = new DateTime(year, iMonth, t, Calendar);
					// The current month gets the selected style and no NavigateUrl, so it is not a
					// link target.
					if(iMonth != month)
					{
						cell.ControlStyle.CopyFrom(CurrentMonthStyle);
						link.NavigateUrl = Util.StringUtil.GetPostBackString(Page, ParentEventCalendar, 
							"NavCalendarClicked," + dt.ToString(ParentEventCalendar.DateTimeFormat));
						link.ControlStyle.CopyFrom(CurrentMonthStyle);
					}
					else
					{
						cell.ControlStyle.CopyFrom(CurrentSelectedItemStyle);
						link.ControlStyle.CopyFrom(CurrentSelectedItemStyle);
					}
                    Util.Render.ClearUnsafeStyleWithBackground(link);
					cell.Controls.Add(link);
					ControlEventArgs e = new ControlEventArgs(WhichControl.NavCalendar_Month, link, cell,
						dt.ToString(ParentEventCalendar.DateTimeFormat));
					OnControlCreated(e);
					cell.RenderControl(writer);
				}
				writer.RenderEndTag();
			}
		}

		private void RenderDayPickerHeaderRow(HtmlTextWriter writer)
		{
			// FirstDayOfWeek is a DayOfWeek, 0 for Sunday to 6 for Saturday; anything above 6 is
			// folded back by 7 before use.
			int first = (int)DateTimeFormat.FirstDayOfWeek;
			if (first > 6)
			{
				first = first - 7;
			}
			// Each of the seven columns gets a seventh of the width.
			Unit width = Unit.Percentage(14.285714285714286); // 100% / 7;

			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			for (int i=0; i<7; i++)
			{
				// Rotates the week to start at the culture's first day; e.g. with Monday (1)
				// first, i = 6 gives t = 7, which wraps to 0, Sunday, in the last column.
				int t = first + i;
				if (t > 6)
				{
					t = t - 7;
				}
				DayOfWeek day = (DayOfWeek)t;
				string strDay = string.Empty;
				strDay =
					DateTimeUtil.GetDayName(DayNameFormat, day, ParentEventCalendar.DateTimeFormat);

				// Its attributes are queued for the td opened two lines below.
				CurrentDayNameStyle.AddAttributesToRender(writer);
				writer.AddAttribute(HtmlTextWriterAttribute.Width, width.ToString());
				writer.AddAttribute(HtmlTextWriterAttribute.Wrap, "false");
				writer.RenderBeginTag(HtmlTextWriterTag.Td);
				writer.Write(strDay);
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
		}

		private void RenderDayPickers(HtmlTextWriter writer)
		{
			// Starts MonthOffset months after VisibleDate, the same start FirstDay uses, and shows
			// DisplayMonths consecutive months.
			DateTime firstDay = ParentEventCalendar.VisibleDate;

			// data source setting:
			firstDay = Calendar.AddMonths(firstDay, MonthOffset);

			// Horizontal: one shared row with one cell per month. Vertical: each month gets its
			// own row, and from the second month on an empty row is written before it as a
			// separator.
			if (Direction == NavCalendarDirection.Horizontal)
			{
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			}
			for (int i=0; i<DisplayMonths; i++)
			{
				DateTime date = Calendar.AddMonths(firstDay, i);
				if (i > 0 && Direction == NavCalendarDirection.Vertical)
				{
					writer.RenderBeginTag(HtmlTextWriterTag.Tr);
					writer.RenderEndTag();
				}

				if (Direction == NavCalendarDirection.Vertical)
				{
					writer.RenderBeginTag(HtmlTextWriterTag.Tr);
				}
				// Top alignment keeps months with different numbers of week rows (four to six)
				// level at the top when they sit side by side.
				writer.AddAttribute(HtmlTextWriterAttribute.Valign, VerticalAlign.Top.ToString());
				writer.RenderBeginTag(HtmlTextWriterTag.Td);
				// Only the first month carries prev/next, and those links step by DisplayMonths,
				// so the whole block of months moves together.
				bool showPrevNext = (i == 0) ? true : false;
				RenderDayPicker(writer, date, showPrevNext);

				writer.RenderEndTag();
				if (Direction == NavCalendarDirection.Vertical)
				{
					writer.RenderEndTag();
				}
			}
			if (Direction == NavCalendarDirection.Horizontal)
			{
				writer.RenderEndTag();
			}
		}

		private void RenderDayPicker(HtmlTextWriter writer, DateTime date, bool showPrevNext)
		{
			int year = Calendar.GetYear(date);
			int month = Calendar.GetMonth(date);
			string strMonth = string.Empty;
			// The title is either the bare month name or the date in the culture's year-month
			// pattern, depending on the parent's month-week title setting.
			if (ParentEventCalendar.MonthWeek.TitleFormat == MonthWeekTitleFormat.MonthName)
			{
				strMonth = DateTimeFormat.GetMonthName(Calendar.GetMonth(date));
			}
			else
			{
				strMonth = date.ToString(DateTimeFormat.YearMonthPattern, DateTimeFormat);
			}
			writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "2");
			writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
			writer.AddAttribute(HtmlTextWriterAttribute.Width, Unit.Percentage(100).ToString());
			writer.AddStyleAttribute(HtmlTextWriterStyle.BorderCollapse, "collapse");
			writer.RenderBeginTag(HtmlTextWriterTag.Table);
			
			// Prev and next move by DisplayMonths using DateTime.AddMonths; e.g. with two months
			// shown and this month March, prev carries January and next May.
			RenderTitleRow(writer, strMonth, date.AddMonths(-DisplayMonths), date.AddMonths(DisplayMonths), 7, showPrevNext);
			RenderDayPickerHeaderRow(writer);

			DateTime t = DateTimeUtil.GetFirstDayOfMonth(date, Calendar,true);
			// The step back from the first of the month to the week start; e.g. a Monday (1) week
			// start and a month starting on Thursday (4) gives -3, while a month starting on
			// Sunday (0) gives 1, which becomes -6, so the grid always opens on or before day one.
			int offset = (int)DateTimeFormat.FirstDayOfWeek - (int)Calendar.GetDayOfWeek(t);
			// for VB syntex compatible: valid List items are numbers from -6 to 0
			if (offset > 0)
			{
				offset = offset - 7;
			}
			DateTime dayOne = Calendar.AddDays(t, offset);
			while (true)
			{
				// Week rows continue until a row would start in a later month than the one shown,
				// comparing year*100 + month so December to January also stops; a month takes four
				// to six rows and the last row may run into the next month.
				if (Calendar.GetYear(dayOne) * 100 + Calendar.GetMonth(dayOne) > year * 100 + month)
				{
					break;
				}
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
				for (int i=0; i<7; i++)
				{
					// Days of neighbouring months are still rendered, and GetDayStyle gives them
					// the other-month style.
					DateTime day = Calendar.AddDays(dayOne, i);
					RenderDay(writer, day, date);
				}
				writer.RenderEndTag();
				dayOne = Calendar.AddDays(dayOne, 7);
			}
			writer.RenderEndTag();
		}

		private void RenderDay(HtmlTextWriter writer, DateTime dateToRender, DateTime dateToCompare)
		{
			// The style is computed once and copied to both the cell and the link, so the link's
			// own colours follow the cell's.
			TableItemStyle dayStyle = GetDayStyle(dateToRender, dateToCompare);

			TableCell cell = new TableCell();
			cell.ControlStyle.CopyFrom(dayStyle);
			HyperLink link = new HyperLink();
            link.ControlStyle.CopyFrom(dayStyle); // use for: link default foreground color with Color.Black.
            Util.Render.ClearUnsafeStyleWithBackground(link);

			// The text is the day of month taken from the parent's Calendar.
			link.Text = ParentEventCalendar.Calendar.GetDayOfMonth(dateToRender).ToString();

			// show statistics if enable:
			if (ShowDayStatistics)
			{
				// The lookup is by exact DateTime equality, time of day included.
				if ( ParentEventCalendar.DayStatistics != null
					&& ParentEventCalendar.DayStatistics.ContainsKey(dateToRender))
				{
					int n = (int)ParentEventCalendar.DayStatistics[dateToRender];
					if (n > 0)
					{
						if (!ShowStatisticsToolTipOnly)
						{
							link.Text = link.Text + "(" + n.ToString()+")";
						}

						string msg = StatisticsToolTipFormat;
						msg = Util.StringUtil.IgnoreCaseReplace(msg, "{EventNumber}", n.ToString());
						link.ToolTip = msg;
					}
				}
			}
			string script = "";
			// Days already inside the parent's visible range get no NavigateUrl; every other day
			// posts NavCalendarClicked with its date.
			if (!IsEventCalendarDays(dateToRender))
			{
				script = Util.StringUtil.GetPostBackString(Page, ParentEventCalendar, 
					"NavCalendarClicked," + dateToRender.Date.ToString(DateTimeFormat));
				link.NavigateUrl = script;
			}

			cell.Controls.Add(link);
			ControlEventArgs e = new ControlEventArgs(WhichControl.NavCalendar_Day, link, cell,
				dateToRender.Date.ToString(ParentEventCalendar.DateTimeFormat));
			OnControlCreated(e);
			cell.RenderControl(writer);
		}

		private TableItemStyle GetDayStyle(DateTime date, DateTime dateToCompare)
		{
			// Layers styles in rising priority: day, selected (inside the parent's range), today,
			// then either other-month or busy. Each CopyFrom overwrites only the properties it
			// sets, so a later layer wins only where it sets something; e.g. today inside the
			// selected range keeps every selected setting that the today style leaves unset.
			TableItemStyle style = new TableItemStyle();

			// day style
			style.CopyFrom(CurrentDayStyle);

			// selected style
			if (IsEventCalendarDays(date))
			{
				style.CopyFrom(CurrentSelectedItemStyle);
			}
			// today style
			if (date.Date == ParentEventCalendar.TodaysDate.Date)
			{
				style.CopyFrom(CurrentTodayStyle);
			}

			// other month day style
			if (Calendar.GetMonth(date) != Calendar.GetMonth(dateToCompare))
			{
				style.CopyFrom(CurrentOtherMonthDayStyle);
			} 
			else
			{
				// busy style are not supported 
				// outside current month range(34 days) to avoid lookup a 2-dimension array.
				try
				{
					// The busy style applies only when statistics are on and the count is
					// positive; any exception raised by the lookup or the cast is caught, and the
					// day keeps the styles applied so far.
					if (ShowDayStatistics)
					{
                        if (ParentEventCalendar.DayStatistics != null && ParentEventCalendar.DayStatistics.ContainsKey(date))
                        {
                            int n = (int)ParentEventCalendar.DayStatistics[date];
                            if (n > 0)
                            {
                                style.CopyFrom(CurrentBusyDayStyle);
                            }
                        }
					}
				}
				catch
				{}
			}
			return style;
		}

		/// <summary>
		/// Compares with target range of ViewSelector.
		/// </summary>
		private bool IsEventCalendarDays(DateTime date)
		{
            // In timeline modes only the parent's VisibleDate counts as a parent day; in every
            // other mode a date counts when its date part falls within the parent's FirstDay to
            // LastDay, both ends included.
            if (ParentEventCalendar.Mode == CalendarMode.Timeline || ParentEventCalendar.Mode == CalendarMode.TimelinePro)
            {
                if (ParentEventCalendar.VisibleDate.Date == date.Date)
                {
                    return true;
                }
            }
			// The mode test keeps timeline modes out of the range check, so there any date other
			// than VisibleDate returns false even when it lies inside the parent's range.
			if (ParentEventCalendar.Mode != CalendarMode.Timeline && ParentEventCalendar.Mode != CalendarMode.TimelinePro
                && date.Date >= ParentEventCalendar.FirstDay && date.Date <= ParentEventCalendar.LastDay)
			{
				return true;
			}
			return false;
		}

		#endregion

		/// <summary>
		/// Synchronize max and min day between parentEventCalendar and self.
		/// </summary>
		public void SyncParentStatistics()
		{
			// Does nothing without a parent. Otherwise it only widens the parent's statistics
			// range to cover this picker's span; e.g. a parent range of 10 to 20 March with a
			// March day picker becomes 1 to 31 March, while an already wider range is kept.
			if (ParentEventCalendar != null)
			{
				if (FirstDay < ParentEventCalendar.StatisticsFirstDay)
				{
					ParentEventCalendar.StatisticsFirstDay = FirstDay;
				}
				if (LastDay > ParentEventCalendar.StatisticsLastDay)
				{
					ParentEventCalendar.StatisticsLastDay = LastDay;
				}
                // Only the flag for the active picker is copied to the parent; the year picker and
                // NotSet copy neither.
                switch (this.Mode)
                {
                    case PickerMode.MonthPicker:
				        ParentEventCalendar.EnableMonthStatistics = ShowMonthStatistics;
                        break;
                    case PickerMode.DayPicker:
				        ParentEventCalendar.EnableDayStatistics = ShowDayStatistics;
                        break;
                    default:
                        break;
                }
			}
		}

        #region custom types

        /// <summary>
        /// Picker layouts chosen by Mode; NotSet is the zero value and is used when the parent's
        /// mode maps to none of the others.
        /// </summary>
        internal enum PickerMode
        {
            NotSet = 0,
            DayPicker,
            MonthPicker,
            YearPicker
        } 

        #endregion

	}
}
