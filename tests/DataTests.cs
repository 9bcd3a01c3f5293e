using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Resources;
using System.Text.RegularExpressions;
using System.Web;
using Rennoria.Web.UI.WebControls;
using Xunit;

namespace Tests
{
	/// <summary>What a page gets from the calendar's data: bound items, holidays, resources, recurrence, queries, callbacks and exports.</summary>
	public class DataTests
	{
		static string Res(string key) => new ResourceManager("Rennoria.Web.UI.WebControls", typeof(EventCalendar).Assembly).GetString(key);

		static DataTable Events(params object[][] rows)
		{
			var t = new DataTable("Events");
			t.Columns.Add("Id", typeof(int));
			foreach (var c in new[] { "Title", "Url", "Css", "Fore", "Res", "Progress", "Importance", "Sensitivity", "AllDay", "Group", "Order" })
				t.Columns.Add(c);
			t.Columns.Add("Start", typeof(DateTime));
			t.Columns.Add("End", typeof(DateTime));
			foreach (var r in rows) t.Rows.Add(r);
			return t;
		}

		static void Map(ItemDataProperties d, object source, string member = "")
		{
			d.DataSource = source; d.DataMember = member;
			d.NameField = "Title"; d.StartDateField = "Start"; d.EndDateField = "End";
			d.NavigateUrlField = "Url"; d.CssClassField = "Css"; d.ForeColorField = "Fore"; d.ResourceValueField = "Res";
			d.ProgressField = "Progress"; d.ImportanceField = "Importance"; d.SensitivityField = "Sensitivity"; d.IsAllDayEventField = "AllDay";
		}

		static readonly DateTime Mar4 = new DateTime(2026, 3, 4);
		static object[] Row(int id, string title, DateTime start, object end, string group = "", string order = "") =>
			new object[] { id, title, title.ToLower() + ".aspx", "css" + title, "#ff0000", "r1", "0.5", "High", "Private", "false", group, order, start, end };

		/// <summary>Runs a page with one calendar; setup runs in Build, then the calendar binds on Load and act runs after it.</summary>
		static string Run(CalendarMode mode, Action<EventCalendar> setup, Action<EventCalendar> act = null, string query = "", bool export = false)
		{
			return PageHost.Run(new TestPage
			{
				Build = p =>
				{
					// A control rendered outside the page's Render, as the exports do, needs event validation off, as under .NET.
					p.EnableEventValidation = !export;
					var cal = Calendars.New();
					cal.Mode = mode;
					cal.VisibleDate = Mar4;
					// The item's clock and timebar (EventbarTests) would stand before its title.
					cal.Eventbar.ShowClock = cal.Eventbar.ShowTimebar = false;
					setup(cal);
					p.Form1.Controls.Add(cal);
					p.Load += (s, e) => { cal.DataBind(); act?.Invoke(cal); };
				}
			}, null, query);
		}

		// Job 12
		[Fact]
		public void ItemData_TableRowsBecomeItemsWithKeysAndDropBadDates()
		{
			var events = new DataSet();
			events.Tables.Add(Events(Row(7, "Dentist", Mar4.AddHours(9), Mar4.AddHours(10)), Row(8, "Reversed", Mar4.AddDays(1), Mar4), Row(9, "NoEnd", Mar4, DBNull.Value)));
			var span = Events(Row(11, "Trip", Mar4.AddDays(6), Mar4.AddDays(8)));
			object[] keys = null; List<CalendarItem> items = null;
			var html = Run(CalendarMode.Month, cal =>
			{
				cal.ItemDataKeyField = "Id";
				Map(cal.ItemData, events, "Events");
				Map(cal.SpanItemData, span.DefaultView);
				Map(cal.NonspanItemData, new[] { new { Id = 12, Title = "Course", Start = Mar4.AddDays(13), End = Mar4.AddDays(14), Url = "", Css = "", Fore = "", Res = "", Progress = "", Importance = "", Sensitivity = "", AllDay = "" } });
			}, cal => { keys = cal.ItemDataKeys.Cast<object>().ToArray(); items = cal.Items.Cast<CalendarItem>().ToList(); });

			Assert.Matches("<div id=\"cal_E\\d+\" class=\"cssDentist\" style=\"color:Red;[^>]*>\\s*<a href=\"dentist.aspx\" style=\"color:Red;\">Dentist</a>", html);
			Assert.DoesNotContain("Reversed", html);
			Assert.DoesNotContain("NoEnd", html);
			Assert.Equal(new object[] { 7, 11, 12 }, keys);
			var dentist = items.Single(i => i.Title == "Dentist");
			Assert.Equal(("r1", 0.5, EventImportance.High, EventSensitivity.Private), (dentist.ResourceValue, dentist.Progress, dentist.Importance, dentist.Sensitivity));
			Assert.True(items.Single(i => i.Title == "Trip").Span);
			Assert.False(items.Single(i => i.Title == "Course").Span);
		}

