using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
namespace Rennoria.Web.UI.WebControls
{
	/// <summary>
	/// Shared rendering helpers for the calendar views: styles, "new entry" links and cells,
	/// holiday labels, IE freezing styles, and the array each event passes to client script.
	/// </summary>
	internal class BaseEventCalendarRenderer : BaseEventCalendarHelper
	{
		public BaseEventCalendarRenderer(EventCalendar parent) : base(parent)
		{
		}
		/// <summary>
		/// Builds a fresh style on each call. The class and centring are set first, so any values
		/// set on the calendar's CalendarHeaderStyle, copied after, override them.
		/// </summary>
		protected TableItemStyle CalendarHeaderStyle {
			get {
				TableItemStyle style = new TableItemStyle();
					
				style.CssClass = "qwsec_CalendarHeader";
				style.HorizontalAlign = HorizontalAlign.Center;
				style.CopyFrom(ParentEventCalendar.CalendarHeaderStyle);

				return style;
			}
		}
		
		/// <summary>
		/// Same order as above: the default class gives way to a class set on the calendar's
		/// MoreTextStyle.
		/// </summary>
		protected Style MoreTextStyle {
			get {
				Style style = new Style();
				
				style.CssClass = "qwsec_MoreText";
				style.CopyFrom(ParentEventCalendar.MoreTextStyle);
				
				return style;
			}
		}

		#region Help functions
		//---------------------------------------------------------------------
		// help functions
		//---------------------------------------------------------------------
		private static string ScriptStringEncode(string value)
		{
			// Null and empty values come back unchanged, so callers may receive null.
			if(value == null || value.Length == 0)
			{
				return value;
			}
			System.Text.StringBuilder builder = new System.Text.StringBuilder(value.Length);
			foreach(char c in value)
			{
				if(c < 0x20 || c == '\\' || c == '\'' || c == '"' || c == '<' || c == '>' || c == '&' || c == '\u2028' || c == '\u2029')
				{
					builder.Append("\\u");
					builder.Append(((int)c).ToString("x4"));
				}
				else
				{
					builder.Append(c);
				}
			}
			return builder.ToString();
		}

		public string GetPostBackString(string postbackText)
		{
			// Without a page there is no postback reference, so an empty string is returned and
			// the caller writes an empty handler.
			if(ParentEventCalendar.Page != null)
			{
				return "javascript:" + ParentEventCalendar.Page.GetPostBackEventReference(ParentEventCalendar, postbackText) + ";";
			}
			else
			{
				return string.Empty;
			}
		}

		public void EnableCellNewScript(TableCell td, DateTime date)
		{
			EnableCellNewScript(td, date, null);
		}

