/*
 * Expands calendar items into the occurrences that overlap a requested date range. For each
 * repeating item, GetRecurrenceItems picks one generator by RepeatMode, and that generator clones
 * the item once per occurrence into a list shared by ref; included date spans are appended after
 * it. A non-repeating item is cloned once if its display span overlaps the range. Each generator
 * steps forward from the item's start. It stops at the earlier of the range end and RepeatEndDate,
 * or after RepeatEndOccurrences counted occurrences. Dates listed in RepeatExcludeDates are
 * skipped.
 */
using System;
using System.Collections;
using System.Globalization;
using Rennoria.Web.UI.WebControls;
using static Rennoria.Web.UI.WebControls.Util;

namespace Rennoria.Web.UI
{
	internal sealed class CalendarItemRecurrenceHelper : RecurrenceHelper
	{
		public CalendarItemRecurrenceHelper(EventCalendar parent) : base (parent)
		{
		}
		
		/// <summary>
		/// Concatenates the per-item expansions in collection order; an empty collection yields an
		/// empty list.
		/// </summary>
		public ArrayList GetRecurrenceItems(CalendarItemCollection sourceItems, DateTime startDate, DateTime endDate)
		{
			ArrayList targetItems = new ArrayList();

			if (sourceItems.Count > 0)
			{
				foreach (CalendarItem sourceItem in sourceItems)
				{
					ArrayList itemsOfSourceItem = GetRecurrenceItems(sourceItem, startDate, endDate);
					targetItems.AddRange(itemsOfSourceItem);
				}  
			}
			
			return targetItems;
		}

		public ArrayList GetRecurrenceItems(CalendarItem item, DateTime startDate, DateTime endDate)
		{
			ArrayList targetItems = new ArrayList();
			DateTime repeatEndDate = endDate;

			// repeatEndDate is the earlier of the range end and the series end; it only decides
			// whether expansion runs at all.
			if (item.RepeatEndDate < endDate)
				repeatEndDate = item.RepeatEndDate;

			// A repeating item whose series ended before startDate falls to the else branch and is
			// kept only if its own display span overlaps the range.
			if (item.Repeat && startDate <= repeatEndDate) // repeat event
			{
				RepeatMode repeatMode = item.RepeatMode;

				// Modes not listed generate no occurrences, but included dates below are still
				// added.
				switch(repeatMode)
				{
					case RepeatMode.Day:
					case RepeatMode.OutlookDaily1:
						RepeatDay(ref targetItems, item, startDate, endDate);
						break;

					case RepeatMode.OutlookDaily2:
						// Uses a fixed weekday pattern with a one-week period instead of the
						// item's RepeatWeekday and RepeatPeriodic.
						RepeatWeek(ref targetItems, item, "0111110", 1, startDate, endDate);
						break;

					case RepeatMode.Week:
					case RepeatMode.OutlookWeekly:
						// An empty pattern and -1 make RepeatWeek fall back to the item's own
						// RepeatWeekday and RepeatPeriodic.
						RepeatWeek(ref targetItems, item, string.Empty, -1, startDate, endDate);
						break;

					case RepeatMode.Month:
					case RepeatMode.OutlookMonthly1:
						// -1 makes RepeatMonth take its month step from item.RepeatPeriodic.
						RepeatMonth(ref targetItems, item, -1, startDate, endDate);
						break;

					case RepeatMode.MonthWeekday:
						RepeatMonthWeekday(ref targetItems, item, -1, startDate, endDate);
						break;

					case RepeatMode.MonthWeekday2:
						RepeatMonthWeekday2(ref targetItems, item, -1, startDate, endDate);
						break;

					case RepeatMode.OutlookMonthly2:
						// a positive week number counts from the start of the month, a negative one from the end
						if (item.RepeatWeekNumber > 0)
							RepeatMonthWeekday(ref targetItems, item, -1, startDate, endDate);
						else if (item.RepeatWeekNumber < 0)
							RepeatMonthWeekday2(ref targetItems, item, -1, startDate, endDate);
						break;

					case RepeatMode.Year:
						RepeatYear(ref targetItems, item, startDate, endDate, Calendar);
						break;

					case RepeatMode.OutlookYearly1:
						// A fixed 12-month step turns the day-of-month rule into a yearly one.
						RepeatMonth(ref targetItems, item, 12, startDate, endDate);
						break;

					case RepeatMode.OutlookYearly2:
						// Same sign rule as OutlookMonthly2 but with a 12-month step; a week
						// number of zero adds nothing.
						if (item.RepeatWeekNumber > 0)
							RepeatMonthWeekday(ref targetItems, item, 12, startDate, endDate);
						else if (item.RepeatWeekNumber < 0)
							RepeatMonthWeekday2(ref targetItems, item, 12, startDate, endDate);
						break;
				}

				// Extra dates are added when the included span overlaps the requested range, and
				// they skip exclusion and occurrence limits.
				ArrayList includeDates = DateTimeUtil.GetIncludeDates(item.RepeatIncludeDates, ParentEventCalendar.ItemData.IncludeDateFormat);
                   
				// Each entry is a start/end pair; the inclusive test keeps spans that merely touch
				// either edge of the range.
				foreach(DateTime[] include in includeDates)
				{
					if (include[0] <= endDate && include[1] >= startDate)
					{
						// The clone keeps the item's other settings, while both its real and
						// display dates take the included span.
						CalendarItem newItem = (CalendarItem)item.Clone();
						newItem.StartDate = include[0];
						newItem.EndDate = include[1];
						newItem.DisplayStartDate = newItem.StartDate;
						newItem.DisplayEndDate = newItem.EndDate;

						targetItems.Add(newItem);
					}
				}
			}
			else if (item.DisplayStartDate <= endDate && item.DisplayEndDate >= startDate)
				targetItems.Add((CalendarItem)item.Clone());
			
			return targetItems;
		}

