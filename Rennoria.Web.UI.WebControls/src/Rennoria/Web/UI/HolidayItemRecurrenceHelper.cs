using System;
using System.Collections;
using static Rennoria.Web.UI.WebControls.Util;
using Rennoria.Web.UI;
using Rennoria.Web.UI.WebControls;

namespace Rennoria.Web.UI
{
	/// <summary>
	/// Calculate actual holidays from repeatable holidays, include daily, weekly, montly,
	/// yearly holdays, etc.
	/// </summary>
	internal sealed class HolidayItemRecurrenceHelper : RecurrenceHelper
	{
		public HolidayItemRecurrenceHelper( EventCalendar parent ) : base( parent )
		{
		}

		/// <summary>
		/// Get a list of actual holidays from repeatable holidays.
		/// </summary>
		/// <param name="sourceItems">
		/// List of repeatable holidays
		/// </param>
		/// <param name="startDate">
		/// Date from which actual holidays should begin
		/// </param>
		/// <param name="endDate">
		/// Date after which actual holidays should end
		/// </param>
		/// <returns>
		/// Actual holidays
		/// </returns>
		public ArrayList GetRecurrenceItems( HolidayItemCollection sourceItems, DateTime startDate, DateTime endDate )
		{
			// Returns an empty list, never null, when there are no source items.
			ArrayList recurrenceItems = new ArrayList();
			if ( sourceItems.Count > 0 ) 
			{
				foreach ( HolidayItem item in sourceItems )
				{
					ArrayList holidays = GetRecurrenceItems( item, startDate, endDate );
					recurrenceItems.AddRange( holidays );
				}
			}
			return recurrenceItems;
		}

		/// <summary>
		/// Get a list of actual holidays from one repeatable item
		/// Item can occurence in any range between startDate and endDate
		/// </summary>
		/// <param name="item"></param>
		/// <param name="startDate"></param>
		/// <param name="endDate"></param>
		/// <returns></returns>
		public ArrayList GetRecurrenceItems( HolidayItem item, DateTime startDate, DateTime endDate )
		{
			ArrayList rv = new ArrayList();
			DateTime newEndDate = endDate;
			// The repeat end is capped at the requested end date; a series that has already ended
			// before startDate produces nothing.
			if ( item.RepeatEndDate < endDate ) 
			{
				newEndDate = item.RepeatEndDate;
			}

			// A repeating item whose series is outside the range falls into neither branch, so
			// even its own Date is not added.
			if ( item.Repeat && startDate <= newEndDate ) 
			{
				switch ( item.RepeatMode ) 
				{
					case HolidayRepeatMode.Day:
						// The original endDate is passed on; each Repeat method applies
						// RepeatEndDate again itself.
						RepeatHolidayDay( ref rv, item, startDate, endDate );
						break;

					case HolidayRepeatMode.Week:
						// Passing an empty string and -1 tells RepeatHolidayWeek to take the
						// weekday and the period from the item.
						RepeatHolidayWeek( ref rv, item, string.Empty, -1, startDate, endDate );
						break;
					case HolidayRepeatMode.Month:
						RepeatHolidayMonth( ref rv, item, -1, startDate, endDate );
						break;
					case HolidayRepeatMode.MonthWeekday:
						// A positive RepeatWeekNumber counts weeks from the start of the month and
						// a negative one counts from the end. Zero produces no dates.
						if ( item.RepeatWeekNumber > 0 ) 
						{
							RepeatHolidayMonthWeekday( ref rv, item, -1, startDate, endDate );
						}
						else if ( item.RepeatWeekNumber < 0 ) 
						{
							RepeatHolidayMonthWeekday2( ref rv, item, -1, startDate, endDate );
						}
						break;
					case HolidayRepeatMode.Year:
						RepeatHolidayYear( ref rv, item, startDate, endDate );
						break;
					case HolidayRepeatMode.YearWeekday:
						if ( item.RepeatWeekNumber > 0 ) 
						{
							// A period of 12 months makes the monthly weekday rule repeat once a
							// year.
							RepeatHolidayMonthWeekday( ref rv, item, 12, startDate, endDate );
						}
						else if ( item.RepeatWeekNumber < 0 ) 
						{
							RepeatHolidayMonthWeekday2( ref rv, item, 12, startDate, endDate );
						}
						break;
				}
			}
			else if ( item.Date <= endDate && item.Date >= startDate ) 
			{
				// The copy is made so that callers cannot change the source holiday.
				rv.Add( (HolidayItem)item.Clone() );
			}

			return rv;
		}