		/// <summary>
		/// Makes a whole cell start a new entry. With a resource, ResourceDay.NewLinkScript is used
		/// when set, otherwise a postback "ResourceNewLinkClicked,&lt;index&gt;,&lt;date&gt;".
		/// Without a resource, NewLinkScript is used, otherwise a "NewLinkClicked,&lt;date&gt;"
		/// postback. The date is written with DateTimeFormat, so the handler must parse it with the
		/// same format.
		/// </summary>
		public void EnableCellNewScript(TableCell td, DateTime date, ResourceItem resourceItem)
		{
			string jsScript = string.Empty;
			string toolTipText = string.Empty;
			if(resourceItem != null)
			{
				if(ParentEventCalendar.ResourceDay.NewLinkScript.Length>0)
				{
					jsScript = Util.StringUtil.GetScriptString(ParentEventCalendar.ResourceDay.NewLinkScript, date, DateTimeFormat);
					// Resource fields go into the script encoded, but into the tooltip below as
					// plain text, since a tooltip is not run as script.
					jsScript = Util.StringUtil.IgnoreCaseReplace(jsScript, "{RNAME}", ScriptStringEncode(resourceItem.ResourceName));
					jsScript = Util.StringUtil.IgnoreCaseReplace(jsScript, "{RID}", ScriptStringEncode(resourceItem.ResourceValue));

					toolTipText = Util.StringUtil.GetToolTipString(ParentEventCalendar.ResourceDay.NewLinkScript, date, DateTimeFormat);
					toolTipText = Util.StringUtil.IgnoreCaseReplace(toolTipText, "{RNAME}", resourceItem.ResourceName);
					toolTipText = Util.StringUtil.IgnoreCaseReplace(toolTipText, "{RID}", resourceItem.ResourceValue);
				}
				else
				{
					// The postback carries the resource's position in InnerResourceItems, not its
					// value, so the list must be in the same order when the postback is handled.
					jsScript = GetPostBackString("ResourceNewLinkClicked," + 
						ParentEventCalendar.InnerResourceItems.IndexOf(resourceItem)  + "," +
						date.ToString(DateTimeFormat));
				}
			}
			else
			{
				if(NewLinkScript.Length>0)
				{
					jsScript = Util.StringUtil.GetScriptString(NewLinkScript, date, DateTimeFormat);
					toolTipText = Util.StringUtil.GetToolTipString(NewLinkScript, date, DateTimeFormat);
				}
				else
				{
					jsScript = GetPostBackString("NewLinkClicked," + date.ToString(DateTimeFormat));
				}
			}
			// A tooltip is set only for script templates; postback cells keep whatever tooltip
			// they already have.
			if(toolTipText != string.Empty)
			{
				td.ToolTip = toolTipText;
			}

			string script = "onclick";
			// Only one handler is added, either for click or for double click. The pointer cursor
			// marks the cell as clickable in both cases.
			if(ParentEventCalendar.DoubleClickCellNew)
			{
				script = "ondblclick";
			}
			td.Attributes.Add(script, jsScript);
			td.Style.Add("Cursor", "pointer");
		}

		public void AddFreezingStyleToCell(HtmlTextWriter writer, string parentPanelID)
		{
			// Only for Internet Explorer, since these are CSS expressions. LEFT follows the named
			// panel's horizontal scroll, so the cell stays in view while the rest scrolls.
			if(Util.Browser.IsIE())
			{
				writer.AddStyleAttribute("LEFT",
					"expression(document.getElementById('" + parentPanelID + "').scrollLeft)");
				writer.AddStyleAttribute("POSITION","relative");
				// Frozen cells sit at 990, below frozen rows at 1000, so a frozen row passing over
				// a frozen column stays on top.
				writer.AddStyleAttribute("Z-INDEX", "990");
			}
		}

		public void AddFreezingStyleToCell(TableCell td, string parentPanelID)
		{
			if(Util.Browser.IsIE())
			{
				td.Style.Add("LEFT", "expression(document.getElementById('" + parentPanelID + "').scrollLeft)");
				td.Style.Add("POSITION","relative");
				td.Style.Add("Z-INDEX", "990");
			}
		}

		public void AddFreezingStyleToRow(HtmlTextWriter writer)
		{
			if(Util.Browser.IsIE())
			{
				// The row is offset by its offset parent's vertical scroll, so it stays at the top
				// while the content scrolls.
				writer.AddStyleAttribute("TOP",	"expression(this.offsetParent.scrollTop)");
				writer.AddStyleAttribute("POSITION","relative");
				writer.AddStyleAttribute("Z-INDEX", "1000");
			}
		}

		public void AddFreezingStyleToRow(TableRow tr)
		{
			if(Util.Browser.IsIE())
			{
				// An opaque background keeps content scrolled beneath the row from showing
				// through.
				tr.BackColor = Color.White;
				tr.Style.Add("TOP", "expression(this.offsetParent.scrollTop)");
				tr.Style.Add("POSITION", "relative");
				tr.Style.Add("Z-INDEX", "1000");
			}
		}
		#endregion
		#region Render functions

		protected void IncreaseRowSpan(TableCell cell)
		{
			if(cell != null)
			{
				cell.RowSpan ++;
			}
		}

