/*
 * Renders a week as a table with one cell per row, filling rows*columns days counted from
 * DisplayFirstDay. Each row's dates and the single-day items on them go to the inherited
 * RenderRow, and the month/week view is registered after the table closes.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;

namespace Rennoria.Web.UI.WebControls
{
	internal class OutlookWeekRenderer : BaseMonthWeekRenderer
	{
		public OutlookWeekRenderer(EventCalendar parent) : base (parent)
		{
		}

		public void RenderOutlookWeek(HtmlTextWriter writer)
		{
			int rows = RenderRows;
			int columns = RenderColumns;

			Unit unit = Unit.Percentage(100.0 / RenderColumns);
	
			writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
			writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
			writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "100%");
		
			writer.RenderBeginTag(HtmlTextWriterTag.Table);

			for(int i = 0; i < rows; i++)
			{
				DateTime[] dates = new DateTime[columns];
				ArrayList items = new ArrayList();

				for(int j = 0; j < columns; j++) // create a row
				{
					// Days run down the columns: with 4 rows, row 1 holds days 1 and 5 after
					// DisplayFirstDay.
					dates[j] = this.Calendar.AddDays(this.DisplayFirstDay, j * rows + i).Date;

					foreach(CalendarItem event2 in this.ParentEventCalendar.InnerItems)
					{
						DateTime date = event2.DisplayStartDate;
						// Only items that start and end on this same date are gathered; items
						// spanning several days are not.
						if (date.Date == dates[j])
						{
							if (event2.DisplayEndDate.Date == dates[j])
								items.Add(event2);
						}

					}
				}

				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
				writer.RenderBeginTag(HtmlTextWriterTag.Td);

				this.RenderRow(writer, i, dates, items, false);

				writer.RenderEndTag(); 
				writer.RenderEndTag(); 
			}
			
			writer.RenderEndTag();
			this.RegisterMonthWeekView();
		}
	}
}