		/// <summary>
		/// Set appropriate properties for the specified daily-repeating item
		/// </summary>
		/// <param name="items">
		/// Items
		/// </param>
		/// <param name="item">
		/// The current holiday item.
		/// Copies of it are added to the list with their dates set.
		/// </param>
		/// <param name="startDate">
		/// First day of displaying range
		/// </param>
		/// <param name="endDate">
		/// Last day of the claculating range.
		/// </param>
		/// <remarks>
		/// This method calculates all the instances. For example, for event items:
		///		Period: 3 day
		///		Start day: 01/1/2002
		///		End day: 01/15/2002
		///		Range: between 01/1/2002 and 01/30/2002
		///  will add items to the list, whose dates are 01/1/2002,
		///  01/4/2002, 01/7/2002, 01/10/2002, and 01/13/2002.
		/// </remarks>
		private void RepeatHolidayDay( ref ArrayList items, HolidayItem item, DateTime startDate, DateTime endDate )
		{
			// A zero or negative period would never advance the loop, so nothing is produced in
			// that case.
			if ( item.RepeatPeriodic > 0 ) 
			{
				DateTime instanceDate = item.Date;
				DateTime loopEnd = endDate;
				if ( item.RepeatEndDate < endDate ) 
				{
					loopEnd = item.RepeatEndDate;
				}
					
				// Every step starts again from item.Date, so occurrences stay in phase with it.
				// Dates before startDate are stepped through but not added.
				while ( instanceDate <= loopEnd ) 
				{
					if ( instanceDate >= item.Date && instanceDate >= startDate )
					{
						HolidayItem newItem = (HolidayItem)item.Clone();
						newItem.Date = instanceDate;
						items.Add( newItem );
					}
					instanceDate = Calendar.AddDays( instanceDate, item.RepeatPeriodic );
				}
			}
		}


		/// <summary>
		/// Set appropriate properties for the specified weekly-repeating item
		/// </summary>
		/// <param name="items">
		/// Items
		/// </param>
		/// <param name="item">
		/// The current holiday item.
		/// Copies of it are added to the list with their dates set.
		/// </param>
		/// <param name="repeatWeekDay">
		/// The repeat setting for the current event.
		/// </param>
		/// <param name="repeatPeriodic"></param>
		/// <param name="startDate">
		/// First day of displaying range
		/// </param>
		/// <param name="endDate">
		/// Last day of the claculating range.
		/// </param>
		private void RepeatHolidayWeek( ref ArrayList items, HolidayItem item, string repeatWeekDay, int repeatPeriodic, DateTime startDate, DateTime endDate )
		{
			// A negative argument means "use the item's own period".
			if ( repeatPeriodic < 0 ) 
			{
				repeatPeriodic = item.RepeatPeriodic;
			}

			if ( repeatPeriodic <= 0 ) 
			{
				return;
			}

			DateTime newDt = item.Date;

			bool shouldEnd = false;
			DateTime loopEnd = endDate;
			if ( item.RepeatEndDate < endDate ) 
			{
				loopEnd = item.RepeatEndDate;
			}

			if ( repeatWeekDay.Length == 0 ) 
			{
				repeatWeekDay = item.RepeatWeekday;
			}

			// The period is in weeks, so 2 becomes 14 days between the anchor dates of the weeks.
			int periodicTicks = repeatPeriodic*7;
					  
			while ( !shouldEnd ) 
			{
				// Gives the matching weekdays of the week that contains newDt. Entries before
				// item.Date are dropped by the check below.
				ArrayList datesInOneWeek = DateTimeUtil.GetDaysByWeekDay( newDt, Calendar, repeatWeekDay, DateTimeFormat.FirstDayOfWeek );

				foreach ( DateTime dt in datesInOneWeek ) 
				{
					// The dates are taken to be in ascending order, so the first one past loopEnd
					// ends the whole loop.
					if ( dt > loopEnd ) 
					{
						shouldEnd = true;
						break;
					}
					
					if ( dt >= item.Date && dt >= startDate ) 
					{
						HolidayItem newItem = (HolidayItem)item.Clone();
						newItem.Date = dt;
						items.Add( newItem );
					}
				}

				newDt = Calendar.AddDays( newDt, periodicTicks );
			}
		}