		protected HyperLink GetNewLinkControl(WebControl container, DateTime date, TableItemStyle style)
		{
			return GetNewLinkControl(container, date, style, null);
		}
		/// <summary>
		/// Builds the "new entry" link. A given style is copied and then passed through
		/// ClearUnsafeStyleWithBackground. Without a style, the link takes the calendar's fore
		/// colour and font. The target is chosen by the same rules as the cell script above.
		/// </summary>
		protected HyperLink GetNewLinkControl(WebControl container, DateTime date, TableItemStyle style, ResourceItem resourceItem)
		{
			HyperLink hlink = new HyperLink();
			if(style != null)
			{
				hlink.ControlStyle.CopyFrom(style);
				Util.Render.ClearUnsafeStyleWithBackground(hlink);
			}
			else
			{
				hlink.ForeColor = ParentEventCalendar.ForeColor;
				hlink.Font.CopyFrom(Font);
			}
			
			hlink.Text = NewLinkText;
			string navigateUrl = "";
			string toolTipText = "";
			if(resourceItem != null)
			{
				if(ParentEventCalendar.ResourceDay.NewLinkScript.Length>0)
				{
					navigateUrl = Util.StringUtil.GetScriptString(ParentEventCalendar.ResourceDay.NewLinkScript, date, DateTimeFormat);
					navigateUrl = Util.StringUtil.IgnoreCaseReplace(navigateUrl, "{RNAME}", ScriptStringEncode(resourceItem.ResourceName));
					navigateUrl = Util.StringUtil.IgnoreCaseReplace(navigateUrl, "{RID}", ScriptStringEncode(resourceItem.ResourceValue));

					toolTipText = Util.StringUtil.GetToolTipString(ParentEventCalendar.ResourceDay.NewLinkScript, date, DateTimeFormat);
					toolTipText = Util.StringUtil.IgnoreCaseReplace(toolTipText, "{RNAME}", resourceItem.ResourceName);
					toolTipText = Util.StringUtil.IgnoreCaseReplace(toolTipText, "{RID}", resourceItem.ResourceValue);
				}
				else
				{
					navigateUrl = GetPostBackString("ResourceNewLinkClicked," + 
					                                ParentEventCalendar.InnerResourceItems.IndexOf(resourceItem)  + "," +
					                                date.ToString(DateTimeFormat));
				}
			}
			else
			{
				// Without a resource only the script is set; the tooltip stays empty.
				if(NewLinkScript.Length>0)
				{
					navigateUrl = Util.StringUtil.GetScriptString(NewLinkScript, date, DateTimeFormat);
				}
				else
				{
					navigateUrl = GetPostBackString("NewLinkClicked," + date.ToString(DateTimeFormat));
				}
			}
			hlink.NavigateUrl = navigateUrl;
			hlink.ToolTip = toolTipText;
			WhichControl whichControl = WhichControl.Empty;
			// Only the listed modes raise ControlCreated; in any other mode the link is returned
			// without the event.
			switch(Mode)
			{
			case CalendarMode.MultiMonths:
			case CalendarMode.Month :
			case CalendarMode.Week :
				whichControl = WhichControl.MonthWeek_NewLink;
				break;
			case CalendarMode.OutlookWeek :
				whichControl = WhichControl.OutlookWeek_NewLink;
				break;
			case CalendarMode.WorkWeek :
				whichControl = WhichControl.WorkWeek_NewLink;
				break;
			case CalendarMode.ResourceDay :
				whichControl = WhichControl.ResourceDay_NewLink;
				break;
			case CalendarMode.Day :
				whichControl = WhichControl.Day_NewLink;
				break;
			case CalendarMode.GridDay :
				whichControl = WhichControl.GridDay_NewLink;
				break;
			}
			if(whichControl != WhichControl.Empty)
			{
				ControlEventArgs theArgs = new ControlEventArgs(whichControl, hlink, container, date.ToString(DateTimeFormat));
				ParentEventCalendar.OnControlCreated(theArgs);
			}
			return hlink;
		}

		protected LiteralControl GetSpaceControl()
		{
			return new LiteralControl("&nbsp;");
		}

