/*
 * Renders the grid-day view of the calendar as HTML and passes matching data to client script.
 * RenderGridDay splits the parent's items into top items and timed grid items. It draws a top
 * strip for the top items, then one block per grid row, where each row covers CellsPerRow slots of
 * TimeInterval minutes. Finally it registers a startup script that builds a qws_GridDayView object
 * from the array literal produced by GetGridDayViewClientData. Rendering and script data compute
 * the row bounds with the same arithmetic, and GetRowItems gives each row cloned copies of the
 * items that overlap it.
 */
using System;
using System.Collections;
using System.Drawing.Design;
using System.Text;
using System.Resources;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using static Rennoria.Web.UI.WebControls.Util;

namespace Rennoria.Web.UI.WebControls
{
	internal class GridDayRenderer : BaseDayRenderer
	{
		public GridDayRenderer(EventCalendar parent) : base(parent) {}

		public void RenderGridDay(HtmlTextWriter writer)
		{
			// Index 0 collects the items flagged IsTopItem and index 1 all others.
			// RegisterGridDayView receives this same array and reads the lists in that order.
			ArrayList[] items = new ArrayList[2] { new ArrayList(), new ArrayList() };
			foreach (CalendarItem item in ParentEventCalendar.InnerItems) {
				if (item.IsTopItem) {
					items[0].Add(item);
				}
				else {
					items[1].Add(item);
				}
			}
			RenderTopArea(writer, items[0]);
			RenderGridRows(writer, items[1]);
			// Registration comes last, after both areas are written. It builds its row lists again
			// from items[1] instead of reusing the ones made while rendering.
			RegisterGridDayView(items);
		}

		protected void RenderTopArea(HtmlTextWriter writer, ArrayList topItems)
		{
			string id = ParentEventCalendar.ID;

			// Element ids are the control ID plus fixed suffixes such as _tdiv, _ttbl, coltop and
			// _D_TE. Renaming a suffix changes the id that anything looking up these elements must
			// use.
			writer.AddAttribute(HtmlTextWriterAttribute.Id, id + "_tdiv");
			writer.AddStyleAttribute("position", "relative");
			writer.AddStyleAttribute("overflow", "hidden");
			writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "100%");

			writer.RenderBeginTag(HtmlTextWriterTag.Div);

			writer.AddAttribute(HtmlTextWriterAttribute.Id, id + "_ttbl");
			writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
			writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
			writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
			writer.AddStyleAttribute("table-layout","fixed");
			writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "100%");

			writer.RenderBeginTag(HtmlTextWriterTag.Table);
			{
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
				{
                    HourVertHeaderStyle.AddAttributesToRender(writer);
					writer.RenderBeginTag(HtmlTextWriterTag.Td);
					writer.Write("&nbsp;");
					writer.RenderEndTag();

					writer.AddAttribute(HtmlTextWriterAttribute.Id, id + "coltop");
					writer.AddAttribute(HtmlTextWriterAttribute.Class, "qwsec_D_Top");
					writer.AddStyleAttribute("display", "none");

					writer.RenderBeginTag(HtmlTextWriterTag.Td);
					writer.Write("&nbsp;");
					writer.RenderEndTag();
				}
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
			// items
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ParentEventCalendar.ID + "_D_TE");
			// The top items go into a span placed after the table but still inside the relative,
			// overflow-hidden div.
			writer.RenderBeginTag(HtmlTextWriterTag.Span);
			{
				RenderItems(writer, topItems);
			}
			writer.RenderEndTag();