		/// <summary>
		/// Set appropriate properties for the specified monthly-repeating item
		/// </summary>
		/// <param name="items">
		/// Items
		/// </param>
		/// <param name="item">
		/// The current holiday item.
		/// Copies of it are added to the list with their dates set.
		/// </param>
		/// <param name="repeatPeriodic"></param>
		/// <param name="startDate">
		/// First day of displaying range
		/// </param>
		/// <param name="endDate">
		/// Last day of the claculating range.
		/// </param>
		private void RepeatHolidayMonth( ref ArrayList items, HolidayItem item, int repeatPeriodic, DateTime startDate, DateTime endDate )
		{
			if ( repeatPeriodic < 0 ) 
			{
				repeatPeriodic = item.RepeatPeriodic;
			}

			if ( repeatPeriodic <= 0 ) 
			{
				return;
			}
			
			DateTime newDt = item.Date;
			DateTime loopEnd = endDate;
			if ( item.RepeatEndDate < endDate ) 
			{
				loopEnd = item.RepeatEndDate;
			}

			while (true) 
			{
				// Check if month exists and jump if not. 
				DateTime testDate = newDt;
				// RepeatDayOfMonth is 1-based: a value of 31 gives first-of-month plus 30 days. If
				// that runs into the next month, the month has no such day.
				testDate = Calendar.AddDays( DateTimeUtil.GetFirstDayOfMonth( newDt, Calendar, false ), item.RepeatDayOfMonth - 1 );
				if ( Calendar.GetMonth( newDt ) != Calendar.GetMonth( testDate ) ) 
				{
					// A month that is too short is skipped but still counts toward the period, so
					// February is left out of a "31st of every month" rule.
					newDt = newDt.AddMonths( repeatPeriodic );
					if ( newDt <= loopEnd )
					{
						continue;
					}
					break;
				} 
				else 
				{
					// From here on newDt lies on RepeatDayOfMonth, and AddMonths below steps from
					// that day.
					newDt = testDate;
				}

				if ( newDt > loopEnd ) 
				{
					break;
				}

				if ( newDt >= item.Date && newDt >= startDate ) 
				{
					HolidayItem newItem = (HolidayItem)item.Clone();
					newItem.Date = newDt;
					items.Add( newItem );
				}

				newDt = newDt.AddMonths( repeatPeriodic );
			}
		}


		/// <summary>
		/// Set appropriate properties for the specified monthly-repeating item(weekday)
		/// </summary>
		/// <param name="items">
		/// Items
		/// </param>
		/// <param name="item">
		/// The current holiday item.
		/// Copies of it are added to the list with their dates set.
		/// </param>
		/// <param name="repeatPeriodic"></param>
		/// <param name="startDate">
		/// First day of displaying range
		/// </param>
		/// <param name="endDate">
		/// Last day of the claculating range.
		/// </param>
		private void RepeatHolidayMonthWeekday( ref ArrayList items, HolidayItem item, int repeatPeriodic, DateTime startDate, DateTime endDate )
		{
			if ( repeatPeriodic < 0 ) 
			{
				repeatPeriodic = item.RepeatPeriodic;
			}

			if ( repeatPeriodic <= 0 ) 
			{
				return;
			}
			
			DateTime newDt = item.Date;

			bool shouldEnd = false;
			DateTime loopEnd = endDate;
			if ( item.RepeatEndDate < endDate ) 
			{
				loopEnd = item.RepeatEndDate;
			}

			// Sanity check
			if ( !IsRepeatWeekdayValid( item.RepeatWeekday ) || item.RepeatWeekNumber == 0 ) 
			{
				return;
			}

			// loop through until outside range.

			DateTime start;
			// Only the size is used; the direction was already chosen by the caller.
			int absVal = Math.Abs( item.RepeatWeekNumber );
			start = DateTimeUtil.GetFirstDayOfMonth( newDt, Calendar, false );

			while ( !shouldEnd ) 
			{
				ArrayList datesInOneWeek = DateTimeUtil.GetWeekDaysOfMonth( start, Calendar, item.RepeatWeekday, absVal, DateTimeFormat.FirstDayOfWeek, true );

				foreach ( DateTime dt in datesInOneWeek ) 
				{
					if ( dt > loopEnd ) 
					{
						shouldEnd = true;
						break;
					}

					// The month check drops weekdays that GetWeekDaysOfMonth gives outside the
					// month being processed.
					if ( dt >= item.Date && dt >= startDate && Calendar.GetMonth( dt ) == Calendar.GetMonth( start ) ) 
					{
						HolidayItem newItem = (HolidayItem)item.Clone();
						newItem.Date = dt;
						items.Add( newItem );
					}
				}
				// Moves back to the first of the month after adding the period, so the weekday
				// search always starts from the month boundary.
				start = DateTimeUtil.GetFirstDayOfMonth( Calendar.AddMonths( start, repeatPeriodic ), Calendar, false );	
			}
		}


