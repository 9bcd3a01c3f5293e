/*
 * Renders the timeline mode of the event calendar as one table: a month title row, a day title
 * row, an optional navigator row, then data rows where items appear as horizontal bars across day
 * columns. Columns stand for days, or for working days only when ShowWorkDaysOnly is set.
 * GetCells, GetCellDate and IsWorkingDate convert between dates and column positions under that
 * rule. GetDataRows builds the rows and pads gaps with FillEmptyCells before RenderDataRows writes
 * them. Cells, labels and links are passed to OnControlCreated before rendering so handlers can
 * change them.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using static Rennoria.Web.UI.WebControls.Util;

namespace Rennoria.Web.UI.WebControls
{	
	/// <summary>
	/// Timeline Renderer is the actual renderer of the EventCalendar's TimeLine mode
	/// </summary>
	internal class TimelineRenderer : BaseEventCalendarRenderer
	{
		public TimelineRenderer( EventCalendar parent ):base(parent)
		{
		}

		protected TimelineProperties Timeline
		{
			get
			{
				return ParentEventCalendar.Timeline;
			}
		}

		#region Styles for Table Cells

		/// <summary>
		/// Each style getter builds a new style on every call. It sets the default CSS class first
		/// and then copies the matching Timeline style over it, so values set there, including a
		/// CssClass, win.
		/// </summary>
		private TableItemStyle CellStyle
		{
			get
			{
				TableItemStyle cellStyle = new TableItemStyle();
				cellStyle.CssClass = "qwsec_TL_Cell";
				cellStyle.CopyFrom( Timeline.CellStyle );
				return cellStyle;
			}
		}

		private TableItemStyle MonthHeaderStyle
		{
			get
			{
				TableItemStyle monthHeaderStyle = new TableItemStyle();
				monthHeaderStyle.CssClass = "qwsec_TL_MonthHeader";
				monthHeaderStyle.CopyFrom( Timeline.MonthHeaderStyle );
				return monthHeaderStyle;
			}
		}


		private TableItemStyle DayHeaderStyle
		{
			get
			{
				TableItemStyle dayHeaderStyle = new TableItemStyle();
				dayHeaderStyle.CssClass = "qwsec_TL_DayHeader";
				dayHeaderStyle.CopyFrom( Timeline.DayHeaderStyle );
				return dayHeaderStyle;
			}
		}

		/// <summary>
		/// Built in layers: the day header style, then the today class, then the Timeline's today
		/// style. Today's header keeps any day header values the today style does not set.
		/// </summary>
		private TableItemStyle TodayHeaderStyle
		{
			get
			{
				TableItemStyle todayHeaderStyle = new TableItemStyle();
				todayHeaderStyle.CopyFrom( DayHeaderStyle );
				todayHeaderStyle.CssClass = "qwsec_TL_TodayHeader";
				todayHeaderStyle.CopyFrom( Timeline.TodayHeaderStyle );
				return todayHeaderStyle;
			}
		}

		private TableItemStyle NavigatorStyle
		{
			get
			{
				TableItemStyle navigatorStyle = new TableItemStyle();
				navigatorStyle.CssClass = "qwsec_TL_Navigator";
				navigatorStyle.CopyFrom( Timeline.NavigatorStyle );
				return navigatorStyle;
			}
		}

		private TableItemStyle WeekendStyle
		{
			get
			{
				TableItemStyle weekendStyle = new TableItemStyle();
				weekendStyle.CssClass = "qwsec_TL_Weekend";
				weekendStyle.CopyFrom( Timeline.WeekendStyle );
				return weekendStyle;
			}
		}

		#endregion

		#region Rendering

		public void RenderTimeline( HtmlTextWriter writer )
		{
			writer.AddAttribute( HtmlTextWriterAttribute.Cellspacing, "0" );
			writer.AddAttribute( HtmlTextWriterAttribute.Cellpadding, "0");
			writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "100%" );

			writer.RenderBeginTag( HtmlTextWriterTag.Table );
			RenderTitle( writer );
			RenderDataRows( writer );
			writer.RenderEndTag();
		}

		private void RenderTitle( HtmlTextWriter writer )
		{
			RenderMonthTitleRow(writer);
			RenderDayTitleRow(writer);
			if(Timeline.ShowNavigatorRow)
			{
				RenderNavigatorRow(writer);
			}
		}

		private void RenderMonthTitleRow( HtmlTextWriter writer )
		{
			writer.RenderBeginTag( HtmlTextWriterTag.Tr );

			// The empty corner cell spans all title rows (3 with the navigator row, 2 without),
			// which leaves the first column for the row headers of the data rows.
			if( Timeline.ShowNavigatorRow )
			{
				writer.AddAttribute( HtmlTextWriterAttribute.Rowspan, "3" );
			}
			else
			{
				writer.AddAttribute( HtmlTextWriterAttribute.Rowspan, "2" );
			}

			if(ParentEventCalendar.ShowGridLines)
			{
				Util.Render.AddBorderToCell(ParentEventCalendar, writer, BorderColor, BorderDirection.Vertical);
			}
			writer.RenderBeginTag( HtmlTextWriterTag.Td );
			writer.RenderEndTag();

			DateTime currentDate = DisplayFirstDay;
			DateTime lastDate = DisplayLastDay;

			//first row of title bar: Months
			int displayDays = Timeline.DisplayDays;

			for( int i = 0; ; i++ )
			{
				TableCell cell = new TableCell();

				cell.ControlStyle.CopyFrom( MonthHeaderStyle );
				if(ParentEventCalendar.ShowGridLines)
				{
					Util.Render.AddBorderToCell(ParentEventCalendar, cell, BorderColor, BorderDirection.Vertical);
				}

				// Counts the days from currentDate to month end, both ends included. For example,
				// from the 20th of a 31-day month, 31 - 20 + 1 = 12.
				int daysToLastDayOfMonth = base.Calendar.GetDayOfMonth(DateTimeUtil.GetLastDayOfMonth(currentDate, base.Calendar)) - base.Calendar.GetDayOfMonth(currentDate) + 1;

				int renderedDaysInThisMonth = 0;
				// Only days that get a column are counted, so with ShowWorkDaysOnly the month
				// header spans just its working days.
				for(int daysInThisMonth = 0 ; daysInThisMonth < daysToLastDayOfMonth ; daysInThisMonth++)
				{
					DateTime date = base.Calendar.AddDays(currentDate, daysInThisMonth);
					if(Timeline.ShowWorkDaysOnly && !IsWorkingDate(date))
						continue;

					renderedDaysInThisMonth++;					
				}

				// The count is capped at the days still left to display, so the last header stays
				// inside the range.
				if(renderedDaysInThisMonth > displayDays)
					renderedDaysInThisMonth = displayDays;

				cell.ColumnSpan = renderedDaysInThisMonth;
				
				// The month name shows only when the header spans more than 5 columns. Narrower
				// cells get a space control instead.
				if( cell.ColumnSpan > 5 )
				{
					Label lbl = new Label();
					lbl.Text = currentDate.ToString( Timeline.MonthFormat, DateTimeFormat );

					lbl.ControlStyle.CopyFrom(MonthHeaderStyle);
					Util.Render.ClearUnsafeStyleWithBackground(lbl);

					cell.Controls.Add( lbl );

					ControlEventArgs e = new ControlEventArgs(WhichControl.Timeline_MonthHeader,lbl,cell,currentDate.ToString(DateTimeFormat));
					ParentEventCalendar.OnControlCreated(e);
				}
				else
				{

					cell.Controls.Add(GetSpaceControl());
				}
				cell.RenderControl( writer );

				// Moving forward by daysToLastDayOfMonth lands on the 1st of the next month, so
				// every pass after the first covers a whole month.
				currentDate = base.Calendar.AddDays( currentDate, daysToLastDayOfMonth );

				displayDays = displayDays - renderedDaysInThisMonth;

				if(currentDate > lastDate || i == Timeline.DisplayDays)
				{
					break;
				}
			}
			writer.RenderEndTag();
		}

		private void RenderDayTitleRow( HtmlTextWriter writer )
		{
			#region Render Day Title Row
			writer.RenderBeginTag( HtmlTextWriterTag.Tr );

			//second row of the title bar: Days
			int index  = 0;
			DateTime startDate = DisplayFirstDay;
			// The day columns share 80 percent of the width. With DisplayDays 20, each gets 4
			// percent.
			Unit daysCellWidth = Unit.Percentage( 80.0/Timeline.DisplayDays );
			// startDate is set inside the loop, and the test sees the date just handled, so
			// DisplayFirstDay through DisplayLastDay inclusive get columns. If both are the same
			// date, no cell is written.
			while( startDate.Date < DisplayLastDay.Date )
			{
				TableCell cell = new TableCell();
				cell.Width = daysCellWidth;

				startDate = base.Calendar.AddDays( DisplayFirstDay, index );
				index++;

				if( !Timeline.ShowWorkDaysOnly || IsWorkingDate( startDate ) )
				{
					HyperLink dayLink = new HyperLink();
					dayLink.Text = startDate.ToString( Timeline.DayFormat, DateTimeFormat );

					// Whether the day is a link depends on the MonthWeek setting. The postback
					// argument is "DayClicked," followed by the date.
					if(ParentEventCalendar.MonthWeek.ShowDayNameAsLink)
					{
						dayLink.NavigateUrl = GetPostBackString("DayClicked," + startDate.Date.ToString(DateTimeFormat));
					}

					if( startDate.Equals( TodaysDate ) )
					{
						cell.ControlStyle.CopyFrom( TodayHeaderStyle );
						dayLink.ControlStyle.CopyFrom( TodayHeaderStyle );
					}
					else
					{
						cell.ControlStyle.CopyFrom( DayHeaderStyle );
						dayLink.ControlStyle.CopyFrom( DayHeaderStyle );
					}

					Util.Render.ClearUnsafeStyleWithBackground(dayLink);
					cell.Controls.Add( dayLink );

					ControlEventArgs e = new ControlEventArgs(WhichControl.Timeline_DayHeader,dayLink,cell,startDate.ToString(DateTimeFormat));
					ParentEventCalendar.OnControlCreated(e);

					cell.RenderControl( writer );
				}
			}
			writer.RenderEndTag();
			#endregion
		}

		/// <summary>
		/// Walks the days the same way as the day title row. The first column gets a backward link,
		/// and every later column gets a forward link to its own date.
		/// </summary>
		private void RenderNavigatorRow( HtmlTextWriter writer )
		{
			#region Render Navigator Row

			writer.RenderBeginTag( HtmlTextWriterTag.Tr );

			int index = 0;
			DateTime startDate = DisplayFirstDay;
			while( startDate.Date < DisplayLastDay.Date )
			{
				TableCell cell = new TableCell();

				startDate = base.Calendar.AddDays( DisplayFirstDay, index);
				index ++;

				if( !Timeline.ShowWorkDaysOnly || IsWorkingDate( startDate ) )
				{
					HyperLink link = new HyperLink();

					// The backward link targets the day before DisplayFirstDay. With
					// ShowWorkDaysOnly it steps back to the nearest earlier working date, e.g.
					// from a Monday start to Friday when work days run Monday to Friday.
					if(startDate.Date.Equals(DisplayFirstDay.Date))
					{
						startDate = base.Calendar.AddDays( startDate, -1 );
						if(Timeline.ShowWorkDaysOnly)
						{
							while( !IsWorkingDate( startDate ) )
							{
								startDate = base.Calendar.AddDays(startDate,-1);
							}
						}
						link.Text = Timeline.BackwardText;
					}
					else
					{
						link.Text = Timeline.ForwardText;
					}

					// {Date} in the tooltip is replaced, ignoring case, with the target date in
					// the short date pattern.
					link.ToolTip = StringUtil.IgnoreCaseReplace(Timeline.NavigatorToolTip,"{Date}",startDate.ToString(DateTimeFormat.ShortDatePattern,DateTimeFormat));
					link.NavigateUrl = GetPostBackString("TimelineStartDateClicked," + startDate.Date.ToString(DateTimeFormat));

					cell.Controls.Add( link );
					cell.ControlStyle.CopyFrom(NavigatorStyle);
					link.ControlStyle.CopyFrom( NavigatorStyle );
					Util.Render.ClearUnsafeStyleWithBackground(link);

					cell.HorizontalAlign = HorizontalAlign.Center;

					ControlEventArgs e = new ControlEventArgs(WhichControl.Timeline_Navigator,link,cell,startDate.Date.ToString(DateTimeFormat));
					ParentEventCalendar.OnControlCreated(e);

					cell.RenderControl( writer );
				}
			}
			writer.RenderEndTag();
			#endregion
		}

		private void RenderDataRows( HtmlTextWriter writer )
		{
			ArrayList dataRows = GetDataRows();
			foreach( VirtualTableRow row in dataRows )
			{
				row.RenderControl( writer );
			}
		}
		#endregion

		#region Helper
		/// <summary>
		/// Counts the columns from startDate to endDate, both ends included. Without
		/// ShowWorkDaysOnly, the 3rd to the 5th gives 2 + 1 = 3; with it, only working dates count.
		/// An end before the start gives 0 or less.
		/// </summary>
		private int GetCells(DateTime startDate, DateTime endDate)
		{
			#region Get Cells
			if( !Timeline.ShowWorkDaysOnly)
			{
				return endDate.Date.Subtract( startDate.Date ).Days +1 ;
			}

			int days = 0;

			while(startDate <= endDate)
			{
				if(IsWorkingDate(startDate))
				{
					days++;
				}
				startDate = base.Calendar.AddDays(startDate,1);
			}
			return days;
			#endregion
		}

		/// <summary>
		/// The item that opens a row becomes its header cell. Following items with the same title
		/// are added as bars, with empty cells between them.
		/// </summary>
		private ArrayList GetDataRows()
		{
			ArrayList rows = new ArrayList();

			VirtualTableRow tr = new VirtualTableRow();
			int rowIndex = 0;
			string headerText = String.Empty;

			CalendarItem previousItem = new CalendarItem();
			string lastProcessedTitle = String.Empty;
			int renderedCells = 0;
			int lastCellNo = 0;

			foreach( CalendarItem item in ParentEventCalendar.InnerItems )
			{
				headerText = item.Title;

				// A new row opens when the title changes, or when a bar of this title is already
				// in the row and this item starts before the previous one ends. That puts
				// overlapping items on their own row.
				bool newRowNecessary = false;
				if( item.Title != previousItem.Title )
				{
					newRowNecessary = true;
				}
				else if(lastProcessedTitle == item.Title && 
					item.DisplayStartDate < previousItem.DisplayEndDate )
				{
					newRowNecessary = true;
				}

				if( newRowNecessary )
				{
					// The title is cleared so the overlap test waits for the new row's first bar.
					// The previous row is padded to DisplayDays only if lastCellNo shows a bar was
					// placed.
					lastProcessedTitle = String.Empty;

					//Fill the remaining of previous row (if there is any)
					if( lastCellNo > 0 )
					{
						FillEmptyCells( tr, renderedCells, Timeline.DisplayDays, rowIndex, headerText );
					}
					
					//Create a new row
					tr = new VirtualTableRow();
					rows.Add( tr );
					
					rowIndex ++;
					renderedCells = 0;
					lastCellNo = 0;

					// The row opener is shown as an inline one-cell header with a border, not as a
					// bar.
					CalendarItem clonedItem = ParentEventCalendar.InnerItems[ item.InnerIndex ];
					clonedItem.Rowspan = 1;
					clonedItem.Colspan = 1;
					clonedItem.SpanTo = false;
					clonedItem.SpanFrom = false;
					clonedItem.IsInline = true;
					clonedItem.RenderStyle = CalendarItemRenderStyle.TextWithBorder;

					tr.Controls.Add( clonedItem );
				}
				else
				{
					//Determine cells to be rendered.
					int beforeCellNo = GetCells( DisplayFirstDay.Date, item.DisplayStartDate.Date ) - 1;
					// beforeCellNo counts the columns before the item starts: from a Monday
					// DisplayFirstDay to a Wednesday start, GetCells gives 3, minus 1 leaves 2.
					// This line gives the bar's width in columns, and renderedCells then becomes
					// before plus width.
					int currentCellNo = GetCells( item.DisplayStartDate.Date,  item.DisplayEndDate.Date );
					lastCellNo = GetCells(item.DisplayEndDate.Date, DisplayLastDay.Date);


					//Fill the empty space before this row
					if( beforeCellNo > renderedCells )
					{
						FillEmptyCells( tr , renderedCells, beforeCellNo, rowIndex, headerText);
					}

					//Add this row's cell
					CalendarItem clonedItem = ParentEventCalendar.InnerItems[ item.InnerIndex ];
					clonedItem.Colspan = currentCellNo;
					clonedItem.HorizontalBarHeight = Timeline.CellHeight;
					clonedItem.IsInline = true;
					clonedItem.RenderStyle = CalendarItemRenderStyle.HorizontalBar;

					tr.Controls.Add( clonedItem );

					renderedCells = beforeCellNo + currentCellNo;
					lastProcessedTitle = item.Title;
				}
				previousItem = item;
			}
			// Pads the last row to DisplayDays. With no items, tr is never added to rows, so the
			// list comes back empty.
			if(renderedCells < Timeline.DisplayDays)
			{
				FillEmptyCells(tr,renderedCells,Timeline.DisplayDays,rowIndex,headerText);
			}

			return rows;

		}

		/// <summary>
		/// Steps forward from DisplayFirstDay, counting only shown columns. Index 0 always returns
		/// DisplayFirstDay; without ShowWorkDaysOnly, index 2 is two days later.
		/// </summary>
		private DateTime GetCellDate( int index )
		{
			int counter = 0;
			DateTime result = DisplayFirstDay;
			while( counter < index )
			{
				result = base.Calendar.AddDays( result, 1 );
				if( !Timeline.ShowWorkDaysOnly || IsWorkingDate( result))
				{
					counter ++;
				}
			}
			return result;
		}

		/// <summary>
		/// DayOfWeek values are compared as numbers, Sunday 0 to Saturday 6, with both ends
		/// included, so a day can match only when StartWorkDay is not after EndWorkDay.
		/// </summary>
		private bool IsWorkingDate( DateTime date )
		{
			DayOfWeek weekday = base.Calendar.GetDayOfWeek( date );
			if( weekday >= StartWorkDay && weekday <= EndWorkDay )
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Fill In Empty Cells
		/// </summary>
		/// <param name="rowIndex">starting from 0</param>
		/// <param name="rowHeaderText">row's header text</param>
		private void FillEmptyCells( VirtualTableRow tr, int startCell, int endCell, int rowIndex, string rowHeaderText)
		{
			// Fills columns from startCell up to, but not including, endCell. A new TableCell
			// starts with ColumnSpan 0, so its first += 1 makes it one column.
			TableCell cell = null;
			for( int i = startCell; i < endCell; i++ )
			{
				DateTime date = GetCellDate( i );

				if( Timeline.ShowWorkDaysOnly )
				{
					// Consecutive columns merge into one cell that closes at each StartWorkDay,
					// giving one empty cell per work week. Each new cell gets
					// "rowIndex;date;header text" in its event arguments.
					if( base.Calendar.GetDayOfWeek( date ) == StartWorkDay && cell != null && cell.ColumnSpan > 0)
					{
						tr.Controls.Add( cell );
						cell = null;
					}
					if( cell == null )
					{
						cell = new TableCell();
						cell.Height = Unit.Pixel( Timeline.CellHeight );
						cell.Controls.Add(GetSpaceControl());

						ControlEventArgs e = new ControlEventArgs(WhichControl.Timeline_CalendarCell,cell,null,rowIndex + ";" + date.Date.ToString(DateTimeFormat) + ";" + rowHeaderText );
						ParentEventCalendar.OnControlCreated(e);
					}
					cell.ColumnSpan += 1;
				}
				else 
				{
					if( cell == null )
					{
						cell = new TableCell();
						cell.Height = Unit.Pixel( Timeline.CellHeight );
						cell.Controls.Add(GetSpaceControl());
						
						ControlEventArgs e = new ControlEventArgs(WhichControl.Timeline_CalendarCell,cell,null,rowIndex + ";" + date.Date.ToString(DateTimeFormat) + ";" + rowHeaderText );
						ParentEventCalendar.OnControlCreated(e);
					}
					DayOfWeek weekday = base.Calendar.GetDayOfWeek( date );
					// Weekdays collect in one cell, and each Saturday or Sunday closes it and gets
					// its own weekend-styled cell. That cell's ColumnSpan stays 0, so ASP.NET
					// writes no colspan and it fills one column. Seven columns from a Monday give
					// a five-column cell, a Saturday cell and a Sunday cell.
					if( weekday == DayOfWeek.Saturday || weekday == DayOfWeek.Sunday )
					{
						if( cell.ColumnSpan > 0 )
						{
							tr.Controls.Add( cell );
							cell = new TableCell();
							cell.Controls.Add(GetSpaceControl());
							
							ControlEventArgs e = new ControlEventArgs(WhichControl.Timeline_CalendarCell,cell,null,rowIndex + ";" + date.Date.ToString(DateTimeFormat) + ";" + rowHeaderText );
							ParentEventCalendar.OnControlCreated(e);
						}
						cell.ControlStyle.CopyFrom( WeekendStyle );
						tr.Controls.Add( cell );
						cell = null;
					}
					else
					{
						cell.ColumnSpan += 1;
					}
				}
			}
			if( cell != null )
			{
				tr.Controls.Add( cell );
			}
		}
		#endregion
	}
}