		// Job 12: OrderByFields break ties of items at the same time; TimelinePro.GroupByFields make one group per value.
		[Fact]
		public void ItemData_OrderByAndGroupByFields()
		{
			var t = Events(Row(1, "Alpha", Mar4.AddHours(9), Mar4.AddHours(10), "Blue", "2"), Row(2, "Beta", Mar4.AddHours(9), Mar4.AddHours(10), "Green", "1"));
			var month = Run(CalendarMode.Month, cal => { Map(cal.ItemData, t); cal.ItemData.OrderByFields.Add("Order"); });
			// The layout data the page hands its script puts Beta (cal_E1) in the first row of the day, above Alpha (cal_E0).
			Assert.Contains(">Alpha<", month);
			Assert.Matches(@"\['cal_E1',(?:'[^']*',){6}'0',.*\['cal_E0',(?:'[^']*',){6}'1',", month);
			// Given Green first, the groups still come in order.
			var timeline = Run(CalendarMode.TimelinePro, cal => { Map(cal.ItemData, Events(t.Rows[1].ItemArray, t.Rows[0].ItemArray)); cal.TimelinePro.GroupByFields.Add("Group"); });
			Assert.True(timeline.IndexOf("Blue") > 0 && timeline.IndexOf("Blue") < timeline.IndexOf("Green"));
		}

		// A DateTime column keeps its day whatever the calendar's Culture (en-GB reads 03/04 as 3 April).
		[Fact]
		public void ItemData_DatesKeepTheirValueInTheCalendarsCulture()
		{
			List<CalendarItem> items = null;
			var t = Events(Row(1, "Dentist", Mar4.AddHours(9), Mar4.AddHours(10)), Row(2, "Fair", new DateTime(2026, 3, 20, 9, 0, 0), new DateTime(2026, 3, 20, 10, 0, 0)));
			Run(CalendarMode.Month, cal => { cal.Culture = "en-GB"; Map(cal.ItemData, t); }, cal => items = cal.Items.Cast<CalendarItem>().ToList());
			Assert.Equal("Dentist@2026-03-04 09:00 Fair@2026-03-20 09:00", string.Join(" ", items.Select(i => i.Title + "@" + i.StartDate.ToString("yyyy-MM-dd HH:mm"))));
		}

