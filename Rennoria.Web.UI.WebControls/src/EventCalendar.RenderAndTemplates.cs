/*
 * Builds the calendar's HTML and chooses the templates for its items, for the pop-ups named "bob",
 * and for the title. RenderCalendar writes the wrapper elements and the selection-state controls,
 * then hands the body to the renderer that matches Mode. Template selection looks first at the
 * current mode's settings, then at a shared MonthWeek or Day group, then at a control-wide
 * default. CreateCalendarItem and CreateCalendarItemBob instantiate those templates into items and
 * add them to the control tree. On the data-source path they also bind the items, raising
 * ItemCreated before binding and ItemDataBound after it. TimelinePro group names are collected
 * into two maps that are cleared by GetTimelineProGroups and extended by CreateCalendarItem.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.ComponentModel.Design;
using System.Web.UI.WebControls;
using Rennoria.Web.UI.WebControls.Design;
using static Rennoria.Web.UI.WebControls.Util;
using System.Windows.Forms;

namespace Rennoria.Web.UI.WebControls
{
	public sealed partial class EventCalendar : BaseWebControl
	{
		/// <summary>
		/// Writes, in this order: the optional cell bob, the hidden item-bob container, the four
		/// selection-state controls, and the main div holding the header and the mode's body. The
		/// main div's attributes are added only after the four controls render. This matters
		/// because attributes queued on an HtmlTextWriter are consumed by the next RenderBeginTag;
		/// queuing them earlier would attach them to the first of those controls.
		/// </summary>
		internal void RenderCalendar(HtmlTextWriter writer)
		{
			// A cell bob is written only when ShowCellBob is on and GetBobTemplateForCell finds a
			// template, either mode-specific or the default.
			if(this.GetBobTemplateForCell() != null && this.ShowCellBob)
			{
				this.RenderCellBob(writer);
			}

			if(this.ShowEventBob)
			{
				// The container's id is the control ID plus "_D_IB". It starts with visibility
				// hidden, so the item bobs inside it are in the page but not shown.
				writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ID + "_D_IB");
				
				writer.AddStyleAttribute("visibility", "hidden");
				

				writer.RenderBeginTag(HtmlTextWriterTag.Div);
				
				this.RenderItemBobs(writer);
				
				writer.RenderEndTag();
			}
			
			// Each selection control gets the control's ID plus a fixed suffix as its id. For
			// example, an ID of "cal1" gives "cal1_ssd", "cal1_sed", "cal1_sr" and "cal1_gi".
			_SelectedStartDate.Attributes.Add("id", this.ID + "_ssd");
			_SelectedStartDate.RenderControl(writer);

			_SelectedEndDate.Attributes.Add("id", this.ID + "_sed");
			_SelectedEndDate.RenderControl(writer);
			_SelectedResourceValue.Attributes.Add("id", this.ID + "_sr");
			_SelectedResourceValue.RenderControl(writer);
			_SelectedGroupIndexes.Attributes.Add("id", this.ID + "_gi");
			_SelectedGroupIndexes.RenderControl(writer);

			// ControlStyle, the main-table attributes, the "_main" id, the cellpadding,
			// cellspacing and width are all queued here and land on the div opened below.
			this.ControlStyle.AddAttributesToRender(writer);

			Util.Render.AddMainTableAttributes(writer, this);
			writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ID + "_main");

			writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
			writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");

			writer.AddStyleAttribute(HtmlTextWriterStyle.Width, this.Width.ToString());
			
			// In ResourceDay, Day and WorkWeek modes the main div is emitted with visibility
			// hidden. Nothing in this method makes it visible again.
			if(this.Mode == CalendarMode.ResourceDay 
				|| this.Mode == CalendarMode.Day 
				|| this.Mode == CalendarMode.WorkWeek)
			{
				writer.AddStyleAttribute("visibility", "hidden");
			}
			writer.RenderBeginTag(HtmlTextWriterTag.Div);

			if(this.ShowTitle)
			{
				this.RenderCalendarHeader(writer);
			}

			FullYearRenderer fullYearRenderer;
			YearRenderer yearRenderer;
			MonthWeekRenderer monthWeekRenderer;
			OutlookWeekRenderer outlookWeekRenderer;
			DayRenderer dayRenderer;
			GridDayRenderer gridDayRenderer;
			TimelineRenderer timelineRenderer;
			TimelineProRenderer timelineProRenderer;

			// Each mode is first checked against EditionContainThisModeCheck. If the check fails,
			// RenderProductEditionAlarm writes in place of the body, named with the mode's enum
			// text. MultiMonths, Month and Week share MonthWeekRenderer, and ResourceDay, WorkWeek
			// and Day share DayRenderer. Any Mode value with no case leaves the main div empty.
			switch (this.Mode)
			{
				case CalendarMode.FullYear:
					if (this.EditionContainThisModeCheck(CalendarMode.FullYear)) {
						fullYearRenderer = new FullYearRenderer(this);
						fullYearRenderer.RenderFullYear(writer);
					} else {
						this.RenderProductEditionAlarm(writer, CalendarMode.FullYear.ToString());
					}

					break;
				case CalendarMode.Year:
					if (this.EditionContainThisModeCheck(CalendarMode.Year)) {
						yearRenderer = new YearRenderer(this);
						yearRenderer.RenderYear(writer);
					} else {
						this.RenderProductEditionAlarm(writer, CalendarMode.Year.ToString());
					}

					break;
				case CalendarMode.MultiMonths:
					if (this.EditionContainThisModeCheck(CalendarMode.MultiMonths)) {
						monthWeekRenderer = new MonthWeekRenderer(this);
						monthWeekRenderer.RenderMonthWeek(writer);
					} else {
						this.RenderProductEditionAlarm(writer, CalendarMode.MultiMonths.ToString());
					}

					break;
				case CalendarMode.Month:
					if (this.EditionContainThisModeCheck(CalendarMode.Month)) {
						monthWeekRenderer = new MonthWeekRenderer(this);
						monthWeekRenderer.RenderMonthWeek(writer);
					} else {
						this.RenderProductEditionAlarm(writer, CalendarMode.Month.ToString());
					}

					break;
				case CalendarMode.Week:
					if (this.EditionContainThisModeCheck(CalendarMode.Week)) {
						monthWeekRenderer = new MonthWeekRenderer(this);
						monthWeekRenderer.RenderMonthWeek(writer);
					} else {
						this.RenderProductEditionAlarm(writer, CalendarMode.Week.ToString());
					}

					break;
				case CalendarMode.OutlookWeek:
					if (this.EditionContainThisModeCheck(CalendarMode.OutlookWeek)) {
						outlookWeekRenderer = new OutlookWeekRenderer(this);
						outlookWeekRenderer.RenderOutlookWeek(writer);
					} else {
						this.RenderProductEditionAlarm(writer, CalendarMode.OutlookWeek.ToString());
					}

					break;
				case CalendarMode.ResourceDay:
					if (this.EditionContainThisModeCheck(CalendarMode.ResourceDay)) {
						dayRenderer = new DayRenderer(this);
						dayRenderer.RenderDays(writer);
					} else {
						this.RenderProductEditionAlarm(writer, CalendarMode.ResourceDay.ToString());
					}

					break;
				case CalendarMode.WorkWeek:
					if (this.EditionContainThisModeCheck(CalendarMode.WorkWeek)) {
						dayRenderer = new DayRenderer(this);
						dayRenderer.RenderDays(writer);
					} else {
						this.RenderProductEditionAlarm(writer, CalendarMode.WorkWeek.ToString());
					}

					break;
				case CalendarMode.Day:
					if (this.EditionContainThisModeCheck(CalendarMode.Day)) {
						dayRenderer = new DayRenderer(this);
						dayRenderer.RenderDays(writer);
					} else {
						this.RenderProductEditionAlarm(writer, CalendarMode.Day.ToString());
					}

					break;
				case CalendarMode.GridDay:
					if (this.EditionContainThisModeCheck(CalendarMode.GridDay)) {
						gridDayRenderer = new GridDayRenderer(this);
						gridDayRenderer.RenderGridDay(writer);
					} else {
						this.RenderProductEditionAlarm(writer, CalendarMode.GridDay.ToString());
					}

					break;
				case CalendarMode.Timeline:
					if (this.EditionContainThisModeCheck(CalendarMode.Timeline)) {
						timelineRenderer = new TimelineRenderer(this);
						timelineRenderer.RenderTimeline(writer);
					} else {
						this.RenderProductEditionAlarm(writer, CalendarMode.Timeline.ToString());
					}

					break;
				case CalendarMode.TimelinePro:
					if (this.EditionContainThisModeCheck(CalendarMode.TimelinePro)) {
						// In design mode, TimelinePro writes nothing inside the main div.
						if (!this.IsDesignMode) {
							// When no header rows are configured, Month and Day rows are added to
							// TimelinePro.HeaderRows. This changes the property itself, so it is
							// no longer empty on later renders.
							if (this.TimelinePro.HeaderRows.Count == 0) {
								this.TimelinePro.HeaderRows.Add(Timescale.Month);
								this.TimelinePro.HeaderRows.Add(Timescale.Day);
							}

							timelineProRenderer = new TimelineProRenderer(this);
							timelineProRenderer.RenderTimelinePro(writer);
						}
					} else {
						this.RenderProductEditionAlarm(writer, CalendarMode.TimelinePro.ToString());
					}

					break;
			}
			// Closes the main div opened above, whichever branch of the switch ran.
			writer.RenderEndTag();
		}

		/// <summary>
		/// Rebuilds the two TimelinePro group maps from InnerItems. One maps a group-by value to
		/// its index; the other maps the index as a string back to the value. Indexes follow first
		/// appearance. For example, items with group-bys ["A","B"] and ["A","C"] give A=0, B=1,
		/// C=2, and "0"→A, "1"→B, "2"→C.
		/// </summary>
		private void GetTimelineProGroups() {
			this.timelineproGroupIndexNames.Clear();
			this.timelineproGroupNameIndexes.Clear();

			// With no items, both maps are left empty.
			if (this.InnerItems.Count <= 0) {
				return;
			}

			int index = 0;
			// The number of group-by columns read from every item is taken from the first item.
			int count = this.InnerItems[0].GroupBys.Count;
			int j;
			string groupByValue;

			foreach (CalendarItem item in this.InnerItems) {
				for (j = 0;j < count;j++) {
					groupByValue = (string)item.GroupBys[j];

					// A value seen again, in any column or any item, keeps the index it got the
					// first time.
					if (!this.timelineproGroupNameIndexes.ContainsKey(groupByValue)) {
						this.timelineproGroupNameIndexes.Add(groupByValue, index);
						this.timelineproGroupIndexNames.Add(index.ToString(), groupByValue);
						index++;
					}
				}
			}
		}

		/// <summary>
		/// Validates hour and workday ranges and throws ArgumentOutOfRangeException on the first
		/// violation. Equal bounds pass. The message begins with the localized
		/// EX_IncorrectPropertySettings text.
		/// </summary>
		private void CheckProperties()
		{
			string errors = AssemblyResourceManager.GetString("EX_IncorrectPropertySettings");
			
			if(this.Day.StartHour > this.Day.EndHour)
			{
				throw new ArgumentOutOfRangeException("Day.StartHour and Day.EndHour", errors + " Day.StartHour > Day.EndHour");
			}
			
			
			// Days are numbered Sunday = 0 to Saturday = 6, so Monday (1) to Friday (5) passes.
			// Friday (5) to Monday (1) throws, because a range cannot wrap past the end of the
			// week.
			if(this.StartWorkDay > this.EndWorkDay)
			{
				throw new ArgumentOutOfRangeException("StartWorkDay and EndWorkDay", errors + " StartWorkDay > EndWorkDay (Sunday = 0, ..., Saturday = 6)");
			}
		}

		/// <summary>
		/// Builds the title text for the current Mode, using DateTimeFormat and Calendar for names,
		/// patterns and arithmetic. A Mode with no case, or a TimelinePro timescale with no case,
		/// yields an empty string.
		/// </summary>
		private string GetCalendarTitle()
		{
			StringBuilder title = new StringBuilder();
			DateTime date;
			string dayName;
			string localHolidayString;

			switch (this.Mode)
			{
				case CalendarMode.FullYear:
				case CalendarMode.Year:
					title.Append(this.VisibleDate.ToString("yyyy", DateTimeFormat));
					
					break;
				case CalendarMode.MultiMonths:
					// With ShortMonthName, the title is the month name from GetMonthName;
					// otherwise the date is formatted with YearMonthPattern. With DisplayMonths =
					// 3 and a January VisibleDate, the second part is the month two months later,
					// giving a January-to-March range. With DisplayMonths of 1 or less, only the
					// first month appears.
					if (this.MonthWeek.TitleFormat == MonthWeekTitleFormat.ShortMonthName)
					{
						title.Append(this.DateTimeFormat.GetMonthName(this.Calendar.GetMonth(this.VisibleDate)));
						if (this.MultiMonths.DisplayMonths > 1) {
							title.Append(" - ");
							title.Append(this.DateTimeFormat.GetMonthName(this.Calendar.GetMonth(this.Calendar.AddMonths(this.VisibleDate, this.MultiMonths.DisplayMonths - 1))));
						}
					} else {
						title.Append(this.VisibleDate.ToString(this.DateTimeFormat.YearMonthPattern, DateTimeFormat));
						if (this.MultiMonths.DisplayMonths > 1) {
							title.Append(" - ");
							title.Append(this.Calendar.AddMonths(this.VisibleDate, this.MultiMonths.DisplayMonths - 1).ToString(this.DateTimeFormat.YearMonthPattern, DateTimeFormat));
						}
					}

					break;
				case CalendarMode.Month:
					if (this.MonthWeek.TitleFormat == MonthWeekTitleFormat.ShortMonthName)
					{
						title.Append(this.DateTimeFormat.GetMonthName(this.Calendar.GetMonth(this.VisibleDate)));
					} else {
						title.Append(this.VisibleDate.ToString(this.DateTimeFormat.YearMonthPattern, DateTimeFormat));
					}

					break;
				// WorkWeek, Week and OutlookWeek all take their title format and week-number
				// setting from MonthWeek.
				case CalendarMode.WorkWeek:
				case CalendarMode.Week:
				case CalendarMode.OutlookWeek:
					if (this.MonthWeek.TitleFormat == MonthWeekTitleFormat.ShortMonthName)
					{
						title.Append(this.DateTimeFormat.GetMonthName(this.Calendar.GetMonth(this.VisibleDate)));
					} else {
						title.Append(this.VisibleDate.ToString(this.DateTimeFormat.YearMonthPattern, DateTimeFormat));
					}
					
					// Week numbers come from Calendar.GetWeekOfYear using the culture's
					// CalendarWeekRule and FirstDayOfWeek.
					if(this.MonthWeek.ShowWeekOfYear) {
						title.Append(" (");
						title.Append(this.Calendar.GetWeekOfYear(this.VisibleDate, this.DateTimeFormat.CalendarWeekRule, this.DateTimeFormat.FirstDayOfWeek));

						// Only Week mode shows a range. With DisplayWeeks = 2, the second number
						// is the week of VisibleDate plus 7 days, giving text such as " (5 - 6)".
						if (this.Mode == CalendarMode.Week && this.Week.DisplayWeeks > 1) {
							date = this.Calendar.AddDays(this.VisibleDate, 7 * (this.Week.DisplayWeeks - 1));
							title.Append(" - ");
							title.Append(this.Calendar.GetWeekOfYear(date, this.DateTimeFormat.CalendarWeekRule, this.DateTimeFormat.FirstDayOfWeek));
						}
						
						title.Append(")");
					}

					break;
				case CalendarMode.Day:
				case CalendarMode.ResourceDay:
					case CalendarMode.GridDay:
					// Day-type modes show the long date with a day name added by DateTimeUtil,
					// followed by the day of the year in parentheses when ShowDayOfYear is set.
					date = this.VisibleDate;
					dayName = this.VisibleDate.ToString(this.DateTimeFormat.LongDatePattern, DateTimeFormat);
					dayName = DateTimeUtil.AddDayNameToString(dayName, this.DateTimeFormat, this.VisibleDate, this.Calendar);

					title.Append(dayName);
					if (this.ShowDayOfYear) {
						title.Append(" (");
						title.Append(this.Calendar.GetDayOfYear(this.VisibleDate).ToString() + ")");
					}
					
					// The title of every holiday whose Date falls on VisibleDate's date is
					// appended, each followed by a space. When holidays exist but none match, only
					// the separating space is added.
					if (this.InnerHolidayItems.Count > 0)
					{
						localHolidayString = "";
						foreach (HolidayItem item in this.InnerHolidayItems)
						{
							date = item.Date;
							if (date.Date == this.VisibleDate.Date)
							{
								localHolidayString = localHolidayString + item.Title + " ";
							}
						}

						title.Append(" ");
						title.Append(localHolidayString);
					}

					break;
				case CalendarMode.Timeline:                
					title.Append(this.DisplayFirstDay.ToString(this.DateTimeFormat.LongDatePattern, DateTimeFormat));
					title.Append(" - ");
					title.Append(this.DisplayLastDay.ToString(this.DateTimeFormat.LongDatePattern, DateTimeFormat));

					break;
				case CalendarMode.TimelinePro:
					// The timescale decides the precision of the DisplayFirstDay–DisplayLastDay
					// range. Second, Minute and Hour use the full date-time pattern; NotSet
					// through Week use the long date; Month uses year-month; Year uses just the
					// calendar year numbers.
					switch (this.TimelinePro.Timescale) {
						case Timescale.Second:
						case Timescale.Minute:
						case Timescale.Hour:
							title.Append(this.DisplayFirstDay.ToString(this.DateTimeFormat.FullDateTimePattern, DateTimeFormat));
							title.Append(" - ");
							title.Append(this.DisplayLastDay.ToString(this.DateTimeFormat.FullDateTimePattern, DateTimeFormat));
							break;
						case Timescale.NotSet:
						case Timescale.Day:
						case Timescale.DayName:
						case Timescale.Week:
							title.Append(this.DisplayFirstDay.ToString(this.DateTimeFormat.LongDatePattern, DateTimeFormat));
							title.Append(" - ");
							title.Append(this.DisplayLastDay.ToString(this.DateTimeFormat.LongDatePattern, DateTimeFormat));
							break;
						case Timescale.Month:
							title.Append(this.DisplayFirstDay.ToString(this.DateTimeFormat.YearMonthPattern, DateTimeFormat));
							title.Append(" - ");
							title.Append(this.DisplayLastDay.ToString(this.DateTimeFormat.YearMonthPattern, DateTimeFormat));
							break;
						case Timescale.Year:
							title.Append(this.Calendar.GetYear(this.DisplayFirstDay));
							title.Append(" - ");
							title.Append(this.Calendar.GetYear(this.DisplayLastDay));
							break;
					}
					
					break;
			}
			
			return title.ToString();
		}
		
		/// <summary>
		/// Returns Timeline.BarTemplate, or a new InnerDefaultItemTemplate when none is set, so the
		/// result is never null.
		/// </summary>
		private ITemplate GetTemplateForTimelineBar(CalendarItem item)
		{
			ITemplate template = this.Timeline.BarTemplate;
			
			if (template == null)
			{
				template = new InnerDefaultItemTemplate();
			}

			return template;
		}

		/// <summary>
		/// Finds the cell bob template for Mode. The mode's own template comes first. Next comes a
		/// shared fallback: MonthWeek for MultiMonths, Week, WorkWeek and OutlookWeek, or Day for
		/// ResourceDay and GridDay. Last comes DefaultCellBobTemplate. The result can be null,
		/// which RenderCalendar treats as "no cell bob".
		/// </summary>
		internal ITemplate GetBobTemplateForCell()
		{
			ITemplate template = null;

			switch (this.Mode)
			{
				case CalendarMode.Year:
					if (this.Year.CellBobTemplate != null)
					{
						template = this.Year.CellBobTemplate;
					}
				
					break;
				case CalendarMode.MultiMonths:
					if (this.MultiMonths.CellBobTemplate != null)
					{
						template = this.MultiMonths.CellBobTemplate;
					} else if (this.MonthWeek.CellBobTemplate != null)
					{
						template = this.MonthWeek.CellBobTemplate;
					}
					
					break;
				case CalendarMode.Month:
					if (this.MonthWeek.CellBobTemplate != null)
					{
						template = this.MonthWeek.CellBobTemplate;
					}
					
					break;
				case CalendarMode.Week:
					if (this.Week.CellBobTemplate != null)
					{
						template = this.Week.CellBobTemplate;
					} else if (this.MonthWeek.CellBobTemplate != null)
					{
						template = this.MonthWeek.CellBobTemplate;
					}

					break;
				case CalendarMode.WorkWeek:
					if (this.WorkWeek.CellBobTemplate != null)
					{
						template = this.WorkWeek.CellBobTemplate;
					} else if (this.MonthWeek.CellBobTemplate != null)
					{
						template = this.MonthWeek.CellBobTemplate;
					}
					
					break;
				case CalendarMode.OutlookWeek:
					if (this.OutlookWeek.CellBobTemplate != null)
					{
						template = this.OutlookWeek.CellBobTemplate;
					} else if (this.MonthWeek.CellBobTemplate != null)
					{
						template = this.MonthWeek.CellBobTemplate;
					}
					
					break;
				case CalendarMode.ResourceDay:
					if (this.ResourceDay.CellBobTemplate != null)
					{
						template = this.ResourceDay.CellBobTemplate;
					} else if (this.Day.CellBobTemplate != null)
					{
						template = this.Day.CellBobTemplate;
					}
					
					break;
				case CalendarMode.Day:
					if (this.Day.CellBobTemplate != null)
					{
						template = this.Day.CellBobTemplate;
					}

					break;
				
				case CalendarMode.GridDay:
					if (this.GridDay.CellBobTemplate != null)
					{
						template = this.GridDay.CellBobTemplate;
					} else if (this.Day.CellBobTemplate != null)
					{
						template = this.Day.CellBobTemplate;
					}

					break;

				case CalendarMode.Timeline:
					if (this.Timeline.CellBobTemplate != null)
					{
						template = this.Timeline.CellBobTemplate;
					}
					
					break;
				case CalendarMode.TimelinePro:
					if (this.TimelinePro.CellBobTemplate != null)
					{
						template = this.TimelinePro.CellBobTemplate;
					}
					
					break;
			}

			// Modes without a case, such as FullYear, reach this point with null and rely only on
			// the default.
			if (template == null && this.DefaultCellBobTemplate != null)
			{
				template = this.DefaultCellBobTemplate;
			}

			return template;
		}

		/// <summary>
		/// Finds the item bob template with the same lookup order as GetBobTemplateForCell: mode,
		/// then the MonthWeek or Day fallback, then DefaultItemBobTemplate. The isTrialItem
		/// argument is not read, and the result can be null.
		/// </summary>
		internal ITemplate GetBobTemplateForItem(bool isTrialItem)
		{
			ITemplate template = null;

			switch (this.Mode)
			{
				case CalendarMode.Year:
					if (this.Year.ItemBobTemplate != null)
					{
						template = this.Year.ItemBobTemplate;
					}
				
					break;
				case CalendarMode.MultiMonths:
					if (this.MultiMonths.ItemBobTemplate != null)
					{
						template = this.MultiMonths.ItemBobTemplate;
					}
					
					if(template == null && this.MonthWeek.ItemBobTemplate != null)
					{
						template = this.MonthWeek.ItemBobTemplate;
					}

					break;
				case CalendarMode.Month:
					if (this.MonthWeek.ItemBobTemplate != null)
					{
						template = this.MonthWeek.ItemBobTemplate;
					}
					
					break;
				case CalendarMode.Week:
					if (this.Week.ItemBobTemplate != null)
					{
						template = this.Week.ItemBobTemplate;
					}
					
					if(template == null && this.MonthWeek.ItemBobTemplate != null)
					{
						template = this.MonthWeek.ItemBobTemplate;
					}

					break;
				case CalendarMode.WorkWeek:
					if (this.WorkWeek.ItemBobTemplate != null)
					{
						template = this.WorkWeek.ItemBobTemplate;
					}
					
					if(template == null && this.MonthWeek.ItemBobTemplate != null)
					{
						template = this.MonthWeek.ItemBobTemplate;
					}

					break;
				case CalendarMode.OutlookWeek:
					if (this.OutlookWeek.ItemBobTemplate != null)
					{
						template = this.OutlookWeek.ItemBobTemplate;
					}
					
					if(template == null && this.MonthWeek.ItemBobTemplate != null)
					{
						template = this.MonthWeek.ItemBobTemplate;
					}

					break;
				case CalendarMode.ResourceDay:
					if (this.ResourceDay.ItemBobTemplate != null)
					{
						template = this.ResourceDay.ItemBobTemplate;
					}

					if (template == null && this.Day.ItemBobTemplate != null)
					{
						template = this.Day.ItemBobTemplate;
					}

					break;
				case CalendarMode.Day:
					if (this.Day.ItemBobTemplate != null)
					{
						template = this.Day.ItemBobTemplate;
					}

					break;
				
				case CalendarMode.GridDay:
					if (this.GridDay.ItemBobTemplate != null)
					{
						template = this.GridDay.ItemBobTemplate;
					}

					if (template == null && this.Day.ItemBobTemplate != null)
					{
						template = this.Day.ItemBobTemplate;
					}

					break;

				case CalendarMode.Timeline:
					if (this.Timeline.ItemBobTemplate != null)
					{
						template = this.Timeline.ItemBobTemplate;
					}
					
					break;
				case CalendarMode.TimelinePro:
					if (this.TimelinePro.ItemBobTemplate != null)
					{
						template = this.TimelinePro.ItemBobTemplate;
					}
					
					break;
			}

			if (template == null && this.DefaultItemBobTemplate != null)
			{
				template = this.DefaultItemBobTemplate;
			}

			return template;
		}

		/// <summary>
		/// Picks the template that renders an item. AdminItemTemplate wins outright in admin mode.
		/// Otherwise each mode tries its span or nonspan template (only when the matching flag is
		/// set), then its general ItemTemplate, then a fallback group, then DefaultItemTemplate. If
		/// all of these are null, a new InnerDefaultItemTemplate is used.
		/// </summary>
		private ITemplate GetTemplateForItem(CalendarItem item, bool getSpan, bool getNonspan)
		{
			if (this.IsAdmin && this.AdminItemTemplate != null) {
				return this.AdminItemTemplate;
			}

			ITemplate template = null;

			switch (this.Mode)
			{
				case CalendarMode.Year:				
					// item.Span is either true or false, so at most one of the span or nonspan
					// branches can match. Checking span first in some modes and nonspan first in
					// others therefore gives the same result.
					if(getSpan && item.Span && this.Year.SpanItemTemplate != null)
					{
						template = this.Year.SpanItemTemplate;
					} else if (getNonspan && !item.Span && this.Year.NonspanItemTemplate != null)
					{
						template = this.Year.NonspanItemTemplate;
					} else if (this.Year.ItemTemplate != null)
					{
						template = this.Year.ItemTemplate;
					}
				
					break;
				case CalendarMode.MultiMonths:
					if(getSpan && item.Span && this.MultiMonths.SpanItemTemplate != null)
					{
						template = this.MultiMonths.SpanItemTemplate;
					} else if (getNonspan && !item.Span && this.MultiMonths.NonspanItemTemplate != null)
					{
						template = this.MultiMonths.NonspanItemTemplate;
					} else if (this.MultiMonths.ItemTemplate != null)
					{
						template = this.MultiMonths.ItemTemplate;
					}
				
					// The MonthWeek fallback is consulted only when all three MultiMonths
					// templates are null. For example, a span item with only
					// MonthWeek.SpanItemTemplate set ends up with that template.
					if (template == null)
					{
						if (getNonspan && !item.Span && this.MonthWeek.NonspanItemTemplate != null)
						{
							template = this.MonthWeek.NonspanItemTemplate;
						} 
						else if(getSpan && item.Span && this.MonthWeek.SpanItemTemplate != null)
						{
							template = this.MonthWeek.SpanItemTemplate;
						}
						else if (this.MonthWeek.ItemTemplate != null)
						{
							template = this.MonthWeek.ItemTemplate;
						}
					}

					break;
				case CalendarMode.Month:
					if (getNonspan && !item.Span && this.MonthWeek.NonspanItemTemplate != null)
					{
						template = this.MonthWeek.NonspanItemTemplate;
					} else if(getSpan && item.Span && this.MonthWeek.SpanItemTemplate != null)
					{
						template = this.MonthWeek.SpanItemTemplate;
					} else if (this.MonthWeek.ItemTemplate != null)
					{
						template = this.MonthWeek.ItemTemplate;
					}
					
					break;
				case CalendarMode.Week:
					if (getSpan && item.Span && this.Week.SpanItemTemplate != null)
					{
						template = this.Week.SpanItemTemplate;
					}
					else if (getNonspan && !item.Span && this.Week.NonspanItemTemplate != null)
					{
						template = this.Week.NonspanItemTemplate;
					}
					else if(this.Week.ItemTemplate != null)
					{
						template = this.Week.ItemTemplate;
					}

					if(template == null)
					{
						if (getNonspan && !item.Span && this.MonthWeek.NonspanItemTemplate != null)
						{
							template = this.MonthWeek.NonspanItemTemplate;
						}
						else if(getSpan && item.Span && this.MonthWeek.SpanItemTemplate != null)
						{
							template = this.MonthWeek.SpanItemTemplate;
						}
						else if (this.MonthWeek.ItemTemplate != null)
						{
							template = this.MonthWeek.ItemTemplate;
						}
					}
					
					break;
				case CalendarMode.WorkWeek:
					if(getSpan && item.Span && this.WorkWeek.SpanItemTemplate != null)
					{
						template = this.WorkWeek.SpanItemTemplate;
					}
					else if (getNonspan && !item.Span && this.WorkWeek.NonspanItemTemplate != null)
					{
						template = this.WorkWeek.NonspanItemTemplate;
					}
					else if(this.WorkWeek.ItemTemplate != null)
					{
						template = this.WorkWeek.ItemTemplate;
					}

					// In WorkWeek, nonspan items fall back to Day's nonspan or general template,
					// while span items fall back to MonthWeek's span or general template. If both
					// getSpan and getNonspan are false, no fallback applies here.
					if(template == null)
					{
						if (getNonspan && !item.Span)
						{
							if (this.Day.NonspanItemTemplate != null)
							{
								template = this.Day.NonspanItemTemplate;
							}
							else if (this.Day.ItemTemplate != null)
							{
								template = this.Day.ItemTemplate;
							}
						}
						else if(getSpan && item.Span)
						{
							if (this.MonthWeek.SpanItemTemplate != null)
							{
								template = this.MonthWeek.SpanItemTemplate;
							}
							else if (this.MonthWeek.ItemTemplate != null)
							{
								template = this.MonthWeek.ItemTemplate;
							}
						}
					}
					
					break;
				case CalendarMode.OutlookWeek:
					if(getSpan && item.Span && this.OutlookWeek.SpanItemTemplate != null)
					{
						template = this.OutlookWeek.SpanItemTemplate;
					}
					else if (getNonspan && !item.Span && this.OutlookWeek.NonspanItemTemplate != null)
					{
						template = this.OutlookWeek.NonspanItemTemplate;
					}
					else if(this.OutlookWeek.ItemTemplate != null)
					{
						template = this.OutlookWeek.ItemTemplate;
					}

					if(template == null)
					{
						if (getNonspan && !item.Span && this.MonthWeek.NonspanItemTemplate != null)
						{
							template = this.MonthWeek.NonspanItemTemplate;
						}
						else if(getSpan && item.Span && this.MonthWeek.SpanItemTemplate != null)
						{
							template = this.MonthWeek.SpanItemTemplate;
						}
						else if (this.MonthWeek.ItemTemplate != null)
						{
							template = this.MonthWeek.ItemTemplate;
						}
					}

					break;
				case CalendarMode.ResourceDay:
                    if (getNonspan && !item.Span && this.ResourceDay.NonspanItemTemplate != null)
					{
						template = this.ResourceDay.NonspanItemTemplate;
					}
					else if(getSpan && item.Span && this.ResourceDay.SpanItemTemplate != null)
					{
						template = this.ResourceDay.SpanItemTemplate;
					}
					else if (this.ResourceDay.ItemTemplate != null)
					{
						template = this.ResourceDay.ItemTemplate;
					}
					
					if (template == null)
					{
						if (getNonspan && !item.Span && this.Day.NonspanItemTemplate != null)
						{
							template = this.Day.NonspanItemTemplate;
						}
						else if(getSpan && item.Span && this.Day.SpanItemTemplate != null)
						{
							template = this.Day.SpanItemTemplate;
						}
						else if (this.Day.ItemTemplate != null)
						{
							template = this.Day.ItemTemplate;
						}
					}

					break;
				case CalendarMode.Day:
					if (getNonspan && !item.Span && this.Day.NonspanItemTemplate != null)
					{
						template = this.Day.NonspanItemTemplate;
					}
					else if(getSpan && item.Span && this.Day.SpanItemTemplate != null)
					{
						template = this.Day.SpanItemTemplate;
					}
					else if (this.Day.ItemTemplate != null)
					{
						template = this.Day.ItemTemplate;
					}

					break;
				
				case CalendarMode.GridDay:
					if (getNonspan && !item.Span && this.GridDay.NonspanItemTemplate != null)
					{
						template = this.GridDay.NonspanItemTemplate;
					}
					else if(getSpan && item.Span && this.GridDay.SpanItemTemplate != null)
					{
						template = this.GridDay.SpanItemTemplate;
					}
					
					else if (this.GridDay.ItemTemplate != null)
					{
						template = this.GridDay.ItemTemplate;
					}

					if (template == null)
					{
						if (getNonspan && !item.Span && this.Day.NonspanItemTemplate != null)
						{
							template = this.Day.NonspanItemTemplate;
						}
						else if(getSpan && item.Span && this.Day.SpanItemTemplate != null)
						{
							template = this.Day.SpanItemTemplate;
						}
						else if (this.Day.ItemTemplate != null)
						{
							template = this.Day.ItemTemplate;
						}
					}

					break;

				case CalendarMode.Timeline:
					if (getNonspan && !item.Span && this.Timeline.NonspanItemTemplate != null)
					{
						template = this.Timeline.NonspanItemTemplate;
					}
					else if(getSpan && item.Span && this.Timeline.SpanItemTemplate != null)
					{
						template = this.Timeline.SpanItemTemplate;
					}
					else if (this.Timeline.ItemTemplate != null)
					{
						template = this.Timeline.ItemTemplate;
					}

					break;
				case CalendarMode.TimelinePro:
					if (getNonspan && !item.Span && this.TimelinePro.NonspanItemTemplate != null)
					{
						template = this.TimelinePro.NonspanItemTemplate;
					}
					else if(getSpan && item.Span && this.TimelinePro.SpanItemTemplate != null)
					{
						template = this.TimelinePro.SpanItemTemplate;
					}
					else if (this.TimelinePro.ItemTemplate != null)
					{
						template = this.TimelinePro.ItemTemplate;
					}

					break;
			}

			// Because of this final step, callers can call InstantiateIn on the result without a
			// null check.
			if (template == null) {
				if (this.DefaultItemTemplate != null) {
					template = this.DefaultItemTemplate;
				} else {
					template = new InnerDefaultItemTemplate();
				}
			}

			return template;
		}

		/// <summary>
		/// Builds one item bob control when GetBobTemplateForItem returns a template; otherwise it
		/// does nothing.
		/// </summary>
		private void CreateCalendarItemBob(CalendarItem item, bool useDataSource)
		{
			ITemplate template = GetBobTemplateForItem(false);

			if (template != null)
			{
				if (useDataSource)
				{
					// On the data-source path a clone receives the bob, leaving the item itself
					// free for its own template. The clone is recorded in ItemBobs.
					CalendarItem newItem = (CalendarItem)item.Clone();

					this.ItemBobs.Add(newItem);

					CalendarItemEventArgs eventArgs
						= new CalendarItemEventArgs(newItem, newItem.DisplayStartDate, newItem.DisplayEndDate);

					// The template is instantiated and the control added to Controls before
					// ItemCreated is raised. DataBind then runs and ItemDataBound follows, so
					// handlers see the template's child controls in both events.
					template.InstantiateIn(newItem);
					this.Controls.Add(newItem);

					OnItemCreated(eventArgs);

					newItem.DataBind();

					OnItemDataBound(eventArgs);
				}
				else
				{
					// Without a data source the item is used directly: it is not cloned or
					// recorded in ItemBobs, and no DataBind or ItemDataBound takes place.
					CalendarItemEventArgs eventArgs
						= new CalendarItemEventArgs(item, item.DisplayStartDate, item.DisplayEndDate);

					template.InstantiateIn(item);
					this.Controls.Add(item);

					OnItemCreated(eventArgs);
				}

			}

		}

		/// <summary>
		/// Instantiates the template for one item, adds it to Controls and, on the data-source
		/// path, to InnerItems, and raises the item events. It returns the next InnerIndex to use
		/// and sets lastItem to this item. In Timeline mode with a data source, a new row inserts a
		/// separate title clone before the item's bar.
		/// </summary>
		private int CreateCalendarItem(
			CalendarItem item,
			bool useDataSource,
			ref CalendarItem lastItem)
		{
			// One event-args object, built on the original item, is used for every event raised
			// here, including those for the title clone.
			CalendarItemEventArgs eventArgs = new CalendarItemEventArgs(
				item,
				item.DisplayStartDate,
				item.DisplayEndDate);
			bool flag = false;

			// A Timeline row starts when the title changes, or when a different item with the same
			// title, or another occurrence of the same repeating item, starts before the previous one
			// ends. For example, a second item running 9–11 after a first running 8–10 opens a new
			// row. A restored title clone and its own bar share ItemIndex and start, so the bar
			// stays in the clone's row.
			if (this.Mode == CalendarMode.Timeline) {
				// Timeline mode reads lastItem's fields, so callers must pass a non-null lastItem
				// in that mode.
				if (item.Title != lastItem.Title) {
					flag = true;
				} else if ((item.ItemIndex != lastItem.ItemIndex || item.DisplayStartDate != lastItem.DisplayStartDate) && item.DisplayStartDate < lastItem.DisplayEndDate) {
					flag = true;
				}
			}

			// New group-by values receive indexes after those already stored, continuing the
			// numbering of GetTimelineProGroups rather than resetting it.
			if (this.Mode == CalendarMode.TimelinePro) {
				int index = this.timelineproGroupNameIndexes.Count;
				int count = item.GroupBys.Count;
				string groupByValue;

				for (int j = 0; j < count; j++) {
					groupByValue = (string)item.GroupBys[j];

					if (!this.timelineproGroupNameIndexes.ContainsKey(groupByValue)) {
						this.timelineproGroupNameIndexes.Add(groupByValue, index);
						this.timelineproGroupIndexNames.Add(index.ToString(), groupByValue);
						index++;
					}
				}
			}

			int i = item.InnerIndex;
			
			if (useDataSource)
			{
				if(flag) {
					// The title clone keeps the original InnerIndex and is added to InnerItems
					// first. Its children are cleared before the row's item template is
					// instantiated into it.
					CalendarItem itemTitle = (CalendarItem)item.Clone();
					this.InnerItems.Add(itemTitle);

					itemTitle.Controls.Clear();

					ITemplate template1 = GetTemplateForItem(itemTitle, true, true);
					template1.InstantiateIn(itemTitle);
					this.Controls.Add(itemTitle);
					OnItemCreated(eventArgs);
					itemTitle.DataBind();
					OnItemDataBound(eventArgs);

					// The bar item moves to the next index. For example, InnerIndex 5 leaves the
					// title at 5, puts the bar at 6, and the method returns 7.
					this.InnerItems.Add(item);
					i++;
					item.InnerIndex = i;
					item.Controls.Clear();

					ITemplate template2 = GetTemplateForTimelineBar(item);
					template2.InstantiateIn(item);
					this.Controls.Add(item);
					OnItemCreated(eventArgs);
					item.DataBind();
					OnItemDataBound(eventArgs);
				}
				else {
					this.InnerItems.Add(item);
					item.Controls.Clear();

					ITemplate template;
					
					// In Timeline mode an unflagged item continues the current row, so it gets
					// only a bar template.
					if (this.Mode == CalendarMode.Timeline) {
						template = GetTemplateForTimelineBar(item);
					}
					else {
						template = GetTemplateForItem(item, true, true);
					}
					template.InstantiateIn(item);
					this.Controls.Add(item);
					OnItemCreated(eventArgs);
					item.DataBind();
					OnItemDataBound(eventArgs);
				}
			}
			else
			{
				// Without a data source the item's children are cleared first, so instantiating
				// the template again does not duplicate them. No DataBind or ItemDataBound happens
				// on this path.
				item.Controls.Clear();

				ITemplate template;

				// A flagged Timeline item on this path is a restored title, so it gets the item
				// template; its following bar is unflagged and gets the bar template.
				if (this.Mode == CalendarMode.Timeline && !flag) {
					template = GetTemplateForTimelineBar(item);
				}
				else {
					template = GetTemplateForItem(item, true, true);
				}

				template.InstantiateIn(item);
				this.Controls.Add(item);
				OnItemCreated(eventArgs);
			}

			// The next call compares its item against this one to decide whether a Timeline row
			// starts.
			lastItem = item;
			
			i++;

			// Returns one past the item's final InnerIndex. For example, InnerIndex 5 returns 6
			// without a new row, or 7 when a title clone took 5.
			return i;
		}

		/// <summary>
		/// Chooses SpanItemData or NonspanItemData as the field mapping and passes itemIndex
		/// through by reference. It then sets Span on the result so that later template selection
		/// picks the matching span or nonspan template.
		/// </summary>
		private CalendarItem GetDataForCalendarItem(
			object dataItem,
			ref short itemIndex,
			bool span,
			int groupByCount)
		{
			CalendarItem calendarItem = null;

			if (span)
			{
				calendarItem = GetDataForCalendarItem(dataItem, this.SpanItemData, ref itemIndex, groupByCount);
			}
			else
			{
				calendarItem = GetDataForCalendarItem(dataItem, this.NonspanItemData, ref itemIndex, groupByCount);
			}

			// A null result is returned as is, without setting Span.
			if (calendarItem != null)
			{
				calendarItem.Span = span;
			}

			return calendarItem;
		}

		/// <summary>
		/// Uses the general ItemData mapping and leaves Span as the four-argument overload sets it.
		/// </summary>
		private CalendarItem GetDataForCalendarItem(
			object dataItem,
			ref short itemIndex,
			int groupByCount)
		{
			return GetDataForCalendarItem(dataItem, this.ItemData, ref itemIndex, groupByCount);
		}

		/// <summary>
		/// Uses string.Empty as the third argument of the three-argument overload.
		/// </summary>
		private string GetDataItemField(object dataItem, string itemDataField)
		{
			return this.GetDataItemField(dataItem, itemDataField, string.Empty);
		}
	}
}