		protected Panel GetScrollPanel(Unit height, Unit width)
		{
			Panel panel = new Panel();
			panel.Height = height;
			panel.Width = width;
			if(ParentEventCalendar.ScrollbarCssClass.Length>0)
			{
				panel.CssClass = ParentEventCalendar.ScrollbarCssClass;
			}
			panel.Style.Add("overflow","auto");
			return panel;
		}

		/// <summary>
		/// Adds one label per holiday whose date matches. Only the date part is compared, so
		/// holiday times are ignored and several holidays on one day all show. With none, the
		/// placeholder is empty. The ControlCreated argument is "&lt;date&gt;;&lt;title&gt;".
		/// </summary>
		protected PlaceHolder GetHolidayControl(TableCell container, DateTime date, TableItemStyle style)
		{
			PlaceHolder placeHolder = new PlaceHolder();
			Label hlink;

			foreach(HolidayItem hitem in ParentEventCalendar.InnerHolidayItems)
			{
				DateTime holidayDate = hitem.Date;
				if(holidayDate.Date == date.Date)
				{
					hlink = new Label();					
					hlink.Text = hitem.Title;
					hlink.ControlStyle.CopyFrom(style);
					// A holiday's own CSS class replaces the class copied from the style.
					if(hitem.CssClass.Length > 0)
					{
						hlink.CssClass = hitem.CssClass;
					}

					Util.Render.ClearUnsafeStyle(hlink);
					
					placeHolder.Controls.Add(hlink);
					ControlEventArgs theArgs = new ControlEventArgs(WhichControl.Holiday_Item, hlink, container,
						hitem.Date.ToString(DateTimeFormat) + ";" + hitem.Title);
					ParentEventCalendar.OnControlCreated(theArgs);
				}
			}
			return placeHolder;	
		}
		
		protected WebControl GetMoreLinkControl(string navigateUrl)
		{
			Panel panel = new Panel();
			panel.HorizontalAlign = HorizontalAlign.Right;
			HyperLink hlink = new HyperLink();
			hlink.ControlStyle.CopyFrom(MoreTextStyle);
			hlink.Text = ParentEventCalendar.MoreText;
			hlink.NavigateUrl = navigateUrl;
			
			panel.Controls.Add(hlink);
			
			return panel;
		}

		protected Table GetHorizSplitter()
		{
			Table table = new Table(); 
			table.CellSpacing = 0;
			table.CellPadding = 0;
			table.GridLines = GridLines.None;
			table.Width = Unit.Percentage(100);
			TableRow trow = new TableRow();
			table.Controls.Add(trow);
			TableCell tcell = new TableCell();
			trow.Controls.Add(tcell);
			tcell.CssClass = "qwsec_D_HorizSplitter";

			tcell.Controls.Add(Util.Render.GetSpacer(ParentEventCalendar, 2, 1));

			return table;
		}