		// Job 13
		[Fact]
		public void HolidayAndResourceData_BoundTables()
		{
			var h = new DataTable();
			foreach (var c in new[] { "Name", "Date", "Css", "Repeat", "Mode", "Day" }) h.Columns.Add(c);
			h.Rows.Add("Founders Day", "2026-03-09", "cssHoliday", "false", "");
			h.Rows.Add("Spring Fair", "2020-03-20", "", "true", "Year");
			// Yearly on the 5th from 20 March 2026: none in March 2026.
			h.Rows.Add("Kickoff", "2026-03-20", "", "true", "Year", "5");
			var r = new DataTable();
			foreach (var c in new[] { "Value", "Name", "Available", "Unavailable" }) r.Columns.Add(c);
			r.Rows.Add("r1", "Room One", "[8;12][13;17]", "");
			r.Rows.Add("r2", "Room Two", "", "[10;11]");
			Action<EventCalendar> setup = cal =>
			{
				cal.HolidayData.DataSource = h;
				cal.HolidayData.NameField = "Name"; cal.HolidayData.DateField = "Date"; cal.HolidayData.CssClassField = "Css";
				cal.HolidayData.RepeatField = "Repeat"; cal.HolidayData.RepeatModeField = "Mode"; cal.HolidayData.RepeatDayOfMonthField = "Day";
				cal.ResourceData.DataSource = r;
				cal.ResourceData.ValueField = "Value"; cal.ResourceData.NameField = "Name";
				cal.ResourceData.AvailableTimeField = "Available"; cal.ResourceData.UnavailableTimeField = "Unavailable";
			};
			var month = Run(CalendarMode.Month, setup);
			Assert.Contains("<span class=\"cssHoliday qwsecs\">Founders Day</span>", month);
			Assert.Contains(">Spring Fair</span>", month);
			Assert.DoesNotContain("Kickoff", month);
			// Only a name and a date mapped: the holiday does not repeat.
			var plain = Run(CalendarMode.Month, cal => { setup(cal); cal.HolidayData.CssClassField = cal.HolidayData.RepeatField = cal.HolidayData.RepeatModeField = ""; });
			Assert.Contains(">Founders Day</span>", plain);
			Assert.DoesNotContain("Spring Fair", plain);

			var day = Run(CalendarMode.ResourceDay, setup);
			Assert.Contains("Room One", day);
			Assert.Contains("Room Two", day);
			// Half-hour slots from midnight: Room One (col0) is closed outside 8-12 and 13-17, Room Two (col1) from 10 to 11.
			string Closed(int col) => string.Join(",", Regex.Matches(day, "class=\"qwsec_D_UnavailableTimeCell\" id=\"calcol" + col + "slot(\\d+)\"").Cast<Match>().Select(m => m.Groups[1].Value));
			Assert.Equal(string.Join(",", Enumerable.Range(0, 16).Concat(new[] { 24, 25 }).Concat(Enumerable.Range(34, 14))), Closed(0));
			Assert.Equal("20,21", Closed(1));
		}
			// Job 14: one row per RepeatMode branch family, and the end, exclude, include and auto-adjust rules.
		[Theory]
		[InlineData(RepeatMode.Day, "2026-03-02", 3, "", 0, 0, false, 4, "", "", "", "03-02 03-05 03-08 03-11")]
		[InlineData(RepeatMode.OutlookDaily2, "2026-03-02", 1, "", 0, 0, false, 0, "2026-03-10", "", "", "03-02 03-03 03-04 03-05 03-06 03-09")]
		[InlineData(RepeatMode.Week, "2026-03-02", 2, "0100010", 0, 0, false, 0, "2026-03-21", "[03062026]", "", "03-02 03-16 03-20")]
		[InlineData(RepeatMode.Month, "2026-01-31", 1, "", 0, 31, false, 0, "", "", "", "01-31 03-31 05-31")]
		[InlineData(RepeatMode.Month, "2026-01-31", 1, "", 0, 31, true, 0, "", "", "", "01-31 02-28 03-31 04-30 05-31 06-30")]
		[InlineData(RepeatMode.MonthWeekday, "2026-03-02", 1, "0010000", 2, 0, false, 0, "", "", "", "03-10 04-14 05-12 06-09")]
		[InlineData(RepeatMode.MonthWeekday2, "2026-03-02", 1, "0000010", -1, 0, false, 0, "", "", "", "03-27 04-24 05-29 06-26")]
		[InlineData(RepeatMode.Year, "2025-03-02", 1, "", 0, 0, false, 0, "", "", "", "2025-03-02 2026-03-02")]
		[InlineData(RepeatMode.Year, "2025-03-20", 1, "", 0, 5, false, 1, "", "", "", "2026-03-05")]
		[InlineData(RepeatMode.Day, "2026-03-02", 7, "", 0, 0, false, 1, "", "", "[2026-03-20 09:00;2026-03-20 10:00]", "03-02 03-20")]
		public void Recurrence_CreateRepeatItems(RepeatMode mode, string start, int periodic, string weekday, int weekNumber, int dayOfMonth, bool autoAdjust,
			int occurrences, string endDate, string exclude, string include, string expected)
		{
			var first = DateTime.Parse(start).AddHours(9);
			var item = new CalendarItem { Title = "Standup", StartDate = first, EndDate = first.AddHours(1), Repeat = true, RepeatMode = mode, RepeatPeriodic = periodic,
				RepeatWeekday = weekday, RepeatWeekNumber = weekNumber, RepeatDateAutoAdjust = autoAdjust, RepeatEndOccurrences = occurrences, RepeatExcludeDates = exclude, RepeatIncludeDates = include };
			if (dayOfMonth > 0) item.RepeatDayOfMonth = dayOfMonth;
			if (endDate.Length > 0) item.RepeatEndDate = DateTime.Parse(endDate);
			CalendarItemCollection occurrencesFound = null;
			Run(CalendarMode.Month, cal => { }, cal => occurrencesFound = cal.CreateRepeatItems(item, new DateTime(2025, 1, 1), new DateTime(2026, 7, 1)));
			var fmt = expected.Length > 5 && expected[4] == '-' ? "yyyy-MM-dd" : "MM-dd";
			Assert.Equal(expected, string.Join(" ", occurrencesFound.Cast<CalendarItem>().Select(i => i.StartDate.ToString(fmt))));
			Assert.All(occurrencesFound.Cast<CalendarItem>(), i => Assert.Equal(i.StartDate.AddHours(1), i.EndDate));
		}

