#region using directives

using System;
using System.Drawing;
using System.Web;
using System.Collections;
using System.ComponentModel;
using System.Configuration;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Rennoria.Web.UI.WebControls.Design;
using static Rennoria.Licensing;

#endregion

namespace Rennoria.Web.UI.WebControls {
    /// <summary>
    /// The EventCalenar control provides the user with an interactive calendar for scheduling events.
    /// It supports events that span multiple days.
    /// </summary>
    public sealed partial class EventCalendar : BaseWebControl
    {
        #region Public Properties
        /// <summary>
        /// Gets a <see cref="DataKeyCollection"/> containing the DataKey values corresponding to each
        /// item in the EventCalendar control. Primary keys identify database records in a data-bound control.
        /// The data key values are limited to fixed-length data types such as Int32.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DataKeyCollection ItemDataKeys
        {
            get
            {
                // The wrapper is created once over the ViewState list, so it reflects later
                // additions to that list.
                if (_dataKeys == null)
                {
                    _dataKeys = new DataKeyCollection(ItemDataKeysArray);
                }
                return _dataKeys;
            }
        }

        private ArrayList ItemDataKeysArray
        {
            get
            {
                // The ArrayList is stored in ViewState when first read, so keys added to it
                // persist across postbacks without being set again.
                object a = ViewState["ItemDataKeys"];
                if (a == null)
                {
                    a = new ArrayList();
                    ViewState["ItemDataKeys"] = a;
                }
                return (ArrayList)a;
            }
        }

        #endregion

        #region Fields, Properties & Events

        /// <summary>
        /// Specifies the number of rows to be rendered. 
        /// </summary>
        private int _RenderRows = -1;

        /// <summary>
        /// Specifies the number of columns to be rendered. 
        /// </summary>
        private int _RenderColumns = -1;

        private string authorizedControls = string.Empty;

        /// <summary>
        /// The detault value for <see cref="Label.ShowStatisticsToolTipOnly"/>.
        /// </summary>
        internal bool _DefaultShowStatisticsToolTipOnly = true;

        /// <summary>
        /// The detault value for <see cref="Statistics.ToolTipFormat"/>.
        /// </summary>
        internal string _DefaultStatisticsToolTipFormat = "{EventNumber} event(s)";

        /// <summary>
        /// The detault value for <see cref="AutoSwitchMode"/>.
        /// </summary>
        internal bool _DefaultAutoSwitchMode = true;

        /// <summary>
        /// The detault value for <see cref="EnableDragDrop"/>.
        /// </summary>
        internal bool _DefaultEnableDragDrop = true;

        private string spacerPath = string.Empty;

        private WeekProperties _WeekProperties = new WeekProperties();

        /// <summary>
        /// The detault value for <see cref="NextText"/>.
        /// </summary>
        internal string _DefaultNextText = "&gt;";

        /// <summary>
        /// The detault value for <see cref="PrevText"/>.
        /// </summary>
        internal string _DefaultPrevText = "&lt;";

        /// <summary>
        /// The detault value for <see cref="ShowGridLines"/>.
        /// </summary>
        internal bool _DefaultShowGridLines = true;

        /// <summary>
        /// The detault value for <see cref="ShowNextPrev"/>.
        /// </summary>
        internal bool _DefaultShowNextPrev = true;

        /// <summary>
        /// The detault value for <see cref="CalendarTitle.Visible"/>.
        /// </summary>
        internal bool _DefaultShowTitle = true;

        /// <summary>
        /// The detault value for <see cref="EnableDataViewState"/>.
        /// </summary>
        internal bool _DefaultEnableDataViewState = true;

        /// <summary>
        /// The detault value for <see cref="ShowCellBob"/>.
        /// </summary>
        internal bool _DefaultShowCellBob = true;

        /// <summary>
        /// The detault value for <see cref="ShowEventBob"/>.
        /// </summary>
        internal bool _DefaultShowEventBob = true;

        /// <summary>
        /// The detault value for <see cref="Label.CellPadding"/>.
        /// </summary>
        internal int _DefaultCellPadding = 2;

        /// <summary>
        /// The detault value for <see cref="Width"/>.
        /// </summary>
        internal Unit _DefaultWidth = Unit.Percentage(100);

        /// <summary>
        /// The detault value for <see cref="Height"/>.
        /// </summary>
        internal Unit _DefaultHeight = Unit.Empty;

        /// <summary>
        /// The detault value for <see cref="BorderColor"/>.
        /// </summary>
        internal Color _DefaultBorderColor = Color.Gray;

        /// <summary>
        /// The detault value for <see cref="Culture"/>.
        /// </summary>
        internal string _DefaultCulture = string.Empty;

        /// <summary>
        /// The detault value for <see cref="StartWorkDay"/>.
        /// </summary>
        internal DayOfWeek _DefaultStartWorkDay = DayOfWeek.Monday;

        /// <summary>
        /// The detault value for <see cref="EndWorkDay"/>.
        /// </summary>
        internal DayOfWeek _DefaultEndWorkDay = DayOfWeek.Friday;

        /// <summary>
        /// The detault value for <see cref="MoreText"/>.
        /// </summary>
        internal string _DefaultMoreText = "More...";

