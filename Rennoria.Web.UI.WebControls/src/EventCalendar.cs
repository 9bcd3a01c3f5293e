using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.Caching;

using System.Security.Permissions;

using Rennoria.Web.UI.WebControls.Design;
using static Rennoria.Licensing;
using Rennoria.Web.UI.WebControls;

namespace Rennoria.Web.UI.WebControls
{
	/// <summary>
	/// Control that displays an event calendar with different forms of views
	/// </summary>
	[
	ToolboxBitmap(typeof(EventCalendar)), 
	Designer(typeof(EventCalendarDesigner)),
	LicenseProviderAttribute(typeof(EventCalendarLicenseProvider)),
	ParseChildren(true)
	]
	public sealed partial class EventCalendar : BaseWebControl
	{
		private HtmlInputHidden _SelectedStartDate, _SelectedEndDate, _SelectedResourceValue,
			_SelectedGroupIndexes;

		internal string doItemCallBackString;
		internal string doCellBobCallBackString;
		internal string doCallBackString;

		internal ArrayList heightSourceObjects;
		internal ArrayList heightTargetObjects;
		internal ArrayList widthSourceObjects;
		internal ArrayList widthTargetObjects;
		internal ArrayList heightAdjusts;
		internal ArrayList widthAdjusts;

		internal Hashtable timelineproGroupNameIndexes;
		private Hashtable timelineproGroupIndexNames;

		internal bool _DefaultEnableCellNew;
		internal bool _DefaultDoubleClickCellNew;

		private EventCalendarLicense license;

		internal bool _DefaultIndividualCellHeaderRow;
		internal NextPrevFormat _DefaultNextPrevFormat;
		internal int _DefaultCellSpacing;

		internal bool _DefaultIsAdmin;
		internal bool _DefaultShowNewLink;
		internal bool _DefaultShowDayOfYear;
		internal bool _DefaultAutoSpan;

		private CellBob cellBob;

		private ITemplate _defaultItemTemplate;
		private ITemplate _adminItemTemplate;
		private ITemplate _defaultItemBobTemplate;
		private ITemplate _defaultCellBobTemplate;

		private Style _moretextStyle;
		private TableItemStyle _calendarHeaderStyle;
		private TableItemStyle _nextprevStyle;
		private TableItemStyle _titleStyle;

		private HolidayDataProperties _holidayDataProperties;

		private ResourceItemCollection _ResourceItems;
		private ResourceItemCollection _InnerResourceItems;
		private ResourceDataProperties _resourceDataProperties;

		private DataKeyCollection _dataKeys;

		#region Render Methods
		
		private CultureInfo _CultureInfo;

		/// <summary>
		/// Gets the full date and time pattern of the culture that the control uses for rendering the widget
		/// </summary>
		[Browsable(false)]
		public DateTimeFormatInfo DateTimeFormat {
			get {
				return CultureInfo.DateTimeFormat;
			}
		}

		/// <summary>
		/// Gets calendars
		/// </summary>
		[Browsable(false)]
		public System.Globalization.Calendar Calendar {
			get {
				return DateTimeFormat.Calendar;
			}
		}

		/// <summary>
		/// Gets or sets a <see cref="CultureInfo"/> object for the culture
		/// </summary>
		private CultureInfo CultureInfo
		{
			get {
				// Worked out once and cached. Changing Culture later has no effect unless this
				// property is set again.
				if( _CultureInfo == null )
				{
					if (Culture.Length > 0)
					{
						try
						{
							// A culture name that cannot be created falls back to the current
							// culture rather than throwing.
							_CultureInfo = CultureInfo.CreateSpecificCulture( Culture );
						}
						catch
						{
							// A clone is a writable copy, so later changes to its date format do
							// not touch the thread's current culture.
							_CultureInfo = (CultureInfo)CultureInfo.CurrentCulture.Clone();
						}
					}
					else	
					{
						_CultureInfo = (CultureInfo)CultureInfo.CurrentCulture.Clone();
					}
				}
				return _CultureInfo;
			}	
			set {

				_CultureInfo = value;
			}

		}

		/// <summary>
		/// Gets optional calendars
		/// </summary>
		[Browsable(false)]
		public System.Globalization.Calendar[] OptionalCalendars {
			get {
				return CultureInfo.OptionalCalendars;
			}
		}
		#endregion Render Methods

		#region Event Calendar Public Properties

