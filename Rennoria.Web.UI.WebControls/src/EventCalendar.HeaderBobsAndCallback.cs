/*
 * Renders the calendar's header bar, the hidden popup markup for items and for the cell bob, and
 * the text reply of a client callback, and sends callback requests on to the control's events.
 * RenderCalendarHeader gets its link captions from GetPrevNextText and its target dates from
 * GetPrevDate and GetNextDate, and turns each date into a postback argument of the form
 * "PrevNext," plus the formatted date. These helpers each switch on Mode, and a mode without a
 * case keeps the configured texts or VisibleDate unchanged. RenderCallBackContent renders
 * fragments into temporary string buffers, wraps each one in bracketed start and end markers, and
 * writes the page view state last. RaiseCallBackEvent reads cbtype and the related request
 * parameters, raises ItemCommand, CellBobCommand or the postback handler, and then raises
 * NeedRebind.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using System.Drawing.Design;
using System.Drawing;
using System.Globalization;
using Rennoria.Web.UI.WebControls.Design;
using System.IO;
using System.Text;

namespace Rennoria.Web.UI.WebControls
{
	public sealed partial class EventCalendar : BaseWebControl
	{
		#region Private methods

		/// <summary>
		/// Writes a one-row table holding an optional previous-link cell, the title cell and an
		/// optional next-link cell, and raises ControlCreated for each one before rendering it so
		/// that handlers can still change the link or the cell.
		/// </summary>
		private void RenderCalendarHeader(HtmlTextWriter writer)
		{
			int columns = 1;
			ControlEventArgs e;
			TableCell cellTitle = new TableCell();
			TableCell cellNextPrevL = new TableCell();
			TableCell cellNextPrevR = new TableCell();
			HyperLink linkNextPrevL = new HyperLink();
			HyperLink linkNextPrevR = new HyperLink();

			switch(Mode)
			{
				case CalendarMode.FullYear:
				case CalendarMode.Year:
					columns = Year.MonthsPerRow;
					break;
				case CalendarMode.MultiMonths:
				case CalendarMode.Month:
				case CalendarMode.Week:
					if(MonthWeek.ShowWorkDaysOnly)
					{
						columns = (int)EndWorkDay - (int)StartWorkDay + 1;
					}
					else
					{
						columns = 7;
					}
					if(MonthWeek.StackWeekendDays)
					{
						columns = 6;
					}
					if(MonthWeek.ShowWeekOfYear)
					{
						columns++;
					}
					break;
				case CalendarMode.WorkWeek:
					columns = 100; // must large than 7 for rendering column.
					break;
				case CalendarMode.OutlookWeek:
					columns = OutlookWeek.DaysPerRow;
					break;
				case CalendarMode.Day:
				case CalendarMode.ResourceDay:
					columns = 100; // must large than 7 for rendering hour rows.
					break;
				case CalendarMode.GridDay:
					columns = Day.CellsPerRow;
					break;
				case CalendarMode.Timeline:
					columns = Timeline.DisplayDays+1;
					break;
				case CalendarMode.TimelinePro:
					columns = TimelinePro.DisplayCells;
					if(InnerItems.Count > 0)
						columns+=InnerItems[0].GroupBys.Count;
					break;
			}
				
			// Captions start from PrevText and NextText, and GetPrevNextText may replace them with
			// a month, year or day number; each link posts back "PrevNext," followed by its target
			// date formatted with DateTimeFormat.
			if(this.ShowNextPrev)
			{
				string PrevStr = PrevText;
				string NextStr = NextText;
				GetPrevNextText(ref PrevStr, ref NextStr);

				// previous link
				cellNextPrevL.HorizontalAlign = HorizontalAlign.Left;
				cellNextPrevL.Wrap = false;
				cellNextPrevL.MergeStyle(CurrentNextPrevStyle);
				linkNextPrevL.MergeStyle(CurrentNextPrevStyle);
				linkNextPrevL.Text = PrevStr;
				linkNextPrevL.NavigateUrl = Util.StringUtil.GetPostBackString(Page, this, "PrevNext," + GetPrevDate().ToString(DateTimeFormat));
				
				// next link
				cellNextPrevR.HorizontalAlign = HorizontalAlign.Right;
				cellNextPrevR.Wrap = false;
				cellNextPrevR.MergeStyle(CurrentNextPrevStyle);
				linkNextPrevR.MergeStyle(CurrentNextPrevStyle);
				linkNextPrevR.Text = NextStr;
				linkNextPrevR.NavigateUrl = Util.StringUtil.GetPostBackString(Page, this, "PrevNext," + GetNextDate().ToString(DateTimeFormat));

				Util.Render.ClearUnsafeStyle(linkNextPrevL);
				Util.Render.ClearUnsafeStyle(linkNextPrevR);
			}
					
			writer.RenderBeginTag(HtmlTextWriterTag.Table);
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			if(this.ShowNextPrev)
			{
				// The event carries the configured PrevText, not the caption computed above; the
				// cell's begin and end tags are written around the link, so the link sits inside
				// the cell between non-breaking spaces.
				e = new ControlEventArgs(WhichControl.Prev, linkNextPrevL, cellNextPrevL, PrevText);
				OnControlCreated(e);
				cellNextPrevL.RenderBeginTag(writer);
				writer.Write("&nbsp;");
				linkNextPrevL.RenderControl(writer);
				writer.Write("&nbsp;");
				cellNextPrevL.RenderEndTag(writer);
			}
				
			// title
			cellTitle.MergeStyle(CurrentTitleStyle);
			// A title at 100% width takes all the spare room, which leaves the non-wrapping
			// navigation cells at the width of their content.
			cellTitle.Width = Unit.Percentage(100);
			string strText = GetCalendarTitle();				
			cellTitle.Text = strText;
			// The title cell is passed as the control with no container, whereas each navigation
			// link is passed together with its cell.
			e = new ControlEventArgs(WhichControl.CalendarTitle, cellTitle, null, strText);
			OnControlCreated(e);
			cellTitle.RenderControl(writer);
								
			if(this.ShowNextPrev)
			{
				e = new ControlEventArgs(WhichControl.Next, linkNextPrevR, cellNextPrevR, NextText);
				OnControlCreated(e);
				cellNextPrevR.RenderBeginTag(writer);
				writer.Write("&nbsp;");
				linkNextPrevR.RenderControl(writer);
				writer.Write("&nbsp;");
				cellNextPrevR.RenderEndTag(writer);
			}
				
			writer.RenderEndTag();
			writer.RenderEndTag();
		}

		/// <summary>
		/// Overwrites the captions only when NextPrevFormat is FullMonth or ShortMonth; for any
		/// other format, and for Timeline and TimelinePro, which have no case here, the passed-in
		/// texts stay as they are.
		/// </summary>
		private void GetPrevNextText(ref string prevText, ref string nextText)
		{
			switch(Mode)
			{
				case CalendarMode.FullYear:
				case CalendarMode.Year:
					// In the year modes both formats give bare year numbers, so a visible year Y
					// gives Y-1 and Y+1.
					int prevYear = Calendar.GetYear(VisibleDate) - 1;
					int nextYear = Calendar.GetYear(VisibleDate) + 1;
					if(NextPrevFormat == NextPrevFormat.FullMonth || NextPrevFormat == NextPrevFormat.ShortMonth)
					{
						prevText = prevYear.ToString();
						nextText = nextYear.ToString();
						return;
					}
					break;
				
				case CalendarMode.MultiMonths:
				case CalendarMode.Month:

					// The step is the number of months shown, so each caption names the month on
					// which the previous or next page starts; adding or subtracting 12 keeps the
					// number in 1..12, e.g. month 2 with three months shown gives 11 and 5, and
					// month 11 gives 8 and 2.
					int i = 1;
					if(Mode == CalendarMode.MultiMonths)
						i = MultiMonths.DisplayMonths;

					int prevMonth = Calendar.GetMonth(VisibleDate) - i;
					int nextMonth = Calendar.GetMonth(VisibleDate) + i;
					if(prevMonth < 1)
						prevMonth += 12;
					if(nextMonth > 12)
						nextMonth -= 12;

					if(NextPrevFormat == NextPrevFormat.FullMonth)
					{
						prevText = DateTimeFormat.GetMonthName(prevMonth);
						nextText = DateTimeFormat.GetMonthName(nextMonth);
						return;
					}
					else if(NextPrevFormat == NextPrevFormat.ShortMonth)
					{
						prevText = DateTimeFormat.GetAbbreviatedMonthName(prevMonth);
						nextText = DateTimeFormat.GetAbbreviatedMonthName(nextMonth);
						return;
					}
					break;

				case CalendarMode.WorkWeek:
				case CalendarMode.Week:
				case CalendarMode.OutlookWeek:
				case CalendarMode.Day:
				case CalendarMode.ResourceDay:
				case CalendarMode.GridDay:
					// Captions are the day-of-month numbers of the dates span days away: 7 for the
					// week modes, Day.NextNDays for Day, and 1 for ResourceDay and GridDay; e.g.
					// the 30th of a 31-day month with span 7 gives 23 and 6.
					int span = 1;
					if(Mode == CalendarMode.Week || Mode == CalendarMode.WorkWeek || Mode == CalendarMode.OutlookWeek)
						span = 7;
					if(Mode == CalendarMode.Day)
						span = Day.NextNDays;
					int prevDay = Calendar.GetDayOfMonth(Calendar.AddDays(VisibleDate, -span));
					int nextDay = Calendar.GetDayOfMonth(Calendar.AddDays(VisibleDate, span));
					if(NextPrevFormat == NextPrevFormat.FullMonth || NextPrevFormat == NextPrevFormat.ShortMonth)
					{
						prevText = prevDay.ToString();
						nextText = nextDay.ToString();
					}
					break;
			}
		}

		/// <summary>
		/// Returns the date on which the previous page starts; a mode without a case returns
		/// VisibleDate unchanged.
		/// </summary>
		private DateTime GetPrevDate()
		{
			DateTime ret = VisibleDate;
			switch(Mode)
			{
				case CalendarMode.FullYear:
				case CalendarMode.Year:
					// Month and year steps start from the first of the visible month, so the
					// result is always day 1 and AddMonths never has to clamp a day such as the
					// 31st to fit a shorter month.
					ret = Calendar.AddYears(Util.DateTimeUtil.GetFirstDayOfMonth(VisibleDate, Calendar), -1);
					break;
				
				case CalendarMode.MultiMonths:
					ret = Calendar.AddMonths(Util.DateTimeUtil.GetFirstDayOfMonth(VisibleDate, Calendar), -MultiMonths.DisplayMonths);
					break;
				
				case CalendarMode.Month:
					ret = Calendar.AddMonths(Util.DateTimeUtil.GetFirstDayOfMonth(VisibleDate, Calendar), -1);
					break;
				
				case CalendarMode.Week:
					// Week mode pages by its whole displayed span, e.g. two displayed weeks move
					// 14 days, while WorkWeek and OutlookWeek always move a single week.
					ret = Calendar.AddDays(VisibleDate, -7 * Week.DisplayWeeks);
					break;
				
				case CalendarMode.WorkWeek:
				case CalendarMode.OutlookWeek:
					ret = Calendar.AddDays(VisibleDate, -7);
					break;
				
				case CalendarMode.Day:
				case CalendarMode.ResourceDay:
					ret = Calendar.AddDays(VisibleDate, -Day.NextNDays);
					break;
				
				case CalendarMode.GridDay:
					ret = Calendar.AddDays(VisibleDate, -1);
					break;

				case CalendarMode.Timeline:
					ret = Calendar.AddDays(VisibleDate, -Timeline.PageDays);
					break;

				case CalendarMode.TimelinePro:
					// The step is the visible width of the timeline, the cell count times the
					// interval per cell in the unit Timescale gives; e.g. 24 cells of 1 hour move
					// back 24 hours. DayName and any unlisted timescale step in days.
					int span = -(TimelinePro.DisplayCells*TimelinePro.TimeInterval); // move back calendar item span
					switch(TimelinePro.Timescale)
					{
						case Timescale.Second:
							ret = Calendar.AddSeconds(VisibleDate, span);
							break;
						case Timescale.Minute:
							ret = Calendar.AddMinutes(VisibleDate, span);
							break;
						case Timescale.Hour:
							ret = Calendar.AddHours(VisibleDate, span);
							break;
						case Timescale.Day:
						case Timescale.DayName:
							ret = Calendar.AddDays(VisibleDate, span);
							break;
						case Timescale.Week:
							ret = Calendar.AddWeeks(VisibleDate, span);
							break;
						case Timescale.Month:
							ret = Calendar.AddMonths(VisibleDate, span);
							break;
						case Timescale.Year:
							ret = Calendar.AddYears(VisibleDate, span);
							break;
						default:
							ret = Calendar.AddDays(VisibleDate, span);
							break;
					}
					break;
			}
			return ret;
		}

		/// <summary>
		/// Forward counterpart of GetPrevDate with the same step per mode, so for the day- and
		/// week-based modes previous followed by next returns to the same date, while the month and
		/// year modes land on day 1.
		/// </summary>
		private DateTime GetNextDate()
		{
			DateTime ret = VisibleDate;
			switch(Mode)
			{
				case CalendarMode.FullYear:
				case CalendarMode.Year:
					ret = Calendar.AddYears(Util.DateTimeUtil.GetFirstDayOfMonth(VisibleDate, Calendar), 1);
					break;
				case CalendarMode.MultiMonths:
					ret = Calendar.AddMonths(Util.DateTimeUtil.GetFirstDayOfMonth(VisibleDate, Calendar), MultiMonths.DisplayMonths);
					break;
				case CalendarMode.Month:
					ret = Calendar.AddMonths(Util.DateTimeUtil.GetFirstDayOfMonth(VisibleDate, Calendar), 1);
					break;
				case CalendarMode.Week:
					ret = Calendar.AddDays(VisibleDate, 7 * Week.DisplayWeeks);
					break;
				
				case CalendarMode.WorkWeek:
				case CalendarMode.OutlookWeek:
					ret = Calendar.AddDays(VisibleDate, 7);
					break;
				
				case CalendarMode.Day:
				case CalendarMode.ResourceDay:
					ret = Calendar.AddDays(VisibleDate, Day.NextNDays);
					break;
				
				case CalendarMode.GridDay:
					ret = Calendar.AddDays(VisibleDate, 1);
					break;

				case CalendarMode.Timeline:
					ret = Calendar.AddDays(VisibleDate, Timeline.PageDays);
					break;

				case CalendarMode.TimelinePro:
					int span = TimelinePro.DisplayCells*TimelinePro.TimeInterval; // move forward calendar item span
					switch(TimelinePro.Timescale)
					{
						case Timescale.Second:
							ret = Calendar.AddSeconds(VisibleDate, span);
							break;
						case Timescale.Minute:
							ret = Calendar.AddMinutes(VisibleDate, span);
							break;
						case Timescale.Hour:
							ret = Calendar.AddHours(VisibleDate, span);
							break;
						case Timescale.Day:
						case Timescale.DayName:
							ret = Calendar.AddDays(VisibleDate, span);
							break;
						case Timescale.Week:
							ret = Calendar.AddWeeks(VisibleDate, span);
							break;
						case Timescale.Month:
							ret = Calendar.AddMonths(VisibleDate, span);
							break;
						case Timescale.Year:
							ret = Calendar.AddYears(VisibleDate, span);
							break;
						default:
							ret = Calendar.AddDays(VisibleDate, span);
							break;
					}
					break;
			}
			return ret;
		}
		
		#endregion

		#region RenderContents

		/// <summary>
		/// This method renders the contents of the control to the specified writer. 
		/// This method is used primarily by control developers.
		/// </summary>
		/// <param name="writer">A System.Web.UI.HtmlTextWriter that represents the output stream to render HTML content on the client.</param>
		protected override void RenderContents(HtmlTextWriter writer)
		{

			// for Rennoria
			writer.Write("<!-- Rennoria EventCalendar -->");

			// calendar html / callback script and data
			RenderCalendar(writer);

		}

		#endregion

		#region Render proudct alarm message

		// check edition at render time
		private bool EditionContainThisModeCheck(CalendarMode mode)
		{
			// Lets Util.Render.EditionCheck decide whether AuthorizedControls covers the mode,
			// passing the enum member's name as the key.
			return Util.Render.EditionCheck(AuthorizedControls , mode.ToString());
		}

		/// <summary>
		/// Emits a table row holding a red link with a resource message; only tr and td are written
		/// here, so the caller must already have opened a table.
		/// </summary>
		private void RenderProductEditionAlarm(HtmlTextWriter writer, string mode)
		{
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			writer.RenderBeginTag(HtmlTextWriterTag.Td);
			// Attributes added here attach to the next begin tag, which is the anchor and not the
			// cell already opened.
			writer.AddStyleAttribute(HtmlTextWriterStyle.Color, "Red");
			writer.AddAttribute(HtmlTextWriterAttribute.Href, "http://www.rennoria.example");
			writer.RenderBeginTag(HtmlTextWriterTag.A);
			string str = AssemblyResourceManager.GetString("INFO_ProductEditionAlarm");
		
			// The placeholder is filled with a plain Replace rather than String.Format, so any
			// other braces in the resource text are written as they are.
			str = str.Replace("{0}", mode); 
			writer.Write(str);
			writer.RenderEndTag();
			writer.RenderEndTag();//td
			writer.RenderEndTag();//tr
		}

		#endregion

		#region ItemBob

		/// <summary>
		/// Writes one hidden, absolutely positioned div for each item in ItemBobs, holding that
		/// item's content; its id joins EventIdPrefix, the item's InnerIndex and "_BOB", so inner
		/// index 5 gives the prefix followed by "5_BOB".
		/// </summary>
		internal void RenderItemBobs(HtmlTextWriter writer)
		{
			foreach(CalendarItem item in ItemBobs)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Id, EventIdPrefix + item.InnerIndex + "_BOB");
				writer.AddStyleAttribute("position", "absolute");
				writer.AddStyleAttribute("visibility", "hidden");
				writer.RenderBeginTag(HtmlTextWriterTag.Div);
				item.RenderItemContent(writer);
				writer.RenderEndTag();
			}
		}

		#endregion

		#region CellBob

		/// <summary>
		/// Builds a hidden, absolutely positioned 3x3 frame table around cellBob with z-index 998:
		/// corner cells hold spacers of the given sizes, edge cells hold a non-breaking space, and
		/// each frame cell's id is the control ID plus a suffix that names its position.
		/// </summary>
		internal void RenderCellBob_Backup(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ID + "_cbob");
			writer.AddStyleAttribute("position", "absolute");
			writer.AddStyleAttribute("z-index", "998");
			writer.AddStyleAttribute("display", "none");
			writer.RenderBeginTag(HtmlTextWriterTag.Div);

			writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
			writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
			writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
			writer.RenderBeginTag(HtmlTextWriterTag.Table);

			// render top bar
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ID + "_cbobtl");
			writer.RenderBeginTag(HtmlTextWriterTag.Td);
			Util.Render.RenderSpacer(writer, this, "29", "29");
			writer.RenderEndTag();
			writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ID + "_cbobt");
			writer.RenderBeginTag(HtmlTextWriterTag.Td);
			writer.Write("&nbsp;");
			writer.RenderEndTag();
			writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ID + "_cbobtr");
			writer.RenderBeginTag(HtmlTextWriterTag.Td);
			Util.Render.RenderSpacer(writer, this, "29", "39");
			writer.RenderEndTag();
			writer.RenderEndTag();
			
			// render left and content middle bar
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ID + "_cbobl");
			writer.RenderBeginTag(HtmlTextWriterTag.Td);
			writer.Write("&nbsp;");
			writer.RenderEndTag();
			writer.RenderBeginTag(HtmlTextWriterTag.Td);
			// This id lands on the div opened next, because the td begin tag above was written
			// before the id was added.
			writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ID + "_cbobmain");
			writer.AddStyleAttribute(HtmlTextWriterStyle.Height, "100%");
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			cellBob.RenderControl(writer);
			writer.RenderEndTag();
			writer.RenderEndTag();

			writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ID + "_cbobr");
			writer.RenderBeginTag(HtmlTextWriterTag.Td);
			writer.Write("&nbsp;");
			writer.RenderEndTag();
			writer.RenderEndTag(); // tr
			
			// render bottom bar
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ID + "_cbobbl");
			writer.RenderBeginTag(HtmlTextWriterTag.Td);
			Util.Render.RenderSpacer(writer, this, "39", "29");
			writer.RenderEndTag();
			writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ID + "_cbobb");
			writer.RenderBeginTag(HtmlTextWriterTag.Td);
			writer.Write("&nbsp;");
			writer.RenderEndTag();
			writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ID + "_cbobbr");
			writer.RenderBeginTag(HtmlTextWriterTag.Td);
			Util.Render.RenderSpacer(writer, this, "39", "39");
			writer.RenderEndTag();
			writer.RenderEndTag();

			writer.RenderEndTag(); // table

			writer.RenderEndTag(); // div

		}

		/// <summary>
		/// Emits cellBob's markup inside a hidden div with the id ID + "_cbc", rendering it first
		/// into a string buffer so the text can be edited before it reaches the page.
		/// </summary>
		internal void RenderCellBob(HtmlTextWriter writer)
		{

			writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ID + "_cbc");
			writer.AddStyleAttribute("position", "absolute");
			writer.AddStyleAttribute("visibility", "hidden");
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			
			StringBuilder sb = new StringBuilder();
			StringWriter strWriter = new StringWriter(sb);
			HtmlTextWriter tWriter = new HtmlTextWriter(strWriter);

			// render cellBob on temp buffer
			cellBob.RenderControl(tWriter);

			// Renaming every id= and name= to qwsecid= and qwsecn= keeps this copy from adding
			// element ids or form field names to the page; a browser posts no value for an element
			// that has no name.
			sb.Replace("id=", "qwsecid=").Replace("name=", "qwsecn=");
			writer.Write(sb.ToString());
			writer.RenderEndTag();

		}
		
		#endregion
		
		#region Callback methods

		/// <summary>
		/// Writes the callback reply as plain text sections between _s and _e markers, all inside
		/// [qws_cb_start] and [qws_cb_end]; indexed sections append a row or group number, e.g.
		/// [qws_mw_items_s0]. A mode without a case, such as Timeline, sends only the item bob and
		/// view state sections.
		/// </summary>
		internal void RenderCallBackContent(HtmlTextWriter writer)
		{

			writer.Write("[qws_cb_start]");

			StringBuilder sb;
			StringWriter strWriter;
			HtmlTextWriter tWriter;

			switch(Mode)
			{
				case CalendarMode.MultiMonths:
				case CalendarMode.Month:
				case CalendarMode.Week:

					MonthWeekRenderer mw = new MonthWeekRenderer(this);

					// week row rendering of MonthWeek
					for(int weekIndex = 0; weekIndex < RenderRows; weekIndex++)
					{
						// items rendering
						writer.Write("[qws_mw_items_s" + weekIndex + "]");
						// Rows start seven days apart from DisplayFirstDay; with work days only, a
						// row ends EndWorkDay minus StartWorkDay days after its start, e.g. Monday
						// to Friday gives firstDay plus 4, and otherwise it ends at firstDay plus
						// 6.
						DateTime firstDay = Calendar.AddDays(DisplayFirstDay, weekIndex * 7);
						DateTime lastDay;
						if(MonthWeek.ShowWorkDaysOnly)
						{
							lastDay = Calendar.AddDays(firstDay, (int)EndWorkDay - (int)StartWorkDay);
						}
						else
						{
							lastDay = Calendar.AddDays(firstDay, 6);
						}
						ArrayList weekItems = Util.ItemData.GetItemsByDateScope(InnerItems, firstDay, lastDay, true);

						// A fresh buffer for each row lets that row's item markup be written
						// between its own indexed markers.
						sb = new StringBuilder();
						strWriter = new StringWriter(sb);
						tWriter = new HtmlTextWriter(strWriter);
					
						mw.RenderItems(tWriter, weekItems);
						writer.Write(sb.ToString());
						writer.Write("[qws_mw_items_e" + weekIndex + "]");
					}
					writer.Write("[qws_mw_props_s]");
					writer.Write(mw.GetMonthWeekViewClientData());
					writer.Write("[qws_mw_props_e]");

					break;
				
				case CalendarMode.WorkWeek:
				case CalendarMode.Day:
				case CalendarMode.ResourceDay:
	
					// Index 0 collects the top items and index 1 the rest; each list is rendered
					// into its own section, and both lists are passed to GetDayViewClientData.
					ArrayList[] dl = new ArrayList[2];
					dl[0] = new ArrayList();
					dl[1] = new ArrayList();

					// split top items and the others
					foreach(CalendarItem item in InnerItems)
					{
						if(item.IsTopItem)
						{
							dl[0].Add(item);
						}
						else
						{
							dl[1].Add(item);
						}
					}

					DayRenderer dr = new DayRenderer(this);

					writer.Write("[qws_d_titems_s]");
					sb = new StringBuilder();
					strWriter = new StringWriter(sb);
					tWriter = new HtmlTextWriter(strWriter);
					dr.RenderItems(tWriter, dl[0]);
					writer.Write(sb.ToString());
					writer.Write("[qws_d_titems_e]");

					writer.Write("[qws_d_sitems_s]");
					sb = new StringBuilder();
					strWriter = new StringWriter(sb);
					tWriter = new HtmlTextWriter(strWriter);
					dr.RenderItems(tWriter, dl[1]);
					writer.Write(sb.ToString());
					writer.Write("[qws_d_sitems_e]");

					writer.Write("[qws_d_props_s]");
					writer.Write(dr.GetDayViewClientData(dl));
					writer.Write("[qws_d_props_e]");

					break;
				
				case CalendarMode.TimelinePro:
					// With no header rows configured, Month and Day rows are added to
					// TimelinePro.HeaderRows itself, so this default stays in place for anything
					// that reads the list later.
					if(TimelinePro.HeaderRows.Count == 0)
					{
						TimelinePro.HeaderRows.Add(Timescale.Month);
						TimelinePro.HeaderRows.Add(Timescale.Day);
					}

					TimelineProRenderer tlr = new TimelineProRenderer(this);
					// Each group from GetGroupItems is an ArrayList of items rendered into its own
					// indexed section, so section i matches group i.
					ArrayList groupItemsForRender = tlr.GetGroupItems();
					int count = groupItemsForRender.Count;

					for(int i = 0; i < count; i++)
					{
						writer.Write("[qws_tlp_items_s" + i + "]");
						sb = new StringBuilder();
						strWriter = new StringWriter(sb);
						tWriter = new HtmlTextWriter(strWriter);
						ArrayList tmpGroup = (ArrayList)groupItemsForRender[i];
						tlr.RenderItems(tWriter, tmpGroup);
						writer.Write(sb.ToString());
						writer.Write("[qws_tlp_items_e" + i + "]");
					}
					writer.Write("[qws_tlp_props_s]");
					writer.Write(tlr.GetTimelineProViewClientData(new ArrayList()));
					writer.Write("[qws_tlp_props_e]");
					
					break;

			}

			// render item bob content
			writer.Write("[qws_itembob_s]");
			// The item bob section is written for every mode, including modes that have no section
			// of their own above.
			sb = new StringBuilder();
			strWriter = new StringWriter(sb);
			tWriter = new HtmlTextWriter(strWriter);
			RenderItemBobs(tWriter);
			writer.Write(sb.ToString());
			writer.Write("[qws_itembob_e]");

			// must get viewstate at last for modify viewstate at cellbob.command event
			writer.Write("[qws_vs_s]");
			writer.Write(GetViewStateOfPage(Page));
			writer.Write("[qws_vs_e]");

			writer.Write("[qws_cb_end]");
		}

		/// <summary>
		/// Dispatches a callback request by its cbtype parameter; without cbtype no command is
		/// raised, but NeedRebind is still raised at the end.
		/// </summary>
		private void RaiseCallBackEvent()
		{
			string cbtype = Context.Request.Params["cbtype"];

			if(cbtype != null)
			{
				// Request.Params merges the query string, form, cookies and server variables, so
				// these values may come from any of them.
				string eventTarget = Context.Request.Params["__EVENTTARGET"];

				switch(cbtype)
				{
					case "ItemCommand":
					
						string itemId = Context.Request.Params["itemid"];

						// The inner index is the text after the last occurrence of EventIdPrefix,
						// e.g. the prefix followed by 12 gives 12; Convert.ToInt32 throws
						// FormatException if that tail is not a number.
						int id = System.Convert.ToInt32(itemId.Substring(itemId.LastIndexOf(EventIdPrefix) + EventIdPrefix.Length));
						CalendarItem item = GetItemByInnerIndex(id);

						// Only the part after the last '$' is kept as the command name, e.g. a
						// target ending in "$Delete" gives "Delete"; with no '$', LastIndexOf
						// returns -1 and the whole target is kept.
						eventTarget = eventTarget.Substring(eventTarget.LastIndexOf("$")+1);

						CalendarCommandEventArgs iceArgs = new CalendarCommandEventArgs(item, null, new System.Web.UI.WebControls.CommandEventArgs(eventTarget, null));
						OnItemCommand(iceArgs);

						break;

					case "CellBobCommand":
					
						eventTarget = eventTarget.Substring(eventTarget.LastIndexOf("$")+1);

						CellBobCommandEventArgs cbceArgs = new CellBobCommandEventArgs(cellBob, null, new System.Web.UI.WebControls.CommandEventArgs(eventTarget, null));

						string currentStartDate = Context.Request.Params["startdate"];
						string currentEndDate = Context.Request.Params["enddate"];
						string resourceValue = Context.Request.Params["resourceValue"];

						// Client dates are split on '-' and read with the control's Calendar.
						cbceArgs.SelectedStartDate = Util.DateTimeUtil.GetClientDate(currentStartDate, new char[]{'-'}, Calendar);
						cbceArgs.SelectedEndDate = Util.DateTimeUtil.GetClientDate(currentEndDate, new char[]{'-'}, Calendar);
						cbceArgs.Resource = GetResourceByResourceValue(resourceValue);
						
						// Each selected group index is mapped to its name through
						// timelineproGroupIndexNames and added to the event's group names.
						if(SelectedGroupIndexes.Length > 0)
						{
							foreach(string s in SelectedGroupIndexes)
							{
								cbceArgs.GroupNames.Add(timelineproGroupIndexNames[s]);
							}
						}

						OnCellBobCommand(cbceArgs);

						break;

					default:
					
						// Any other cbtype hands the raw __EVENTARGUMENT to RaisePostBackEvent.
						RaisePostBackEvent(Context.Request.Params["__EVENTARGUMENT"]);
	
						break;
				}
			}
	
			// Raised after whichever command ran, and also when cbtype is absent.
			OnNeedRebind(new EventArgs());

		}

		#endregion
		
	}
}