		/// <summary>
		/// 按照每天的方式重复添加指定的 <see cref="CalendarItem"/> 实例到指定的列表中。
		/// </summary>
		/// <param name="targetItems"></param>
		/// <param name="item"></param>
		/// <param name="startDate"></param>
		/// <param name="endDate"></param>
		private void RepeatDay(ref ArrayList targetItems, CalendarItem item, DateTime startDate, DateTime endDate)	
		{
			// A period of zero or less yields no occurrences.
			if (item.RepeatPeriodic > 0)
			{
				DateTime itemStartDate = item.StartDate;
				DateTime itemEndDate = item.EndDate;

				// Counts calendar days touched, so an item running from 22:00 one day to 02:00 the
				// next spans 2.
				int eventSpanDays = item.EndDate.Date.Subtract(item.StartDate.Date).Days + 1;
				// The original end's time of day, reapplied to every occurrence's end date.
				TimeSpan eventEndDateTime = DateTimeUtil.GetTimeSpanOfDay(item.EndDate, Calendar);
				
				int numberOfRepeat = 0;
				DateTime eventEndDate = endDate;

				if (item.RepeatEndDate < endDate) // check if end date beyond end date of calendar
					eventEndDate = item.RepeatEndDate;

				// The first pass uses the item's own start and end; later passes use the stepped
				// values.
				while(itemStartDate <= eventEndDate)
				{
					if (itemStartDate >= item.StartDate)
					{
						numberOfRepeat++;

						// exceed number of repeat or exceed end date of event repeatment
						if (numberOfRepeat > item.RepeatEndOccurrences && item.RepeatEndOccurrences > 0)
							return;

						// Excluded occurrences and those ending before the range start were
						// already counted above, so the occurrence limit counts from the series
						// start, not from the visible range.
						if (!IsExclude(item, itemStartDate) && itemEndDate >= startDate)
						{
							CalendarItem newItem = (CalendarItem)item.Clone();
							newItem.StartDate = itemStartDate;
							newItem.EndDate = itemEndDate;
							newItem.DisplayStartDate = itemStartDate;
							newItem.DisplayEndDate = itemEndDate;
							targetItems.Add(newItem);
						}
					}

					// The start must advance before the end is rebuilt from it: with period 2 and
					// a 09:00–10:00 item, the next occurrence is two days later, again
					// 09:00–10:00.
					itemStartDate = this.Calendar.AddDays(itemStartDate, item.RepeatPeriodic);
					itemEndDate = this.Calendar.AddDays(itemStartDate, eventSpanDays - 1);
					itemEndDate = itemEndDate.Date.Add(eventEndDateTime);
				}
			}
		}