		private DateTime SelectedStartDate
		{
			// The hidden field holds the picked date as text with '-' between its parts, and it is
			// read with the control's own calendar, so the same text can give a different date
			// under a non-Gregorian culture.
			get { return Util.DateTimeUtil.GetClientDate(_SelectedStartDate.Value, new char[] {'-'}, Calendar); }
		}

		private DateTime SelectedEndDate
		{
			// Parsed with the same separator and calendar as the start date, so both ends of a
			// picked range are read in the same way.
			get { return Util.DateTimeUtil.GetClientDate(_SelectedEndDate.Value, new char[] {'-'}, Calendar); }
		}

		private ResourceItem SelectedResourceItem
		{
			get { 
				// The first item whose value matches wins. Later items with the same value are
				// never returned, and the result is null when nothing matches.
				foreach(ResourceItem ri in InnerResourceItems)
				{
					if (ri.ResourceValue == _SelectedResourceValue.Value) 
						return ri;
				}
				return null;
			}
		}

		private string[] SelectedGroupIndexes
		{
			// An empty hidden field gives no index.
			get { return _SelectedGroupIndexes.Value.Split(new char[] {'_'}, StringSplitOptions.RemoveEmptyEntries); }
		}

		/// <summary>
		/// Returns HTML container ID of the current TimelinePro
		/// </summary>
		internal string TimelineProContainerId
		{
			// IDs built from the control ID keep the page elements of two calendars on one page
			// apart. They are empty-prefixed when ID is null.
			get { return this.ID + "_TLPTD"; }
		}

		/// <summary>
		/// Returns HTML DIV ID of the current TimelinePro
		/// </summary>
		internal string TimelineProDIVId
		{
			get { return this.ID + "_TLP"; }
		}

		/// <summary>
		/// Returns HTML container ID of the current ResourceDay
		/// </summary>
		internal string ResourceDayContainerId
		{
			get { return this.ID + "_RSPTD"; }
		}

		internal string ResourceDayDIVId
		{
			get { return this.ID + "_RSP"; }
		}

		/// <summary>
		/// Returns HTML container ID of the current WorkWeek
		/// </summary>
		internal string WorkWeekContainerId
		{
			get { return this.ID + "_WWPTD"; }
		}

		internal string WorkWeekDIVId
		{
			get { return this.ID + "_WWP"; }
		}
	
		internal string EventContainerIdPrefix	
		{
			get { return this.ID + "_EC"; }
		}

		internal string EventIdPrefix
		{
			get { return this.ID + "_E"; }
		}

		internal string EventTimebarIdPrefix
		{
			get { return this.ID + "_ET"; }
		}

		internal string EventProgressbarIdPrefix
		{
			get { return this.ID + "_EP"; }
		}

		internal string ResizePrefix
		{
			// A one-character flag. Its partner NoResizePrefix is "0", so the two are told apart
			// by this value.
			get { return "1"; }
		}

		internal string NoResizePrefix
		{
			get { return "0"; }
		}

