/*
 * Declares the enumerations shared by the calendar controls: view modes, item and border layouts,
 * repeat rules for events and holidays, event importance and sensitivity, and timeline scales.
 * WhichControl's members name parts of the rendered calendar, such as the title, the prev and next
 * links, and the cells of each view. BorderDirection, CalendarItemRenderStyle and LicenseType are
 * internal, so only this assembly can use them; the rest are public.
 */
namespace Rennoria.Web.UI.WebControls
{
	internal enum BorderDirection
	{
		Both = 0,
		Horizontal = 1,
		Vertical = 2,
	}

	internal enum CalendarItemRenderStyle
	{
		Empty = 0,
		HorizontalBar = 1,
		VerticalBar = 2,
		TextWithBorder = 3,
		TextOnly = 4,
	}

	public enum CalendarMode
	{
		/// <summary>
		/// Empty is -1, outside the 0 to 11 range of the other modes, and it is not the zero
		/// default: an uninitialized field of this type holds FullYear.
		/// </summary>
		Empty = -1,
		FullYear = 0,
		Year = 1,
		MultiMonths = 2,
		Month = 3,
		WorkWeek = 4,
		Week = 5,
		OutlookWeek = 6,
		Day = 7,
		ResourceDay = 8,
		GridDay = 9,
		Timeline = 10,
		TimelinePro = 11,
	}

	public enum EventImportance
	{
		/// <summary>
		/// The values are 1, 5 and 9 rather than consecutive numbers, so casting any other integer
		/// gives an unnamed value.
		/// </summary>
		High = 1,
		Normal = 5,
		Low = 9,
	}

	public enum EventSensitivity
	{
		Normal = 0,
		Personal = 1,
		Private = 2,
		Confidential = 3,
	}

	public enum ExpandStatus
	{
		ExpandAll = 0,
		CollapseAll = 1,
	}

	public enum HighlightMode
	{
		Month = 0,
		Week = 1,
	}

	/// <summary>
	/// The numbering differs from RepeatMode: Month is 2 here but 1 there, so converting between
	/// the two enums by number changes the meaning.
	/// </summary>
	public enum HolidayRepeatMode
	{
		Year = 0,
		YearWeekday = 1,
		Month = 2,
		MonthWeekday = 3,
		Week = 4,
		Day = 5,
	}

	internal enum LicenseType
	{
		Application = 1,
		Developer = 2,
	}

	/// <summary>
	/// MonthYear shows the month and the year. The calendar title shows the month name only for
	/// ShortMonthName, the NavCalendar day picker only for MonthName.
	/// </summary>
	public enum MonthWeekTitleFormat
	{
		MonthYear = 0,
		MonthName = 1,
		ShortMonthName = 2,
	}

	public enum NavCalendarDirection
	{
		Vertical = 0,
		Horizontal = 1,
	}

	public enum RepeatMode
	{
		Year = 0,
		Month = 1,
		MonthWeekday = 2,
		MonthWeekday2 = 3,
		Week = 4,
		Day = 5,
		OutlookDaily1 = 6,
		OutlookDaily2 = 7,
		OutlookWeekly = 8,
		OutlookMonthly1 = 9,
		OutlookMonthly2 = 10,
		OutlookYearly1 = 11,
		OutlookYearly2 = 12,
	}

	public enum Timescale
	{
		/// <summary>
		/// NotSet is 0, so it is the default for an uninitialized field.
		/// </summary>
		NotSet = 0,
		Second = 1,
		Minute = 2,
		Hour = 3,
		Day = 4,
		DayName = 5,
		Week = 6,
		Month = 7,
		Year = 8,
	}

	public enum WhichControl
	{
		/// <summary>
		/// Empty is 0 and is the default. The numbers run from 1 to 41 in declaration order, so
		/// Timeline_CalendarCell (41) comes after the TimelinePro members.
		/// </summary>
		Empty = 0,
		CalendarTitle = 1,
		Prev = 2,
		Next = 3,
		Toolbar_Item = 4,
		Holiday_Item = 5,
		FullYear_MonthHeader = 6,
		FullYear_WeekHeader = 7,
		FullYear_Day = 8,
		Year_CellHeader = 9,
		Year_Cell = 10,
		MonthWeek_Header = 11,
		MonthWeek_WeekHeader = 12,
		MonthWeek_CellHeader = 13,
		MonthWeek_Cell = 14,
		MonthWeek_NewLink = 15,
		OutlookWeek_CellHeader = 16,
		OutlookWeek_Cell = 17,
		OutlookWeek_NewLink = 18,
		WorkWeek_NewLink = 19,
		ResourceDay_Cell = 20,
		ResourceDay_NewLink = 21,
		Day_HourLink = 22,
		Day_Cell = 23,
		Day_NewLink = 24,
		GridDay_NewLink = 25,
		Timeline_MonthHeader = 26,
		Timeline_DayHeader = 27,
		Timeline_Navigator = 28,
		Timeline_EventCell = 29,
		Timeline_BarCell = 30,
		NavCalendar_Title = 31,
		NavCalendar_Prev = 32,
		NavCalendar_Next = 33,
		NavCalendar_Year = 34,
		NavCalendar_Month = 35,
		NavCalendar_Week = 36,
		NavCalendar_Day = 37,
		NavCalendar_Today = 38,
		TimelinePro_Group = 39,
		TimelinePro_Cell = 40,
		Timeline_CalendarCell = 41,
	}
}
