/*
 * Defines the payload classes that the calendar controls pass to their event handlers. Most of
 * them store their constructor arguments in private fields and expose them through read-only
 * properties. CellBobCommandEventArgs differs: its selection range, resource and group list are
 * filled in after construction through setters and a lazily created list. The three command
 * variants derive from CommandEventArgs and are built from an existing CommandEventArgs. They
 * carry its command name and argument together with the item and the object that raised the
 * command.
 */
using System;
using System.Collections;
using System.Resources;

using System.Web;
using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.SessionState;

using System.Drawing.Design;

using System.ComponentModel;
using System.ComponentModel.Design;

using Rennoria.Web.UI.WebControls.Design;

namespace Rennoria.Web.UI.WebControls {
	#region EventArgs define

	/// <summary>
	///  Summary description for MonthClickedEventArgs.
	/// </summary>
	public sealed class MonthClickedEventArgs : System.EventArgs {
		/// <summary>
		/// Year and month are stored as passed, with no range check, so a month outside 1–12
		/// reaches handlers unchanged.
		/// </summary>
		private int _year;
		private int _month;
		public int Year {
			get{return _year;}
		}
		public int Month {
			get{return _month;}
		}
		public MonthClickedEventArgs(int year,int month) {
			_year=year;
			_month=month;
		}
	}

	#region WeekClickedEventHander
	/// <summary>
	/// Pairs a week number with the date given as that week's first day; the constructor does not
	/// check that the date falls on any particular weekday.
	/// </summary>
	public sealed class WeekClickedEventArgs : System.EventArgs{
		private int _week;
		private DateTime _firstday;
		public int Week {
			get{return _week;}
		}
		public DateTime FirstDay {
			get{ return _firstday;}
		}
		public WeekClickedEventArgs(int week,DateTime date){
			_week=week;
			_firstday=date;
		}
	}
	#endregion
	#region DateEventHander
	public sealed class DateEventArgs : System.EventArgs{
		private DateTime _date;

		public DateTime Date {
			get{return _date;}
		}

		public DateEventArgs(DateTime date){
			_date=date;
		}

	}
	#endregion
	#region ResourceDateEventHander
	/// <summary>
	/// The resource item is stored without a null check, so handlers must allow for a null
	/// ResourceItem.
	/// </summary>
	public sealed class ResourceDateEventArgs : System.EventArgs{
		private DateTime _date;
		private ResourceItem _resourceitem;

		public DateTime Date {
			get{return _date;}
		}

		public ResourceItem ResourceItem {
			get{ return _resourceitem;}
		}

		public ResourceDateEventArgs(DateTime date,ResourceItem resourceitem){
			_date=date;
			_resourceitem=resourceitem;
		}

	}
	#endregion
	#region PrevNextClickedHandler
	/// <summary>
	/// Handlers get both ends of the navigation step: the date being moved to and the date the
	/// calendar showed before.
	/// </summary>
	public sealed class PrevNextClickedEventArgs : System.EventArgs {
		private DateTime _newdate;
		private DateTime _previousdate;
		public DateTime NewDate {
			get{return _newdate;}
		}
		public DateTime PreviousDate {
			get{return _previousdate;}
		}
		public PrevNextClickedEventArgs(DateTime newdate,DateTime previousdate){
			_newdate=newdate;
			_previousdate=previousdate;
		}
	}
	#endregion
	#region ModeChangedHandler
	/// <summary>
	/// Carries the target mode and the mode being left, so a handler can compare them or react to a
	/// particular transition.
	/// </summary>
	public sealed class ModeChangedEventArgs : System.EventArgs{
		private CalendarMode _mode;
		private CalendarMode _previousMode;
		public CalendarMode Mode {
			get{return _mode;}
		}
		public CalendarMode PreviousMode {
			get{return _previousMode;}
		}
		public ModeChangedEventArgs(CalendarMode mode,CalendarMode previousMode){
			_mode=mode;
			_previousMode=previousMode;
		}
	}
	#endregion
	#region CalendarCommandHandler
	public sealed class CalendarCommandEventArgs : CommandEventArgs
	{
		private CalendarItem item;
		private object commandSource;

		/// <summary>
		/// base(originalArgs) copies CommandName and CommandArgument from the incoming args, so
		/// handlers see the original command alongside the calendar item and its source.
		/// </summary>
		public CalendarCommandEventArgs(
			CalendarItem item,
			object commandSource,
			CommandEventArgs originalArgs
			) : base( originalArgs ) {
			this.item=item;
			this.commandSource=commandSource;
		}

		public CalendarItem Item
		{
			get
			{
				return item;
			}
		}

		public object CommandSource
		{
			get
			{
				return commandSource;
			}
		}
	}
	#endregion
	#region CalendarItemHandler
	public sealed class CalendarItemEventArgs : System.EventArgs {
		private CalendarItem item;
		private DateTime   displayStartDate;
		private DateTime   displayEndDate;

		/// <summary>
		/// With this constructor DisplayStartDate and DisplayEndDate keep default(DateTime), which
		/// is DateTime.MinValue, so they are not a real display range.
		/// </summary>
		public CalendarItemEventArgs( CalendarItem item )	{
			this.item=item;
		}