		/// <summary>
		/// Gets the number of rows to be displayed
		/// </summary>
		internal int RenderRows
		{
			get
			{
				// -1 means "not yet worked out". Once a value is set it is reused for the rest of
				// the request. In design mode it is worked out again on every read, so property
				// edits in the designer show at once.
				if (_RenderRows == -1 || Util.IsDesignMode(this))
				{
					switch(Mode)
					{
						// Timeline sets no row count here, so the field keeps whatever it held
						// before, -1 if nothing else set it.
						case CalendarMode.Timeline:
							break;

						case CalendarMode.FullYear:
						case CalendarMode.Year:
							// The month count uses the number of months in the first year for
							// every year crossed. Example: from January one year to March of the
							// next, with 12 months a year, that is 1*12 + (3-1+1) = 15 months;
							// with 4 columns this gives ceil(15/4) = 4 rows.
							int mList=Calendar.GetMonthsInYear(Calendar.GetYear(DisplayFirstDay));
							int numMonths=(Calendar.GetYear(DisplayLastDay)-Calendar.GetYear(DisplayFirstDay))*mList
										  +(Calendar.GetMonth(DisplayLastDay)-Calendar.GetMonth(DisplayFirstDay)+1);
							// Depends on RenderColumns, so the Year column count has to be valid
							// before rows are read in these modes.
							_RenderRows = (int) Math.Ceiling((double)numMonths/RenderColumns);
							break;

						case CalendarMode.MultiMonths:
						case CalendarMode.Month:
						case CalendarMode.Week:
							if(Mode == CalendarMode.Month || Mode == CalendarMode.MultiMonths)
							{	
								DateTime minD=DisplayFirstDay;
								DateTime maxD=DisplayLastDay;
								// Whole days between the first and last shown day, divided by 7
								// and rounded up. Example: 34 days apart gives ceil(34/7) = 5
								// rows. Time of day is not stripped here, unlike the OutlookWeek
								// branch.
								_RenderRows = (int) Math.Ceiling((double)maxD.Subtract(minD).Days / 7);
							}
							else if(Mode==CalendarMode.Week)
							{
								// Week mode takes its row count straight from the Week settings
								// and does no date arithmetic.
								_RenderRows=Week.DisplayWeeks;
							}
							break;

						case CalendarMode.OutlookWeek:
							if(!MonthWeek.StackWeekendDays)
							{
								DateTime minD=DisplayFirstDay.Date;
								DateTime maxD=DisplayLastDay.Date;
								// The +1 counts both end days. Example: 14 days shown at 3 per row
								// gives ceil(14/3) = 5 rows.
								int ch=maxD.Subtract(minD).Days+1;
								_RenderRows = (int) Math.Ceiling((double)ch / RenderColumns);
							}
							else
							{
								// With weekend days stacked, the week takes 6 slots, so the rows
								// are ceil(6 / columns). Example: 3 per row gives 2 rows.
								_RenderRows = (int) Math.Ceiling((double) 6 / RenderColumns);
							}
							break;

						case CalendarMode.WorkWeek:
						case CalendarMode.Day:
						case CalendarMode.ResourceDay:
							// Each row is one time slot between the start and end hour. Example: 8
							// to 18 with a 30 minute interval gives (10*60)/30 = 20 rows. A
							// partial last slot is rounded up to a full row.
							_RenderRows = (int) Math.Ceiling((double)(((double)Day.EndHour - (double)Day.StartHour) * 60) / Day.TimeInterval);
							break;
						case CalendarMode.GridDay:
							// The slot count is rounded up first, then spread over CellsPerRow
							// cells per row. Example: 20 slots with 6 per row gives ceil(20/6) = 4
							// rows.
							_RenderRows = (int) Math.Ceiling(Math.Ceiling((double)(((double)Day.EndHour - (double)Day.StartHour) * 60) / Day.TimeInterval) / Day.CellsPerRow);
							break;
					}
				}
				return _RenderRows;
			}
		}
		internal int ResourceCount
		{
			get
			{
				return this.InnerResourceItems.Count;
			}
		}

		/// <summary>
		/// Gets the number of columns to be displayed
		/// </summary>
		internal int RenderColumns
		{
			get
			{
				// Cached the same way as RenderRows: -1 means not worked out, and in design mode
				// it is worked out again on every read.
				if (_RenderColumns == -1 || Util.IsDesignMode(this))
				{
					switch(Mode)
					{
						case CalendarMode.FullYear:
							_RenderColumns = Year.MonthsPerRow;
							break;
						
						case CalendarMode.Year:
							_RenderColumns = Year.MonthsPerRow;
							break;
						
						case CalendarMode.MultiMonths:
							_RenderColumns = 7;
							// ShowWorkDaysOnly is checked after StackWeekendDays, so when both are
							// on the work-day count wins.
							if(MonthWeek.StackWeekendDays)	_RenderColumns = 6;
							if(MonthWeek.ShowWorkDaysOnly)							
							_RenderColumns = (int)EndWorkDay-(int)StartWorkDay+1;	
							break;

						case CalendarMode.Month:
							_RenderColumns = 7;
							if(MonthWeek.StackWeekendDays)	_RenderColumns = 6;
							if(MonthWeek.ShowWorkDaysOnly)							
							_RenderColumns = (int)EndWorkDay-(int)StartWorkDay+1;
							break;

						case CalendarMode.Week:
							_RenderColumns = 7;
							if(MonthWeek.StackWeekendDays)	_RenderColumns = 6;
							if(MonthWeek.ShowWorkDaysOnly)							
							_RenderColumns = (int)EndWorkDay-(int)StartWorkDay+1;	
							break;
						case CalendarMode.OutlookWeek:
							{
							_RenderColumns =OutlookWeek.DaysPerRow;
							}
							break;
						case CalendarMode.WorkWeek:
							_RenderColumns = 7;
							// Stacking is not applied here. Only ShowWorkDaysOnly can shrink the
							// seven columns.
							if(MonthWeek.ShowWorkDaysOnly)							
								_RenderColumns = (int)EndWorkDay-(int)StartWorkDay+1;						
							break;
						case CalendarMode.ResourceDay:
							// One column per resource for each day shown. Example: 3 resources
							// over 2 days gives 6 columns, and no resources gives 0.
							_RenderColumns = InnerResourceItems.Count * Day.NextNDays;
							break;
						case CalendarMode.Day:
							_RenderColumns = Day.NextNDays;
							break;
						case CalendarMode.GridDay:
							_RenderColumns = Day.CellsPerRow;					
							break;
						case CalendarMode.Timeline:
							// Timeline has one column per displayed day.
							_RenderColumns = Timeline.DisplayDays;						
							break;
					}
				}
				return _RenderColumns;
			}
		}
		#endregion Event Calendar Public Properties
	