		private void RepeatWeek(ref ArrayList targetItems, CalendarItem item, string repeatWeekday, int repeatPeriodic, DateTime startDate, DateTime endDate)	
		{
			// A negative argument means the period comes from the item; a non-positive result
			// yields nothing.
			if (repeatPeriodic < 0)
				repeatPeriodic = item.RepeatPeriodic;

			if (repeatPeriodic <= 0)
				return;

			DateTime itemStartDate = item.StartDate;

			int eventSpanDays = item.EndDate.Date.Subtract(item.StartDate.Date).Days + 1;
			TimeSpan eventEndDateTime = DateTimeUtil.GetTimeSpanOfDay(item.EndDate, Calendar);
				
			int numberOfRepeat = 0;
			bool isBroken = false;
			DateTime eventEndDate = endDate;

			if (item.RepeatEndDate < endDate) // check if end date beyond end date of calendar
				eventEndDate = item.RepeatEndDate;

			// An empty pattern likewise falls back to the item's RepeatWeekday.
			if (repeatWeekday.Length == 0)
				repeatWeekday = item.RepeatWeekday;

			// Each outer pass jumps whole weeks, so period 2 moves 14 days.
			int repeatIntervalDays = repeatPeriodic * 7;

			while(!isBroken)
			{
				// This pass's candidate dates come from DateTimeUtil, using the pattern and the
				// control's first day of week.
				ArrayList daysOfWeekAfterItemStartDate = DateTimeUtil.GetDaysByWeekDay(itemStartDate, Calendar, repeatWeekday, ParentEventCalendar.DateTimeFormat.FirstDayOfWeek);

				foreach(DateTime day in daysOfWeekAfterItemStartDate)
				{
					// Days of the first week that fall before the item's start are neither counted
					// nor added.
					if (day >= item.StartDate)
						numberOfRepeat++;

					// exceed number of repeat or exceed end date of event repeatment
					if ((numberOfRepeat > item.RepeatEndOccurrences && item.RepeatEndOccurrences > 0) || day > eventEndDate)
					{
						// isBroken stops the outer while; break alone would only leave the
						// foreach.
						isBroken = true;
						break;
					}

					DateTime eventStartDate = day;
					// Each occurrence keeps the original day span and end time of day.
					DateTime eventEndDate2 = this.Calendar.AddDays(eventStartDate, eventSpanDays - 1);
					eventEndDate2 = eventEndDate2.Date.Add(eventEndDateTime);

					// Excluded days and occurrences ending before startDate are skipped here but
					// already counted toward the limit.
					if (eventStartDate >= item.StartDate && eventEndDate2 >= startDate && !IsExclude(item, eventStartDate))
					{
						CalendarItem newItem = (CalendarItem)item.Clone();
						newItem.StartDate = eventStartDate;
						newItem.EndDate = eventEndDate2;
						newItem.DisplayStartDate = newItem.StartDate;
						newItem.DisplayEndDate = newItem.EndDate;
						targetItems.Add(newItem);
					}
				}

				// add next number of repeat periodic
				itemStartDate = this.Calendar.AddDays(itemStartDate, repeatIntervalDays);
			}
		}


