/*
 * Renders an EventCalendar in each day-based mode inside a real page through PageHost and checks
 * the HTML and the client-script data it emits against regular expressions. Run builds a fresh
 * calendar on every request, maps it to a DataTable made by Table, lets a test adjust it through
 * an optional callback and data-binds it on Load. Tests that need a postback build their own page
 * and bind only on the first request, so the second PageHost.Run, fed PostBack(html), must rebuild
 * the items from view state. Link and Matches keep the expected postback calls and multi-line
 * patterns short.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;
using Rennoria.Web.UI.WebControls;
using Xunit;

namespace Tests
{
    /// <summary>WorkWeek, Day, ResourceDay, GridDay, Timeline and TimelinePro in a real page, and the item features they render.</summary>
    public class DayModesTests
    {
        /// <summary>A template as a page would compile it: one literal bound to the item's title.</summary>
        class TitleTemplate : ITemplate
        {
            /// <summary>
            /// The prefix written before the title, so a test can tell which template rendered an
            /// item.
            /// </summary>
            readonly string m_Tag;
            public TitleTemplate(string tag) { m_Tag = tag; }
            public void InstantiateIn(Control container)
            {
                var text = new Literal();
                // The literal's naming container is cast to CalendarItem, so TitleTemplate("span")
                // on an item titled Trip binds to "[span:Trip]"; in any other container the cast
                // throws InvalidCastException.
                text.DataBinding += (s, e) => text.Text = "[" + m_Tag + ":" + ((CalendarItem)text.NamingContainer).Title + "]";
                container.Controls.Add(text);
            }
        }

        /// <summary>
        /// Seven string-typed columns in this fixed order, each row array filling them from the
        /// left.
        /// </summary>
        static DataTable Table(params string[][] rows)
        {
            // A row shorter than seven values leaves its later columns at their defaults, and
            // Table() with no rows gives just the columns.
            var t = new DataTable();
            foreach (var c in new[] { "Name", "Start", "End", "Resource", "Team", "Span", "AllDay" }) t.Columns.Add(c);
            foreach (var r in rows) t.Rows.Add(r);
            return t;
        }

        /// <summary>
        /// Returns the whole response of one GET. The calendar is made inside Build, which TestPage
        /// calls on each request; set runs after the default field mapping, so a test can override
        /// it or add fields.
        /// </summary>
        static string Run(CalendarMode mode, DateTime visible, DataTable data, Action<EventCalendar> set = null)
        {
            return PageHost.Run(new TestPage
            {
                Build = p =>
                {
                    var cal = Calendars.New();
                    cal.Mode = mode;
                    cal.VisibleDate = visible;
                    // The item's clock and timebar (EventbarTests) would stand before its title.
                    cal.Eventbar.ShowClock = cal.Eventbar.ShowTimebar = false;
                    // The three field names match Table's first three columns; the other columns
                    // are used only when a test maps them in set.
                    cal.ItemData.DataSource = data;
                    cal.ItemData.NameField = "Name";
                    cal.ItemData.StartDateField = "Start";
                    cal.ItemData.EndDateField = "End";
                    // Runs before the calendar joins the form, so every setting is in place when
                    // the control enters the page.
                    set?.Invoke(cal);
                    p.Form1.Controls.Add(cal);
                    // Binding waits for Load, when the calendar is already in the control tree,
                    // and happens on every request made through Run.
                    p.Load += (s, e) => cal.DataBind();
                }
            });
        }

        /// <summary>
        /// Singleline lets '.' cross newlines, so one pattern can tie markup to script data that
        /// comes later in the page.
        /// </summary>
        static void Matches(string pattern, string html) => Assert.Matches(new Regex(pattern, RegexOptions.Singleline), html);

        /// <summary>
        /// The postback call as it appears HTML-encoded in an href, target cal and the argument
        /// followed by midnight; Link("PrevNext,03/03/2026") ends in "PrevNext,03/03/2026
        /// 00:00:00&amp;#39;)".
        /// </summary>
        static string Link(string argument) => "__doPostBack(&#39;cal&#39;,&#39;" + argument + " 00:00:00&#39;)";

        /// <summary>
        /// Each row gives the mode, the expected title text, the dates in the previous and next
        /// links, and one pattern each for the Dentist and Trip items.
        /// </summary>
        [Theory]
        // Day, WorkWeek, ResourceDay: the items are blocks that the client script places from its data (column, start cell, cells).
        [InlineData(CalendarMode.Day, "Wednesday, 04 March 2026", "03/03/2026", "03/05/2026",
            @"cal_D_SE""><div id=""cal_E0""[^>]*>\s*<a>Dentist</a>.*\['2026-3-04','','1',\[\['cal_E0'[^\]]*\]\],'calcol0'",
            @"cal_D_TE""><div id=""cal_E1""[^>]*>\s*<a>Trip</a>.*\['cal_E1','','2026-3-3-0-0-0','2026-3-5-23-59-59'[^\]]*,'-1','3','true'\]")]
        [InlineData(CalendarMode.WorkWeek, "2026 March", "02/25/2026", "03/11/2026",
            @"calcolhead3""[^>]*>Wed,Mar 04<.*cal_D_SE""><div id=""cal_E0""[^>]*>\s*<a>Dentist</a>.*\['2026-3-04','','1',\[\['cal_E0'[^\]]*\]\],'calcol3'",
            @"cal_D_TE""><div id=""cal_E1""[^>]*>\s*<a>Trip</a>.*\['cal_E1','','2026-3-3-0-0-0','2026-3-5-23-59-59'[^\]]*,'2','3','true'\]")]
        [InlineData(CalendarMode.ResourceDay, "Wednesday, 04 March 2026", "03/03/2026", "03/05/2026",
            @"id=""cal_r0""[^>]*><span><span>Room one</span>.*cal_D_SE""><div id=""cal_E0""[^>]*>\s*<a>Dentist</a>.*\['2026-3-04','R1','1',\[\['cal_E0','R1'[^\]]*\]\],'calcol0'",
            @"cal_D_TE""><div id=""cal_E1""[^>]*>\s*<a>Trip</a>.*\['cal_E1','R2','2026-3-3-0-0-0'.*\['R1','R2'\]")]
        // GridDay: rows of ten half-hour cells; 9:00 is row 1, cell 18 of the day, two cells long.
        [InlineData(CalendarMode.GridDay, "Wednesday, 04 March 2026", "03/03/2026", "03/05/2026",
            @"cal_gd_dr1""><div id=""cal_E1""[^>]*>\s*<a>Dentist</a>.*\['1',\[\['cal_E1','','2026-3-4-9-0-0'[^\]]*,'18','2','true'\]",
            @"cal_D_TE""><div id=""cal_E0""[^>]*>\s*&lt;<a>Trip</a>&gt;")]
        // Timeline: a title cell, then the bar in the table, two days of the trip left, today's header marked.
        [InlineData(CalendarMode.Timeline, "Wednesday, 04 March 2026 - Thursday, 02 April 2026", "02/03/2026", "04/02/2026",
            @"<td id=""cal_E0""[^>]*><a>Dentist</a></td><td id=""cal_E1"" valign=""top""[^>]*><a>Dentist</a></td>",
            @"qwsec_TL_TodayHeader[^>]*><a class=""qwsec_TL_TodayHeader[^>]*DayClicked,03/05/2026[^>]*>05</a>.*<td id=""cal_E2""[^>]*><a>Trip</a></td><td id=""cal_E3"" colspan=""2""[^>]*>&lt;<a>Trip</a></td>")]
        // TimelinePro: one collapsible group per team, its items in the group's row.
        [InlineData(CalendarMode.TimelinePro, "Wednesday, 04 March 2026 - Thursday, 02 April 2026", "02/02/2026", "04/03/2026",
            @"qws_TimelineProViewGlobals.toggleGroup\(&#39;cal&#39;,&#39;cal_0&#39;\).*<span>Team A</span>.*cal_tlp_dr0""><div id=""cal_E0""[^>]*>\s*<a>Dentist</a>",
            @"<span>Team B</span>.*cal_tlp_dr1""><div id=""cal_E1""[^>]*>\s*&lt;<a>Trip</a>")]
        public void Mode_RendersBoundItemsTitleAndPrevNextLinks(CalendarMode mode, string title, string prev, string next, string dentist, string trip)
        {
            // Wednesday 4 March 2026: Dentist runs 9:00 to 10:00 that day, Trip from midnight on
            // the 3rd to midnight on the 6th, which the patterns expect to see as ending
            // 2026-3-5-23-59-59.
            var html = Run(mode, new DateTime(2026, 3, 4), Table(
                new[] { "Dentist", "2026-03-04 09:00", "2026-03-04 10:00", "R1", "Team A" },
                new[] { "Trip", "2026-03-03 00:00", "2026-03-06 00:00", "R2", "Team B" }),
                c =>
                {
                    // The 5th is today, which the Timeline row expects as the marked header with
                    // its DayClicked,03/05/2026 link.
                    c.TodaysDate = new DateTime(2026, 3, 5);
                    // Resource and group settings go on in every mode; the ResourceDay row checks
                    // the R1 and R2 columns and the TimelinePro row the Team A and Team B groups.
                    c.ItemData.ResourceValueField = "Resource";
                    c.ResourceItems.Add(new ResourceItem("R1", "Room one", ""));
                    c.ResourceItems.Add(new ResourceItem("R2", "Room two", ""));
                    c.TimelinePro.GroupByFields.Add("Team");
                });

            // The title cell's exact markup, so a change in its class, alignment or style fails
            // here too.
            Assert.Contains("class=\"qwsec_Title\" align=\"center\" style=\"width:100%;\">" + title + "<", html);
            Assert.Contains(Link("PrevNext," + prev), html);
            Assert.Contains(Link("PrevNext," + next), html);
            Matches(dentist, html);
            Matches(trip, html);
            // The three client-laid-out views start hidden; the client script shows them.
            Assert.Equal(mode == CalendarMode.Day || mode == CalendarMode.WorkWeek || mode == CalendarMode.ResourceDay,
                Regex.IsMatch(html, "id=\"cal_main\"[^>]*visibility:hidden"));
            // Every element that the view opens is closed again.
            foreach (var tag in new[] { "span", "div", "table", "tr", "td" })
                Assert.Equal(Regex.Matches(html, "<" + tag + "[ >]").Count, Regex.Matches(html, "</" + tag + ">").Count);
        }

        /// <summary>
        /// Without GroupByFields both items share row 0 and the script data holds a single group.
        /// </summary>
        [Fact]
        public void TimelinePro_WithoutGroupByFieldsShowsItsItemsInOneRow()
        {
            var html = Run(CalendarMode.TimelinePro, new DateTime(2026, 3, 4), Table(
                new[] { "Dentist", "2026-03-04 09:00", "2026-03-04 10:00" },
                new[] { "Trip", "2026-03-05 00:00", "2026-03-07 00:00" }));

            // Dentist and Trip sit side by side in cal_tlp_dr0, in that order.
            Matches(@"<tr id=""cal_cells"">.*cal_tlp_dr0""><div id=""cal_E0""[^>]*>\s*<a>Dentist</a>\s*</div><div id=""cal_E1""[^>]*>\s*<a>Trip</a>", html);
            // The view's script data lists cal_E0 and then cal_E1 in the one group.
            Assert.Matches(@"new qws_TimelineProView\(\['cal','cal','cal',\[\[\['cal','1',\[\['cal_E0',[^\]]*\],\['cal_E1',", html);
        }

        [Fact]
        public void TimelinePro_WithNothingInViewRendersTheEmptyView()
        {
            // No rows at all: the view's script constructor must still be written.
            var html = Run(CalendarMode.TimelinePro, new DateTime(2026, 3, 4), Table());
            Assert.Contains("new qws_TimelineProView(['cal'", html);
        }

        [Fact]
        public void Items_SpanAcrossWeeksAndMonths_NonspanPerDay_AllDayOnTop()
        {
            // Span is the sixth column and AllDay the seventh: Trip spans, Tour doesn't, Fair is
            // an all-day item of zero length and Dentist is an ordinary timed item.
            var data = Table(
                new[] { "Trip", "2026-03-27 00:00", "2026-04-02 12:00", "", "", "true", "" },
                new[] { "Tour", "2026-03-10 08:00", "2026-03-12 18:00", "", "", "false", "" },
                new[] { "Fair", "2026-03-27 00:00", "2026-03-27 00:00", "", "", "", "true" },
                new[] { "Dentist", "2026-03-27 09:00", "2026-03-27 10:00", "", "", "", "" });
            // The same field mapping is used for both the Month and the Day run.
            Action<EventCalendar> fields = c => { c.ItemData.SpanningField = "Span"; c.ItemData.IsAllDayEventField = "AllDay"; };

            // March 2026 begins on a Sunday, so the weeks start on the 1st, 8th, 15th, 22nd and
            // 29th.
            var month = Run(CalendarMode.Month, new DateTime(2026, 3, 1), data, fields);
            // The span item is a bar in two week rows: Friday and Saturday, then Sunday into April.
            Matches(@"cal_mw_dr3""><div id=""cal_E(\d+)""[^>]*>\s*<a>Trip</a>&gt;.*<div id=""cal_E(\d+)""[^>]*>\s*&lt;<a>Trip</a>\s*</div>", month);
            // In the week of the 22nd the Trip bar starts in column 5, Friday the 27th, and covers
            // two cells, to Saturday 23:59:59.
            Matches(@"\['2026-3-22'[^\]]*\],'\d',\[\['cal_E\d+','','2026-3-27-0-0-0','2026-3-28-23-59-59'[^\]]*,'5','2','true'\]", month);
            // In the week of the 29th it starts in column 0 and covers five cells, 29 March to 2
            // April, running to the end of that day though Trip ends at noon.
            Matches(@"\['2026-3-29'[^\]]*\],'\d',\[\['cal_E\d+','','2026-3-29-0-0-0','2026-4-2-23-59-59'[^\]]*,'0','5','true'\]", month);
            // The non-span item is cut into one piece a day.
            Matches(@"cal_mw_dr1""><div id=""cal_E\d+""[^>]*>\s*<a>Tour</a>&gt;\s*</div><div[^>]*>\s*&lt;<a>Tour</a>&gt;\s*</div><div[^>]*>\s*&lt;<a>Tour</a>\s*</div></span>", month);

            // The Day view of Friday the 27th, where Trip, Fair and Dentist all fall.
            var day = Run(CalendarMode.Day, new DateTime(2026, 3, 27), data, fields);
            // All-day and multi-day items sit in the top area, the timed one in the hour slots.
            Matches(@"cal_D_TE"">(<div[^>]*>\s*(&lt;)?<a>(Trip|Fair)</a>(&gt;)?\s*</div>){2}</span>", day);
            Matches(@"cal_D_SE""><div id=""cal_E\d+""[^>]*>\s*<a>Dentist</a>\s*</div></span>", day);
            // Fair starts and ends at midnight on the 27th yet is sent as the whole day, 0:00 to
            // 23:59:59, in both pairs of dates.
            Matches(@"\['cal_E\d+','','2026-3-27-0-0-0','2026-3-27-23-59-59','2026-3-27-0-0-0','2026-3-27-23-59-59'", day);
        }

        [Fact]
        public void Timeline_WorkDaysOnly_KeepsAnItemThatReachesAWorkDay()
        {
            // Saturday 22:00 to Monday 08:00: Monday is a work day.
            var html = Run(CalendarMode.Timeline, new DateTime(2026, 3, 4), Table(new[] { "Late", "2026-03-07 22:00", "2026-03-09 08:00" }),
                c => c.Timeline.ShowWorkDaysOnly = true);
            // The item still shows though it starts on Saturday the 7th.
            Assert.Contains("<a>Late</a>", html);
        }

        [Fact]
        public void Timeline_OverlappingOccurrencesOfARepeatingItem_EachHaveTheirBar()
        {
            // Four two-day shifts a day apart: rows 4th-5th, 6th-7th and 5th-6th, 7th-8th, each row after its title cell.
            Action<TestPage> build = p =>
            {
                var cal = Calendars.New();
                cal.Mode = CalendarMode.Timeline;
                cal.VisibleDate = new DateTime(2026, 3, 4);
                // Four daily occurrences, each from 9:00 to 17:00 the next day, so each overlaps
                // the one after it by a day.
                cal.Items.Add(new CalendarItem { Title = "Shift", StartDate = new DateTime(2026, 3, 4, 9, 0, 0), EndDate = new DateTime(2026, 3, 5, 17, 0, 0),
                    Repeat = true, RepeatMode = RepeatMode.Day, RepeatEndOccurrences = 4 });
                p.Form1.Controls.Add(cal);
                // Binding only on the first request means the postback run shows only what the
                // calendar restores from view state.
                p.Load += (s, e) => { if (!p.IsPostBack) cal.DataBind(); };
            };
            // Title cells carry valign and bars colspan="2", which the counts below tell apart.
            var html = PageHost.Run(new TestPage { Build = build });
            // Two title cells and four bars, and the same again from view state on a postback.
            foreach (var page in new[] { html, PageHost.Run(new TestPage { Build = build }, PageHost.PostBack(html)) })
                Assert.Equal("2 4", Regex.Matches(page, @"<td id=""cal_E\d+"" valign").Count + " " + Regex.Matches(page, @"<td id=""cal_E\d+"" colspan=""2""").Count);
        }

        [Fact]
        public void MaxDisplayItems_ShowsTheFirstItemsAndAMoreLink()
        {
            // Three items in March, two in April and one in May, each one hour long.
            var data = Table(
                new[] { "M1", "2026-03-02 09:00", "2026-03-02 10:00" },
                new[] { "M2", "2026-03-03 09:00", "2026-03-03 10:00" },
                new[] { "M3", "2026-03-04 09:00", "2026-03-04 10:00" },
                new[] { "A1", "2026-04-02 09:00", "2026-04-02 10:00" },
                new[] { "A2", "2026-04-03 09:00", "2026-04-03 10:00" },
                new[] { "May1", "2026-05-04 09:00", "2026-05-04 10:00" });

            // The Year view of 2026 with at most two items per month.
            var year = Run(CalendarMode.Year, new DateTime(2026, 3, 1), data, c => { c.Year.MaxDisplayItems = 2; c.MoreText = "More items"; });
            // March shows M1 and M2, then a More link that posts MonthClicked,202603.
            Matches(@"<a>M1</a>\s*</div><div[^>]*>\s*<a>M2</a>\s*</div></td>\s*</tr><tr>\s*<td style=""height:1%;""><div style=""text-align:right;"">\s*<a class=""qwsec_MoreText"" href=""javascript:__doPostBack\(&#39;cal&#39;,&#39;MonthClicked,202603&#39;\);"">More items</a>", year);
            Assert.DoesNotContain("<a>M3</a>", year);
            // April has exactly two items: both show, and no link to more.
            Assert.Contains("<a>A2</a>", year);
            // Only March is over the limit, so the link appears once.
            Assert.Single(Regex.Matches(year, "More items</a>"));

            // In Month and Week the client script cuts the cell and draws the link from the view's data.
            var month = Run(CalendarMode.Month, new DateTime(2026, 3, 1), data, c => { c.MonthWeek.MaxDisplayItems = 2; c.MoreText = "More items"; });
            // Month mode gets the limit and the text as script data, here the last entry of the
            // view's data array.
            Assert.Contains(",'2','More items','']]);", month);
        }

        [Fact]
        public void Holidays_ShowInTheDayHeaders()
        {
            // A holiday on Friday 27 March 2026, with an empty second argument and false as the
            // last one.
            Action<EventCalendar> holiday = c => c.HolidayItems.Add(new HolidayItem("Spring Day", "", new DateTime(2026, 3, 27), false));

            var week = Run(CalendarMode.Week, new DateTime(2026, 3, 27), Table(), holiday);
            // In the Week view the day's header becomes the holiday style, its number still a
            // DayClicked link, with the holiday's name in the next cell.
            Matches(@"<a class=""qwsec_MW_HolidayHeader qwsecsb"" href=""javascript:__doPostBack\(&#39;cal&#39;,&#39;DayClicked,03/27/2026 00:00:00&#39;\);"">27</a></td><td class=""qwsec_MW_HolidayHeader""><span class=""qwsec_MW_HolidayHeader qwsecs"">Spring Day</span>", week);

            var day = Run(CalendarMode.Day, new DateTime(2026, 3, 27), Table(), holiday);
            // The Day view appends the name to the date in its title.
            Assert.Contains(">Friday, 27 March 2026 Spring Day <", day);
        }

        [Fact]
        public void ItemTemplates_OfTheModeThenTheDefault()
        {
            // Only six values per row, so Trip spans (Span true) and Dentist doesn't, while AllDay
            // stays unset.
            var data = Table(
                new[] { "Trip", "2026-03-26 00:00", "2026-03-28 00:00", "", "", "true" },
                new[] { "Dentist", "2026-03-27 09:00", "2026-03-27 10:00", "", "", "false" });

            // With SpanningField mapped, the Day view picks its span template for Trip and its
            // nonspan template for Dentist.
            var day = Run(CalendarMode.Day, new DateTime(2026, 3, 27), data, c =>
            {
                c.ItemData.SpanningField = "Span";
                c.Day.SpanItemTemplate = new TitleTemplate("span");
                c.Day.NonspanItemTemplate = new TitleTemplate("nonspan");
            });
            Matches(@"cal_D_TE""><div id=""cal_E0""[^>]*>\s*\[span:Trip\]", day);
            Matches(@"cal_D_SE""><div id=""cal_E1""[^>]*>\s*\[nonspan:Dentist\]", day);

            // GridDay has none of its own: it takes the Day view's ItemTemplate, else DefaultItemTemplate.
            var grid = Run(CalendarMode.GridDay, new DateTime(2026, 3, 27), data, c =>
            {
                c.Day.ItemTemplate = new TitleTemplate("day");
                c.DefaultItemTemplate = new TitleTemplate("default");
            });
            // Trip began on the 26th, hence the leading &lt; before its templated title.
            Matches(@"<div id=""cal_E0""[^>]*>\s*&lt;\[day:Trip\]\s*</div>.*<div id=""cal_E1""[^>]*>\s*\[day:Dentist\]", grid);
            // Week gets only DefaultItemTemplate, which Dentist must render with.
            var week = Run(CalendarMode.Week, new DateTime(2026, 3, 27), data, c => c.DefaultItemTemplate = new TitleTemplate("default"));
            Matches(@"<div id=""cal_E\d+""[^>]*>\s*\[default:Dentist\]", week);
        }

        [Fact]
        public void PopUps_ItemAndCellBobsWithTheirContent_AlsoAfterAPostBack()
        {
            // A function, so the GET and the postback each get their own page object with the same
            // build.
            Func<TestPage> page = () => new TestPage
            {
                Build = p =>
                {
                    var cal = Calendars.New();
                    cal.Mode = CalendarMode.ResourceDay;
                    cal.VisibleDate = new DateTime(2026, 3, 4);
                    cal.ResourceItems.Add(new ResourceItem("R1", "Room one", ""));
                    cal.ItemData.DataSource = Table(new[] { "Dentist", "2026-03-04 09:00", "2026-03-04 10:00", "R1" });
                    cal.ItemData.NameField = "Name";
                    cal.ItemData.StartDateField = "Start";
                    cal.ItemData.EndDateField = "End";
                    cal.ItemData.ResourceValueField = "Resource";
                    cal.ShowEventBob = true;
                    cal.Day.ItemBobTemplate = new TitleTemplate("bob");
                    cal.ShowCellBob = true;
                    // CompiledTemplateBuilder turns the delegate into an ITemplate; the cell
                    // pop-up holds a text box with ID subject.
                    cal.DefaultCellBobTemplate = new CompiledTemplateBuilder(c => c.Controls.Add(new TextBox { ID = "subject" }));
                    p.Form1.Controls.Add(cal);
                    // Bound only on the GET; on the postback both pop-ups must come back from view
                    // state.
                    p.Load += (s, e) => { if (!p.IsPostBack) cal.DataBind(); };
                }
            };
            var html = PageHost.Run(page());
            foreach (var h in new[] { html, PageHost.Run(page(), PageHost.PostBack(html)) })
            {
                // The pop-ups wait hidden: the item's own content, and a copy of the cell's whose ids and names can't clash.
                Matches(@"<div id=""cal_cbc"" style=""position:absolute;visibility:hidden;"">\s*<input type=""text"" qwsecn=""cal\$ctl\d+\$subject"" qwsecid=""cal_ctl\d+_subject"" />", h);
                Matches(@"<div id=""cal_D_IB"" style=""visibility:hidden;"">\s*<div id=""cal_E0_BOB"" style=""position:absolute;visibility:hidden;"">\s*\[bob:Dentist\]", h);
                // The client script is told of both, and which pop-up goes with the item.
                Matches(@"\['cal_E0','R1','2026-3-4-9-0-0','2026-3-4-10-0-0','2026-3-4-9-0-0','2026-3-4-10-0-0','cal_E0_BOB'.*'48','0','24','true','true'", h);
            }
        }
    }
}
