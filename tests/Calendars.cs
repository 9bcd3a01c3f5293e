using System;
using System.ComponentModel;
using Rennoria.Web.UI.WebControls;
using Xunit;

// The licence context is process-wide: tests that swap it must not overlap the others.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Builds calendars behind the licence check: the constructor runs inside a design-time
    /// LicenseContext, the provider's own designer path, and the run-time context is restored at once.
    /// </summary>
    public static class Calendars
    {
        class DesignContext : LicenseContext
        {
            public override LicenseUsageMode UsageMode => LicenseUsageMode.Designtime;
        }

        public static T BehindCheck<T>(Func<T> create)
        {
            var runtime = LicenseManager.CurrentContext;
            LicenseManager.CurrentContext = new DesignContext();
            try
            {
                return create();
            }
            finally
            {
                LicenseManager.CurrentContext = runtime;
            }
        }

        public static EventCalendar New(string id = "cal") => BehindCheck(() => new EventCalendar { ID = id });
    }
}