		#region Properties
	
		/// <summary>
		/// Gets or sets the value indicating whether only the statistics tool tip is shown.
		/// </summary>
		[ResDescription("ATT_General_ShowStatisticsToolTipOnly")]
		[NotifyParentProperty(true)]
		[DefaultValue(true)]
		[Category("Behavior")]
		public bool ShowStatisticsToolTipOnly
		{
			get 
			{
				// Every ViewState property here follows one pattern: a stored value wins, and the
				// declared default is returned only when nothing was stored.
				object val = this.ViewState["ShowStatisticsToolTipOnly"];
				if(val != null)
					return (bool) val;
				else
					return _DefaultShowStatisticsToolTipOnly;
			}
			set 
			{
				this.ViewState["ShowStatisticsToolTipOnly"] = value;
				// Marking the entry dirty makes sure it is saved with the page even if it was set
				// before ViewState tracking began.
				this.ViewState.SetItemDirty("ShowStatisticsToolTipOnly", true);
			}
		}


		/// <summary>
		/// Gets or sets the format of the statistics tool tip.
		/// </summary>
		[Category("Behavior")]
		[NotifyParentProperty(true)]
		[ResDescription("ATT_General_StatisticsToolTipFormat")]
		[DefaultValue("{EventNumber} event(s)")]
		public string StatisticsToolTipFormat
		{
			get 
			{
				object val = this.ViewState["StatisticsToolTipFormat"];
				if(val != null)
					return (string) val;
				else
					return _DefaultStatisticsToolTipFormat;
			}
			set 
			{
				this.ViewState["StatisticsToolTipFormat"] = value;
				this.ViewState.SetItemDirty("StatisticsToolTipFormat", true);
			}
		}
		/// <summary>
		/// Gets or sets the value indicating whether the control should 
		/// automatically switch mode to a selected day view.
		/// </summary>
		[Category("Action")]
		[DefaultValue(true)]
		[ResDescription("ATT_General_AutoSwitchMode")]
		public bool AutoSwitchMode
		{
			get 
			{
				object val = this.ViewState["AutoSwitchMode"];
				if(val != null)
					return (bool) val;
				else
					return this._DefaultAutoSwitchMode;
			}
			set 
			{
				this.ViewState["AutoSwitchMode"] = value;
				this.ViewState.SetItemDirty("AutoSwitchMode", true);
			}
		}

		/// <summary>
		/// Gets or sets whether drag drop is enabled on Items
		/// </summary>
		[Category("Action")]
		[DefaultValue(true)]
		[ResDescription("ATT_General_EnableDragDrop")]
		public bool EnableDragDrop
		{
			get 
			{
				object val = this.ViewState["EnableDragDrop"];
				if(val != null)
					return (bool) val;
				else
					return this._DefaultEnableDragDrop;
			}
			set 
			{
				this.ViewState["EnableDragDrop"] = value;
				this.ViewState.SetItemDirty("EnableDragDrop", true);
			}
		}
	
		/// <summary>
		/// Gets or sets the value indicating whether the Cell Add link is enabled.
		/// </summary>
		[Category("Action")]
		[DefaultValue(false)]
		[ResDescription("ATT_General_EnableCellNew")]
		public bool EnableCellNew
		{
			get 
			{
				object val = this.ViewState["EnableCellNew"];
				if(val != null)
					return (bool) val;
				else
					return _DefaultEnableCellNew;
			}
			set 
			{
				this.ViewState["EnableCellNew"] = value;
				this.ViewState.SetItemDirty("EnableCellNew", true);
			}
		}

