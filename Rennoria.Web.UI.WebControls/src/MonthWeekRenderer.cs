/*
 * Renders the month/week view of the event calendar as one full-width table: an optional day-name
 * header row, then one row per displayed week holding that week's dates and the items between
 * them. Both parts work from the shared base settings RenderColumns, ShowWeekColumn,
 * DisplayFirstDay, the calendar and the date format. RegisterMonthWeekView is called only after
 * the table's closing tag has been written.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using static Rennoria.Web.UI.WebControls.Util;

namespace Rennoria.Web.UI.WebControls
{
	/// <summary>
	/// MonthWeekRenderer is the actual Renderer of the EventCalendar ASP.NET control.
	/// </summary>
	internal class MonthWeekRenderer: BaseMonthWeekRenderer
	{
		public MonthWeekRenderer( EventCalendar parent ):base(parent)
		{
		}

		#region Rendering

		public void RenderMonthWeek(HtmlTextWriter writer)
		{
			writer.AddAttribute( HtmlTextWriterAttribute.Cellspacing, "0");
			writer.AddAttribute( HtmlTextWriterAttribute.Cellpadding, "0" );
			writer.AddStyleAttribute( HtmlTextWriterStyle.Width, "100%" );

			writer.RenderBeginTag( HtmlTextWriterTag.Table );

			// Header Row
			if( MonthWeek.ShowCalendarHeader )
			{
				RenderHeaderRow(writer);
			}

			// Month Week Rows
			RenderMonthWeekRows( writer );

			// End the Table
			writer.RenderEndTag();

			RegisterMonthWeekView();
		}

		/// <summary>
		/// The header is a single cell holding a relatively positioned div with overflow hidden and
		/// a fixed-layout inner table, so the day-name columns share the full width evenly.
		/// </summary>
		private void RenderHeaderRow( HtmlTextWriter writer )
		{
			#region Render Header Row
			writer.RenderBeginTag( HtmlTextWriterTag.Tr );

			// First Column - 1 cell in the calendar header row
			writer.RenderBeginTag( HtmlTextWriterTag.Td );

			#region Header Row Cell Content

			//Div
			writer.AddStyleAttribute("position", "relative");
			writer.AddStyleAttribute("overflow", "hidden" );
			writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "100%");
			writer.RenderBeginTag( HtmlTextWriterTag.Div );

			//Inner Table
			writer.AddAttribute( HtmlTextWriterAttribute.Border,"0");
			writer.AddAttribute( HtmlTextWriterAttribute.Cellpadding, "0");
			writer.AddAttribute( HtmlTextWriterAttribute.Cellspacing, "0");
			writer.AddStyleAttribute("table-layout", "fixed");
			writer.AddStyleAttribute( HtmlTextWriterStyle.Width, "100%" );
			writer.RenderBeginTag( HtmlTextWriterTag.Table );

			writer.RenderBeginTag( HtmlTextWriterTag.Tr );
			// This empty cell lines the header up with the extra column that RenderRow gets
			// through the same ShowWeekColumn flag.
			if(ShowWeekColumn)
			{
				WeekHeaderStyle.AddAttributesToRender( writer );
				writer.RenderBeginTag( HtmlTextWriterTag.Td );

				writer.Write("&nbsp");

				writer.RenderEndTag();
			}

			// Columns start at the culture's first day of week and are shifted by StartWorkDay
			// when only work days are shown. DayOfWeek values run from Sunday 0 to Saturday 6.
			int i=(int)DateTimeFormat.FirstDayOfWeek;
			
			if(MonthWeek.ShowWorkDaysOnly)
				i += (int)ParentEventCalendar.StartWorkDay;

			for( int index = i; index < i + RenderColumns; index++ )
			{
				// Subtracting 7 once wraps indexes 7 to 13 back to a weekday. For example, with
				// Monday (1) first and 7 columns, index 7 becomes 0, Sunday.
				int weekday = index >= 7 ? index - 7 : index;


				string headerText = "";
				headerText += DateTimeUtil.GetDayName(MonthWeek.DayNameFormat, (DayOfWeek)weekday, DateTimeFormat);

				// stack weekend days
				if(index == i+RenderColumns-1 && MonthWeek.StackWeekendDays == true)
				{
					// With StackWeekendDays, the last column's text also gets "/" plus Sunday's
					// name.
					headerText += "/" + DateTimeUtil.GetDayName(MonthWeek.DayNameFormat, DayOfWeek.Sunday, DateTimeFormat);
				}

				TableCell headerCell = new TableCell( );
				headerCell.MergeStyle(CalendarHeaderStyle);

				headerCell.Text = headerText;
				
				// The cell goes to OnControlCreated before it renders, so handlers can change it.
				// The weekday number is passed as text.
				ControlEventArgs e = new ControlEventArgs(WhichControl.MonthWeek_Header,headerCell,null,weekday.ToString(DateTimeFormat));
				ParentEventCalendar.OnControlCreated(e);
				headerCell.RenderControl( writer );
			}

			writer.RenderEndTag();

			//End Inner Table
			writer.RenderEndTag();

			//End DIV
			writer.RenderEndTag();

			#endregion

			// End First Column, first cell
			writer.RenderEndTag();

			writer.RenderEndTag();
			#endregion

		}

		private void RenderMonthWeekRows( HtmlTextWriter writer )
		{
			#region MonthWeek Rows
			for( int index = 0, rows = ParentEventCalendar.RenderRows ; index < rows; index++ )
			{
				writer.RenderBeginTag( HtmlTextWriterTag.Tr );

				// Main Calendar Contents
				writer.RenderBeginTag( HtmlTextWriterTag.Td );

				// Each row steps a whole week: column c of row r is DisplayFirstDay plus r*7+c
				// days, so with 5 columns the 6th and 7th days of each week are not shown.
				// RenderColumns must be at least 1, since dates[RenderColumns-1] is read.
				DateTime[] dates = new DateTime[RenderColumns];
				int innerIndex = 0;
				for( innerIndex = 0; innerIndex < RenderColumns; innerIndex ++ )
				{
					dates[innerIndex] = base.Calendar.AddDays( DisplayFirstDay, index * 7 + innerIndex );
				}

				// The items between the row's first and last shown date are fetched once per row
				// and drawn by RenderRow in the base class.
				ArrayList itemsInRow = ItemData.GetItemsByDateScope(ParentEventCalendar.InnerItems,dates[0],dates[RenderColumns-1],true);
				RenderRow(writer,index,dates,itemsInRow,ShowWeekColumn);
				
				writer.RenderEndTag(); 
				writer.RenderEndTag();
			}
			#endregion
		}
		#endregion
	}
}