			// end
			writer.RenderEndTag();
		}

		private void RenderGridRows(HtmlTextWriter writer, ArrayList gridItems) {
			// Each row spans CellsPerRow * TimeInterval minutes counted from the day start. For
			// example, a start of 08:00 with CellsPerRow 4 and TimeInterval 30 gives row 0 as
			// 08:00–09:59:59 and row 1 as 10:00–11:59:59.
			int rows = ParentEventCalendar.RenderRows;
			DateTime startTime = DateTimeUtil.GetDayStartTime(VisibleDate, Day.StartHour);
			DateTime endTime = DateTimeUtil.GetDayEndTime(VisibleDate, Day.EndHour, Calendar);
			for (int i = 0; i < rows; i++) {
				DateTime rowStartTime = Calendar.AddMinutes(startTime, i * Day.CellsPerRow * Day.TimeInterval);
				// The end is one second before the next row starts, so the inclusive test in
				// GetRowItems does not put an item that begins exactly at the next row's start
				// into this row. The last row is clamped to the day's end time.
				DateTime rowEndTime = Calendar.AddSeconds(Calendar.AddMinutes(rowStartTime, Day.CellsPerRow * Day.TimeInterval), -1);
				if (rowEndTime > endTime) {
					rowEndTime = endTime;
				}
				ArrayList items = GetRowItems(gridItems, rowStartTime, rowEndTime);
				IComparer comparer = new HorizontalCalendarItemComparer();
				// The list is passed by ref, so the sorted result may replace the list returned by
				// GetRowItems.
				ItemData.GetSortedHorizontalItems(ref items, comparer);
				RenderGridRow(writer, i, rowStartTime, rowEndTime, items);
			}
		}

		public void RenderGridRow(HtmlTextWriter writer, int row, DateTime rowStartTime, DateTime rowEndTime, ArrayList rowItems)
		{
			// div row key
			string id = ParentEventCalendar.ID;
			writer.AddAttribute(HtmlTextWriterAttribute.Id, id + "_gd_rdiv" + row.ToString());
			writer.AddStyleAttribute("position", "relative");
			writer.AddStyleAttribute("overflow", "hidden");
			writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "100%");

			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			{
				// row table
				writer.AddAttribute(HtmlTextWriterAttribute.Id, id + "_gd_rtbl" + row.ToString());
				writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
				writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
				writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
				writer.AddStyleAttribute("table-layout","fixed");
				writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "100%");

				writer.RenderBeginTag(HtmlTextWriterTag.Table);
				{
					// first line
					writer.RenderBeginTag(HtmlTextWriterTag.Tr);
					{
						// Header cells come from GetHorizHourCell. The first null ends the header
						// row with a single placeholder cell whose id ends in colheadempty, and
						// later columns get no header cell.
						for (int cell = 0; cell < this.RenderColumns; cell++) {
							TableCell cellControl = GetHorizHourCell(row, cell, rowStartTime, rowEndTime);
							if (cellControl == null) {
								// only for html render.
								cellControl = new TableCell();
								cellControl.Controls.Add(new LiteralControl("&nbsp;"));
								cellControl.Attributes.Add("id", id + "_gd_row" + row.ToString() + "colheadempty");
								cellControl.RenderControl(writer);
								break;

							}
							cellControl.Attributes.Add("id", id + "_gd_row" + row.ToString() + "colhead" + cell.ToString());
							cellControl.RenderControl(writer);
						}
					}
					writer.RenderEndTag();

					// second line
					writer.RenderBeginTag(HtmlTextWriterTag.Tr);
					{
						// Each body column starts TimeInterval * cell minutes into the row. The
						// first column past rowEndTime and all columns after it merge into one
						// empty cell whose colspan is the remaining count; for example, 6 columns
						// with column 4 past the end gives colspan 2.
						for (int cell = 0; cell < this.RenderColumns; cell++) {

							DateTime currentTime = Calendar.AddMinutes(rowStartTime, Day.TimeInterval * cell);
							if (currentTime > rowEndTime) {
								writer.AddAttribute(HtmlTextWriterAttribute.Id, id + "_gd_row" + row.ToString() + "colempty");
								writer.AddAttribute(HtmlTextWriterAttribute.Colspan, (this.RenderColumns - cell).ToString());
								writer.RenderBeginTag(HtmlTextWriterTag.Td);
								writer.Write("&nbsp;");
								writer.RenderEndTag();
								break;
							}
							writer.AddAttribute(HtmlTextWriterAttribute.Id, id + "_gd_row" + row.ToString() + "col" + cell.ToString() );
							// VerticalAlign.Top.ToString() writes the enum name, "Top", as the
							// valign value.
							writer.AddAttribute(HtmlTextWriterAttribute.Valign, VerticalAlign.Top.ToString());
							writer.RenderBeginTag(HtmlTextWriterTag.Td);
							writer.Write("&nbsp;");
							writer.RenderEndTag();
						}
					}
					writer.RenderEndTag();

				}
				writer.RenderEndTag();
				
