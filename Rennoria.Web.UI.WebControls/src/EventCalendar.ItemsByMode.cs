/*
 * Turns bound calendar items into display lists for several calendar modes by cloning or changing
 * items and setting their DisplayStartDate, DisplayEndDate and IsTopItem values. Day-style modes
 * split items into top items that cover whole days and detail items that are clipped to time
 * slots. Timeline pro mode snaps items to timescale cells, then orders them by group and packs
 * items that do not overlap into rows. The control's lifecycle overrides are here too: data
 * binding rebuilds the child controls, pre-render builds the client callback prefixes and
 * registers script, and Render either answers a callback request with plain text or writes a
 * hidden info input before normal rendering. Public helpers expand recurrences and return items
 * that overlap a date range or a cell.
 */
namespace Rennoria.Web.UI.WebControls
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.Design;
	using System.Drawing.Design;
	using System.Text;
	using System.IO;
	using System.Xml.Serialization;
	using System.Collections;
	using System.Security.Cryptography;
	using System.Globalization;
	using static Rennoria.Licensing;
	using Rennoria.Web.UI.WebControls.Design;

	/// <summary>
	/// Summary description for EventCalendar.
	/// </summary>
	public sealed partial class EventCalendar : BaseWebControl
	{
		#region item properties
		/// <summary>
		/// Returns one clone for each day an item covers, clipped to that whole day, so an item
		/// running over three days yields three clones. Days are visited column by column: the day
		/// offset is j * numberOfWeeks + i. For example, with numberOfWeeks 2, pass i=0 visits
		/// offsets 0, 2, 4 … and pass i=1 visits 1, 3, 5 …, which sets the order of the output.
		/// </summary>
		private ArrayList GetItemsForOutlookWeekMode(ArrayList itemsTodo)
		{
			// Inclusive day count: a range starting and ending on the same date gives 1.
			int numberOfDays = DisplayLastDay.Date.Subtract(DisplayFirstDay.Date).Days + 1;
			// Rounded up so a partial last row still counts, e.g. 10 days with RenderColumns 7
			// gives 2.
			int numberOfWeeks = (int)Math.Ceiling((double)numberOfDays/RenderColumns);
			ArrayList items = new ArrayList();

			for (int i = 0; i < numberOfWeeks; i++)
			{
				for (int j = 0; j < OutlookWeek.DaysPerRow; j++)
				{
					DateTime outlookDay = Calendar.AddDays(DisplayFirstDay, j * numberOfWeeks + i).Date;
					// The offset grows with j, so once one day is past DisplayLastDay every later
					// j is past it too, and break only ends this row.
					if (outlookDay > DisplayLastDay)
					{
						break;
					}
					foreach (CalendarItem item in itemsTodo)
					{
						if (item.DisplayStartDate.Date <= outlookDay)
						{
							if (item.DisplayEndDate.Date >= outlookDay)
							{
								CalendarItem newItem = (CalendarItem)item.Clone();
								newItem.DisplayStartDate = outlookDay.Date;
								// The clone ends one second before the next midnight, e.g.
								// 23:59:59 on outlookDay.
								newItem.DisplayEndDate = Calendar.AddSeconds(Calendar.AddDays(outlookDay.Date, 1), -1);
								Util.ItemData.SetItemSpanFromTo(newItem);
							
								items.Add(newItem);
							}
						}
					}
				}
			}
			return items;
		}

		/// <summary>
		/// Keeps only items in the display range and adds per-day copies of non-span items. For
		/// each column day it moves items that fit that day's working hours into detail entries and
		/// removes them from restItems. Items that match no day become top items, stretched to
		/// whole days and clamped to the display range. Leftover and snapped items are changed in
		/// place, while per-cell entries are clones.
		/// </summary>
		private ArrayList GetItemsForWorkWeekMode(ArrayList itemsTodo)
		{
			ArrayList retVal = new ArrayList();
			ArrayList visibleItems = Util.ItemData.GetItemsByDateScope(itemsTodo, DisplayFirstDay, DisplayLastDay, true);
			ArrayList extraVisibleItems = new ArrayList();

			foreach (CalendarItem item in visibleItems)
			{
				extraVisibleItems.AddRange(DuplicateNonspanItemForWorkWeekEachDay(item));
			}
			visibleItems.AddRange(extraVisibleItems);
			// restItems is a reversed copy, so the forward position k in visibleItems matches
			// reversed index Count-1-k. Removals during one day therefore run from high index to
			// low and never shift an index still to be used.
			ArrayList restItems = (ArrayList)visibleItems.Clone();
			restItems.Reverse();
			
			for (int i = 0; i < RenderColumns; i++)
			{
				DateTime dateInRow = Calendar.AddDays(DisplayFirstDay, i);

				DateTime dayStartTime = Util.DateTimeUtil.GetDayStartTime(dateInRow, Day.StartHour);
				DateTime dayEndTime   = Util.DateTimeUtil.GetDayEndTime(dateInRow, Day.EndHour, Calendar);
			
				int restItemsCount = visibleItems.Count;

				foreach (CalendarItem visibleItem in visibleItems)
				{
					CalendarItem item = visibleItem;
					// After the decrement this equals the current item's index in restItems, e.g.
					// with 3 items the first one (k=0) is at reversed index 2.
					restItemsCount--;

					if (Util.ItemData.IsWorkWeekDayDetailItem(item, dayStartTime, dayEndTime))
					{
						restItems.RemoveAt(restItemsCount);
						if (Day.ListEventsForEachCell)
						{
							int endRow = RenderRows;
							for (int j = 0; j < endRow; j++)
							{
								// Minutes from midnight for row j, e.g. StartHour 8, TimeInterval
								// 30, j=3 gives 570, so the cell runs 9:30 to 9:59:59.
								double startMinute = Day.StartHour * 60 + j * Day.TimeInterval;
								DateTime cellStartTime = dateInRow.Date.AddMinutes(startMinute);
								DateTime cellEndTime = Calendar.AddSeconds(Calendar.AddMinutes(cellStartTime, Day.TimeInterval), -1);
								// && binds tighter than ||, so an item matches if it overlaps the
								// cell or is zero-length and starts exactly at the cell start.
								if (item.StartDate <= cellEndTime && item.EndDate > cellStartTime || item.StartDate == item.EndDate && item.StartDate == cellStartTime)
								{
									CalendarItem newItem = (CalendarItem)item.Clone();
									newItem.DisplayStartDate = cellStartTime;
									newItem.DisplayEndDate = cellEndTime;
									newItem.IsTopItem = false;
									retVal.Add(newItem);
								}
							}
						}
						else
						{
							// item is a local copy of the loop variable, passed by ref so
							// SnapItemToDayCell can change it. The object added is the same
							// instance held in the lists, not a clone.
							Util.ItemData.SnapItemToDayCell(ref item, dayStartTime, dayEndTime, Day.TimeInterval, Calendar);
							item.IsTopItem = false;
							retVal.Add(item);
						}
					}
				}
				// Restore the original order so the next column day sees only items that have not
				// matched yet.
				visibleItems = (ArrayList)restItems.Clone();
				visibleItems.Reverse();
			}

			// Only items that fit no day's working hours reach here, and they are changed in place
			// rather than cloned.
			foreach (CalendarItem item in restItems)
			{
				item.DisplayStartDate = Util.DateTimeUtil.GetStartOfDay(item.StartDate);
				item.DisplayEndDate = Util.DateTimeUtil.GetEndOfDay(item.EndDate, Calendar);
				if (item.DisplayStartDate < DisplayFirstDay)
				{
					item.DisplayStartDate = DisplayFirstDay;
				}
				if (item.DisplayEndDate > DisplayLastDay)
				{
					item.DisplayEndDate = DisplayLastDay;
				}
				item.IsTopItem = true;
				retVal.Add(item);
			}
			return retVal;
		}

		/// <summary>
		/// For a non-span item, clips the item itself to the first day whose working-hour window it
		/// overlaps, and returns clones clipped to each later overlapping day. Span items are left
		/// alone and give an empty list. Example with hours 8–18 and display dates equal to the
		/// item's own: an item from Mon 17:00 to Tue 10:00 becomes Mon 17:00–18:00, and a Tue
		/// 8:00–10:00 clone is returned.
		/// </summary>
		private ArrayList DuplicateNonspanItemForWorkWeekEachDay(CalendarItem item)
		{
			ArrayList retVal = new ArrayList();
			if (!item.Span)
			{
				bool isFirst = true;
				// The original display bounds are saved first because the first overlapping day
				// overwrites them on the item, and later clones must clip from the originals.
				DateTime itemStartDate = item.DisplayStartDate;
				DateTime itemEndDate = item.DisplayEndDate;
				for (int i = 0; i < RenderColumns; i++)
				{
					DateTime date = Calendar.AddDays(DisplayFirstDay, i).Date;
					DateTime dateStart = date.AddHours(Day.StartHour);
					DateTime dateEnd   = date.AddHours(Day.EndHour);
					// The overlap test uses StartDate/EndDate, while the clipping below uses the
					// saved display bounds.
					if (item.StartDate < dateEnd && item.EndDate > dateStart)
					{
						if (!isFirst)
						{
							CalendarItem newItem = (CalendarItem)item.Clone();
							newItem.DisplayStartDate = itemStartDate > dateStart ? itemStartDate : dateStart;
							newItem.DisplayEndDate   = itemEndDate < dateEnd ? itemEndDate : dateEnd;
							Util.ItemData.SetItemSpanFromTo(newItem);

							retVal.Add(newItem);
						}
						else
						{
							item.DisplayStartDate = itemStartDate > dateStart ? itemStartDate : dateStart;
							item.DisplayEndDate   = itemEndDate < dateEnd ? itemEndDate : dateEnd;
							isFirst = false;
							Util.ItemData.SetItemSpanFromTo(item);
						}				
					}
				}
			}
			return retVal;
		}

		/// <summary>
		/// Computes the working-hour window for date from Day.StartHour and Day.EndHour, then
		/// splits with it.
		/// </summary>
		private void SplitTopDetailItems(ArrayList itemsTodo, ref ArrayList topItems, ref ArrayList restItems, DateTime date)
		{
			DateTime dayStartTime = Util.DateTimeUtil.GetDayStartTime(date, Day.StartHour);
			DateTime dayEndTime = Util.DateTimeUtil.GetDayEndTime(date, Day.EndHour, Calendar);
			SplitTopDetailItems(itemsTodo, ref topItems, ref restItems, date, dayStartTime, dayEndTime);
		}

		/// <summary>
		/// Appends to the caller's lists. Top items are clones stretched to cover the whole
		/// calendar day of date and marked IsTopItem. All other items are added themselves with
		/// IsTopItem cleared.
		/// </summary>
		private void SplitTopDetailItems(ArrayList itemsTodo, ref ArrayList topItems, ref ArrayList restItems, DateTime date, DateTime dayStartTime, DateTime dayEndTime)
		{
			DateTime dayStartDate = Util.DateTimeUtil.GetStartOfDay(date);
			DateTime dayEndDate = Util.DateTimeUtil.GetEndOfDay(date, Calendar);

			foreach (CalendarItem item in itemsTodo)
			{
				// Items whose start is after their end are dropped from both lists.
				if (item.StartDate > item.EndDate)
				{
					continue;
				}
				else if (Util.ItemData.IsDayTopItem(item, date, dayStartTime, dayEndTime))
				{
					CalendarItem newItem = (CalendarItem)item.Clone();
					newItem.DisplayStartDate = dayStartDate;
					newItem.DisplayEndDate = dayEndDate;
					Util.ItemData.SetItemSpanFromTo(newItem);
					newItem.IsTopItem = true;
					topItems.Add(newItem);
				}
				else
				{
					item.IsTopItem = false;
					restItems.Add(item);
				}
			}
		}

		/// <summary>
		/// Returns clones for items touching the window from dayStartTime to dayEndTime. When
		/// ListEventsForEachCell is on outside GridDay mode, one clone is made per time cell the
		/// item overlaps, using the same cell arithmetic as work-week mode. Otherwise one clone is
		/// snapped to the window.
		/// </summary>
		private ArrayList GetDayDetailItems(ArrayList itemsTodo, DateTime date, DateTime dayStartTime, DateTime dayEndTime)
		{
			ArrayList retVal = new ArrayList();

			if (itemsTodo.Count > 0) 
			{

				foreach (CalendarItem item in itemsTodo)
				{
					if (Day.ListEventsForEachCell && Mode != CalendarMode.GridDay)
					{
						int endRow = RenderRows;
						for (int i = 0; i < endRow; i++)
						{
							double startMinute = Day.StartHour * 60 + i * Day.TimeInterval;
							DateTime cellStartTime = date.Date.AddMinutes(startMinute);
							DateTime cellEndTime = Calendar.AddSeconds(Calendar.AddMinutes(cellStartTime, Day.TimeInterval), -1);
							if (item.StartDate <= cellEndTime && item.EndDate > cellStartTime || item.StartDate == item.EndDate && item.StartDate == cellStartTime)
							{
								CalendarItem newItem = (CalendarItem)item.Clone();
								newItem.DisplayStartDate = cellStartTime;
								newItem.DisplayEndDate = cellEndTime;
								retVal.Add(newItem);
							}
						}
					}
					else
					{
						// A non-negative offset means the item starts no later than the window's
						// end; the next check requires it to end no earlier than the window's
						// start.
						TimeSpan itemCrossDayOffset = dayEndTime.Subtract(item.StartDate);

						if (itemCrossDayOffset.TotalSeconds >= 0)
						{
							if (item.EndDate.Subtract(dayStartTime).TotalSeconds >= 0)
							{
								CalendarItem newItem = (CalendarItem)item.Clone();

								Util.ItemData.SnapItemToDayCell(ref newItem, dayStartTime, dayEndTime, Day.TimeInterval, Calendar);
								Util.ItemData.SetItemSpanFromTo(newItem, 59);
								retVal.Add(newItem);
							}
						}
					}
				}
			}
			return retVal;
		}

		/// <summary>
		/// True only for items that are not all-day, start and end on the same date, and lie within
		/// StartHour..EndHour; these go into time slots rather than the top area.
		/// </summary>
		private bool IsSlotItemsInDayMode(CalendarItem item)
		{
			if (item.IsAllDayEvent)
			{
				return false;
			}

			if (item.StartDate.Date != item.EndDate.Date)
			{
				return false;
			}

			int itemStartSeconds = Util.DateTimeUtil.GetTimeInSeconds(item.StartDate, Calendar);
			int itemEndSeconds = Util.DateTimeUtil.GetTimeInSeconds(item.EndDate, Calendar);
			// Hour bounds are turned into seconds to compare with the item's times, e.g. EndHour
			// 18 gives 64800.
			int calendarRangeStartSeconds = (int)Day.StartHour * 3600;
			int calendarRangeEndSeconds = (int)Day.EndHour * 3600;

			if (itemStartSeconds >= calendarRangeStartSeconds && itemEndSeconds <= calendarRangeEndSeconds)
			{
				return true;
			}
			return false;
		}


		/// <summary>
		/// Changes every item in place and returns them all. Slot items keep their times. Other
		/// items become top items covering whole days, from midnight of the start date.
		/// </summary>
		private ArrayList GetItemsForDayMode(ArrayList itemsTodo)
		{
			ArrayList retVal = new ArrayList();

			Util.ItemData.GetItemsByDateScope(itemsTodo, DisplayFirstDay, DisplayLastDay, true);

			foreach (CalendarItem item in itemsTodo)
			{
				if (IsSlotItemsInDayMode(item) == true)
				{
					item.IsTopItem = false;
				}
				else
				{
					item.IsTopItem = true;
					item.DisplayStartDate = item.StartDate.Date;
					// An end exactly at midnight is not counted as a day: end 00:00 on day 3 gives
					// display end 23:59:59 on day 2, while end 10:00 on day 3 gives 23:59:59 on
					// day 3.
					if (item.EndDate > item.EndDate.Date)
					{
						item.DisplayEndDate = Calendar.AddSeconds(Calendar.AddDays(item.EndDate.Date, 1), -1);
					}
					else
					{ 
						item.DisplayEndDate = Calendar.AddSeconds(item.EndDate.Date, -1);
					}
				}
				retVal.Add(item);
			}
			return retVal;
		}

		/// <summary>
		/// Restricts items to VisibleDate and splits them into top items and detail items. Each
		/// grid row is a block of `columns` consecutive intervals. Example: StartHour 8, interval
		/// 30, columns 4 gives row i=1 the block 10:00 to 11:59:59. The last block is cut at
		/// dayEndTime, and a detail item gets one clone per block it touches.
		/// </summary>
		private ArrayList GetItemsForGridDayMode(ArrayList itemsTodo)
		{
			ArrayList visibleItems = GetVisibleDateItems(itemsTodo);
			ArrayList retVal = new ArrayList();

			DateTime dayStartTime = Util.DateTimeUtil.GetDayStartTime(VisibleDate, Day.StartHour);
			DateTime dayEndTime = Util.DateTimeUtil.GetDayEndTime(VisibleDate, Day.EndHour, Calendar);
			ArrayList restItems = new ArrayList();

			SplitTopDetailItems(visibleItems, ref retVal, ref restItems, VisibleDate, dayStartTime, dayEndTime);

			int rows = RenderRows;
			int columns = RenderColumns;
			for (int i = 0; i < rows; i++)
			{
				DateTime blockStart = Calendar.AddMinutes(dayStartTime, i * columns * Day.TimeInterval);
				DateTime blockEnd = Calendar.AddSeconds(Calendar.AddMinutes(blockStart, columns * Day.TimeInterval), -1);
				if (blockEnd > dayEndTime)
				{
					blockEnd = dayEndTime;
				}

				// GetDayDetailItems sees Mode GridDay here, so its per-cell branch is skipped and
				// each block yields one snapped clone per item.
				retVal.AddRange(GetDayDetailItems(restItems, VisibleDate, blockStart, blockEnd));
			}
			return retVal;
		}


		/// <summary>
		/// Same split as grid day, but detail items are snapped once against the whole working
		/// window of VisibleDate.
		/// </summary>
		private ArrayList GetItemsForResourceDayMode(ArrayList itemsTodo)
		{
			ArrayList visibleItems = GetVisibleDateItems(itemsTodo);
			ArrayList retVal = new ArrayList();

			DateTime dayStartTime = Util.DateTimeUtil.GetDayStartTime(VisibleDate, Day.StartHour);
			DateTime dayEndTime = Util.DateTimeUtil.GetDayEndTime(VisibleDate, Day.EndHour, Calendar);
			ArrayList restItems = new ArrayList();

			SplitTopDetailItems(visibleItems, ref retVal, ref restItems, VisibleDate, dayStartTime, dayEndTime);

			retVal.AddRange(GetDayDetailItems(restItems, VisibleDate, dayStartTime, dayEndTime));

			return retVal;
		}

		/// <summary>
		/// Skips non-span items when ShowSpanItemsOnly is set. When ShowWorkDaysOnly is set, it
		/// skips items none of whose display dates is a working day.
		/// </summary>
		private bool GetItemsForTimelineMode_IsSkip(CalendarItem item)
		{
			if (Timeline.ShowSpanItemsOnly && !item.Span)
			{
				return true;
			}

			if (Timeline.ShowWorkDaysOnly)
			{
				for (DateTime i = item.DisplayStartDate.Date; i <= item.DisplayEndDate; i = Calendar.AddDays(i, 1))
				{
					if (GetItemsForTimelineMode_IsWorkingDate(i))
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}


		/// <summary>
		/// Compares the numeric DayOfWeek values (Sunday 0 to Saturday 6), so a day matches only
		/// when StartWorkDay ≤ day ≤ EndWorkDay in that order.
		/// </summary>
		private bool GetItemsForTimelineMode_IsWorkingDate(DateTime date)
		{
			DayOfWeek day = this.Calendar.GetDayOfWeek(date);
			if ((int)day >= (int)StartWorkDay && (int)day <= (int)EndWorkDay)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Clones each item that is not skipped and widens it to whole days. With ShowWorkDaysOnly
		/// it moves the start forward and the end backward onto working days. The skip check
		/// already found a working day inside this range, so both loops stop. It then clamps the
		/// result to the display range.
		/// </summary>
		private ArrayList GetItemsForTimelineMode(ArrayList itemsTodo)
		{
			ArrayList retVal = new ArrayList();

			foreach (CalendarItem item in itemsTodo)
			{
				if (GetItemsForTimelineMode_IsSkip(item))
				{
					continue;
				}

				CalendarItem newItem = (CalendarItem)item.Clone();

				newItem.DisplayStartDate = newItem.DisplayStartDate.Date;
				
				newItem.DisplayEndDate = Util.DateTimeUtil.GetEndOfDay(newItem.DisplayEndDate.Date, Calendar);

				if (Timeline.ShowWorkDaysOnly)
				{
					while(!GetItemsForTimelineMode_IsWorkingDate(newItem.DisplayStartDate))
					{
						newItem.DisplayStartDate = Calendar.AddDays(newItem.DisplayStartDate, 1);
					}
					while(!GetItemsForTimelineMode_IsWorkingDate(newItem.DisplayEndDate))
					{
						newItem.DisplayEndDate = Calendar.AddDays(newItem.DisplayEndDate, -1);
					}
				}

				if (newItem.DisplayStartDate.Date < DisplayFirstDay.Date)
				{
					newItem.DisplayStartDate = DisplayFirstDay;
				}
				if (newItem.DisplayEndDate.Date > DisplayLastDay.Date)
				{
					newItem.DisplayEndDate   = DisplayLastDay;
				}
				Util.ItemData.SetItemSpanFromTo(newItem);
				retVal.Add(newItem);
			}
					
			return retVal;
		}

		/// <summary>
		/// Converts the display range into offsets from DisplayFirstDay in timescale units. It
		/// rounds the start down and the end up to multiples of TimeInterval, converts back, and
		/// ends 1 ms before the next cell. Example: Hour scale, interval 2, start 3.5h, end 5.2h
		/// gives cells 2h to 6h minus 1 ms. Month and Year scales skip the offset step and work
		/// from StartDate/EndDate months or years.
		/// </summary>
		private void SnapItemToTimelineProCell(ref CalendarItem item)
		{
			double displayStartOffset = 0;
			double displayEndOffset = 0;
			int itemStartDateIndex = 0;
			int itemEndDateIndex = 0;

			TimeSpan startDateOffset = item.DisplayStartDate.Subtract(DisplayFirstDay);
			TimeSpan endDateOffset = item.DisplayEndDate.Subtract(DisplayFirstDay);

			
			
			switch (TimelinePro.Timescale)
			{
				case Timescale.Second:
					displayStartOffset = startDateOffset.TotalSeconds;
					displayEndOffset = endDateOffset.TotalSeconds;
					break;
				case Timescale.Minute:
					displayStartOffset = startDateOffset.TotalMinutes;
					displayEndOffset = endDateOffset.TotalMinutes;
					break;
				case Timescale.Hour:
					displayStartOffset = startDateOffset.TotalHours;
					displayEndOffset = endDateOffset.TotalHours;
					break;
				case Timescale.NotSet:
				case Timescale.Day:
				case Timescale.DayName:
					displayStartOffset = startDateOffset.TotalDays;
					displayEndOffset = endDateOffset.TotalDays;
					break;
				case Timescale.Week:
					displayStartOffset = startDateOffset.TotalDays/7;
					displayEndOffset = endDateOffset.TotalDays/7;
					break;
			}

			// The cast applies before the division, so this is integer floor: (int)3.5 = 3, 3/2*2
			// = 2.
			itemStartDateIndex = (int)displayStartOffset / TimelinePro.TimeInterval * TimelinePro.TimeInterval;
			itemEndDateIndex = (int)Math.Ceiling(displayEndOffset / TimelinePro.TimeInterval) * TimelinePro.TimeInterval;

			// 0 length item will render nothing, we need order this kind of item and also visible
			if (itemEndDateIndex == itemStartDateIndex)
			{
				itemEndDateIndex += TimelinePro.TimeInterval;
			}

			switch (TimelinePro.Timescale)
			{
				case Timescale.Second:
					item.DisplayStartDate = Calendar.AddSeconds(DisplayFirstDay, itemStartDateIndex);
					item.DisplayEndDate = Calendar.AddSeconds(DisplayFirstDay, itemEndDateIndex);
					break;
				case Timescale.Minute:
					item.DisplayStartDate = Calendar.AddMinutes(DisplayFirstDay, itemStartDateIndex);
					item.DisplayEndDate = Calendar.AddMinutes(DisplayFirstDay, itemEndDateIndex);
					break;
				case Timescale.Hour:
					item.DisplayStartDate = Calendar.AddHours(DisplayFirstDay, itemStartDateIndex);
					item.DisplayEndDate = Calendar.AddHours(DisplayFirstDay, itemEndDateIndex);
					break;
				case Timescale.NotSet:
				case Timescale.Day:
				case Timescale.DayName:
					item.DisplayStartDate = Calendar.AddDays(DisplayFirstDay, itemStartDateIndex);
					item.DisplayEndDate = Calendar.AddDays(DisplayFirstDay, itemEndDateIndex);
					break;
				case Timescale.Week:
					item.DisplayStartDate = Calendar.AddWeeks(DisplayFirstDay, itemStartDateIndex);
					item.DisplayEndDate = Calendar.AddWeeks(DisplayFirstDay, itemEndDateIndex);
					break;
				case Timescale.Month:
				{
					// Months are numbered year*12+month with month 1..12, so consecutive months
					// differ by 1.
					int monthInDisplayFirstDay = Calendar.GetYear(DisplayFirstDay) * 12 + Calendar.GetMonth(DisplayFirstDay);
					int monthInItemStart = Calendar.GetYear(item.StartDate) * 12 + Calendar.GetMonth(item.StartDate);
					// Rounds the start down to an interval boundary counted from the first display
					// month, e.g. 5 months in with interval 3 gives the first month + 3.
					int displayStartMonth =  monthInDisplayFirstDay + (monthInItemStart - monthInDisplayFirstDay)/TimelinePro.TimeInterval * TimelinePro.TimeInterval;
					int displayStartYear = displayStartMonth / 12;
					int displayStartMonthInYear = displayStartMonth - displayStartYear * 12;
					// December of year Y is numbered (Y+1)*12, which leaves remainder 0; this maps
					// it back to year Y, month 12.
					if (displayStartMonthInYear == 0)
					{
						displayStartYear --;
						displayStartMonthInYear = 12;
					}

					int monthInItemEnd = Calendar.GetYear(item.EndDate) * 12 + Calendar.GetMonth(item.EndDate);
					// The +1 includes the end month itself before rounding up to an interval
					// boundary.
					int displayEndMonth =  monthInDisplayFirstDay + ((int)Math.Ceiling((double)(monthInItemEnd - monthInDisplayFirstDay + 1) / TimelinePro.TimeInterval)) * TimelinePro.TimeInterval;
					int displayEndYear = displayEndMonth / 12;
					int displayEndMonthInYear = displayEndMonth - displayEndYear * 12;
					if (displayEndMonthInYear == 0)
					{
						displayEndYear --;
						displayEndMonthInYear = 12;
					}
					// If construction throws, the display start keeps the value it had before this
					// switch, and the same applies to the end below.
					try
					{
						item.DisplayStartDate = new DateTime(displayStartYear, displayStartMonthInYear, 1, Calendar);
					}
					catch
					{ 
					}

					try
					{
						item.DisplayEndDate = new DateTime(displayEndYear, displayEndMonthInYear, 1, Calendar);
					}
					catch
					{ 
					}

					// Makes the end at least one interval after the start.
					if (item.DisplayEndDate <= item.DisplayStartDate)
					{
						item.DisplayEndDate = item.DisplayEndDate.AddMonths(TimelinePro.TimeInterval);
					}
					break;
				}
				case Timescale.Year:
				{
					int yearInDisplayFirstDay = Calendar.GetYear(DisplayFirstDay);
					int displayStartYear =  yearInDisplayFirstDay + (Calendar.GetYear(item.StartDate) - yearInDisplayFirstDay)/TimelinePro.TimeInterval * TimelinePro.TimeInterval;
					int displayEndYear =  yearInDisplayFirstDay + ((int)Math.Ceiling((double)(Calendar.GetYear(item.EndDate) - yearInDisplayFirstDay + 1) / TimelinePro.TimeInterval)) * TimelinePro.TimeInterval;
					item.DisplayStartDate = new DateTime(displayStartYear, 1, 1, Calendar);
					item.DisplayEndDate = new DateTime(displayEndYear, 1, 1, Calendar);
					if (item.DisplayEndDate <= item.DisplayStartDate)
					{
						item.DisplayEndDate = item.DisplayEndDate.AddYears(TimelinePro.TimeInterval);
					}

					break;
				}
			}

			// Ends 1 ms before the boundary, so the end stays inside the last cell and before the
			// next cell's start.
			item.DisplayEndDate = Calendar.AddMilliseconds(item.DisplayEndDate, -1);

			if (item.DisplayStartDate < DisplayFirstDay)
			{
				item.DisplayStartDate = DisplayFirstDay;
			}
			if (item.DisplayEndDate > DisplayLastDay)
			{
				item.DisplayEndDate = DisplayLastDay;
			}
		}
		
		/// <summary>
		/// Drops items wholly outside the display range. Each kept item is cloned, clamped with
		/// SpanTo/SpanFrom marking the cut edges, and snapped to cells. The list is then sorted
		/// with GroupCalendarItemComparer and regrouped into rows.
		/// </summary>
		private ArrayList GetItemsForTimelineProMode(ArrayList itemsTodo)
		{
			ArrayList retVal = new ArrayList();

			foreach (CalendarItem item in itemsTodo)
			{
				if (item.DisplayEndDate < DisplayFirstDay)
				{
					continue;
				}
				if (item.DisplayStartDate > DisplayLastDay)
				{
					continue;
				}

				CalendarItem newItem = (CalendarItem)item.Clone();
				if (newItem.DisplayEndDate > DisplayLastDay)
				{
					newItem.DisplayEndDate = DisplayLastDay;
					newItem.SpanTo = true;
				}
					
				if (newItem.DisplayStartDate < DisplayFirstDay)
				{
					newItem.DisplayStartDate = DisplayFirstDay;
					newItem.SpanFrom = true;
				}

				SnapItemToTimelineProCell(ref newItem);

				retVal.Add(newItem);
			}

			GroupCalendarItemComparer comparer = new GroupCalendarItemComparer();
			retVal.Sort(comparer);

			// Groups are taken as leading runs of equal GroupBys, so items with the same groups
			// are kept together only where the sort has made them adjacent.
			SortTimelineProItems(ref retVal);

			return retVal;
		}

		/// <summary>
		/// Repeatedly removes the leading group, packs it into rows and appends it. Each call
		/// removes at least the first item, because that item always matches its own GroupBys, so
		/// the loop ends.
		/// </summary>
		private void SortTimelineProItems(ref ArrayList sourceItems)
		{
			ArrayList orgItems = new ArrayList();
			orgItems.AddRange(sourceItems);
			sourceItems.Clear();

			int remainItemsCount = orgItems.Count;
			
			while (remainItemsCount > 0)
			{
				ArrayList groupItems = GetTimelineProTopGroup(ref orgItems);
				SortTimelineProGroupItems(ref groupItems);
				sourceItems.AddRange(groupItems);

				remainItemsCount = orgItems.Count;
			}

		}


		/// <summary>
		/// Greedy row packing: each pass scans the remaining items in order and takes each one that
		/// starts after the last taken item's end; the rest wait for the next pass. The comparison
		/// is strict. Example: A 1–3, B 2–4, C 4–5 gives pass one A, C and pass two B. The result
		/// is clones in row order, with no row boundaries recorded.
		/// </summary>
		private void SortTimelineProGroupItems(ref ArrayList groupItems)
		{
			DateTime lastItemEndTime = DateTime.MinValue;
			ArrayList itemsTodo = new ArrayList();
			itemsTodo.AddRange(groupItems);

			int remainItemsCount = groupItems.Count;
			groupItems.Clear();

			while (remainItemsCount > 0)
			{
				ArrayList remainingItems = new ArrayList();
				foreach (CalendarItem item in itemsTodo)
				{
					if (item.DisplayStartDate > lastItemEndTime)
					{
						groupItems.Add((CalendarItem)item.Clone());
						lastItemEndTime = item.DisplayEndDate;
					}
					else
					{
						remainingItems.Add((CalendarItem)item.Clone());
					}
				}
				lastItemEndTime = DateTime.MinValue;
				remainItemsCount = remainingItems.Count;
				itemsTodo.Clear();
				itemsTodo.AddRange(remainingItems);
			}
		}
		
		/// <summary>
		/// Removes and returns the leading run of items whose GroupBys equal the first item's,
		/// compared element by element as strings by value over the first item's count.
		/// </summary>
		private ArrayList GetTimelineProTopGroup(ref ArrayList sourceItems)
		{
			ArrayList retVal = new ArrayList();

			if (sourceItems.Count == 0)
			{
				return retVal;
			}

			int removedItem = 0;
			ArrayList groupBys = new ArrayList();
			groupBys.AddRange(((CalendarItem)sourceItems[0]).GroupBys);
			int groupByCount = groupBys.Count;

			foreach (CalendarItem item in sourceItems)
			{
				bool isGroupByEqual = true;
				for (int i = 0; i < groupByCount; i++)
				{
					if ((string)groupBys[i] != (string)item.GroupBys[i])
					{
						isGroupByEqual = false;
						break;
					}
				}

				if (!isGroupByEqual)
				{
					break;
				}

				removedItem ++;
				retVal.Add(item);
			}

			if (removedItem > 0)
			{
				sourceItems.RemoveRange(0, removedItem);
			}
			return retVal;
		}

		/// <summary>
		/// When weekend days are stacked in month or week layouts, weeks start on Monday so
		/// Saturday and Sunday fall at the end of each week.
		/// </summary>
		private void AdjustFirstDayOfWeek()
		{
			if (MonthWeek.StackWeekendDays)
			{
				if (
					Mode == CalendarMode.MultiMonths ||
					Mode == CalendarMode.Month ||
					Mode == CalendarMode.Week ||
					Mode == CalendarMode.OutlookWeek)
				{
					DateTimeFormat.FirstDayOfWeek = DayOfWeek.Monday;
				}
			}
		}
		
		#endregion item properties


		#region Overrides
		/// <summary>
		/// Rebuilds the control tree from fresh data. Old controls and child view state are cleared
		/// first so saved state is not applied to the new controls. ChildControlsCreated stops
		/// EnsureChildControls from rebuilding, and view state tracking is resumed when it was on.
		/// </summary>
		protected override void OnDataBinding(EventArgs e)
		{
			base.OnDataBinding(e);
			this.Controls.Clear();
			
			if (HasChildViewState)
			{
				ClearChildViewState();
			}
			this.CreateControlHierarchy(true, false);
			this.ChildControlsCreated = true;
			if (IsTrackingViewState)
			{
				TrackViewState();
			}
		}

		/// <summary>
		/// Create recurrence items for showing repeat events after a range of dates that you specified. Each repeat event is a clone of the origin event.
		/// </summary>
		/// <param name="item">Origin event, set repeat type to CalendarItemRepeatType.None if you only want to get a repeat event of single time</param>
		/// <param name="endDate">End date of the calendar item</param>
		/// <returns>CalendarItemCollection contains all repeat items</returns>
		/// <remarks>
		/// This function can be used to create all recurrence items before ok click of item editing.
		/// After that, you can save the bound collection into database to add/edit/delete as a whole.
		/// </remarks>
		public CalendarItemCollection CreateRepeatItems(CalendarItem item, DateTime endDate)
		{
			// DateTime.MinValue as start places no lower bound on the range.
			return CreateRepeatItems(item, DateTime.MinValue, endDate);
		}

		/// <summary>
		/// Create recurrence items for showing repeat events in a range of dates that you specified. Each repeat event is a clone of the origin event.
		/// </summary>
		/// <param name="item">Origin event, set repeat type to CalendarItemRepeatType.None if you only want to get a repeat event of single time</param>
		/// <param name="startDate">Startdate of the range you want</param>
		/// <param name="endDate">EndDate of the range you want</param>
		/// <returns>CalendarItemCollection contains all repeat items</returns>
		public CalendarItemCollection CreateRepeatItems(CalendarItem item, DateTime startDate, DateTime endDate)
		{
			CalendarItemCollection repeatItems = new CalendarItemCollection();
			CalendarItemRecurrenceHelper recurrenceHelper = new CalendarItemRecurrenceHelper(this);
			ArrayList tempItems = recurrenceHelper.GetRecurrenceItems(item, startDate, endDate);

			foreach(CalendarItem repeatItem in tempItems)
			{
				repeatItems.Add(repeatItem);
			}
			return repeatItems;
		}

		/// <summary>
		/// Get items in the time cell that specified by date
		/// </summary>
		/// <param name="date">Date object used to identify the cell</param>
		/// <returns>CalendarItemCollection contains all items in the cell specified</returns>
		public CalendarItemCollection GetCellItems(DateTime date)
		{
			// Picks the cell's bounds for the current mode; modes not listed fall through with a
			// zero-width range at date.
			DateTime startDate = date, endDate = date;
			switch (Mode)
			{
				case CalendarMode.Year:
				{
					startDate = Util.DateTimeUtil.GetFirstDayOfMonth(date, Calendar);
					endDate = Util.DateTimeUtil.GetLastDayOfMonth(date, Calendar);
					break;
				}
				case CalendarMode.MultiMonths:
				case CalendarMode.Month:
				case CalendarMode.Week:
				case CalendarMode.OutlookWeek:
				case CalendarMode.Timeline:
				{
					startDate = date.Date;
					// GetCurrentItems uses inclusive bounds, so an item starting exactly at the
					// next midnight also counts for this cell.
					endDate = Calendar.AddDays(startDate, 1);
					break;
				}
				case CalendarMode.WorkWeek:
				case CalendarMode.Day:
				case CalendarMode.ResourceDay:
				case CalendarMode.GridDay:
				{
					// Rounds down to the slot start, e.g. 10:47 with interval 15: 647 minutes / 15
					// = 43, × 15 = 645, so the slot is 10:45 to 11:00.
					startDate = Calendar.AddMinutes(date.Date, (int)(date.Subtract(date.Date).TotalMinutes / Day.TimeInterval) * Day.TimeInterval);
					endDate = Calendar.AddMinutes(startDate, Day.TimeInterval);
					break;
				}
			}
			return GetCurrentItems(startDate, endDate);
		}

		/// <summary>
		/// Get items that are between startDate and endDate
		/// </summary>
		public CalendarItemCollection GetCurrentItems(DateTime startDate, DateTime endDate)
		{
			// Returns clones of inner items overlapping the inclusive range, at most one per
			// ItemIndex.
			CalendarItemCollection retVal = new CalendarItemCollection();

			string itemIndexString = string.Empty;
			foreach(CalendarItem item in InnerItems)
			{
				if (item.StartDate <= endDate && item.EndDate >= startDate)
				{
					// Brackets keep indexes distinct in the search string, so "[1]" is not found
					// inside "[11]".
					string indexFormatedString = "[" + item.ItemIndex.ToString() + "]";
					if (itemIndexString.IndexOf(indexFormatedString) < 0)
					{
						retVal.Add((CalendarItem)item.Clone());
						itemIndexString += indexFormatedString;
					}
				}
			}
			return retVal;
		}

		/// <summary>
		/// Each data source helper resolves its settings' DataSource and DataMember into an
		/// enumerable.
		/// </summary>
		private IEnumerable InnerResourceDataSource()
		{
			return DataSourceHelper.GetResolvedDataSource(ResourceData.DataSource, ResourceData.DataMember);
		}

		private IEnumerable InnerHolidayDataSource()
		{
			return DataSourceHelper.GetResolvedDataSource(HolidayData.DataSource, HolidayData.DataMember);
		}

		private IEnumerable InnerItemDataSource()
		{
			return DataSourceHelper.GetResolvedDataSource(ItemData.DataSource, ItemData.DataMember);
		}

		private IEnumerable InnerSpanItemDataSource()
		{
			return DataSourceHelper.GetResolvedDataSource(SpanItemData.DataSource, SpanItemData.DataMember);
		}

		private IEnumerable InnerNonspanItemDataSource()
		{
			return DataSourceHelper.GetResolvedDataSource(NonspanItemData.DataSource, NonspanItemData.DataMember);
		}

		protected override void OnPreRender(EventArgs e)
		{
			// The callback prefixes are built from the control ID before base pre-render and
			// script registration run.
			doItemCallBackString = this.ID + "V.f_doItemCallBack(";
			doCellBobCallBackString = this.ID + "V.f_doCellBobCallBack(";
			doCallBackString = this.ID + "V.f_doCallBack(";

			
			base.OnPreRender(e);
			RegisterClientScript();
		}

		private void RegisterClientScript()
		{
			ScriptHelper helper = new ScriptHelper(this);
			helper.Register();
		}

		/// <summary>
		/// A request with the qwsCallback parameter gets only the callback content: it is rendered
		/// into a buffer, the response is cleared and written as text/plain, and Response.End stops
		/// further page output. Otherwise a hidden input is written carrying the owner, license
		/// type, the first and last four characters of the serial, and the version, before normal
		/// rendering.
		/// </summary>
		protected override void Render(HtmlTextWriter writer)
		{
			ECHtmlTextWriter writer1 = new ECHtmlTextWriter(writer);
			if (!Util.IsDesignMode(this) && this.Context.Request.Params["qwsCallback"] != null)
			{
				StringBuilder result = new StringBuilder();
				StringWriter writer2 = new StringWriter(result);
				HtmlTextWriter writer3 = new HtmlTextWriter(writer2);
				RenderCallBackContent(writer3);
				string content = result.ToString();
				Context.Response.Clear();
				Context.Response.Charset = string.Empty;
				Context.Response.ContentType = "text/plain";
				Context.Response.Write(content);
				Context.Response.End();
				return;
			}
			else
			{
				if (!Util.IsDesignMode(this))
				{
					writer1.WriteBeginTag("input");
					writer1.WriteAttribute("type", "hidden");
					string message = SerialItem.Owner;
					message += " [" + SerialItem.LicenseType;
					message += Rennoria.Web.UI.WebControls.Util.StringUtil.Left(SerialItem.SerialNumber, 1);
					message += Rennoria.Web.UI.WebControls.Util.StringUtil.Right(SerialItem.SerialNumber, 4);
					message += "]";
					writer1.WriteAttribute("QWSECLIC", message);
					writer1.WriteAttribute("VER", Util.Version);
					writer1.Write("/>");
				}
				// A designer renders the control without the page's life cycle.
				EnsureChildControls();
				base.Render(writer1);
			}
		}
		
		#endregion
	}
}