		/// <summary>
		/// Each list entry is used only for its InnerIndex. The calendar's own item at that index
		/// is what gets rendered, so every index must be valid in InnerItems.
		/// </summary>
		public void RenderItems(HtmlTextWriter writer, System.Collections.ArrayList items)
		{
			foreach(CalendarItem ci in items)
			{
				CalendarItem item = ParentEventCalendar.InnerItems[ci.InnerIndex];
				item.Render(writer);
			}
		}
		/// <summary>
		/// Seconds covered by one cell in the current mode; modes not listed give 0. For GridDay
		/// items outside the top area with TimeInterval 30: 30*60 = 1800.
		/// </summary>
		private int GetSecondsPerCell(CalendarItem item)
		{
			int seconds = 0;
			
			switch(ParentEventCalendar.Mode)
			{
				case CalendarMode.MultiMonths:
				case CalendarMode.Month :
				case CalendarMode.Week:
				case CalendarMode.OutlookWeek:
				case CalendarMode.Timeline :
					seconds = 24*3600;
					break;
				case CalendarMode.WorkWeek :
				case CalendarMode.Day :
				case CalendarMode.ResourceDay :
					bool isAllDayEvent = Util.ItemData.IsDayTopItem(item, item.DisplayStartDate.Date, ParentEventCalendar.Day.StartHour,
						ParentEventCalendar.Day.EndHour, ParentEventCalendar.Calendar);
					seconds = isAllDayEvent ? 24*60*60 : ParentEventCalendar.Day.TimeInterval*60;
					break;
				case CalendarMode.GridDay:
					if(Util.ItemData.IsDayTopItem(item, ParentEventCalendar.VisibleDate, ParentEventCalendar.Day.StartHour,
						ParentEventCalendar.Day.EndHour, ParentEventCalendar.Calendar))
					{
						seconds = 24*60*60;
					}
					else
					{
						seconds = ParentEventCalendar.Day.TimeInterval*60;
					}
					break;
				case CalendarMode.TimelinePro :
					// TimeInterval counts units of the timescale: Minute with 15 gives 900
					// seconds. Week, Month and Year give 0 here; callers count those scales in
					// calendar units instead.
					switch(ParentEventCalendar.TimelinePro.Timescale)
					{
						case Timescale.Second:
							seconds = ParentEventCalendar.TimelinePro.TimeInterval;
							break;
						case Timescale.Minute:
							seconds = ParentEventCalendar.TimelinePro.TimeInterval*60;
							break;
						case Timescale.Hour:
							seconds = ParentEventCalendar.TimelinePro.TimeInterval*60*60;
							break;
						case Timescale.NotSet:
						case Timescale.Day:
						case Timescale.DayName:
							seconds = ParentEventCalendar.TimelinePro.TimeInterval*24*60*60;
							break;
					}
					break;
			}
			return seconds;
		}
		
		/// <summary>
		/// Whole cells between the row or column start and the item's display start; partial cells
		/// are dropped.
		/// </summary>
		private int GetStartEmptyCells(CalendarItem item, DateTime rowcolStartDate)
		{
			if(ParentEventCalendar.Mode == CalendarMode.TimelinePro)
			{
				if(ParentEventCalendar.TimelinePro.Timescale == Timescale.Week || 
				   ParentEventCalendar.TimelinePro.Timescale == Timescale.Month || 
				   ParentEventCalendar.TimelinePro.Timescale == Timescale.Year)
				{
					switch(ParentEventCalendar.TimelinePro.Timescale)
					{
						case Timescale.Week:
							TimeSpan ts2 = item.DisplayStartDate.Subtract(rowcolStartDate);
							// The cast applies to the floored week count, so the division is
							// integer. For example, 17 days with TimeInterval 2 gives floor(17/7)
							// = 2, then 2/2 = 1 cell.
							return (int)Math.Floor(ts2.TotalDays/7.0)/ParentEventCalendar.TimelinePro.TimeInterval;
							
						case Timescale.Month:
							// Months are counted as year*12+month so spans across a year end work:
							// month 11 of one year to month 2 of the next gives 3.
							int month2 = (Calendar.GetYear(rowcolStartDate)*12) + Calendar.GetMonth(rowcolStartDate);
							int month1 = (Calendar.GetYear(item.DisplayStartDate)*12) + Calendar.GetMonth(item.DisplayStartDate);
							return (month1-month2)/ParentEventCalendar.TimelinePro.TimeInterval;
							
						case Timescale.Year:
							int year2 = Calendar.GetYear(rowcolStartDate);
							int year1 = Calendar.GetYear(item.DisplayStartDate);
							return (year1-year2)/ParentEventCalendar.TimelinePro.TimeInterval;
					}
				}
			}
			// Seconds are floored, then integer-divided: 5400 seconds with 1800-second cells gives
			// 3.
			return (int)Math.Floor(item.DisplayStartDate.Subtract(rowcolStartDate).TotalSeconds)/GetSecondsPerCell(item);
		}