		/*
		 *  yyyy-mm-01 
		 *  yyyy-mm-rd   and autoAdjust
		 *  
		 */
		/// <summary>
		/// 按照每月相同日期的方式重复添加指定的 <see cref="CalendarItem"/> 实例到指定的列表中。
		/// </summary>
		/// <param name="targetItems"></param>
		/// <param name="item"></param>
		/// <param name="repeatPeriodic"></param>
		/// <param name="startDate"></param>
		/// <param name="endDate"></param>
		private void RepeatMonth(ref ArrayList targetItems, CalendarItem item, int repeatPeriodic, DateTime startDate, DateTime endDate)
		{
			if (repeatPeriodic < 0)
				repeatPeriodic = item.RepeatPeriodic;

			if (repeatPeriodic <= 0)
				return;

			DateTime itemStartDate = item.StartDate;
			DateTime itemEndDate = item.EndDate;

			int eventSpanDays = item.EndDate.Date.Subtract(item.StartDate.Date).Days + 1;
			TimeSpan eventEndDateTime = DateTimeUtil.GetTimeSpanOfDay(item.EndDate, Calendar);
				
			int numberOfRepeat = 0;
			DateTime eventEndDate = endDate;

			if (item.RepeatEndDate < endDate) // check if end date beyond end date of calendar
				eventEndDate = item.RepeatEndDate;

			// The loop exits only through the breaks below.
			while (true)
			{
				DateTime eventStartDate = itemStartDate;
			
				// assign eventStartDate to the repeat day of the month
				eventStartDate = this.Calendar.AddDays(DateTimeUtil.GetFirstDayOfMonth(itemStartDate, Calendar, false), item.RepeatDayOfMonth - 1);

				// 计算的和原始值月份不相符合
				if (Calendar.GetMonth(itemStartDate) != Calendar.GetMonth(eventStartDate))
				{
					// 自动调整按照月末
					if (item.RepeatDateAutoAdjust)
						itemStartDate = DateTimeUtil.GetLastDayOfMonth(itemStartDate, Calendar, false);
					else
					{
						// 不自动调整，按照指定月份跳跃
						itemStartDate = itemStartDate.AddMonths(repeatPeriodic);

						// Without auto-adjust, a month lacking the repeat day is skipped. Repeat
						// day 31 in a 30-day month lands on the next month's 1st, the months
						// differ, and the search jumps repeatPeriodic months. With auto-adjust,
						// the month's last day is used instead.
						if (itemStartDate > eventEndDate)
							break;
						else 
							continue;
					}
				}
				else // 自动调整成功
					itemStartDate = eventStartDate;

				// calculate end datetime
				itemEndDate = this.Calendar.AddDays(itemStartDate, eventSpanDays - 1);
				// Date plus the stored time, so each end keeps the original end time.
				itemEndDate = itemEndDate.Date.Add(eventEndDateTime);

				// Months before the item's start are not counted toward the limit.
				if (itemStartDate >= item.StartDate)
					numberOfRepeat++;

				// exceed number of repeat or exceed end date of event repeatment
				if (numberOfRepeat > item.RepeatEndOccurrences && item.RepeatEndOccurrences > 0)
					break;

				if (itemStartDate > eventEndDate)
					break;

				// Only the date part of the end is compared, so an occurrence ending at any time
				// on the range's first day is kept.
				if (itemStartDate >= item.StartDate && itemEndDate.Date >= startDate && !IsExclude(item, itemStartDate))
				{
					CalendarItem newItem = (CalendarItem)item.Clone();
					newItem.StartDate = itemStartDate;
					newItem.EndDate = itemEndDate;
					newItem.DisplayStartDate = itemStartDate;
					newItem.DisplayEndDate = itemEndDate;
					targetItems.Add(newItem);
				}

				// DateTime.AddMonths clamps the day (the 31st plus a month may land on the 30th),
				// but the next pass recomputes the repeat day from the month's first day, so the
				// day does not drift.
				itemStartDate = itemStartDate.AddMonths(repeatPeriodic);
			}
		}
		
		/// <summary>
		/// Counts the Nth matching weekday from the start of each month; only the magnitude of
		/// RepeatWeekNumber is used here.
		/// </summary>
		private void RepeatMonthWeekday(ref ArrayList targetItems, CalendarItem item, int repeatPeriodic, DateTime startDate, DateTime endDate)
		{
			if (repeatPeriodic < 0)
				repeatPeriodic = item.RepeatPeriodic;

			if (repeatPeriodic <= 0)
				return;

			DateTime itemStartDate = item.StartDate;

			int eventSpanDays = item.EndDate.Date.Subtract(item.StartDate.Date).Days + 1;
			TimeSpan eventEndDateTime = DateTimeUtil.GetTimeSpanOfDay(item.EndDate, Calendar);
				
			int numberOfRepeat = 0;
			bool isBroken = false;
			DateTime eventEndDate = endDate;

			if (item.RepeatEndDate < endDate) // check if end date beyond end date of calendar
				eventEndDate = item.RepeatEndDate;

			// An invalid weekday setting or a week number of zero yields no occurrences.
			if (!this.IsRepeatWeekdayValid(item.RepeatWeekday) || item.RepeatWeekNumber == 0)
				return;

			int repeatWeekNumber = Math.Abs(item.RepeatWeekNumber);

			// Months are walked from the first day of the item's start month, stepping
			// repeatPeriodic months per pass.
			DateTime firstDayOfMonth = DateTimeUtil.GetFirstDayOfMonth(itemStartDate, Calendar, false);

			while(!isBroken)
			{
				ArrayList weeksOfMonth = DateTimeUtil.GetWeekDaysOfMonth(firstDayOfMonth, Calendar, item.RepeatWeekday, repeatWeekNumber,  ParentEventCalendar.DateTimeFormat.FirstDayOfWeek, true);

				foreach(DateTime day in weeksOfMonth)
				{
					if (day >= item.StartDate)
						numberOfRepeat++;

					// exceed number of repeat or exceed end date of event repeatment
					if ((numberOfRepeat > item.RepeatEndOccurrences && item.RepeatEndOccurrences > 0) || day > eventEndDate)
					{
						isBroken = true;
						break;
					}

					DateTime eventStartDate = day;
					DateTime eventEndDate2 = this.Calendar.AddDays(eventStartDate, eventSpanDays - 1);
					eventEndDate2 = eventEndDate2.Date.Add(eventEndDateTime);

					// The month check discards returned days that fall outside the month being
					// walked.
					if (eventStartDate >= item.StartDate && eventEndDate2 >= startDate && !IsExclude(item, eventStartDate) && Calendar.GetMonth(eventStartDate) == Calendar.GetMonth(firstDayOfMonth))
					{
						CalendarItem newItem = (CalendarItem)item.Clone();
						newItem.StartDate = eventStartDate;
						newItem.EndDate = eventEndDate2;
						newItem.DisplayStartDate = newItem.StartDate;
						newItem.DisplayEndDate = newItem.EndDate;
						targetItems.Add(newItem);
					}
				}

				// add next number of repeat periodic
				firstDayOfMonth = DateTimeUtil.GetFirstDayOfMonth(this.Calendar.AddMonths(firstDayOfMonth, repeatPeriodic), Calendar, false);
			}
		}

