using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using Rennoria.Web.UI.WebControls;
using Xunit;

namespace Tests
{
    /// <summary>The parts of an item's bar that the Eventbar settings name, in a real page, in Month, Day and TimelinePro.</summary>
    public class EventbarTests
    {
        /// <summary>
        /// A page on 4 March 2026 with Dentist 9:00-10:00 (40 %, its own timebar color), Review 13:30-15:10 (75 %)
        /// and Standup 8:15-8:30 every day; the html without the white space between tags.
        /// </summary>
        static string Run(CalendarMode mode, Action<EventCalendar> set, Action<TestPage> rendering = null)
        {
            var html = PageHost.Run(new TestPage
            {
                Build = p =>
                {
                    var cal = Calendars.New();
                    cal.Mode = mode;
                    cal.VisibleDate = new DateTime(2026, 3, 4);
                    cal.Eventbar.TimebarDateFormat = "HH:mm";
                    set(cal);
                    var mar4 = cal.VisibleDate;
                    cal.Items.Add(new CalendarItem { Title = "Dentist", StartDate = mar4.AddHours(9), EndDate = mar4.AddHours(10), Progress = 40, TimebarColor = Color.Green });
                    cal.Items.Add(new CalendarItem { Title = "Review", StartDate = mar4.AddMinutes(810), EndDate = mar4.AddMinutes(910), Progress = 75 });
                    cal.Items.Add(new CalendarItem { Title = "Standup", StartDate = mar4.AddMinutes(495), EndDate = mar4.AddMinutes(510), Repeat = true, RepeatMode = RepeatMode.Day });
                    p.Form1.Controls.Add(cal);
                    p.Load += (s, e) => cal.DataBind();
                    p.PreRender += (s, e) => rendering?.Invoke(p);
                }
            });
            // Whitespace between tags is removed, so the patterns can put tags right next to each
            // other.
            return Regex.Replace(html, @">\s+<", "><");
        }

        static string Cell(string css, string color, string width) => "<td class=\"" + css + "\" style=\"background-color:" + color + ";width:" + width + "%;\"></td>";

        [Theory]
        // Month and TimelinePro: one day per cell (Month's ends a second before midnight); Day: cells of 30 minutes, so
        // 13:30-15:10 fills 100 of the 120 minutes.
        [InlineData(CalendarMode.Month, "37.5,4.17,58.33", "56.25,6.94,36.8")]
        [InlineData(CalendarMode.TimelinePro, "37.5,4.17,58.33", "56.25,6.94,36.81")]
        [InlineData(CalendarMode.Day, ",100,", ",83.34,16.66")]
        public void TimebarAndProgressbar_ShowTheItemsTimeInItsCellsAndItsProgress(CalendarMode mode, string dentist, string review)
        {
            // Month: Dentist 9:00 to 10:00 is 540/1440 = 37.5 % before, 60/1440 = 4.17 % in, 58.33
            // % after. Review 13:30 to 15:10 is 810/1440 = 56.25 % and 100/1440 = 6.94 %. Month's
            // remainder is 36.8 against TimelinePro's 36.81 because its day ends a second early.
            var html = Run(mode, cal =>
            {
                cal.Eventbar.ShowClock = false;
                cal.Eventbar.ShowTimebar = cal.Eventbar.ShowTimebarForTopItems = true;
                cal.Eventbar.ShowProgressbar = cal.Eventbar.ShowProgressbarForTopItems = cal.Eventbar.ShowProgressLabel = true;
                cal.Eventbar.TimebarSize = 4;
                cal.Eventbar.ProgressbarSize = 5;
                cal.Eventbar.TimebarColor = Color.Navy;
                cal.Eventbar.TimebarCellStyle.CssClass = "on";
                cal.Eventbar.TimebarEmptyCellStyle.CssClass = "off";
            });

            void Item(string title, string color, string shares, int progress)
            {
                var w = shares.Split(',');
                // An empty share means no empty cell on that side, as with Dentist's two full
                // half-hour cells in Day.
                var timebar = (w[0] == "" ? "" : Cell("off", "White", w[0])) + Cell("on", color, w[1]) + (w[2] == "" ? "" : Cell("off", "White", w[2]));
                // As high as the renderers reserve: 20 for the bar, 4 and 5 for the two bars.
                Assert.Matches("<div id=\"cal_E(\\d+)\" style=\"height:29px;overflow:hidden;\"><table title=\"[^\"]+\" id=\"cal_ET\\1\" cellpadding=\"0\" cellspacing=\"0\" style=\"width:100%;height:4px;\"><tr>"
                    + Regex.Escape(timebar + "</tr></table><a>" + title + "</a>") + "<table id=\"cal_EP\\1\" cellpadding=\"0\" cellspacing=\"0\" style=\"width:100%;height:5px;\"><tr>"
                    + Regex.Escape("<td style=\"background-color:OrangeRed;width:" + progress + "%;\"></td><td style=\"background-color:White;width:" + (100 - progress) + "%;\"></td><td>" + progress + "%</td></tr></table></div>"), html);
            }
            Item("Dentist", "Green", dentist, 40);
            Item("Review", "Navy", review, 75);
        }

        [Theory]
        [InlineData(CalendarMode.Month)]
        [InlineData(CalendarMode.Day)]
        [InlineData(CalendarMode.TimelinePro)]
        public void ClockRecurrenceStartEndAndDuration_ShowTheItemsOwnTimes(CalendarMode mode)
        {
            var image = new Dictionary<string, string>();
            // The format gives "1h 40m 13:30-15:10" for Review's 100 minutes, and a part whose
            // value is zero (days here, minutes for Dentist) is left out.
            var html = Run(mode, cal =>
            {
                cal.Eventbar.ShowStartEndDate = true;
                cal.Eventbar.ShowTimebarForTopItems = true;
                cal.Eventbar.MultiLine = false;
                cal.Eventbar.DurationFormat = "[day]{D}d [/day][hour]{H}h [/hour][minute]{M}m [/minute][date]{B}-{E}[/date]";
            }, p =>
            {
                foreach (var name in new[] { "C.0900", "C.1330", "C.0815", "recurrence" })
                    image[name] = "<img src=\"" + p.ClientScript.GetWebResourceUrl(typeof(EventCalendar), "R.A." + name + ".gif").Replace("&", "&amp;") + "\" border=\"0\" align=\"absmiddle\" />";
            });

            void Item(string title, string duration, string pictures, string startEnd) =>
                Assert.Matches("<div id=\"cal_E\\d+\" style=\"white-space:nowrap;[^\"]*\"><table title=\"" + Regex.Escape(duration) + "\"[^§]*?</table>"
                    + Regex.Escape(pictures + startEnd + " <a>" + title + "</a>"), html);
            // The clock is the start's, rounded to 5 minutes; only the recurring item has the recurrence picture.
            Item("Dentist", "1h 09:00-10:00", image["C.0900"], "09:00 - 10:00");
            Item("Review", "1h 40m 13:30-15:10", image["C.1330"], "13:30 - 15:10");
            Item("Standup", "15m 08:15-08:30", image["C.0815"] + image["recurrence"], "08:15 - 08:30");
        }
    }
}