        /// <summary>
        /// The detault value for <see cref="NewLinkText"/>.
        /// </summary>
        internal string _DefaultNewLinkText = "New";
        internal string _DefaultNewLinkScript = string.Empty;

        /// <summary>
        /// The detault value for <see cref="SelectedDate"/>.
        /// </summary>
        private DateTime _DefaultSelectedDate = DateTime.MinValue;

        /// <summary>
        /// The detault value for <see cref="TodaysDate"/>.
        /// </summary>
        private DateTime _DefaultTodaysDate = DateTime.Today;

        /// <summary>
        /// The detault value for <see cref="Mode"/>.
        /// </summary>
        internal CalendarMode _DefaultMode = CalendarMode.Month;

        /// <summary>
        /// The detault value for <see cref="ScrollbarCssClass"/>.
        /// </summary>
        internal string _DefaultScrollbarCssClass = string.Empty;

        private ItemDataProperties _itemDataProperties = null;

        /// <summary>
        /// Gets a ItemDataProperties containing the fields that specify properties bound to the data source.
        /// </summary>
        /// <value>An ItemDataProperties that specifies the fields that will be used to build
        /// a layout.</value>
        [Category("DataFields"),
         PersistenceMode(PersistenceMode.InnerProperty),
         NotifyParentProperty(true),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ItemDataProperties ItemData
        {
            get
            {
                if (_itemDataProperties == null)
                {
                    _itemDataProperties = new ItemDataProperties();
                }
                return _itemDataProperties;
            }
        }

        private ItemDataProperties _spanItemDataProperties = null;

        /// <summary>
        /// Gets a ItemDataProperties containing the fields that specify the properties of spanning
        /// events bound to the data source.
        /// </summary>
        /// <value>A ItemDataProperties that specifies the fields that will be used to build
        /// a layout.</value>
        [Category("DataFields"),
         NotifyParentProperty(true),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ItemDataProperties SpanItemData
        {
            get
            {
                if (_spanItemDataProperties == null)
                {
                    _spanItemDataProperties = new ItemDataProperties();
                }
                return _spanItemDataProperties;
            }
        }

        private ItemDataProperties _nonspanItemDataProperties = null;

        /// <summary>
        /// Gets a ItemDataProperties containing the fields that specify the properties of non-spanning
        /// events bound to the data source.
        /// </summary>
        /// <value>A ItemDataProperties that specifies the fields that will be used to build
        /// a layout.</value>
        [Category("DataFields"),
         NotifyParentProperty(true),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ItemDataProperties NonspanItemData
        {
            get
            {
                if (_nonspanItemDataProperties == null)
                {
                    _nonspanItemDataProperties = new ItemDataProperties();
                }
                return _nonspanItemDataProperties;
            }
        }

        private CalendarItemCollection _Items = null;

        /// <summary>
        /// Gets or sets user-defined <see cref="CalendarItemCollection"/> of event items displayed
        /// on the EventCalendar. Setting this property is similar to setting <see cref="DataSource"/>.
        /// <seealso cref="DataSource"/>
        /// </summary>
        /// <remarks>Note that there is no default db schema containing the specified fields.
        /// You must build the db scheme on your own.</remarks>
        [Category("ItemData"),
        PersistenceMode(PersistenceMode.InnerProperty),
        NotifyParentProperty(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        ResDescription("ATT_General_Items")]
        public CalendarItemCollection Items
        {
            get
            {
                return _Items;
            }
        }

        private CalendarItemCollection _InnerItems = null;
        internal CalendarItemCollection InnerItems
        {
            get
            {
                return _InnerItems;
            }
        }

        private CalendarItemCollection _ItemBobs = null;
        internal CalendarItemCollection ItemBobs
        {
            get
            {
                return _ItemBobs;
            }
        }

        internal bool EnableMonthStatistics
        {
            get
            {
                object a = ViewState["EnableMonthStatistics"];
                // A missing entry reads as false. Once set, the value comes back from ViewState on
                // postback.
                return (a != null) && (bool)a;
            }
            set
            {
                ViewState["EnableMonthStatistics"] = value;
            }
        }

        internal Hashtable MonthStatistics
        {
            get
            {
                object a = ViewState["MonthStatistics"];
                // Null means no statistics have been stored yet. Callers must check for it before
                // use.
                return (a == null) ? null : (Hashtable)a;
            }
            set
            {
                ViewState["MonthStatistics"] = value;
            }
        }

        internal bool EnableWeekStatistics
        {
            get
            {
                object a = ViewState["EnableWeekStatistics"];
                return (a != null) && (bool)a;
            }
            set
            {
                ViewState["EnableWeekStatistics"] = value;
            }
        }
        internal Hashtable WeekStatistics
        {
            get
            {
                object a = ViewState["WeekStatistics"];
                return (a == null) ? null : (Hashtable)a;
            }
            set
            {
                ViewState["WeekStatistics"] = value;
            }
        }

        internal bool EnableDayStatistics
        {
            get
            {
                object a = ViewState["EnableDayStatistics"];
                return (a != null) && (bool)a;
            }
            set
            {
                ViewState["EnableDayStatistics"] = value;
            }
        }
        internal Hashtable DayStatistics
        {
            get
            {
                object a = ViewState["DayStatistics"];
                return (a == null) ? null : (Hashtable)a;
            }
            set
            {
                ViewState["DayStatistics"] = value;
            }
        }

        /// <summary>
        /// Fires when control needs rebinding when user changes the display date but does not provide eventhandler for PrevNextClicked event.
        /// </summary>
        public event NeedRebindEventHandler NeedRebind
        {
            add
            {
                Events.AddHandler(EventNeedRebind, value);
            }
            remove
            {
                Events.RemoveHandler(EventNeedRebind, value);
            }
        }
        /// <summary>
        /// Fires when the month header is clicked.
        /// </summary>
        public event MonthClickedEventHandler MonthClicked
        {
            add
            {
                Events.AddHandler(EventMonthClicked, value);
            }
            remove
            {
                Events.RemoveHandler(EventMonthClicked, value);
            }
        }

        /// <summary>
        /// Fires when the week header is clicked.
        /// </summary>
        public event WeekClickedEventHandler WeekClicked
        {
            add
            {
                Events.AddHandler(EventWeekClicked, value);
            }
            remove
            {
                Events.RemoveHandler(EventWeekClicked, value);
            }
        }

        /// <summary>
        /// Fires when the day header is clicked.
        /// </summary>
        public event DateEventHandler DayClicked
        {
            add
            {
                Events.AddHandler(EventDayClicked, value);
            }
            remove
            {
                Events.RemoveHandler(EventDayClicked, value);
            }
        }

        /// <summary>
        /// Fires when user clicks on a 'new' link.
        /// </summary>
        public event DateEventHandler NewLinkClicked
        {
            add
            {
                Events.AddHandler(EventNewLinkClicked, value);
            }
            remove
            {
                Events.RemoveHandler(EventNewLinkClicked, value);
            }
        }

        /// <summary>
        /// Fires when user clicks on a 'new' link.
        /// </summary>
        public event ResourceDateEventHandler ResourceNewLinkClicked
        {
            add
            {
                Events.AddHandler(EventResourceNewLinkClicked, value);
            }
            remove
            {
                Events.RemoveHandler(EventResourceNewLinkClicked, value);
            }
        }

        /// <summary>
        /// Fires when user clicks on the resource hour header.
        /// </summary>
        public event ResourceDateEventHandler ResourceHourClicked
        {
            add
            {
                Events.AddHandler(EventResourceHourClicked, value);
            }
            remove
            {
                Events.RemoveHandler(EventResourceHourClicked, value);
            }
        }

        /// <summary>
        /// Fires when user clicks on the hour header.
        /// </summary>
        public event DateEventHandler HourClicked
        {
            add
            {
                Events.AddHandler(EventHourClicked, value);
            }
            remove
            {
                Events.RemoveHandler(EventHourClicked, value);
            }
        }

        /// <summary>
        /// Fires when the mode is switched by the user.
        /// </summary>
        public event ModeChangedEventHandler ModeChanged
        {
            add
            {
                Events.AddHandler(EventModeChanged, value);
            }
            remove
            {
                Events.RemoveHandler(EventModeChanged, value);
            }
        }

        /// <summary>
        /// Fires when the user clicks the next or previous button.
        /// </summary>
        public event PrevNextClickedEventHandler PrevNextClicked
        {
            add
            {
                Events.AddHandler(EventPrevNextClicked, value);
            }
            remove
            {
                Events.RemoveHandler(EventPrevNextClicked, value);
            }
        }

        /// <summary>
        /// Fires when the user clicks the timeline start date button.
        /// </summary>
        public event DateEventHandler TimelineStartDateClicked
        {
            add
            {
                Events.AddHandler(EventTimelineStartDateClicked, value);
            }
            remove
            {
                Events.RemoveHandler(EventTimelineStartDateClicked, value);
            }
        }

        /// <summary>
        /// Fires when the user clicks the nav calendar.
        /// </summary>
        public event DateEventHandler NavCalendarClicked
        {
            add
            {
                Events.AddHandler(EventNavCalendarClicked, value);
            }
            remove
            {
                Events.RemoveHandler(EventNavCalendarClicked, value);
            }
        }
        /// <summary>
        /// Fires when any button is clicked in the EventCalendar control.
        /// </summary>
        /// <remarks>You can identify the button that was clicked by its CommandName property value.</remarks>
        [Category("Action"), Description("Occurs when any button is clicked in the EventCalendar control.")]
        public event CalendarCommandEventHandler ItemCommand
        {
            add
            {
                Events.AddHandler(EventItemCommand, value);
            }
            remove
            {
                Events.RemoveHandler(EventItemCommand, value);
            }
        }

        /// <summary>
        /// Fires when each <see cref="CalendarItem"/> is created in the Calandar control's hierarchy.
        /// </summary>
        [Category("Behavior"), Description("Occurs when an item is created in the EventCalendar control.")]
        public event CalendarItemEventHandler ItemCreated
        {
            add
            {
                Events.AddHandler(EventItemCreated, value);
            }
            remove
            {
                Events.RemoveHandler(EventItemCreated, value);
            }
        }

        /// <summary>
        /// Fires when each <see cref="CalendarItem"/> is data bound during a databinding operation.
        /// </summary>
        [Category("Behavior"), Description("Occurs when an item is databound in the EventCalendar control.")]
        public event CalendarItemEventHandler ItemDataBound
        {
            add
            {
                Events.AddHandler(EventItemDataBound, value);
            }
            remove
            {
                Events.RemoveHandler(EventItemDataBound, value);
            }
        }

        /// <summary>
        /// Occurs when a control is created in the EventCalendar control's hierarchy.
        /// </summary>
        [Category("Behavior"), Description("Occurs when a control is created in the EventCalendar control.")]
        public event ControlEventHandler ControlCreated
        {
            add
            {
                Events.AddHandler(EventControlCreated, value);
            }
            remove
            {
                Events.RemoveHandler(EventControlCreated, value);
            }
        }

        /// <summary>
        /// Fires when any button is clicked within a resource item in the EventCalendar control.
        /// </summary>
        /// <remarks>You can identify the button that was clicked by its CommandName property value.</remarks>
        [Category("Action"), Description("Occurs when any button is clicked within a resource item in the EventCalendar control.")]
        public event ResourceCommandEventHandler ResourceItemCommand
        {
            add
            {
                Events.AddHandler(EventResourceItemCommand, value);
            }
            remove
            {
                Events.RemoveHandler(EventResourceItemCommand, value);
            }
        }

        /// <summary>
        /// Fires when each resource <see cref="CalendarItem"/> is created in the Calandar control's hierarchy.
        /// </summary>
        [Category("Behavior"), Description("Occurs when a resource item is created in the EventCalendar control.")]
        public event ResourceItemEventHandler ResourceItemCreated
        {
            add
            {
                Events.AddHandler(EventResourceItemCreated, value);
            }
            remove
            {
                Events.RemoveHandler(EventResourceItemCreated, value);
            }
        }

        /// <summary>
        /// Fires when each resource <see cref="CalendarItem"/> is data bound during a databinding operation.
        /// </summary>
        [Category("Behavior"), Description("Occurs when a resource item is databound in the EventCalendar control.")]
        public event ResourceItemEventHandler ResourceItemDataBound
        {
            add
            {
                Events.AddHandler(EventResourceItemDataBound, value);
            }
            remove
            {
                Events.RemoveHandler(EventResourceItemDataBound, value);
            }
        }

        /// <summary>
        /// Fires when any button is clicked on the cell bob.
        /// </summary>
        /// <remarks>You can identify the button that was clicked by its CommandName property value.</remarks>
        [Category("Action"), Description("Occurs when any button on the cell bob is clicked.")]
        public event CellBobCommandEventHandler CellBobCommand
        {
            add
            {
                Events.AddHandler(EventCellBobCommand, value);
            }
            remove
            {
                Events.RemoveHandler(EventCellBobCommand, value);
            }
        }

        /// <summary>
        /// Fires when an event is changed on the client side.
        /// </summary>
        /// <remarks>You can identify the event changed by its key.</remarks>
        [Category("Action"), Description("Occurs when an event is changed on the client side.")]
        public event EventChangedEventHandler EventChanged
        {
            add
            {
                Events.AddHandler(EventEventChangedCommand, value);
            }
            remove
            {
                Events.RemoveHandler(EventEventChangedCommand, value);
            }
        }

        #endregion

        #region Protected Methods

        private void OnNeedRebind(EventArgs e)
        {
            NeedRebindEventHandler handler = (NeedRebindEventHandler)Events[EventNeedRebind];
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnPrevNextClicked(PrevNextClickedEventArgs e)
        {
            // Pieces cut for the old date range are cleared and marked dirty so that the shrunk
            // collections persist, and the next bind fills them for the new date.
            InnerItems.Clear();
            InnerItems.SetViewStateDirty();
            ItemBobs.Clear();
            ItemBobs.SetViewStateDirty();

            VisibleDate = e.NewDate;
            // TrackViewState is called again after VisibleDate changes so that the new date is
            // saved even if this runs before tracking normally starts.
            TrackViewState();

            // If no PrevNextClicked handler is attached, NeedRebind is raised instead, so the page
            // can still reload data for the new date.
            PrevNextClickedEventHandler handler = (PrevNextClickedEventHandler)Events[EventPrevNextClicked];
            if (handler != null)
            {
                handler(this, e);
            }
            else
            {
                OnNeedRebind(e);
            }
        }

        private void OnWeekClicked(WeekClickedEventArgs e)
        {
            // The click always selects the week's first day. Only AutoSwitchMode also moves the
            // view there and switches to the week mode.
            this.SelectedDate = e.FirstDay;

            CalendarMode oldCm = this.Mode;
            if (this.AutoSwitchMode)
            {
                this.VisibleDate = e.FirstDay;

                this.Mode = MonthWeek.DefaultWeekMode;
            }
            TrackViewState();

            // A WeekClicked handler takes over completely. With no handler, auto switching raises
            // ModeChanged, which clears items and falls back to NeedRebind; otherwise NeedRebind
            // is raised directly.
            WeekClickedEventHandler handler = (WeekClickedEventHandler)Events[EventWeekClicked];
            if (handler != null)
            {
                handler(this, e);
            }
            else if (this.AutoSwitchMode)
            {
                ModeChangedEventArgs eChange = new ModeChangedEventArgs(this.Mode, oldCm);
                OnModeChanged(eChange);
            }
            else
            {
                OnNeedRebind(e);
            }
        }

        private void OnDayClicked(DateEventArgs e)
        {
            this.SelectedDate = e.Date;

            CalendarMode oldCm = this.Mode;
            if (this.AutoSwitchMode)
            {
                this.VisibleDate = e.Date;

                this.Mode = Day.DefaultDayMode;
            }
            TrackViewState();

            DateEventHandler handler = (DateEventHandler)Events[EventDayClicked];
            if (handler != null)
            {
                handler(this, e);
            }
            else if (this.AutoSwitchMode)
            {
                ModeChangedEventArgs eChange = new ModeChangedEventArgs(this.Mode, oldCm);
                OnModeChanged(eChange);
            }
            else
            {
                OnNeedRebind(e);
            }
        }

        private void OnResourceNewLinkClicked(ResourceDateEventArgs e)
        {
            ResourceDateEventHandler handler = (ResourceDateEventHandler)Events[EventResourceNewLinkClicked];
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnNewLinkClicked(DateEventArgs e)
        {
            DateEventHandler handler = (DateEventHandler)Events[EventNewLinkClicked];
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnTimelineStartDateClicked(DateEventArgs e)
        {
            this.VisibleDate = e.Date;
            TrackViewState();

            DateEventHandler handler = (DateEventHandler)Events[EventTimelineStartDateClicked];
            if (handler != null)
            {
                handler(this, e);
            }
            else
            {
                OnNeedRebind(e);
            }
        }

        private void OnHourClicked(DateEventArgs e)
        {
            DateEventHandler handler = (DateEventHandler)Events[EventHourClicked];
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnResourceHourClicked(ResourceDateEventArgs e)
        {
            ResourceDateEventHandler handler = (ResourceDateEventHandler)Events[EventResourceHourClicked];
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnMonthClicked(MonthClickedEventArgs e)
        {
            CalendarMode oldCm = this.Mode;
            if (this.AutoSwitchMode)
            {
                // Day 1 is built in the control's Calendar, so e.Year and e.Month are read in that
                // calendar's numbering.
                this.VisibleDate = new DateTime(e.Year, e.Month, 1, this.Calendar);
                this.Mode = CalendarMode.Month;
            }
            TrackViewState();

            MonthClickedEventHandler handler = (MonthClickedEventHandler)Events[EventMonthClicked];
            if (handler != null)
            {
                handler(this, e);
            }
            else if (this.AutoSwitchMode)
            {
                ModeChangedEventArgs eChange = new ModeChangedEventArgs(this.Mode, oldCm);
                OnModeChanged(eChange);
            }
            else
            {
                OnNeedRebind(e);
            }
        }

        private void OnModeChanged(ModeChangedEventArgs e)
        {
            // Unlike the previous/next path, these collections are cleared without being marked
            // dirty.
            InnerItems.Clear();
            ItemBobs.Clear();

            // Setting the mode again repeats what the click handlers already set, and applies the
            // value when this is raised directly.
            this.Mode = e.Mode;
            TrackViewState();

            ModeChangedEventHandler handler = (ModeChangedEventHandler)Events[EventModeChanged];
            if (handler != null)
            {
                handler(this, e);
            }
            else
            {
                OnNeedRebind(e);
            }
        }

        private void OnNavCalendarClicked(DateEventArgs e)
        {
            this.VisibleDate = e.Date;
            TrackViewState();

            DateEventHandler handler = (DateEventHandler)Events[EventNavCalendarClicked];
            if (handler != null)
            {
                handler(this, e);
            }
            else
            {
                OnNeedRebind(e);
            }
        }

        private void OnItemCommand(CalendarCommandEventArgs e)
        {
            CalendarCommandEventHandler handler = (CalendarCommandEventHandler)Events[EventItemCommand];
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnItemCreated(CalendarItemEventArgs e)
        {
            CalendarItemEventHandler handler = (CalendarItemEventHandler)Events[EventItemCreated];
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnItemDataBound(CalendarItemEventArgs e)
        {
            CalendarItemEventHandler handler = (CalendarItemEventHandler)Events[EventItemDataBound];
            if (handler != null)
            {
                handler(this, e);
            }
        }

        internal void OnControlCreated(ControlEventArgs e)
        {
            ControlEventHandler handler = (ControlEventHandler)Events[EventControlCreated];
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnResourceItemCommand(ResourceCommandEventArgs e)
        {
            ResourceCommandEventHandler handler = (ResourceCommandEventHandler)Events[EventResourceItemCommand];
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnResourceItemCreated(ResourceItemEventArgs e)
        {
            ResourceItemEventHandler handler = (ResourceItemEventHandler)Events[EventResourceItemCreated];
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnResourceItemDataBound(ResourceItemEventArgs e)
        {
            ResourceItemEventHandler handler = (ResourceItemEventHandler)Events[EventResourceItemDataBound];
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnCellBobCommand(CellBobCommandEventArgs e)
        {
            CellBobCommandEventHandler handler = (CellBobCommandEventHandler)Events[EventCellBobCommand];
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnEventChanged(EventChangedEventArgs e)
        {
            EventChangedEventHandler handler = (EventChangedEventHandler)Events[EventEventChangedCommand];
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion

        #region Constructor & Destructor

        /// <summary>
        /// Initializes a new instance of the EventCalendar class.
        /// </summary>
        public EventCalendar()
            : base()
        {
            heightSourceObjects = new ArrayList();
            heightTargetObjects = new ArrayList();
            widthSourceObjects = new ArrayList();
            widthTargetObjects = new ArrayList();
            heightAdjusts = new ArrayList();
            widthAdjusts = new ArrayList();

            timelineproGroupNameIndexes = new Hashtable();
            timelineproGroupIndexNames = new Hashtable();

            cellBob = new CellBob();

            // This default list is replaced by the license's AuthorizedControls once validation
            // succeeds. If LicenseManager.Validate throws, the constructor fails before any
            // collection is created.
            authorizedControls = GetAllModesString();
            authorizedControls += "[NAVCALENDAR][TOOLBAR]";
            license = (EventCalendarLicense)LicenseManager.Validate(typeof(EventCalendar), this);
            authorizedControls = license.AuthorizedControls;

            _Items = new CalendarItemCollection(this);
            _InnerItems = new CalendarItemCollection(this);
            // The inner collections only start tracking view state if the control is already
            // tracking. Otherwise tracking starts through the usual control life cycle.
            if (this.IsTrackingViewState)
            {
                ((IStateManager)_InnerItems).TrackViewState();
            }
            _ItemBobs = new CalendarItemCollection(this);
            _HolidayItems = new HolidayItemCollection(this);
            _BindHolidayItems = new HolidayItemCollection(this);
            _InnerHolidayItems = new HolidayItemCollection(this);
            if (this.IsTrackingViewState)
            {
                ((IStateManager)_InnerHolidayItems).TrackViewState();
            }

            _ResourceItems = new ResourceItemCollection(this);
            _InnerResourceItems = new ResourceItemCollection(this);
            if (this.IsTrackingViewState)
            {
                ((IStateManager)_InnerResourceItems).TrackViewState();
            }
        }

        private DateTime _firstDay = DateTime.MinValue;
        private DateTime _lastDay = DateTime.MaxValue;

        /// <summary>
        /// Disposes of the resources (other than memory) used by the EventCalendar.
        /// </summary>
        public sealed override void Dispose()
        {
            // Disposal runs inside try/finally so that base.Dispose still runs if disposing the
            // license or a style throws.
            try
            {
                if (license != null)
                {
                    license.Dispose();
                    // The license field is set to null so that a second Dispose call does not
                    // dispose it again.
                    license = null;
                }
                if (_calendarHeaderStyle != null)
                {
                    _calendarHeaderStyle.Dispose();
                }
                if (_moretextStyle != null)
                {
                    _moretextStyle.Dispose();
                }
                if (_nextprevStyle != null)
                {
                    _nextprevStyle.Dispose();
                }
                if (_titleStyle != null)
                {
                    _titleStyle.Dispose();
                }
            }
            finally
            {
                base.Dispose();
                GC.SuppressFinalize(this);
            }
        }

        #endregion

        protected override void CreateChildControls()
        {
            // The hierarchy is rebuilt from scratch. Each child takes its saved state by position
            // when it is added, and the rest is cleared afterwards.
            Controls.Clear();

            // Items not kept in view state (see SaveViewState) are not rebuilt, so their saved
            // child state would land on the controls that take their places.
            if (this.EnableDataViewState == false || this.Mode == CalendarMode.Year)
            {
                ClearChildViewState();
            }

            // Instantiate the child controls of the EventCalendar based on mode.
            CreateControlHierarchy(false, false);

            // Clear ViewState
            ClearChildViewState();
        }

        #region Property/Fucntion For Design-time Support

        /// <summary>
        /// Chooses how source items are cut for the active Mode. FullYear passes items through
        /// unchanged; WorkWeek reuses the day-mode split. Unknown modes, or a null result, give an
        /// empty list, so callers never get null.
        /// </summary>
        private ArrayList GetItemsForCurrentMode(ArrayList sourceItems)
        {
            ArrayList sourceItemsTodo = sourceItems;
            ArrayList ret = null;
            switch (Mode)
            {
                case CalendarMode.FullYear:
                    ret = sourceItemsTodo;
                    break;
                case CalendarMode.Year:
                    ret = GetItemsForYearMode(sourceItemsTodo);
                    break;
                case CalendarMode.MultiMonths:
                    ret = GetItemsForMultiMonthsMode(sourceItemsTodo);
                    break;
                case CalendarMode.Month:
                case CalendarMode.Week:
                    ret = GetItemsForMonthWeekMode(sourceItemsTodo);
                    break;
                case CalendarMode.WorkWeek:
                    ret = GetItemsForDayMode(sourceItemsTodo);
                    break;
                case CalendarMode.OutlookWeek:
                    ret = GetItemsForOutlookWeekMode(sourceItemsTodo);
                    break;
                case CalendarMode.Day:
                case CalendarMode.ResourceDay:
                    ret = GetItemsForDayMode(sourceItemsTodo);
                    break;
                case CalendarMode.GridDay:
                    ret = GetItemsForGridDayMode(sourceItemsTodo);
                    break;
                case CalendarMode.Timeline:
                    ret = GetItemsForTimelineMode(sourceItemsTodo);
                    break;
                case CalendarMode.TimelinePro:
                    ret = GetItemsForTimelineProMode(sourceItemsTodo);
                    break;
            }
            if (ret == null)
            {
                ret = new ArrayList();
            }
            return ret;
        }

        /// <summary>
        /// Makes one single-day marker for each displayed month that an item touches. Months are
        /// compared as year*100+month, for example 2024*100+3 = 202403, so a plain integer compare
        /// orders them across years.
        /// </summary>
        private ArrayList GetItemsForYearMode(ArrayList itemsTodo)
        {
            ArrayList ret = new ArrayList();

            int monthCount = Calendar.GetMonthsInYear(Calendar.GetYear(DisplayFirstDay));
            // Number of months shown. Example: March of one year to February of the next with 12
            // months per year gives 1*12 + (2-3+1) = 12.
            int itemCount = (Calendar.GetYear(DisplayLastDay) - Calendar.GetYear(DisplayFirstDay)) * monthCount + (Calendar.GetMonth(DisplayLastDay) - Calendar.GetMonth(DisplayFirstDay) + 1);
            int rowCount = (int)Math.Ceiling((double)itemCount / Year.MonthsPerRow);
            for (int row = 0; row < rowCount; row++)
            {
                for (int col = 1; col <= Year.MonthsPerRow; col++)
                {
                    // Month slots run from Year.StartMonth in row-major order. Only one year
                    // rollover is handled, so StartMonth plus the months shown must not exceed two
                    // years' worth of months.
                    int curMonth = Year.StartMonth + row * Year.MonthsPerRow + col - 1;
                    int curYear = Calendar.GetYear(DisplayFirstDay);
                    if (curMonth > monthCount)
                    {
                        curMonth -= monthCount;
                        curYear++;
                    }

                    // Stops filling the row once the slot passes the last displayed month. The
                    // final row can therefore be partly empty.
                    if (curYear * 100 + curMonth > Calendar.GetYear(DisplayLastDay) * 100 + Calendar.GetMonth(DisplayLastDay))
                    {
                        break;
                    }

                    foreach (CalendarItem item in itemsTodo)
                    {
                        if ((Calendar.GetYear(item.DisplayStartDate) * 100 + Calendar.GetMonth(item.DisplayStartDate)) <= (curYear * 100 + curMonth)
                            && (Calendar.GetYear(item.DisplayEndDate) * 100 + Calendar.GetMonth(item.DisplayEndDate)) >= (curYear * 100 + curMonth))
                        {
                            // ShowSpanItemsOnly limits year view markers to span items.
                            if (!Year.ShowSpanItemsOnly || item.Span)
                            {
                                CalendarItem newItem = (CalendarItem)item.Clone();
                                // Moves the clone to day 1 of the current slot's month, keeping
                                // the time of day. Start equals end, so each month gets a one-day
                                // marker instead of the full span.
                                newItem.DisplayStartDate = Calendar.AddMonths(Calendar.AddYears(Calendar.AddDays(newItem.DisplayStartDate.Date, 1 - Calendar.GetDayOfMonth(newItem.DisplayStartDate)), curYear - Calendar.GetYear(newItem.DisplayStartDate)), curMonth - Calendar.GetMonth(newItem.DisplayStartDate));
                                newItem.DisplayEndDate = newItem.DisplayStartDate;
                                ret.Add(newItem);
                            }
                        }

                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Splits each item into pieces per rendered week row, clipped to the row and to the data
        /// range. Non-span items, or any item when cell scrollbars are shown, become one piece per
        /// covered day; span items become one bar per row, or when weekend days are stacked, a bar
        /// ending before Sunday plus a separate Sunday piece.
        /// </summary>
        private ArrayList GetItemsForMonthWeekMode(int rows, ArrayList itemsTodo)
        {
            ArrayList ret = new ArrayList();

            DateTime firstDate = Util.DateTimeUtil.GetStartOfDay(DisplayFirstDay);

            for (int row = 0; row < rows; row++)
            {
                DateTime rowFirstDate = Calendar.AddDays(firstDate, row * 7);
                DateTime rowLastDate;
                if (MonthWeek.ShowWorkDaysOnly)
                {
                    // With work days only, the row covers EndWorkDay - StartWorkDay + 1 days,
                    // ending one second before the next day. Example: Monday to Friday gives 5
                    // days, so a row starting Monday 00:00 ends Friday 23:59:59.
                    rowLastDate = Calendar.AddSeconds(Calendar.AddDays(rowFirstDate, EndWorkDay - StartWorkDay + 1), -1);
                }
                else
                {
                    rowLastDate = Calendar.AddSeconds(Calendar.AddDays(rowFirstDate, 7), -1);
                }

                // Clamping to FirstDataDay and LastDataDay keeps pieces inside the range the data
                // was loaded for, even when the row shows padding days from neighbouring months.
                if (rowFirstDate < FirstDataDay)
                {
                    rowFirstDate = FirstDataDay;
                }
                if (rowLastDate > LastDataDay)
                {
                    rowLastDate = LastDataDay;
                }

                ArrayList rowItemsTodo = Util.ItemData.GetItemsByDateScope(itemsTodo, rowFirstDate, rowLastDate, true);

                // gapDays counts calendar dates, not elapsed time. Example: 00:00 Monday to
                // 23:59:59 Sunday gives 6 days difference, plus 1, so 7.
                int gapDays = (rowLastDate.Date - rowFirstDate.Date).Days + 1;
                foreach (CalendarItem item in rowItemsTodo)
                {
                    // With cell scrollbars every item, span or not, is cut into single-day pieces
                    // because each cell scrolls on its own and cannot hold a bar across cells.
                    if (MonthWeek.ShowCellScrollbars || !item.Span)
                    {
                        for (int i = 0; i < gapDays; i++)
                        {
                            DateTime date = Calendar.AddDays(rowFirstDate, i).Date;
                            if (item.DisplayStartDate.Date <= date && item.DisplayEndDate.Date >= date)
                            {
                                CalendarItem newItem = (CalendarItem)item.Clone();
                                newItem.DisplayStartDate = Util.DateTimeUtil.GetStartOfDay(date);
                                newItem.DisplayEndDate = Util.DateTimeUtil.GetEndOfDay(date, Calendar);
                                Util.ItemData.SetItemSpanFromTo(newItem);

                                ret.Add(newItem);
                            }
                        }
                    }
                    else if (item.Span)
                    {
                        if (!MonthWeek.StackWeekendDays)
                        {
                            CalendarItem newItem1 = (CalendarItem)item.Clone();
                            newItem1.DisplayStartDate = item.DisplayStartDate < rowFirstDate ? rowFirstDate : Util.DateTimeUtil.GetStartOfDay(item.DisplayStartDate);
                            newItem1.DisplayEndDate = item.DisplayEndDate > rowLastDate ? rowLastDate : Util.DateTimeUtil.GetEndOfDay(item.DisplayEndDate, Calendar);
                            // Clipping can leave start after end when the item only touches the
                            // row boundary; such empty pieces are dropped.
                            if (newItem1.DisplayStartDate <= newItem1.DisplayEndDate)
                            {
                                ret.Add(newItem1);
                            }
                        }
                        else
                        {
                            // special test for the end of row, i.e. Sunday
                            DateTime endOfRowSunday = rowLastDate;
                            if (endOfRowSunday.DayOfWeek != DayOfWeek.Sunday)
                            {
                                // If the row does not end on a Sunday, for example with work days
                                // only, MaxValue turns off the Sunday split and the whole item
                                // goes through the first branch.
                                endOfRowSunday = DateTime.MaxValue;
                            }

                            if (item.DisplayStartDate < endOfRowSunday && item.DisplayEndDate >= rowFirstDate)
                            {
                                //item is within the range

                                CalendarItem newItem1 = (CalendarItem)item.Clone();
                                newItem1.DisplayStartDate = item.DisplayStartDate < rowFirstDate ? rowFirstDate : Util.DateTimeUtil.GetStartOfDay(item.DisplayStartDate);
                                // Items reaching Sunday are cut at one second before Sunday 00:00,
                                // so the bar ends on Saturday.
                                newItem1.DisplayEndDate = item.DisplayEndDate.Date >= endOfRowSunday.Date ? Calendar.AddSeconds(endOfRowSunday.Date, -1) : Util.DateTimeUtil.GetEndOfDay(item.DisplayEndDate, Calendar);
                                Util.ItemData.SetItemSpanFromTo(newItem1);
                                if (newItem1.DisplayStartDate <= newItem1.DisplayEndDate)
                                {
                                    ret.Add(newItem1);
                                }
                            }

                            // This second piece covers only the Sunday itself. It is added only if
                            // the item has started before Monday 00:00 that follows.
                            if (item.DisplayEndDate >= endOfRowSunday.Date)
                            {
                                if (item.DisplayStartDate < Calendar.AddDays(endOfRowSunday, 1).Date)
                                {
                                    CalendarItem newItem2 = (CalendarItem)item.Clone();
                                    newItem2.DisplayStartDate = Util.DateTimeUtil.GetStartOfDay(endOfRowSunday);
                                    newItem2.DisplayEndDate = Util.DateTimeUtil.GetEndOfDay(endOfRowSunday, Calendar);
                                    Util.ItemData.SetItemSpanFromTo(newItem2);
                                    if (newItem2.DisplayStartDate <= newItem2.DisplayEndDate)
                                    {
                                        ret.Add(newItem2);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return ret;
        }

        private ArrayList GetItemsForMonthWeekMode(ArrayList itemsTodo)
        {
            return GetItemsForMonthWeekMode(RenderRows, itemsTodo);
        }

        private ArrayList GetItemsForMultiMonthsMode(ArrayList itemsTodo)
        {
            // The number of rows is the whole days between the display bounds divided by 7,
            // rounded up. Example: 34 days gives 5 rows.
            int rows = (int)Math.Ceiling((DisplayLastDay.Subtract(DisplayFirstDay).Days) / 7.0);
            return GetItemsForMonthWeekMode(rows, itemsTodo);
        }

        #endregion

        #region Private Methods

        private string GetAllModesString()
        {
            // Builds tokens such as "[MONTH][WEEK]" from every CalendarMode name in upper case,
            // for use as the list of authorized controls.
            String controls = "[" + string.Join("][", Enum.GetNames(typeof(CalendarMode))).ToUpper() + "]";
            return controls;
        }

        #endregion
    }
}
