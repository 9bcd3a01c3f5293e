using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Rennoria.Web.UI.WebControls
{
	/// <summary>
	/// An event of the calendar. All of its data is held in ViewState, so the items the calendar
	/// keeps can be rebuilt on postback without binding again. The item template is instantiated
	/// into it, and the renderers draw it through Render, or through RenderItemContent for the
	/// content alone. Items are ordered by their display start.
	/// </summary>
	[ToolboxItem(false)]
	public class CalendarItem : BaseChildNode, IComparable
	{
		/// <summary>
		/// Not kept in ViewState, so after a postback it is null, as with ResourceItem.
		/// </summary>
		private object _DataItem;
		/// <summary>
		/// Stays null until SetParentEventCalendar is called. Rendering needs it.
		/// </summary>
		private EventCalendar _Parent;

		/// <summary>
		/// The layout settings below are set by the renderers just before drawing, so they are
		/// plain fields: not saved and not copied.
		/// </summary>
		private TableItemStyle _ParentStyle;
		private CalendarItemRenderStyle _RenderStyle = CalendarItemRenderStyle.Empty;
		private bool _HasCellBorder = false;
		private BorderDirection _BorderDirection = BorderDirection.Horizontal;
		private Color _CellBorderColor = Color.Empty;
		private Unit _MinimalWidth = Unit.Empty;
		private int _HorizontalBarHeight = 0;
		private bool _IsInline = false;

		#region Constructors

		public CalendarItem() : base() {}

		public CalendarItem(object dataItem, string title, string description, string navigateUrl, DateTime startDate, DateTime endDate, Color foreColor, Color backColor)
		{
			_DataItem = dataItem;
			Title = title;
			Description = description;
			NavigateUrl = navigateUrl;
			StartDate = startDate;
			EndDate = endDate;
			ForeColor = foreColor;
			BackColor = backColor;
		}

		#endregion

		#region Parent

		/// <summary>
		/// Gets a reference to the parent control.
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public EventCalendar ParentEventCalendar
		{
			get
			{
				return _Parent;
			}
		}

		/// <summary>
		/// Gets parent object
		/// </summary>
		public override object Parent
		{
			get
			{
				return ParentEventCalendar;
			}
		}

		internal void SetParentEventCalendar(EventCalendar parent)
		{
			_Parent = parent;
		}

		#endregion

		/// <summary>
		/// Provides a string value representation for this class.
		/// </summary>
		public override string ToString()
		{
			string str = this.GetType().Name;
			if (ID != String.Empty)
				str = str + " - " + ID;
			return str;
		}

		#region Copy

		/// <summary>
		/// Returns an independent copy of this CalendarItem. It has no parent or ID until they are
		/// set again.
		/// </summary>
		public override object Clone()
		{
			CalendarItem newItem = (CalendarItem)base.Clone();
			newItem.CopyFrom(this);
			return newItem;
		}

		/// <summary>
		/// Copies the data of another item into this one. Every ViewState-backed property is copied
		/// by hand, so a new property needs a line here. Reading through the getters stores
		/// defaults as set values, for example StartDate for an unset DisplayStartDate. The group
		/// and order lists are copied, not shared.
		/// </summary>
		internal void CopyFrom(CalendarItem item)
		{
			_DataItem = item.DataItem;
			ControlStyle.CopyFrom(item.ControlStyle);
			Title = item.Title;
			Description = item.Description;
			NavigateUrl = item.NavigateUrl;
			Location = item.Location;
			ResourceValue = item.ResourceValue;
			StartDate = item.StartDate;
			EndDate = item.EndDate;
			DisplayStartDate = item.DisplayStartDate;
			DisplayEndDate = item.DisplayEndDate;
			IsAllDayEvent = item.IsAllDayEvent;
			Span = item.Span;
			SpanFrom = item.SpanFrom;
			SpanTo = item.SpanTo;
			IsTopItem = item.IsTopItem;
			Importance = item.Importance;
			Sensitivity = item.Sensitivity;
			Progress = item.Progress;
			TimebarBackColor = item.TimebarBackColor;
			TimebarColor = item.TimebarColor;
			TimebarImageUrl = item.TimebarImageUrl;
			DragDrop = item.DragDrop;
			Repeat = item.Repeat;
			RepeatMode = item.RepeatMode;
			RepeatPeriodic = item.RepeatPeriodic;
			RepeatWeekday = item.RepeatWeekday;
			RepeatWeekNumber = item.RepeatWeekNumber;
			RepeatDayOfMonth = item.RepeatDayOfMonth;
			RepeatDateAutoAdjust = item.RepeatDateAutoAdjust;
			RepeatEndDate = item.RepeatEndDate;
			RepeatEndOccurrences = item.RepeatEndOccurrences;
			RepeatExcludeDates = item.RepeatExcludeDates;
			RepeatIncludeDates = item.RepeatIncludeDates;
			ItemIndex = item.ItemIndex;
			InnerIndex = item.InnerIndex;
			RowCol = item.RowCol;
			Colspan = item.Colspan;
			Rowspan = item.Rowspan;
			ViewState["GroupBys"] = new ArrayList(item.GroupBys);
			ViewState["OrderBys"] = new ArrayList(item.OrderBys);
		}

		/// <summary>
		/// Orders items by display start, as the column and row packing expects.
		/// </summary>
		public int CompareTo(object obj)
		{
			return DisplayStartDate.CompareTo(((CalendarItem)obj).DisplayStartDate);
		}

		#endregion

		#region Data

		[Browsable(false)]
		public object DataItem
		{
			get
			{
				return _DataItem;
			}
			set
			{
				_DataItem = value;
			}
		}

		/// <summary>
		/// Gets or sets the title of the item.
		/// </summary>
		[
		DefaultValue(""),
		Category("Appearance"),
		Description("Gets or sets the title of the item.")
		]
		public string Title
		{
			get
			{
				object o = ViewState["Title"];
				return (o != null ? ((string)o) : String.Empty);
			}
			set
			{
				ViewState["Title"] = value;
			}
		}

		[
		Category("Appearance"),
		Description("Gets or sets the description of the item.")
		]
		public string Description
		{
			get
			{
				object o = ViewState["Description"];
				return (o != null ? ((string)o) : String.Empty);
			}
			set
			{
				ViewState["Description"] = value;
			}
		}

		[
		Category("Behavior"),
		Description("Gets or sets the URL the item links to.")
		]
		public string NavigateUrl
		{
			get
			{
				object o = ViewState["NavigateUrl"];
				return (o != null ? ((string)o) : String.Empty);
			}
			set
			{
				ViewState["NavigateUrl"] = value;
			}
		}

		[Description("Gets or sets the location of the item.")]
		public string Location
		{
			get
			{
				object o = ViewState["Location"];
				return (o != null ? ((string)o) : String.Empty);
			}
			set
			{
				ViewState["Location"] = value;
			}
		}

		[Description("Gets or sets the value of the resource the item belongs to.")]
		public string ResourceValue
		{
			get
			{
				object o = ViewState["ResourceValue"];
				return (o != null ? ((string)o) : String.Empty);
			}
			set
			{
				ViewState["ResourceValue"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the start of the item.
		/// </summary>
		[
		Category("Appearance"),
		Description("Gets or sets the start of the item.")
		]
		public DateTime StartDate
		{
			get
			{
				object o = ViewState["StartDate"];
				// An unset date is read as the current day each time, as HolidayItem.Date is.
				return (o != null ? ((DateTime)o) : DateTime.Today);
			}
			set
			{
				ViewState["StartDate"] = value;
			}
		}

		[
		Category("Appearance"),
		Description("Gets or sets the end of the item.")
		]
		public DateTime EndDate
		{
			get
			{
				object o = ViewState["EndDate"];
				return (o != null ? ((DateTime)o) : DateTime.Today);
			}
			set
			{
				ViewState["EndDate"] = value;
			}
		}

		/// <summary>
		/// The part of the item being shown. Until it is set, it follows StartDate.
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public DateTime DisplayStartDate
		{
			get
			{
				object o = ViewState["DisplayStartDate"];
				return (o != null ? ((DateTime)o) : StartDate);
			}
			set
			{
				ViewState["DisplayStartDate"] = value;
			}
		}

		/// <summary>
		/// Until it is set, it follows EndDate.
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public DateTime DisplayEndDate
		{
			get
			{
				object o = ViewState["DisplayEndDate"];
				return (o != null ? ((DateTime)o) : EndDate);
			}
			set
			{
				ViewState["DisplayEndDate"] = value;
			}
		}

		[Description("Gets or sets a value indicating whether the item lasts all day.")]
		public bool IsAllDayEvent
		{
			get
			{
				object o = ViewState["IsAllDayEvent"];
				return (o != null ? ((bool)o) : false);
			}
			set
			{
				ViewState["IsAllDayEvent"] = value;
			}
		}

		[Description("Gets or sets a value indicating whether the item is drawn as a bar across days.")]
		public bool Span
		{
			get
			{
				object o = ViewState["Span"];
				return (o != null ? ((bool)o) : false);
			}
			set
			{
				ViewState["Span"] = value;
			}
		}

		[Description("Gets or sets the importance of the item.")]
		public EventImportance Importance
		{
			get
			{
				object o = ViewState["Importance"];
				return (o != null ? ((EventImportance)o) : EventImportance.Normal);
			}
			set
			{
				ViewState["Importance"] = value;
			}
		}

		[Description("Gets or sets the sensitivity of the item.")]
		public EventSensitivity Sensitivity
		{
			get
			{
				object o = ViewState["Sensitivity"];
				return (o != null ? ((EventSensitivity)o) : EventSensitivity.Normal);
			}
			set
			{
				ViewState["Sensitivity"] = value;
			}
		}

		[Description("Gets or sets the progress of the item.")]
		public double Progress
		{
			get
			{
				object o = ViewState["Progress"];
				return (o != null ? ((double)o) : 0);
			}
			set
			{
				ViewState["Progress"] = value;
			}
		}

		[Description("Gets or sets the back color of the item's timebar.")]
		public Color TimebarBackColor
		{
			get
			{
				object o = ViewState["TimebarBackColor"];
				return (o != null ? ((Color)o) : Color.Empty);
			}
			set
			{
				ViewState["TimebarBackColor"] = value;
			}
		}

		[Description("Gets or sets the color of the item's timebar.")]
		public Color TimebarColor
		{
			get
			{
				object o = ViewState["TimebarColor"];
				return (o != null ? ((Color)o) : Color.Empty);
			}
			set
			{
				ViewState["TimebarColor"] = value;
			}
		}

		[Description("Gets or sets the image of the item's timebar.")]
		public string TimebarImageUrl
		{
			get
			{
				object o = ViewState["TimebarImageUrl"];
				return (o != null ? ((string)o) : String.Empty);
			}
			set
			{
				ViewState["TimebarImageUrl"] = value;
			}
		}

		[Description("Gets or sets a value indicating whether the item can be dragged.")]
		public bool DragDrop
		{
			get
			{
				object o = ViewState["DragDrop"];
				return (o != null ? ((bool)o) : true);
			}
			set
			{
				ViewState["DragDrop"] = value;
			}
		}

		/// <summary>
		/// The values of the group-by fields, used by TimelinePro.
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public ArrayList GroupBys
		{
			get
			{
				object o = ViewState["GroupBys"];
				if (o == null)
				{
					o = new ArrayList();
					ViewState["GroupBys"] = o;
				}
				return (ArrayList)o;
			}
		}

		/// <summary>
		/// The values of ItemData.OrderByFields, used by the comparers to break ties.
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public ArrayList OrderBys
		{
			get
			{
				object o = ViewState["OrderBys"];
				if (o == null)
				{
					o = new ArrayList();
					ViewState["OrderBys"] = o;
				}
				return (ArrayList)o;
			}
		}

		/// <summary>
		/// The position of the item among the bound items; it matches ItemDataKeys.
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public int ItemIndex
		{
			get
			{
				object o = ViewState["ItemIndex"];
				return (o != null ? ((int)o) : 0);
			}
			set
			{
				ViewState["ItemIndex"] = value;
			}
		}

		#endregion

		#region Recurrence

		[Description("Gets or sets a value indicating whether the item repeats.")]
		public bool Repeat
		{
			get
			{
				object o = ViewState["Repeat"];
				return (o != null ? ((bool)o) : false);
			}
			set
			{
				ViewState["Repeat"] = value;
			}
		}

		[Description("Gets or sets repeat mode.")]
		public RepeatMode RepeatMode
		{
			get
			{
				object o = ViewState["RepeatMode"];
				return (o != null ? ((RepeatMode)o) : RepeatMode.Year);
			}
			set
			{
				ViewState["RepeatMode"] = value;
			}
		}

		[Description("Gets or sets repeat periodic.")]
		public int RepeatPeriodic
		{
			get
			{
				object o = ViewState["RepeatPeriodic"];
				return (o != null ? ((int)o) : 1);
			}
			set
			{
				ViewState["RepeatPeriodic"] = value;
			}
		}

		[Description("Gets or sets Repeat Weekday.")]
		public string RepeatWeekday
		{
			get
			{
				object o = ViewState["RepeatWeekday"];
				return (o != null ? ((string)o) : "");
			}
			set
			{
				ViewState["RepeatWeekday"] = value;
			}
		}

		[Description("Gets or sets the week number of the month.")]
		public int RepeatWeekNumber
		{
			get
			{
				object o = ViewState["RepeatWeekNumber"];
				return (o != null ? ((int)o) : 0);
			}
			set
			{
				ViewState["RepeatWeekNumber"] = value;
			}
		}

		[Description("Gets or sets the day of month of the item.")]
		public int RepeatDayOfMonth
		{
			get
			{
				object o = ViewState["RepeatDayOfMonth"];
				// Until it is set, this follows the current StartDate's day.
				return (o != null ? ((int)o) : StartDate.Day);
			}
			set
			{
				ViewState["RepeatDayOfMonth"] = value;
			}
		}

		[Description("Gets or sets a value indicating whether a repeat day beyond the month's end moves to the last day.")]
		public bool RepeatDateAutoAdjust
		{
			get
			{
				object o = ViewState["RepeatDateAutoAdjust"];
				return (o != null ? ((bool)o) : false);
			}
			set
			{
				ViewState["RepeatDateAutoAdjust"] = value;
			}
		}

		[Description("Gets or sets a date indicating when the repeat will be end.")]
		public DateTime RepeatEndDate
		{
			get
			{
				object o = ViewState["RepeatEndDate"];
				// MaxValue stands for a repeat with no end.
				return (o != null ? ((DateTime)o) : DateTime.MaxValue);
			}
			set
			{
				ViewState["RepeatEndDate"] = value;
			}
		}

		[Description("Gets or sets the number of occurrences after which the repeat ends.")]
		public int RepeatEndOccurrences
		{
			get
			{
				object o = ViewState["RepeatEndOccurrences"];
				// 0 stands for no limit.
				return (o != null ? ((int)o) : 0);
			}
			set
			{
				ViewState["RepeatEndOccurrences"] = value;
			}
		}

		[Description("Gets or sets the dates left out of the repeat, each as [MMddyyyy].")]
		public string RepeatExcludeDates
		{
			get
			{
				object o = ViewState["RepeatExcludeDates"];
				return (o != null ? ((string)o) : "");
			}
			set
			{
				ViewState["RepeatExcludeDates"] = value;
			}
		}

		[Description("Gets or sets the date ranges added to the repeat.")]
		public string RepeatIncludeDates
		{
			get
			{
				object o = ViewState["RepeatIncludeDates"];
				return (o != null ? ((string)o) : "");
			}
			set
			{
				ViewState["RepeatIncludeDates"] = value;
			}
		}

		#endregion

		#region Layout

		/// <summary>
		/// The index of the item in the calendar's InnerItems. The client id of the item is
		/// EventIdPrefix followed by this index.
		/// </summary>
		internal int InnerIndex
		{
			get
			{
				object o = ViewState["InnerIndex"];
				return (o != null ? ((int)o) : 0);
			}
			set
			{
				ViewState["InnerIndex"] = value;
			}
		}

		/// <summary>
		/// Set for the items shown in the top area of the day views.
		/// </summary>
		internal bool IsTopItem
		{
			get
			{
				object o = ViewState["IsTopItem"];
				return (o != null ? ((bool)o) : false);
			}
			set
			{
				ViewState["IsTopItem"] = value;
			}
		}

		/// <summary>
		/// Set when the item starts before the part shown.
		/// </summary>
		internal bool SpanFrom
		{
			get
			{
				object o = ViewState["SpanFrom"];
				return (o != null ? ((bool)o) : false);
			}
			set
			{
				ViewState["SpanFrom"] = value;
			}
		}

		/// <summary>
		/// Set when the item goes on after the part shown.
		/// </summary>
		internal bool SpanTo
		{
			get
			{
				object o = ViewState["SpanTo"];
				return (o != null ? ((bool)o) : false);
			}
			set
			{
				ViewState["SpanTo"] = value;
			}
		}

		/// <summary>
		/// The row or column the layout puts the item in, starting at 1.
		/// </summary>
		internal int RowCol
		{
			get
			{
				object o = ViewState["RowCol"];
				return (o != null ? ((int)o) : 0);
			}
			set
			{
				ViewState["RowCol"] = value;
			}
		}

		internal int Colspan
		{
			get
			{
				object o = ViewState["Colspan"];
				return (o != null ? ((int)o) : 0);
			}
			set
			{
				ViewState["Colspan"] = value;
			}
		}

		internal int Rowspan
		{
			get
			{
				object o = ViewState["Rowspan"];
				return (o != null ? ((int)o) : 0);
			}
			set
			{
				ViewState["Rowspan"] = value;
			}
		}

		/// <summary>
		/// The style of the cell the item is drawn in. Its back color shows when the item has none.
		/// </summary>
		internal TableItemStyle ParentStyle
		{
			get
			{
				if (_ParentStyle == null)
					_ParentStyle = new TableItemStyle();

				return _ParentStyle;
			}
		}

		/// <summary>
		/// Any value but Empty makes the item a table cell.
		/// </summary>
		internal CalendarItemRenderStyle RenderStyle
		{
			get { return _RenderStyle; }
			set { _RenderStyle = value; }
		}

		internal bool HasCellBorder
		{
			get { return _HasCellBorder; }
			set { _HasCellBorder = value; }
		}

		internal BorderDirection BorderDirection
		{
			get { return _BorderDirection; }
			set { _BorderDirection = value; }
		}

		internal Color CellBorderColor
		{
			get { return _CellBorderColor; }
			set { _CellBorderColor = value; }
		}

		internal Unit MinimalWidth
		{
			get { return _MinimalWidth; }
			set { _MinimalWidth = value; }
		}

		internal int HorizontalBarHeight
		{
			get { return _HorizontalBarHeight; }
			set { _HorizontalBarHeight = value; }
		}

		/// <summary>
		/// Set when the server places the item in the table itself (Timeline and Year). Other
		/// items are bars of Eventbar.Height that the client script places.
		/// </summary>
		internal bool IsInline
		{
			get { return _IsInline; }
			set { _IsInline = value; }
		}

		#endregion

		#region Events

		protected override bool OnBubbleEvent(object source, EventArgs e)
		{
			// As in ResourceItem: a command from the template is raised again wrapped with this
			// item, which the calendar turns into ItemCommand.
			if (e is CommandEventArgs)
			{
				CalendarCommandEventArgs commandEvent = new CalendarCommandEventArgs(
					this, source, (CommandEventArgs)e);

				RaiseBubbleEvent(source, commandEvent);

				return true;
			}
			return false;
		}

		#endregion

		#region Rendering

		/// <summary>
		/// Draws the item with the id EventIdPrefix + InnerIndex that RegisterEvent gives the client.
		/// Renderers that set a RenderStyle put the item in a table row, so it is a cell with its
		/// Colspan and Rowspan. Otherwise it is a block, which sits in the span the client script
		/// lays out, or in a Year month cell. Inside, the parts the Eventbar settings name: the
		/// timebar, the line with the clock, the recurrence picture, the start and end and the
		/// content, then the progress bar.
		/// </summary>
		protected override void RenderNormal(HtmlTextWriter writer)
		{
			EventCalendar calendar = ParentEventCalendar;
			bool isCell = (RenderStyle != CalendarItemRenderStyle.Empty);
			// The bars the renderers stack in rows (the top area of the day views, every item of
			// the other views) follow the ForTopItems settings, the timed items of the day views
			// the others.
			bool isTop = IsTopItem || (calendar.Mode != CalendarMode.Day && calendar.Mode != CalendarMode.WorkWeek
				&& calendar.Mode != CalendarMode.ResourceDay && calendar.Mode != CalendarMode.GridDay);
			bool showTimebar = isTop ? calendar.Eventbar.ShowTimebarForTopItems : calendar.Eventbar.ShowTimebar;
			bool showProgressbar = isTop ? calendar.Eventbar.ShowProgressbarForTopItems : calendar.Eventbar.ShowProgressbar;

			writer.AddAttribute(HtmlTextWriterAttribute.Id, calendar.EventIdPrefix + InnerIndex.ToString());
			if (isCell)
			{
				if (Colspan > 1)
					writer.AddAttribute(HtmlTextWriterAttribute.Colspan, Colspan.ToString());
				if (Rowspan > 1)
					writer.AddAttribute(HtmlTextWriterAttribute.Rowspan, Rowspan.ToString());
				writer.AddAttribute(HtmlTextWriterAttribute.Valign, "top");
			}

			// The item's own style comes first, then the back color of the cell it is drawn in,
			// then the calendar's default bar style for whatever is still unset.
			Style style = new Style();
			style.CopyFrom(ControlStyle);
			if (style.BackColor.IsEmpty && _ParentStyle != null)
				style.BackColor = _ParentStyle.BackColor;
			style.MergeWith(calendar.Eventbar.DefaultStyle);
			style.AddAttributesToRender(writer);

			if (HasCellBorder)
				Util.Render.AddBorderToCell(calendar, writer, calendar.BorderColor, BorderDirection);

			switch (RenderStyle)
			{
				case CalendarItemRenderStyle.HorizontalBar:
					if (HorizontalBarHeight > 0)
						writer.AddStyleAttribute(HtmlTextWriterStyle.Height, HorizontalBarHeight.ToString() + "px");
					break;
				case CalendarItemRenderStyle.VerticalBar:
				case CalendarItemRenderStyle.TextWithBorder:
					Color borderColor = CellBorderColor;
					if (borderColor.IsEmpty)
						borderColor = calendar.Eventbar.BorderColor;
					if (borderColor.IsEmpty)
						borderColor = calendar.BorderColor;
					writer.AddStyleAttribute("border", Util.Render.GetBorderStyle(1, calendar.Eventbar.BorderStyle, borderColor));
					break;
			}

			if (!calendar.Eventbar.MultiLine)
				writer.AddStyleAttribute(HtmlTextWriterStyle.WhiteSpace, "nowrap");

			if (!isCell && !IsInline)
			{
				// As high as the renderers reserve: the bar, and its timebar and progress bar.
				int height = calendar.Eventbar.Height + (showTimebar ? calendar.Eventbar.TimebarSize : 0) + (showProgressbar ? calendar.Eventbar.ProgressbarSize : 0);
				writer.AddStyleAttribute(HtmlTextWriterStyle.Height, height.ToString() + "px");
				writer.AddStyleAttribute(HtmlTextWriterStyle.Overflow, "hidden");
			}

			writer.RenderBeginTag(isCell ? HtmlTextWriterTag.Td : HtmlTextWriterTag.Div);

			// Without ShowBackColorForBarOnly the item's back color is also the back color of its
			// timebar and progress bar.
			Color barBackColor = calendar.Eventbar.ShowBackColorForBarOnly ? Color.Empty : BackColor;

			if (showTimebar)
				RenderTimebar(writer, calendar, barBackColor, isTop);

			// The indicators are already HTML-encoded.
			if (SpanFrom)
				writer.Write(calendar.Eventbar.SpanFromIndicator);

			// The clock shows the start rounded to 5 minutes; an item starting at midnight has none.
			string clockUrl = calendar.Eventbar.ShowClock ? Util.Path.GetClockFile(StartDate, calendar) : String.Empty;
			if (clockUrl.Length > 0)
				Util.Render.RenderImage(writer, clockUrl, String.Empty, false);

			if (Repeat && calendar.Eventbar.ShowRecurrencePicture)
				Util.Render.RenderImage(writer, calendar.Page.ClientScript.GetWebResourceUrl(calendar.GetType(), "R.A.recurrence.gif"), String.Empty, false);

			if (calendar.Eventbar.ShowStartEndDate)
				writer.WriteEncodedText(FormatDate(calendar, StartDate) + " - " + FormatDate(calendar, EndDate) + " ");

			RenderItemContent(writer);

			if (SpanTo)
				writer.Write(calendar.Eventbar.SpanToIndicator);

			if (showProgressbar)
			{
				RenderBarBegin(writer, calendar.EventProgressbarIdPrefix, calendar.Eventbar.ProgressbarSize);
				RenderBarCell(writer, Progress, calendar.Eventbar.ProgressbarColor, calendar.Eventbar.ProgressbarImageUrl, null);
				RenderBarCell(writer, 100 - Progress, barBackColor.IsEmpty ? calendar.Eventbar.ProgressbarBackColor : barBackColor, String.Empty, null);
				if (calendar.Eventbar.ShowProgressLabel)
				{
					writer.RenderBeginTag(HtmlTextWriterTag.Td);
					writer.Write(Progress.ToString() + "%");
					writer.RenderEndTag();
				}
				writer.RenderEndTag();
				writer.RenderEndTag();
			}

			if (!MinimalWidth.IsEmpty)
				Util.Render.RenderSpacer(writer, calendar, "1", ((int)MinimalWidth.Value).ToString());

			writer.RenderEndTag();
		}

		/// <summary>
		/// The timebar stands for the time of the cells the item is shown in: the part the item
		/// covers is in its timebar color (or image), the rest in the timebar back color. Its tool
		/// tip is the duration.
		/// </summary>
		private void RenderTimebar(HtmlTextWriter writer, EventCalendar calendar, Color barBackColor, bool isTop)
		{
			// The timed items of the day views but GridDay are not snapped to their cells: the
			// client script stretches them over whole cells of Day.TimeInterval, so the timebar
			// spans those.
			CalendarItem cells = this;
			if (!isTop && calendar.Mode != CalendarMode.GridDay)
			{
				cells = (CalendarItem)Clone();
				Util.ItemData.SnapItemToDayCell(ref cells, Util.DateTimeUtil.GetDayStartTime(StartDate, calendar.Day.StartHour),
					Util.DateTimeUtil.GetDayEndTime(StartDate, calendar.Day.EndHour, calendar.Calendar), calendar.Day.TimeInterval, calendar.Calendar);
			}

			double cellSeconds = cells.DisplayEndDate.Subtract(cells.DisplayStartDate).TotalSeconds;
			DateTime start = (StartDate > cells.DisplayStartDate ? StartDate : cells.DisplayStartDate);
			DateTime end = (EndDate < cells.DisplayEndDate ? EndDate : cells.DisplayEndDate);
			double before = start.Subtract(cells.DisplayStartDate).TotalSeconds * 100 / cellSeconds;
			double covered = end.Subtract(start).TotalSeconds * 100 / cellSeconds;

			Color backColor = TimebarBackColor;
			if (backColor.IsEmpty)
				backColor = barBackColor;
			if (backColor.IsEmpty)
				backColor = calendar.Eventbar.TimebarBackColor;

			writer.AddAttribute(HtmlTextWriterAttribute.Title, GetDuration(calendar));
			RenderBarBegin(writer, calendar.EventTimebarIdPrefix, calendar.Eventbar.TimebarSize);
			RenderBarCell(writer, before, backColor, String.Empty, calendar.Eventbar.TimebarEmptyCellStyle);
			RenderBarCell(writer, covered, (TimebarColor.IsEmpty ? calendar.Eventbar.TimebarColor : TimebarColor),
				(TimebarImageUrl.Length > 0 ? TimebarImageUrl : calendar.Eventbar.TimebarImageUrl), calendar.Eventbar.TimebarCellStyle);
			RenderBarCell(writer, 100 - before - covered, backColor, String.Empty, calendar.Eventbar.TimebarEmptyCellStyle);
			writer.RenderEndTag();
			writer.RenderEndTag();
		}

		/// <summary>
		/// Opens the table row of a timebar or progress bar: as wide as the item, size pixels high.
		/// </summary>
		private void RenderBarBegin(HtmlTextWriter writer, string idPrefix, int size)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Id, idPrefix + InnerIndex.ToString());
			writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
			writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
			writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "100%");
			writer.AddStyleAttribute(HtmlTextWriterStyle.Height, size.ToString() + "px");
			writer.RenderBeginTag(HtmlTextWriterTag.Table);
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
		}

		/// <summary>
		/// A part of a bar, share per cent of its width; none when the share is not above 0. The
		/// color comes before the cell style's own, and an image is drawn over it.
		/// </summary>
		private static void RenderBarCell(HtmlTextWriter writer, double share, Color color, string imageUrl, Style cellStyle)
		{
			if (share <= 0)
				return;

			Style style = new Style();
			style.BackColor = color;
			style.MergeWith(cellStyle);
			style.AddAttributesToRender(writer);
			if (imageUrl.Length > 0)
				writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundImage, imageUrl);
			writer.AddStyleAttribute(HtmlTextWriterStyle.Width, share.ToString("0.##", CultureInfo.InvariantCulture) + "%");
			writer.RenderBeginTag(HtmlTextWriterTag.Td);
			writer.RenderEndTag();
		}

		/// <summary>
		/// A date as the timebar shows it, in Eventbar.TimebarDateFormat.
		/// </summary>
		private static string FormatDate(EventCalendar calendar, DateTime date)
		{
			return date.ToString(calendar.Eventbar.TimebarDateFormat, calendar.DateTimeFormat);
		}

		/// <summary>
		/// Eventbar.DurationFormat filled in for the item: a [day], [hour] or [minute] section is
		/// kept only when that part of the duration is not 0, [date] always; {D}, {H} and {M} are
		/// those parts, {B} and {E} the start and end in TimebarDateFormat.
		/// </summary>
		private string GetDuration(EventCalendar calendar)
		{
			TimeSpan duration = EndDate.Subtract(StartDate);
			string[] sections = { "day", "hour", "minute", "date" };
			int[] values = { duration.Days, duration.Hours, duration.Minutes, 1 };
			string text = calendar.Eventbar.DurationFormat;

			for (int i = 0; i < sections.Length; i++)
				text = Regex.Replace(text, @"\[" + sections[i] + @"\](.*?)\[/" + sections[i] + @"\]", (values[i] != 0 ? "$1" : String.Empty), RegexOptions.Singleline);

			return text.Replace("{D}", duration.Days.ToString()).Replace("{H}", duration.Hours.ToString()).Replace("{M}", duration.Minutes.ToString())
				.Replace("{B}", FormatDate(calendar, StartDate)).Replace("{E}", FormatDate(calendar, EndDate));
		}

		protected override void RenderDesigner(HtmlTextWriter htmlWriter)
		{
			RenderNormal(htmlWriter);
		}

		/// <summary>
		/// Renders the content alone: the template instantiated into the item.
		/// </summary>
		internal void RenderItemContent(HtmlTextWriter writer)
		{
			RenderChildren(writer);
		}

		#endregion
	}
}
