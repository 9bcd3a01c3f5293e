using System;
using System.Data;
using System.Text.RegularExpressions;
using Rennoria.Web.UI.WebControls;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The month-like modes (FullYear, Year, MultiMonths, Month, Week, OutlookWeek) and the controls
    /// beside the calendar: NavCalendar, Toolbar, Bob and property skins, each in a real page.
    /// </summary>
    public class ViewModesTests
    {
        /// <summary>A calendar on 4 March 2026 (a Wednesday), today the 5th, bound to a DataTable.</summary>
        static EventCalendar Calendar(TestPage p, CalendarMode mode)
        {
            // Name is a string column, and the dates are typed, so the mapped fields below read
            // DateTime values.
            var t = new DataTable();
            t.Columns.Add("Name");
            t.Columns.Add("Start", typeof(DateTime));
            t.Columns.Add("End", typeof(DateTime));
            t.Rows.Add("Dentist", new DateTime(2026, 3, 4, 9, 0, 0), new DateTime(2026, 3, 4, 10, 0, 0));
            var cal = Calendars.New();
            cal.Mode = mode;
            // Today is the 5th, so the busy day and today are told apart by their own styles.
            cal.VisibleDate = new DateTime(2026, 3, 4);
            // The item's clock and timebar (EventbarTests) would stand before its title.
            cal.Eventbar.ShowClock = cal.Eventbar.ShowTimebar = false;
            cal.TodaysDate = new DateTime(2026, 3, 5);
            cal.ItemData.DataSource = t;
            cal.ItemData.NameField = "Name";
            cal.ItemData.StartDateField = "Start";
            cal.ItemData.EndDateField = "End";
            p.Form1.Controls.Add(cal);
            return cal;
        }

        static string Run(Action<TestPage> build) => PageHost.Run(new TestPage { Build = build });

        /// <summary>
        /// As rendered in an attribute, with the quotes encoded as &amp;#39;.
        /// </summary>
        static string Link(string argument) => "__doPostBack(&#39;cal&#39;,&#39;" + argument + "&#39;)";

        /// <summary>
        /// The expected dates are written as the invariant culture formats them. Prev/next step by
        /// the view: a year (FullYear, Year), two months from the March–April pair (MultiMonths),
        /// one month, or 7 days from 4 March (Week, OutlookWeek).
        /// </summary>
        [Theory]
        [InlineData(CalendarMode.FullYear, "2026", "03/01/2025", "03/01/2027")]
        [InlineData(CalendarMode.Year, "2026", "03/01/2025", "03/01/2027")]
        [InlineData(CalendarMode.MultiMonths, "2026 March - 2026 April", "01/01/2026", "05/01/2026")]
        [InlineData(CalendarMode.Month, "2026 March", "02/01/2026", "04/01/2026")]
        [InlineData(CalendarMode.Week, "2026 March", "02/25/2026", "03/11/2026")]
        [InlineData(CalendarMode.OutlookWeek, "2026 March", "02/25/2026", "03/11/2026")]
        public void Mode_ShowsTitlePrevNextTodayAndTheBoundItemInItsCell(CalendarMode mode, string title, string prev, string next)
        {
            var html = Run(p =>
            {
                var cal = Calendar(p, mode);
                // Gives the busy day its "1 event(s)" tool tip, which only the FullYear case
                // asserts.
                cal.FullYear.ShowDayStatistics = true;
                p.Load += (s, e) => cal.DataBind();
            });

            Assert.Contains("class=\"qwsec_Title\" align=\"center\" style=\"width:100%;\">" + title + "</td>", html);
            Assert.Contains(Link("PrevNext," + prev + " 00:00:00"), html);
            Assert.Contains(Link("PrevNext," + next + " 00:00:00"), html);

            // Only for single-digit days: day(4) gives "03/04/2026".
            string day(int d) => Regex.Escape(Link("DayClicked,03/0" + d + "/2026 00:00:00"));
            switch (mode)
            {
                case CalendarMode.FullYear:
                    // The busy day carries the count as its tool tip; today has its own style.
                    Assert.Matches("<td class=\"qwsec_FY_BusyDay\"[^>]*><a title=\"1 event\\(s\\)\" class=\"qwsec_FY_BusyDay qwsecsb\" href=\"javascript:" + day(4) + ";\">4</a>", html);
                    Assert.Matches("<td class=\"qwsec_FY_Today\"[^>]*><a class=\"qwsec_FY_Today qwsecsb\" href=\"javascript:" + day(5), html);
                    break;
                case CalendarMode.Year:
                    // The title lands in March's cell, between March's header and April's.
                    Assert.Matches(Regex.Escape(Link("MonthClicked,202603")) + "[^§]*?<a>Dentist</a>[^§]*?" + Regex.Escape(Link("MonthClicked,202604")), html);
                    // Rules out a lazy match that starts at February's header and runs on into
                    // March's cell.
                    Assert.DoesNotMatch(Regex.Escape(Link("MonthClicked,202602")) + "[^§]*?<a>Dentist</a>[^§]*?" + Regex.Escape(Link("MonthClicked,202603")), html);
                    break;
                default:
                    // The item sits in the span of its week row (OutlookWeek: its day row) and the
                    // view script puts it in its column: Wednesday, or the first column of row 3.
                    int row = mode == CalendarMode.OutlookWeek ? 3 : 0, col = mode == CalendarMode.OutlookWeek ? 0 : 3;
                    Assert.Matches("<span id=\"cal_mw_dr" + row + "\">\\s*<div id=\"cal_E0\"[^>]*>\\s*<a>Dentist</a>", html);
                    Assert.Matches("\\['cal_E0','','[-0-9]+','[-0-9]+','2026-3-4-9-0-0','2026-3-4-10-0-0','','0','" + col + "','1','true'\\]", html);
                    Assert.Matches("class=\"qwsec_MW_TodayHeader qwsecsb\" href=\"javascript:" + day(5), html);
                    Assert.Contains("var calV=new qws_MonthWeekView(", html);
                    break;
            }
        }

        [Fact]
        public void OutlookWeek_HandsItsOwnCellHeightAndMaxDisplayItemsToTheViewScript()
        {
            var html = Run(p =>
            {
                var cal = Calendar(p, CalendarMode.OutlookWeek);
                var t = (DataTable)cal.ItemData.DataSource;
                t.Rows.Add("Lunch", new DateTime(2026, 3, 4, 12, 0, 0), new DateTime(2026, 3, 4, 13, 0, 0));
                t.Rows.Add("Gym", new DateTime(2026, 3, 4, 18, 0, 0), new DateTime(2026, 3, 4, 19, 0, 0));
                // Three items share 4 March, so a limit of 1 is exceeded. Both numbers show up in
                // the view script's global data.
                cal.OutlookWeek.CellHeight = 150;
                cal.OutlookWeek.MaxDisplayItems = 1;
                p.Load += (s, e) => cal.DataBind();
            });
            // Global data: item height, cell height, OutlookWeek, last month span, last column, max items.
            Assert.Matches(",'150','true','\\d+','\\d+','1',", html);
        }

        [Theory]
        [InlineData(CalendarMode.FullYear, "<a class=\"qwsec_NC_SelectedItem qwsecsb\">2026</a>")]
        [InlineData(CalendarMode.Month, "<a title=\"1 event(s)\" class=\"qwsec_NC_SelectedItem qwsecsb\">Mar(1)</a>")]
        [InlineData(CalendarMode.Week, "<td class=\"qwsec_NC_BusyDay\" align=\"center\"><a title=\"1 event(s)\" class=\"qwsec_NC_BusyDay qwsecsb\">4(1)</a>")]
        public void NavCalendar_ShowsThePickerOfTheParentsModeWithStatistics(CalendarMode mode, string picked)
        {
            var html = Run(p =>
            {
                // With the statistics shown as text as well as tool tips, the counts appear in the
                // labels, e.g. "Mar(1)".
                var nav = new NavCalendar { ID = "nav", ParentEventCalendarId = "cal", ShowDayStatistics = true, ShowMonthStatistics = true, ShowStatisticsToolTipOnly = false };
                p.Form1.Controls.Add(nav);
                var cal = Calendar(p, mode);
                // The page widens the parent's statistics to the picker before it binds.
                p.Load += (s, e) => { nav.SyncParentStatistics(); cal.DataBind(); };
            });
            Assert.Contains(picked, html);
            Assert.Contains("NavCalendarClicked,", html);
        }

        [Fact]
        public void Toolbar_HasAButtonPerDisplayModeTokenAndOpensItsNavCalendar()
        {
            var html = Run(p =>
            {
                // "M;W;NC" gives Month, Week and NavCalendar buttons: two mode buttons, as counted
                // below.
                p.Form1.Controls.Add(new Toolbar { ID = "tb", ParentEventCalendarId = "cal", DisplayMode = "M;W;NC" });
                // Rendered after the toolbar, the pop-up still gets its button.
                p.Form1.Controls.Add(new NavCalendar { ID = "nav", ParentEventCalendarId = "cal", ParentToolbarId = "tb" });
                // Without a parent calendar it renders an error message instead of failing the
                // page.
                p.Form1.Controls.Add(new NavCalendar { ID = "alone" });
                var cal = Calendar(p, CalendarMode.Week);
                p.Load += (s, e) => cal.DataBind();
            });
            Assert.Matches("<td class=\"qwsec_TB_Item\"[^>]*><a class=\"qwsec_TB_Item qwsecsb\" href=\"javascript:" + Regex.Escape(Link("ModeMonth")) + ";\">Month</a>", html);
            Assert.Matches("<td class=\"qwsec_TB_SelectedItem\"[^>]*><a class=\"qwsec_TB_SelectedItem qwsecsb\" href=\"javascript:" + Regex.Escape(Link("ModeWeek")) + ";\">Week</a>", html);
            Assert.Equal(2, Regex.Matches(html, "&#39;Mode[A-Za-z]+&#39;").Count);
            Assert.Matches("<td id=\"tb_Nav\"[^>]*><a [^>]*href=\"javascript:qwsCommon.qwsTED\\(&#39;nav_DIV&#39;\\);qwsJSEC.qwsANC\\(&#39;tb_Nav&#39;,&#39;nav_DIV&#39;\\);\">NavCalendar</a>", html);
            Assert.Matches("<div id=\"nav_DIV\" style=\"display:none;position:absolute;[^\"]*\">\\s*<table id=\"nav\"", html);
            Assert.Contains("This control (Id is alone) could not be created because the ParentEventCalendar is null", html);
        }

        [Fact]
        public void Bob_RendersItsHiddenFrameAndImagePath()
        {
            // Bob renders on its own, without a calendar on the page.
            var html = Run(p => p.Form1.Controls.Add(new Bob()));
            Assert.Contains("var qwsbobImagePath = \"Rennoria_EventCalendar_AdditionalFiles/Appearance/bob/\";", html);
            Assert.Contains("<div class=\"transp\" id=\"qwsbob\" style=\"DISPLAY: none; Z-INDEX: 998; POSITION: absolute\">", html);
            Assert.Contains("<div class=\"qwsbobmain\" id=\"qwsbobmain\"", html);
            Assert.Contains("src=\"Rennoria_EventCalendar_AdditionalFiles/Appearance/bob/spacer.gif\"", html);
        }

        [Fact]
        public void PropertySkin_SetsTheDefaultsOfCalendarToolbarAndNavCalendar()
        {
            var html = Run(p =>
            {
                p.Form1.Controls.Add(new Toolbar { ID = "tb", ParentEventCalendarId = "cal", PropertySkin = "Toolbar.xml", MonthText = "Monthly" });
                p.Form1.Controls.Add(new NavCalendar { ID = "nav", ParentEventCalendarId = "cal", ParentToolbarId = "tb", PropertySkin = "NavCalendar.xml" });
                var cal = Calendar(p, CalendarMode.Week);
                cal.PropertySkin = "EventCalendar.xml";
                // Set in code, this wins over the skin's value, so the skin's "Later" never
                // appears.
                cal.NextText = "Next";
                p.Load += (s, e) => cal.DataBind();
            });
            // Skin defaults: the calendar's PrevText, the toolbar's NC text, the picker's today
            // title and day names; set properties win: NextText and MonthText.
            Assert.Contains(">&laquo; Earlier</a>", html);
            Assert.Contains(">Next</a>", html);
            Assert.DoesNotContain("Later", html);
            Assert.Contains(">Go to date</a>", html);
            Assert.Contains(">Monthly</a>", html);
            Assert.Contains(">Today: </span>", html);
            Assert.Contains(">Su</td>", html);
        }
    }
}
