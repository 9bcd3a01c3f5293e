using System;
using System.Resources;
using System.Web.UI;
using Rennoria.Web.UI.WebControls;
using Xunit;

namespace Tests
{
    public class EventCalendarTests
    {
        [Fact]
        public void License_RunTimeWithoutSerialAndKeyRefusesTheCalendar()
        {
            var e = Assert.ThrowsAny<Exception>(() => new EventCalendar());
            Assert.Contains(new ResourceManager("Rennoria.Web.UI.WebControls", typeof(EventCalendar).Assembly).GetString("EX_InvalidLicense"), e.ToString());
        }

        [Fact]
        public void Month_RendersBothItemsInARealPage()
        {
            var html = PageHost.Run(new TestPage
            {
                Build = p =>
                {
                    var cal = Calendars.New();
                    cal.Mode = CalendarMode.Month;
                    cal.VisibleDate = new DateTime(2026, 3, 1);
                    cal.Items.Add(new CalendarItem { Title = "Dentist", StartDate = new DateTime(2026, 3, 4, 9, 0, 0), EndDate = new DateTime(2026, 3, 4, 10, 0, 0) });
                    cal.Items.Add(new CalendarItem { Title = "Holiday trip", StartDate = new DateTime(2026, 3, 10), EndDate = new DateTime(2026, 3, 13) });
                    p.Form1.Controls.Add(cal);
                    p.Load += (s, e) => cal.DataBind();
                }
            });
            Assert.Contains("Dentist", html);
            Assert.Contains("Holiday trip", html);
        }
    }
}