		// Job 15
		[Theory]
		[InlineData("EX_DS_InvalidDataSource")]
		[InlineData("EX_DS_DataMemberNotFound")]
		[InlineData("EX_DS_FailedGroupBy")]
		public void InvalidDataSource_GivesItsMessage(string key)
		{
			var events = new DataSet();
			events.Tables.Add(Events(Row(1, "Dentist", Mar4.AddHours(9), Mar4.AddHours(10))));
			var e = Assert.ThrowsAny<Exception>(() => Run(CalendarMode.TimelinePro, cal =>
			{
				if (key == "EX_DS_InvalidDataSource") cal.ItemData.DataSource = 42;
				Map(cal.ItemData, events, key == "EX_DS_DataMemberNotFound" ? "Meetings" : "Events");
				if (key == "EX_DS_FailedGroupBy") cal.TimelinePro.GroupByFields.Add("NoSuchColumn");
			}));
			Assert.Contains(Res(key), e.ToString());
		}
			static void TwoItems(EventCalendar cal)
		{
			cal.Items.Add(new CalendarItem { Title = "Dentist", StartDate = Mar4.AddHours(9), EndDate = Mar4.AddHours(10) });
			cal.Items.Add(new CalendarItem { Title = "Standup", StartDate = new DateTime(2026, 3, 2, 9, 0, 0), EndDate = new DateTime(2026, 3, 2, 9, 15, 0), Repeat = true,
				RepeatMode = RepeatMode.OutlookWeekly, RepeatWeekday = "0100000", RepeatEndOccurrences = 3, RepeatExcludeDates = "[03092026]" });
		}

		static string Titles(CalendarItemCollection items) => string.Join(" ", items.Cast<CalendarItem>().Select(i => i.Title + "@" + i.StartDate.ToString("dd")).OrderBy(t => t));

		// Job 16
		[Theory]
		// The range gives each item once (its first occurrence), as the exports need.
		[InlineData(CalendarMode.Month, "2026-03-04 15:00", "Dentist@04", "Dentist@04 Standup@02")]
		[InlineData(CalendarMode.Day, "2026-03-04 09:40", "Dentist@04", "Dentist@04")]
		[InlineData(CalendarMode.Year, "2026-03-20", "Dentist@04 Standup@02", "Dentist@04 Standup@02")]
		public void GetCellAndCurrentItems(CalendarMode mode, string cell, string inCell, string inMarch)
		{
			string cellItems = null, current = null;
			Run(mode, TwoItems, cal =>
			{
				cellItems = Titles(cal.GetCellItems(DateTime.Parse(cell)));
				current = Titles(cal.GetCurrentItems(new DateTime(2026, 3, 1), new DateTime(2026, 3, 31)));
			});
			Assert.Equal(inCell, cellItems);
			Assert.Equal(inMarch, current);
		}