		/// <summary>
		/// Gets or sets the value indicating whether double clicking on a cell will trigger a cell add event.
		/// </summary>
		[Category("Action")]
		[DefaultValue(false)]
		[ResDescription("ATT_General_DoubleClickCellNew")]
		public bool DoubleClickCellNew
		{
			get 
			{
				object val = this.ViewState["DoubleClickCellNew"];
				if(val != null)
					return (bool) val;
				else
					return _DefaultDoubleClickCellNew;
			}
			set 
			{
				this.ViewState["DoubleClickCellNew"] = value;
				this.ViewState.SetItemDirty("DoubleClickCellNew", true);
			}
		}
		/// <summary>
		/// Gets or sets the location of the property skin. For example: PropertySkin="Skins/Skin1/"
		/// </summary>
		/// <value>The property skin path.</value>
		[Category("Path")]
		[DefaultValue(typeof(string),"Empty")]
		[ResDescription("ATT_General_PropertySkin")]
		public string PropertySkin
		{
			get 
			{
				object val = this.ViewState["PropertySkin"];
				if(val != null)
					return (string) val;
				else
					return string.Empty;
			}
			set 
			{
				this.ViewState["PropertySkin"] = value;
				this.ViewState.SetItemDirty("PropertySkin", true);
			}
		}

		/// <summary>
		/// Gets the Spacer's HTML Path.
		/// </summary>
		internal string SpacerPath
		{
			get
			{
				// The resource URL is looked up once and kept. It needs Page to be set, so it stays
				// empty before the control is on a page, as in a designer's view.
				if (spacerPath.Length == 0 && this.Page != null)
				{
					spacerPath = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "R.A.spacer.gif");
				}

				return spacerPath;
			}
		}
		
		/// <summary>
		/// Gets the Authorized Controls value.
		/// </summary>
		internal string AuthorizedControls
		{
			get
			{
				return authorizedControls;
			}																
		}
		#endregion Properties