		/// <summary>
		/// Mirrors RepeatMonthWeekday, but anchors each month on its last day and passes false to
		/// GetWeekDaysOfMonth, for week numbers counted from the month's end.
		/// </summary>
		private void RepeatMonthWeekday2(ref ArrayList targetItems, CalendarItem item, int repeatPeriodic, DateTime startDate, DateTime endDate)
		{
			DateTime itemStartDate = item.StartDate;

			int eventSpanDays = item.EndDate.Date.Subtract(item.StartDate.Date).Days + 1;
			TimeSpan eventEndDateTime = DateTimeUtil.GetTimeSpanOfDay(item.EndDate, Calendar);
				
			int numberOfRepeat = 0;
			bool isBroken = false;
			DateTime eventEndDate = endDate;

			if (item.RepeatEndDate < endDate) // check if end date beyond end date of calendar
				eventEndDate = item.RepeatEndDate;

			if (!this.IsRepeatWeekdayValid(item.RepeatWeekday) || item.RepeatWeekNumber == 0)
				return;

			if (repeatPeriodic < 0)
				repeatPeriodic = item.RepeatPeriodic;

			if (repeatPeriodic <= 0)
				return;

			int repeatWeekNumber = Math.Abs(item.RepeatWeekNumber);

			// The walk starts from the last day of the item's start month.
			DateTime lastDayOfMonth = DateTimeUtil.GetLastDayOfMonth(itemStartDate, Calendar, false);

			while(!isBroken)
			{
				ArrayList weeksOfMonth = DateTimeUtil.GetWeekDaysOfMonth(lastDayOfMonth, Calendar, item.RepeatWeekday, repeatWeekNumber, DateTimeFormat.FirstDayOfWeek, false);

				foreach(DateTime day in weeksOfMonth)
				{
					if (day >= item.StartDate)
						numberOfRepeat++;

					// exceed number of repeat or exceed end date of event repeatment
					if ((numberOfRepeat > item.RepeatEndOccurrences && item.RepeatEndOccurrences > 0) || day > eventEndDate)
					{
						isBroken = true;
						break;
					}

					DateTime eventStartDate = day;
					DateTime eventEndDate2 = this.Calendar.AddDays(eventStartDate, eventSpanDays - 1);
					eventEndDate2 = eventEndDate2.Date.Add(eventEndDateTime);

					if (eventStartDate >= item.StartDate && eventEndDate2 >= startDate && !IsExclude(item, eventStartDate) && Calendar.GetMonth(eventStartDate) == Calendar.GetMonth(lastDayOfMonth))
					{
						CalendarItem newItem = (CalendarItem)item.Clone();
						newItem.StartDate = eventStartDate;
						newItem.EndDate = eventEndDate2;
						newItem.DisplayStartDate = newItem.StartDate;
						newItem.DisplayEndDate = newItem.EndDate;
						targetItems.Add(newItem);
					}
				}

				// add next number of repeat periodic
				lastDayOfMonth = DateTimeUtil.GetLastDayOfMonth(this.Calendar.AddMonths(lastDayOfMonth, repeatPeriodic), Calendar, false);
			}

		}