		// Job 17
		[Theory]
		[InlineData(CalendarMode.Month, "[qws_mw_items_s0]", "[qws_mw_props_s]")]
		[InlineData(CalendarMode.Day, "[qws_d_sitems_s]", "[qws_d_props_s]")]
		[InlineData(CalendarMode.TimelinePro, "[qws_tlp_items_s0]", "[qws_tlp_props_s]")]
		public void Callback_AnswersTheSectionsOfTheMode(CalendarMode mode, string items, string props)
		{
			HttpResponse response = null;
			// TimelinePro shows its items in groups.
			Action<EventCalendar> setup = mode != CalendarMode.TimelinePro ? TwoItems : cal => { Map(cal.ItemData, Events(Row(1, "Dentist", Mar4.AddHours(9), Mar4.AddHours(10), "Blue"))); cal.TimelinePro.GroupByFields.Add("Group"); };
			var text = Run(mode, setup, cal => response = HttpContext.Current.Response, "qwsCallback=1");
			Assert.Equal("text/plain", response.ContentType);
			Assert.StartsWith("[qws_cb_start]", text);
			Assert.Contains("Dentist", text);
			Assert.True(text.IndexOf(items) < text.IndexOf(props) && text.IndexOf(props) < text.IndexOf("[qws_itembob_s]"));
			Assert.Contains("[qws_cb_end]", text);
		}

		// Job 18: the rendered calendar as a file.
		[Theory]
		[InlineData("html", "Report.HTM", "application/plain", "attachment;filename=report.htm")]
		[InlineData("excel", "report", "application/vnd.ms-excel", "attachment;filename=report.xls")]
		public void Export_SendsTheCalendarAsAnAttachment(string kind, string name, string contentType, string disposition)
		{
			HttpResponse response = null;
			var body = Run(CalendarMode.Month, TwoItems, cal =>
			{
				response = HttpContext.Current.Response;
				if (kind == "html") cal.ExportToHtml(name); else cal.ExportToExcel(name);
			}, export: true);
			Assert.Equal(contentType, response.ContentType);
			Assert.Equal(disposition, response.Headers["Content-Disposition"]);
			Assert.Contains(">Dentist</a>", body);
		}

		// Job 18: VCALENDAR exports of the bound items, of a cell, of a range and of one item.
		[Theory]
		[InlineData("bound", "Dentist@04 Standup@02")]
		[InlineData("cell", "Dentist@04")]
		[InlineData("current", "Standup@02")]
		[InlineData("item", "Dentist@04")]
		// iCalendar dates are Gregorian in any culture.
		[InlineData("th-TH", "Dentist@04 Standup@02")]
		public void Export_ICalendarCarriesDatesRRuleAndExDate(string kind, string expected)
		{
			HttpResponse response = null;
			var body = Run(CalendarMode.Month, cal => { TwoItems(cal); if (kind == "th-TH") cal.Culture = kind; }, cal =>
			{
				response = HttpContext.Current.Response;
				switch (kind)
				{
					case "bound": case "th-TH": cal.ExportBoundItemsToICalendar("week"); break;
					case "cell": cal.ExportCellItemsToICalendar(Mar4, "week"); break;
					case "current": cal.ExportCurrentItemsToICalendar(new DateTime(2026, 3, 2), new DateTime(2026, 3, 3), "week"); break;
					default: cal.ExportToICalendar(cal.Items[0], "week"); break;
				}
			});
			Assert.Equal("attachment;filename=week.ics", response.Headers["Content-Disposition"]);
			var ical = body.Substring(0, body.IndexOf("END:VCALENDAR") + 13);
			Assert.StartsWith("BEGIN:VCALENDAR", ical);
			var events = Regex.Matches(ical, "BEGIN:VEVENT(.*?)END:VEVENT", RegexOptions.Singleline).Cast<Match>().Select(m => m.Groups[1].Value).ToList();
			Assert.Equal(expected, string.Join(" ", events.Select(e => Regex.Match(e, "SUMMARY:(.*)").Groups[1].Value.Trim() + "@" + Regex.Match(e, "DTSTART:\\d{6}(\\d\\d)").Groups[1].Value).OrderBy(t => t)));
			foreach (var e in events.Where(e => e.Contains("SUMMARY:Dentist")))
				Assert.Matches("DTSTART:20260304T090000\\s+DTEND:20260304T100000", e);
			foreach (var e in events.Where(e => e.Contains("SUMMARY:Standup")))
			{
				Assert.Contains("RRULE:FREQ=WEEKLY;COUNT=3;INTERVAL=1;BYDAY=MO;WKST=SU", e);
				Assert.Contains("EXDATE:20260309T090000", e);
			}
		}
	}
}