		/// <summary>
		/// Mirror of RepeatHolidayMonthWeekday for negative week numbers: it counts weeks backward
		/// from the last day of each month.
		/// </summary>
		private void RepeatHolidayMonthWeekday2( ref ArrayList items, HolidayItem item, int repeatPeriodic, DateTime startDate, DateTime endDate )
		{
			DateTime newDt = item.Date;

			bool shouldEnd = false;
			DateTime loopEnd = endDate;
			if ( item.RepeatEndDate < endDate ) 
			{
				loopEnd = item.RepeatEndDate;
			}
			
			// Sanity check
			if ( !IsRepeatWeekdayValid( item.RepeatWeekday ) || item.RepeatWeekNumber == 0 ) 
			{
				return;
			}

			if ( repeatPeriodic < 0 ) 
			{
				repeatPeriodic = item.RepeatPeriodic;
			}

			if ( repeatPeriodic <= 0 ) 
			{
				return;
			}

			// loop through until outside range.
			DateTime start;
			int absVal = Math.Abs( item.RepeatWeekNumber );
			// Starts at the month's last day, so GetWeekDaysOfMonth, called with false, searches
			// backward.
			start = DateTimeUtil.GetLastDayOfMonth( newDt, Calendar, false );

			while ( !shouldEnd ) 
			{
				ArrayList datesInOneWeek = DateTimeUtil.GetWeekDaysOfMonth( start, Calendar, item.RepeatWeekday, absVal, DateTimeFormat.FirstDayOfWeek, false );

				foreach ( DateTime dt in datesInOneWeek ) 
				{
					if ( dt > loopEnd ) 
					{
						shouldEnd = true;
						break;
					}

					if ( dt >= item.Date && dt >= startDate && Calendar.GetMonth( dt ) == Calendar.GetMonth( start ) ) 
					{
						HolidayItem newItem = (HolidayItem)item.Clone();
						newItem.Date = dt;
						items.Add( newItem );
					}
				}
				start = DateTimeUtil.GetLastDayOfMonth( Calendar.AddMonths( start, repeatPeriodic ), Calendar, false );	
			}
		}


		/// <summary>
		/// Set appropriate properties for the specified yearly-repeating item
		/// </summary>
		/// <param name="items">
		/// Items
		/// </param>
		/// <param name="item">
		/// The current holiday item.
		/// Copies of it are added to the list with their dates set.
		/// </param>
		/// <param name="startDate">
		/// First day of displaying range
		/// </param>
		/// <param name="endDate">
		/// Last day of the claculating range.
		/// </param>
		private void RepeatHolidayYear( ref ArrayList items, HolidayItem item, DateTime startDate, DateTime endDate )
		{
			// Only item.RepeatPeriodic is used here; there is no period override like the one in
			// the other Repeat methods.
			if ( item.RepeatPeriodic <= 0 ) 
			{
				return;
			}

			DateTime newDt = item.Date;
			bool shouldEnd = false;
			DateTime loopEnd = endDate;
			if ( item.RepeatEndDate < endDate ) 
			{
				loopEnd = item.RepeatEndDate;
			}

			while (!shouldEnd) 
			{
				if ( newDt > loopEnd ) 
				{
					shouldEnd = true;
				}
				else
				{
					// Check if month exists and jump if not. 
					DateTime testDate = newDt;
					// Same month-length test as in RepeatHolidayMonth. A "29th of February"
					// holiday is generated only in years where that day exists.
					testDate = Calendar.AddDays( DateTimeUtil.GetFirstDayOfMonth( newDt, Calendar, false ), item.RepeatDayOfMonth - 1 );
					if ( Calendar.GetMonth( newDt ) != Calendar.GetMonth( testDate ) ) 
					{
						// The year is skipped but the period still counts, so a two-year cycle
						// keeps its phase.
						newDt = Calendar.AddYears( newDt, item.RepeatPeriodic );
						continue;
					}

					newDt = testDate;
				}

				// newDt can pass loopEnd once it has been moved onto RepeatDayOfMonth, so the
				// range is checked again here.
				if ( newDt.Date > loopEnd ) 
				{
					return;
				}

				// As in the other Repeat methods, a repeat day before item.Date in its first year
				// is not added.
				if ( newDt >= item.Date && newDt.Date >= startDate ) 
				{
					HolidayItem newItem = (HolidayItem)item.Clone();
					newItem.Date = newDt;
					items.Add( newItem );
				}

				newDt = newDt.AddYears( item.RepeatPeriodic );
			}
		}
		
	}
}