#region items
				// The row's items go into a span whose id ends in _gd_dr plus the row number,
				// placed inside the row's div after its table.
				writer.AddAttribute(HtmlTextWriterAttribute.Id, ParentEventCalendar.ID + "_gd_dr" + row.ToString());
				writer.RenderBeginTag(HtmlTextWriterTag.Span);
				{
					RenderItems(writer, rowItems);
				}
				writer.RenderEndTag();
				
#endregion items
			}
			writer.RenderEndTag();
			
		}

		/// <summary>
		/// Wraps the data in a script that assigns a global variable named after the control ID
		/// plus V. The key is per control ID, so only the first call for a given page and ID
		/// registers anything, and nothing is registered when the control has no Page.
		/// </summary>
		public void RegisterGridDayView(ArrayList[] items) {
			StringBuilder clientScript = new StringBuilder();
			clientScript.Append("<script type='text/javascript'>\r\n");
			clientScript.Append("\r\n var " + ParentEventCalendar.ID + "V=new qws_GridDayView(");
			clientScript.Append(GetGridDayViewClientData(items));
			clientScript.Append(");");
			clientScript.Append("\r\n</script>");
			string key = "qwsec_" + ParentEventCalendar.ID + "_gridDayViewObject";
			if(ParentEventCalendar.Page != null && !ParentEventCalendar.Page.IsStartupScriptRegistered(key)) {
				ParentEventCalendar.Page.RegisterStartupScript(key, clientScript.ToString());
			}
		}

		/// <summary>
		/// Builds a JavaScript array literal with single-quoted strings rather than strict JSON. It
		/// contains the three IDs, an array of rows (each with its max cell count and its events),
		/// the top-row count, the top events, the visible date, then the day settings, the flags
		/// and the height of one top line. Numbers and booleans are all written as quoted strings,
		/// with booleans lowercased to 'true' or 'false'.
		/// </summary>
		public string GetGridDayViewClientData(ArrayList[] items) {
			ArrayList topItems = items[0];
			ArrayList gridItems = items[1];
			StringBuilder json = new StringBuilder();
			// events 
			DateTime startTime = DateTimeUtil.GetDayStartTime(VisibleDate, Day.StartHour);
			// Sorting the top items returns the number of lines they need, and that count is sent
			// as maxTopRows.
			int maxTopRows = ItemData.GetSortedHorizontalItems(ref topItems);

			json.Append("['"); // begin itemvar
			json.Append(ParentEventCalendar.ID);
			json.Append("','");
			json.Append(ParentEventCalendar.ClientID);
			json.Append("','");
			json.Append(ParentEventCalendar.UniqueID);
			json.Append("',[");
			json.Append("[");
			// The row bounds use the same arithmetic as RenderGridRows, so a change to one must be
			// made in both.
			for (int i = 0; i < this.RenderRows; i++) {
				if (i > 0) json.Append(",");
				DateTime rowStartTime = Calendar.AddMinutes(startTime, i * Day.CellsPerRow * Day.TimeInterval);
				DateTime rowEndTime = Calendar.AddSeconds(Calendar.AddMinutes(rowStartTime, Day.CellsPerRow * Day.TimeInterval), -1);
				ArrayList rowItems = GetRowItems(gridItems, rowStartTime, rowEndTime);
				// Rows are sorted vertically here, not horizontally as during rendering, and the
				// count returned by the sort is sent as the row's max cell count.
				int maxRowCells = ItemData.GetSortedVerticalItems(ref rowItems);
				json.Append("["); // begin row
				json.Append("'" + maxRowCells.ToString() + "'");
				json.Append(",[");
				bool isFirstItem = true;
				foreach (CalendarItem item in rowItems) {
					if (!isFirstItem) json.Append(",");
					json.Append(this.RegisterEvent(item, DisplayFirstDay, DisplayLastDay));
					isFirstItem = false;
				}
				json.Append("]");
				json.Append("]");
			}
			json.Append("]");
			json.Append(",'" + maxTopRows.ToString() + "'");
			json.Append(",[");
			// Each top event is followed by a comma, and the final comma is removed afterwards.
			// With no top items, nothing is written between the brackets.
			if (topItems.Count > 0) {
				foreach (CalendarItem item in topItems) {
					json.Append(this.RegisterEvent(item, DisplayFirstDay, DisplayLastDay));
					json.Append(",");
				}
				json.Remove(json.Length - 1, 1);
			}
			json.Append("]");
			// The yyyy-M-dd format writes the month without a leading zero and the day with one.
			json.Append(",'" + VisibleDate.ToString("yyyy-M-dd") + "'");
			// day properties
			json.Append(",'" + Day.GridDayCellHeight.ToString() + "'");
			json.Append(",'" + Day.TimeInterval.ToString() + "'");
			json.Append(",'" + RenderColumns.ToString() + "'");
			json.Append(",'" + RenderRows.ToString() + "'");
			json.Append(",'" + Day.StartHour.ToString() + "'");
			json.Append(",'" + Day.EndHour.ToString() + "'");
			// The cell Bob flag is true only when ShowCellBob is set and GetBobTemplateForCell
			// returns a template; the event flag follows the same rule with its own template.
			bool showCellBob = this.ParentEventCalendar.ShowCellBob && this.ParentEventCalendar.GetBobTemplateForCell() != null;
			json.Append(",'" + showCellBob.ToString().ToLower() + "'");
			bool showEventBob = this.ParentEventCalendar.ShowEventBob && this.ParentEventCalendar.GetBobTemplateForItem(false) != null;
			json.Append(",'" + showEventBob.ToString().ToLower() + "'");
			json.Append(",'" + this.ParentEventCalendar.EnableDragDrop.ToString().ToLower() + "'");
			json.Append(",'false'");
			// The height of one top line is the bar height, plus the timebar and progressbar sizes
			// when they are shown for top items, plus 4. For example, height 20 with only a
			// timebar of size 5 gives 29.
			int oneLineTopHeight = this.ParentEventCalendar.Eventbar.Height;
			if (this.ParentEventCalendar.Eventbar.ShowTimebarForTopItems)
				oneLineTopHeight += this.ParentEventCalendar.Eventbar.TimebarSize;
			if (this.ParentEventCalendar.Eventbar.ShowProgressbarForTopItems)
				oneLineTopHeight += this.ParentEventCalendar.Eventbar.ProgressbarSize;
			oneLineTopHeight += 4;
			json.Append(",'" + oneLineTopHeight.ToString() + "'");
			json.Append("]]"); // end itemvar
			return json.ToString();
		}

		/// <summary>
		/// An item belongs to the row when it starts no later than rowEndTime and ends no earlier
		/// than rowStartTime, with both bounds inclusive, so an item crossing several rows appears
		/// in each. The list holds the results of Clone, so whatever later sorting does to these
		/// entries touches the copies, not the parent's items.
		/// </summary>
		private ArrayList GetRowItems(ArrayList items, DateTime rowStartTime, DateTime rowEndTime) {
			ArrayList rowitems = new ArrayList();
			foreach (CalendarItem item in items) {
				TimeSpan ComeInThisTime = rowEndTime.Subtract(item.DisplayStartDate);
				if (ComeInThisTime.TotalMinutes >= 0) {
					if (item.DisplayEndDate.Subtract(rowStartTime).TotalMinutes >= 0) {
						CalendarItem eventItem = (CalendarItem)item.Clone();
						rowitems.Add(eventItem);
					}
				}
			}
			return rowitems;
		}
	}

}