		/// <summary>
		/// Number of cells the item spans, never less than 1. Unlike the start offset, a partial
		/// cell counts as a whole one.
		/// </summary>
		private int GetTotalCells(CalendarItem item)
		{
			int total = 1;
			if(ParentEventCalendar.Mode == CalendarMode.TimelinePro)
			{
				if(ParentEventCalendar.TimelinePro.Timescale == Timescale.Week || 
				   ParentEventCalendar.TimelinePro.Timescale == Timescale.Month || 
				   ParentEventCalendar.TimelinePro.Timescale == Timescale.Year)
				{
					switch(ParentEventCalendar.TimelinePro.Timescale)
					{
						case Timescale.Week:
							total = Math.Max(total, (int)Math.Ceiling(item.DisplayEndDate.Subtract(item.DisplayStartDate).TotalDays/7.0)/ParentEventCalendar.TimelinePro.TimeInterval);
							break;
						case Timescale.Month:
							int month1 = (Calendar.GetYear(item.DisplayStartDate)*12) + Calendar.GetMonth(item.DisplayStartDate);
							int month2 = (Calendar.GetYear(item.DisplayEndDate)*12) + Calendar.GetMonth(item.DisplayEndDate);
							total = Math.Max(total, (month2-month1)/ParentEventCalendar.TimelinePro.TimeInterval);
							break;
						case Timescale.Year:
							int year1 = Calendar.GetYear(item.DisplayStartDate);
							int year2 = Calendar.GetYear(item.DisplayEndDate);
							total = Math.Max(total, (year2-year1)/ParentEventCalendar.TimelinePro.TimeInterval);
							break;
					}
					return total;
				}
			}
			double totalSeconds = item.DisplayEndDate.Subtract(item.DisplayStartDate).TotalSeconds;
			double cellSeconds = GetSecondsPerCell(item);
			// 100 minutes with 1800-second cells gives ceil(6000/1800) = 4; a zero-length item
			// still gets 1.
			return Math.Max(total, (int)Math.Ceiling(totalSeconds/cellSeconds));
		}
			
		/// <summary>
		/// Builds a JavaScript array literal of quoted strings, in fixed order: event id, resource
		/// value (ResourceDay only, else empty), display start, display end, start, end, BOB
		/// element id or empty, zero-based row or column, empty cells before the item, cells
		/// spanned, and DragDrop in lower case. Fields are read by position, so empty slots are
		/// still written.
		/// </summary>
		protected string RegisterEvent(CalendarItem item, DateTime rowcolStartDate, DateTime rowcolEndDate)
		{
			// In a custom format '-' is a literal, not a culture separator. Fields are unpadded,
			// so 9:05:00 ends in "-9-5-0" and the client must split on '-' rather than read fixed
			// offsets.
			string format = "yyyy-M-d-H-m-s";
			System.Text.StringBuilder builder = new System.Text.StringBuilder(); 
			builder.Append("[");
			builder.Append("'" +  ParentEventCalendar.EventIdPrefix + item.InnerIndex.ToString() + "'");
			string resourceValue = string.Empty;
			if(Mode == CalendarMode.ResourceDay)
			{
				resourceValue = ScriptStringEncode(item.ResourceValue);
			}
			builder.Append(",'" +  resourceValue + "'");
			builder.Append(",'" + item.DisplayStartDate.ToString(format) + "'");
			builder.Append(",'" + item.DisplayEndDate.ToString(format) + "'");
			builder.Append(",'" + item.StartDate.ToString(format) + "'");
			builder.Append(",'" + item.EndDate.ToString(format) + "'");

			builder.Append(",'");
			if(ParentEventCalendar.ItemBobs.Count > 0)
			{
				builder.Append(ParentEventCalendar.EventIdPrefix + item.InnerIndex.ToString() + "_BOB");
			}
			builder.Append("'");

			// RowCol is treated as one-based; zero or negative maps to 0.
			int rowcol = item.RowCol > 0 ? item.RowCol-1 : 0;		
			builder.Append(",'" + rowcol.ToString() + "'");
			int startEmptyCells = GetStartEmptyCells(item, rowcolStartDate);
			builder.Append(",'" + startEmptyCells.ToString() + "'");
			int cells = GetTotalCells(item);
			builder.Append(",'" + cells.ToString() + "'");
			builder.Append(",'" + item.DragDrop.ToString().ToLower() + "'");
			builder.Append("]");
			
			return builder.ToString();
		}
		#endregion
	}
}