		public CalendarItemEventArgs( CalendarItem item, DateTime startDate, DateTime endDate )	{
			this.item=item;
			this.displayStartDate=startDate;
			this.displayEndDate=endDate;

		}

		public CalendarItem Item
		{
			get
			{
				return item;
			}
		}
		public DateTime DisplayStartDate {
			get {
				return displayStartDate;
			}
		}
		public DateTime DisplayEndDate {
			get {
				return displayEndDate;
			}
		}
	}
	#endregion
	#region ControlHandler
	public sealed class ControlEventArgs : System.EventArgs {
		private WebControl control;
		private WebControl container;
		private WhichControl whichControl;
		private string data;

		/// <summary>
		/// The argument order differs from the field order: the kind of control comes first, then
		/// the control, its container and a free-form data string. Toolbar passes the mode name as
		/// the data string.
		/// </summary>
		public ControlEventArgs( WhichControl which,  WebControl control,  WebControl container, string data )	{
			this.control=control;
			this.container=container;
			this.whichControl=which;
			this.data=data;
		}

		public WebControl Container
		{
			get
			{
				return container;
			}
		}
		public WebControl Control {
			get {
				return control;
			}
		}
		public WhichControl WhichControl {
			get {
				return whichControl;
			}
		}

		public string Data {
			get {
				return data;
			}
		}

	}
	#endregion
	#region ResourceCommandHandler
	public sealed class ResourceCommandEventArgs : CommandEventArgs
	{
		private ResourceItem item;
		private object commandSource;

		/// <summary>
		/// As with the calendar command args, the base constructor copies CommandName and
		/// CommandArgument from originalArgs.
		/// </summary>
		public ResourceCommandEventArgs(
			ResourceItem item,
			object commandSource,
			CommandEventArgs originalArgs
			) : base( originalArgs ) {
				this.item=item;
				this.commandSource=commandSource;
			}

		public ResourceItem Item
		{
			get
			{
				return item;
			}
		}

		public object CommandSource
		{
			get
			{
				return commandSource;
			}
		}
	}
	#endregion
	#region ResourceItemHandler
	public sealed class ResourceItemEventArgs : System.EventArgs {
		private ResourceItem item;

		public ResourceItemEventArgs( ResourceItem item )	{
			this.item=item;
		}


		public ResourceItem Item
		{
			get
			{
				return item;
			}
		}

	}
	#endregion
	#region CellBobHandler
	public sealed class CellBobCommandEventArgs : CommandEventArgs
	{
		private CellBob bob;
		private DateTime selectedStartDate;
		private DateTime selectedEndDate;
		private ResourceItem resource;
		private ArrayList groupNames;
		private object commandSource;

		/// <summary>
		/// Only bob and commandSource are set here. SelectedStartDate and SelectedEndDate stay at
		/// DateTime.MinValue, and Resource stays null, until something assigns them.
		/// </summary>
		public CellBobCommandEventArgs(
			CellBob bob,
			object commandSource,
			CommandEventArgs originalArgs
			) : base( originalArgs ) {
				this.bob=bob;
				this.commandSource=commandSource;
			}

		public CellBob Bob {
			get	{
					return bob;
			}
		}

		public DateTime SelectedStartDate {
			get { return selectedStartDate;	}
			set	{ selectedStartDate=value;}
		}
        
		public DateTime SelectedEndDate {
			get	{ return selectedEndDate;}
			set	{ selectedEndDate=value; }
		}
        

		public ResourceItem Resource {
			get	{ return resource; }
			set	{ resource=value;	}
		}

		/// <summary>
		/// The list is created on first read, so this getter never returns null and every read
		/// returns the same instance. Callers add names to it directly.
		/// </summary>
		public ArrayList GroupNames {
			get
			{
				if(groupNames==null)
					groupNames=new ArrayList();
				return groupNames;
			}
		}

		public object CommandSource {
			get	{
				return commandSource;
			}
		}
	}
	#endregion
	#region EventChangedHander
	public sealed class EventChangedEventArgs	: System.EventArgs{
		private CalendarItem item;
		private DateTime newStartDate;
		private DateTime newEndDate;
		private ResourceItem newResource;
		/// <summary>
		/// The new start, end and resource are kept in their own fields, apart from item; building
		/// these args does not change the item itself.
		/// </summary>
		public EventChangedEventArgs(CalendarItem item,
		DateTime newStartDate,
		DateTime newEndDate,
		ResourceItem newResource)	{
			this.item=item;
			this.newStartDate=newStartDate;
			this.newEndDate=newEndDate;
			this.newResource=newResource;
		}

		public CalendarItem Item 
		{
			get {
				return item;
			}
		}

		public DateTime NewStartDate {
			get {
				return newStartDate;
			}
		}
		public DateTime NewEndDate {
			get {
				return newEndDate;
			}
		}
		public ResourceItem NewResource {
			get {
				return newResource;
			}
		}
	}
	#endregion
	#endregion

}
