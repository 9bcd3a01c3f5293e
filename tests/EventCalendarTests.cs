using System;
using System.Resources;
using Rennoria.Web.UI.WebControls;
using Xunit;

namespace Tests
{
    public class EventCalendarTests
    {
        [Fact]
        public void License_RunTimeWithoutSerialAndKeyRefusesTheCalendar()
        {
            // Building the calendar directly, without serial and key, must throw.
            var e = Assert.ThrowsAny<Exception>(() => new EventCalendar());
            // The message is read from the assembly's resources, not copied, and ToString also
            // covers inner exceptions.
            Assert.Contains(new ResourceManager("Rennoria.Web.UI.WebControls", typeof(EventCalendar).Assembly).GetString("EX_InvalidLicense"), e.ToString());
        }
    }
}