		private HolidayItemCollection _HolidayItems = null;
		private HolidayItemCollection _InnerHolidayItems = null;
		private HolidayItemCollection _BindHolidayItems = null;
		/// <summary>
		/// Event Calendar's FullYear properties
		/// </summary>
		[Category("PropertyGroup")]
		[ResDescription("ATT_General_FullYear")]
		[NotifyParentProperty(true)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public FullYearProperties FullYear
		{
			get 
			{
				// Property groups are made on first read, so the getter never returns null and the
				// markup parser can fill in the same instance.
				if (_fullyearProperties == null)
				{
					_fullyearProperties = new FullYearProperties();
				}
				return _fullyearProperties;
			}
		}

		private FullYearProperties _fullyearProperties;		

		/// <summary>
		/// Event Calendar's Year properties
		/// </summary>
		[Category("PropertyGroup")]
		[ResDescription("ATT_General_Year")]
		[NotifyParentProperty(true)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public YearProperties Year
		{
			get 
			{
				if (_yearProperties == null)
				{
					_yearProperties = new YearProperties();
				}
				return _yearProperties;
			}
		}

		private YearProperties _yearProperties;


		/// <summary>
		/// Event Calendar's MultiMonths properties
		/// </summary>
		[Category("PropertyGroup")]
		[ResDescription("ATT_General_MultiMonths")]
		[NotifyParentProperty(true)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public MultiMonthsProperties MultiMonths
		{
			get 
			{
				if (_multiMonthsProperties == null)
				{
					_multiMonthsProperties = new MultiMonthsProperties();
				}
				return _multiMonthsProperties;
			}
		}

		private MultiMonthsProperties _multiMonthsProperties;

		/// <summary>
		/// Event Calendar's MonthWeek properties
		/// </summary>
		[Category("PropertyGroup")]
		[ResDescription("ATT_General_MonthWeek")]
		[NotifyParentProperty(true)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public MonthWeekProperties MonthWeek
		{
			get 
			{
				if (_monthWeekProperties == null)
				{
					_monthWeekProperties = new MonthWeekProperties();
				}
				return _monthWeekProperties;
			}
		}

		private MonthWeekProperties _monthWeekProperties;


		/// <summary>
		/// Event Calendar's Week properties
		/// </summary>
		[Category("PropertyGroup")]
		[ResDescription("ATT_General_Week")]
		[NotifyParentProperty(true)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		public WeekProperties Week
		{
			get 
			{
				// Unlike the other groups, this is not made on demand, so it can return null if
				// the field was never set.
				return _WeekProperties;
			}
		}


		/// <summary>
		/// Event Calendar's WorkWeek properties
		/// </summary>
		[Category("PropertyGroup")]
		[ResDescription("ATT_General_WorkWeek")]
		[NotifyParentProperty(true)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(true)]
		public WorkWeekProperties WorkWeek
		{
			get 
			{
				if (_workweekProperties == null)
				{
					_workweekProperties = new WorkWeekProperties();
				}
				return _workweekProperties;
			}
		}

		private WorkWeekProperties _workweekProperties;

		/// <summary>
		/// Event Calendar's OutlookWeek properties
		/// </summary>
		[Category("PropertyGroup")]
		[ResDescription("ATT_General_OutlookWeek")]
		[NotifyParentProperty(true)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public OutlookWeekProperties OutlookWeek
		{
			get 
			{
				if (_outlookweekProperties == null)
				{
					_outlookweekProperties = new OutlookWeekProperties();
				}
				return _outlookweekProperties;
			}
		}

		private OutlookWeekProperties _outlookweekProperties;

		/// <summary>
		/// Event Calendar's ResourceDay properties
		/// </summary>
		[Category("PropertyGroup")]
		[ResDescription("ATT_General_ResourceDay")]
		[NotifyParentProperty(true)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ResourceDayProperties ResourceDay
		{
			get 
			{
				if (_resourceDayProperties == null)
				{
					_resourceDayProperties = new ResourceDayProperties();
				}
				return _resourceDayProperties;
			}
		}

		private ResourceDayProperties _resourceDayProperties;

		/// <summary>
		/// Event Calendar's Day properties
		/// </summary>
		[Category("PropertyGroup")]
		[ResDescription("ATT_General_Day")]
		[NotifyParentProperty(true)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DayProperties Day
		{
			get 
			{
				if (_dayProperties == null)
				{
					_dayProperties = new DayProperties();
				}
				return _dayProperties;
			}
		}

		private DayProperties _dayProperties;


		/// <summary>
		/// Event Calendar's GridDay properties
		/// </summary>
		[Category("PropertyGroup")]
		[ResDescription("ATT_General_GridDay")]
		[NotifyParentProperty(true)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		public GridDayProperties GridDay
		{
			get 
			{
				if (_gridDayProperties == null)
				{
					_gridDayProperties = new GridDayProperties();
				}
				return _gridDayProperties;
			}
		}

		private GridDayProperties _gridDayProperties;

		/// <summary>
		/// Event Calendar's Timeline properties
		/// </summary>
		[Category("PropertyGroup")]
		[ResDescription("ATT_General_Timeline")]
		[NotifyParentProperty(true)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public TimelineProperties Timeline
		{
			get 
			{
				if (_timelineProperties == null)
				{
					_timelineProperties = new TimelineProperties();
				}
				return _timelineProperties;
			}
		}

		private TimelineProperties _timelineProperties;

		/// <summary>
		/// Event Calendar's TimelinePro properties
		/// </summary>
		[Category("PropertyGroup")]
		[ResDescription("ATT_General_TimelinePro")]
		[NotifyParentProperty(true)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public TimelineProProperties TimelinePro
		{
			get 
			{
				if (_timelineproProperties == null)
				{
					_timelineproProperties = new TimelineProProperties();
				}
				return _timelineproProperties;
			}
		}

		private TimelineProProperties _timelineproProperties;

		/// <summary>
		/// Event Calendar's Eventbar properties
		/// </summary>
		[Category("PropertyGroup")]
		[ResDescription("ATT_General_Eventbar")]
		[NotifyParentProperty(true)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public EventbarProperties Eventbar
		{
			get 
			{
				if (_eventbarProperties == null)
				{
					_eventbarProperties = new EventbarProperties();
				}
				return _eventbarProperties;
			}
		}

		private EventbarProperties _eventbarProperties;

		#region Render Properties
			
		
		/// <summary>
		/// Gets or sets the value indicating whether single mode row lines are rendered
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(false)]
		[ResDescription("ATT_General_IndividualCellHeaderRow")]
		public bool IndividualCellHeaderRow
		{
			get 
			{
				object val = this.ViewState["IndividualCellHeaderRow"];
				if(val != null)
					return (bool) val;
				else
					return _DefaultIndividualCellHeaderRow;
			}
			set 
			{
				this.ViewState["IndividualCellHeaderRow"] = value;
				this.ViewState.SetItemDirty("IndividualCellHeaderRow", true);
			}
		}


		/// <summary>
		/// Gets or sets the rendered text for the Next Link
		/// </summary>
		[Category("Appearance")]
		[DefaultValue("&gt;")]
		[ResDescription("ATT_General_NextText")]
		public string NextText
		{
			get 
			{
				object val = this.ViewState["NextText"];
				if(val != null)
					return (string) val;
				else
					return _DefaultNextText;
			}
			set 
			{
				this.ViewState["NextText"] = value;
				this.ViewState.SetItemDirty("NextText", true);
			}
		}
		

		/// <summary>
		/// Gets or sets the rendered text for the Previous Link
		/// </summary>
		[Category("Appearance")]
		[DefaultValue("&lt;")]
		[ResDescription("ATT_General_PrevText")]
		public string PrevText
		{
			get 
			{
				object val = this.ViewState["PrevText"];
				if(val != null)
					return (string) val;
				else
					return _DefaultPrevText;
			}
			set 
			{
				this.ViewState["PrevText"] = value;
				this.ViewState.SetItemDirty("PrevText", true);
			}
		}	
		

		/// <summary>
		/// Gets or sets the value indicating whether the grid is displayed in the calendar
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(true)]
		[ResDescription("ATT_General_ShowGridLines")]
		public bool ShowGridLines
		{
			get 
			{
				object val = this.ViewState["ShowGridLines"];
				if(val != null)
					return (bool) val;
				else
					return _DefaultShowGridLines;
			}
			set 
			{
				this.ViewState["ShowGridLines"] = value;
				this.ViewState.SetItemDirty("ShowGridLines", true);
			}
		}


		/// <summary>
		/// Gets or sets the value indicating whether the Previous and Next links should be rendered
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(true)]
		[ResDescription("ATT_General_ShowNextPrev")]
		public bool ShowNextPrev
		{
			get 
			{
				object val = this.ViewState["ShowNextPrev"];
				if(val != null)
					return (bool) val;
				else
					return this._DefaultShowNextPrev;
			}
			set 
			{
				this.ViewState["ShowNextPrev"] = value;
				this.ViewState.SetItemDirty("ShowNextPrev", true);
			}
		}
		
		/// <summary>
		/// Gets or sets the format of the Previous and Next links
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(NextPrevFormat.CustomText)]
		[ResDescription("ATT_General_NextPrevFormat")]
		public NextPrevFormat NextPrevFormat
		{
			get 
			{
				object val = this.ViewState["NextPrevFormat"];
				if(val != null)
					return (NextPrevFormat) val;
				else
					return _DefaultNextPrevFormat;
			}
			set 
			{
				// Only these three formats are stored. Any other value throws before ViewState is
				// touched, so the stored value always stays one of them.
				switch (value)
				{
					case NextPrevFormat.CustomText:
					case NextPrevFormat.FullMonth:
					case NextPrevFormat.ShortMonth:
						break;
					default:
						string exception = AssemblyResourceManager.GetString("EX_InvalidDayNextPrevFormat");
						throw new ArgumentException(exception);
				}
				this.ViewState["NextPrevFormat"] = value;
				this.ViewState.SetItemDirty("NextPrevFormat", true);
			}
		}

		/// <summary>
		/// Gets or sets the value indicating whether the title is displayed
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(true)]
		[ResDescription("ATT_General_ShowTitle")]	
		public bool ShowTitle
		{
			get 
			{
				object val = this.ViewState["ShowTitle"];
				if(val != null)
					return (bool) val;
				else
					return _DefaultShowTitle;
			}
			set 
			{
				this.ViewState["ShowTitle"] = value;
				this.ViewState.SetItemDirty("ShowTitle", true);
			}
		}
		
		
		/// <summary>
		/// Gets or sets the value of whether the control's data is stored in the viewstate or not
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(true)]
		[ResDescription("ATT_General_EnableDataViewState")]	
		public bool EnableDataViewState
		{
			get 
			{
				object val = this.ViewState["EnableDataViewState"];
				if(val != null)
					return (bool) val;
				else
					return _DefaultEnableDataViewState;
			}
			set 
			{
				this.ViewState["EnableDataViewState"] = value;
				this.ViewState.SetItemDirty("EnableDataViewState", true);
			}
		}


		/// <summary>
		/// Gets or sets the value indicating whether Cell Bob is enabled
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(true)]
		[ResDescription("ATT_General_ShowCellBob")]
		public bool ShowCellBob
		{
			get 
			{
				object val = this.ViewState["ShowCellBob"];
				if(val != null)
					return (bool) val;
				else
					return _DefaultShowCellBob;
			}
			set 
			{
				this.ViewState["ShowCellBob"] = value;
				this.ViewState.SetItemDirty("ShowCellBob", true);
			}
		}
		
		/// <summary>
		/// Gets or sets the value indicating whether Event Bob is enabled
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(true)]
		[ResDescription("ATT_General_ShowEventBob")]
		public bool ShowEventBob
		{
			get 
			{
				object val = this.ViewState["ShowEventBob"];
				if(val != null)
					return (bool) val;
				else
					return _DefaultShowEventBob;
			}
			set 
			{
				this.ViewState["ShowEventBob"] = value;
				this.ViewState.SetItemDirty("ShowEventBob", true);
			}
		}
		#endregion Render Properties

		#region Layout Properties

		/// <summary>
		/// Gets or sets the vertical space between between the cell contents and the cell borders
		/// In pixels.
		/// </summary>
		[Category("Layout")]
		[DefaultValue(2)]
		[ResDescription("ATT_General_CellPadding")]
		public int CellPadding
		{
			get 
			{
				object val = this.ViewState["CellPadding"];
				if(val != null)
					return (int) val;
				else
					return _DefaultCellPadding;
			}
			set 
			{
				// -1 is allowed and passes through. Anything lower throws, and the stored value is
				// left as it was.
				if (value < -1)
				{
					string exception = AssemblyResourceManager.GetString("EX_ValueLessThanMinusOne");
					throw new System.ArgumentOutOfRangeException("CellPadding", exception);
				}	
				this.ViewState["CellPadding"] = value;
				this.ViewState.SetItemDirty("CellPadding", true);
			}
		}


		/// <summary>
		/// Gets or sets the horizontal space between between the cells. In pixels
		/// </summary>
		[Category("Layout")]
		[DefaultValue(0)]
		[ResDescription("ATT_General_CellSpacing")]
		public int CellSpacing
		{
			get 
			{
				object val = this.ViewState["CellSpacing"];
				if(val != null)
					return (int) val;
				else
					return _DefaultCellSpacing;
			}
			set 
			{
				// Same lower bound as CellPadding: -1 is accepted, and values below it throw.
				if (value < -1)
				{
					string exception = AssemblyResourceManager.GetString("EX_ValueLessThanMinusOne");
					throw new System.ArgumentOutOfRangeException("CellSpacing", exception);
				}	
				this.ViewState["CellSpacing"] = value;
				this.ViewState.SetItemDirty("CellSpacing", true);
			}
		}
    
		/// <summary>
		/// Gets or sets the width of the control
		/// </summary>
		[Category("Layout")]
		[DefaultValue(typeof(Unit), "100%")]
		[ResDescription("ATT_General_Width")]
		public override Unit Width
		{
			get 
			{
				// An unset width falls back to the control's default instead of Unit.Empty, so
				// callers never get an empty width from this getter.
				if (base.Width == Unit.Empty)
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
		/// Gets or sets the height of the control
		/// </summary>
		[Category("Layout")]
		[DefaultValue(typeof(Unit), "Empty")]
		[ResDescription("ATT_General_Height")]
		public override Unit Height
		{
			get 
			{
				// Height is kept in ViewState under its own key rather than in the base control's
				// storage.
				object val = this.ViewState["Height"];
				if(val != null)
					return (Unit) val;
				else
					return _DefaultHeight;
			}
			set 
			{
				this.ViewState["Height"] = value;
			}
		}
		#endregion

		#region Formatting Properties
		/// <summary>
		/// Gets or sets the border color of the entire event calendar grid
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(typeof(Color), "Gray")]
		[ResDescription("ATT_General_BorderColor")]
		public override Color BorderColor
		{
			get 
			{
				// An empty colour falls back to the default border colour, so rendering always has
				// a colour.
				if (base.BorderColor == Color.Empty)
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
		#endregion Formatting Properties

		#region Methods

		#region XHTML Render Control Methods
	

		#endregion XHTML Render Control Methods
		#endregion Methods
	}
}