		/*
		 *  yyyy-mm-01 
		 *  yyyy-mm-rd   and autoAdjust
		 *  
		 */
		private void RepeatYear(ref ArrayList targetItems, CalendarItem item, DateTime startDate, DateTime endDate, Calendar calendar)
		{
			// Repeats on RepeatDayOfMonth within the month of the item's start, stepping
			// RepeatPeriodic years; a period of zero or less yields nothing.
			if(item.RepeatPeriodic <= 0)
				return;

			DateTime itemStartDate = item.StartDate;
			DateTime itemEndDate = item.EndDate;

			int eventSpanDays = item.EndDate.Date.Subtract(item.StartDate.Date).Days + 1;
			TimeSpan eventEndDateTime = DateTimeUtil.GetTimeSpanOfDay(item.EndDate, calendar);
				
			int numberOfRepeat = 0;
			bool isBroken = false;
			DateTime eventEndDate = endDate;

			if (item.RepeatEndDate < endDate) // check if end date beyond end date of calendar
				eventEndDate = item.RepeatEndDate;

			while (!isBroken)
			{
				if (itemStartDate > eventEndDate)
					isBroken = true;
				else
				{
					DateTime eventStartDate = itemStartDate;
			
					// assign eventStartDate to the repeat day of the month
					eventStartDate = calendar.AddDays(DateTimeUtil.GetFirstDayOfMonth(itemStartDate, calendar, false), item.RepeatDayOfMonth - 1);

					// 计算的和原始值月份不相符合
					if (calendar.GetMonth(itemStartDate) != calendar.GetMonth(eventStartDate))
					{
						// 自动调整按照月末
						if (item.RepeatDateAutoAdjust)
							itemStartDate = DateTimeUtil.GetLastDayOfMonth(itemStartDate, calendar, false);
						else
						{
							// Without auto-adjust, a year lacking the day is skipped. Repeat day
							// 29 in a non-leap February lands on March 1st, so only leap years get
							// an occurrence. With auto-adjust, the 28th is used.
							itemStartDate = calendar.AddYears(itemStartDate, item.RepeatPeriodic);
							continue;
						}
					}
					else // 自动调整成功
						itemStartDate = eventStartDate;
				}


				// calculate end datetime
				itemEndDate = calendar.AddDays(itemStartDate, eventSpanDays - 1);
				itemEndDate = itemEndDate.Date.Add(eventEndDateTime);

				// As in the other modes, a repeat day before the item's start date in its first
				// year is neither counted nor added.
				if (itemStartDate >= item.StartDate)
					numberOfRepeat++;

				// exceed number of repeat or exceed end date of event repeatment
				if (numberOfRepeat > item.RepeatEndOccurrences && item.RepeatEndOccurrences > 0)
				{
					isBroken = true;
					break;
				}

				// exceed number of repeat or exceed end date of event repeatment
				if (itemStartDate.Date > eventEndDate)
				{
					return;
				}

				if (itemStartDate >= item.StartDate && itemEndDate.Date >= startDate && !IsExclude(item, itemStartDate))
				{
					CalendarItem newItem = (CalendarItem)item.Clone();
					newItem.StartDate = itemStartDate;
					newItem.EndDate = itemEndDate;
					newItem.DisplayStartDate = itemStartDate;
					newItem.DisplayEndDate = itemEndDate;

					targetItems.Add(newItem);
				}

				// DateTime.AddYears moves February 29th to the 28th, but the next pass recomputes
				// the repeat day, so the series keeps its day.
				itemStartDate = itemStartDate.AddYears(item.RepeatPeriodic);
			}
	
		}


		/// <summary>
		/// Non-repeating items are never excluded.
		/// </summary>
		private bool IsExclude(CalendarItem item, DateTime date)
		{
			if (!item.Repeat)
				return false;

			// Matching is by day only. The key is the bracketed MMddyyyy text, for example "[0305"
			// plus the year and "]" for the 5th of March, and it is searched as a substring of
			// RepeatExcludeDates.
			string searchfor = "[" + date.ToString("MMddyyyy") + "]";

			if (item.RepeatExcludeDates.IndexOf(searchfor) >= 0)
				return true;

			return false;
		}
	}
}
