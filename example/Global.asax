<%@ Application Language="C#" %>
<script runat="server">
    // As a host must: the calendar's licence is read from the appSettings and set before any page
    // creates a calendar. With the settings left empty the calendar refuses to be created.
    void Application_Start(object sender, EventArgs e)
    {
        Rennoria.Licensing.Serial = System.Configuration.ConfigurationManager.AppSettings["Rennoria.Licensing.Serial"] ?? string.Empty;
        Rennoria.Licensing.LicenseKey = System.Configuration.ConfigurationManager.AppSettings["Rennoria.Licensing.LicenseKey"] ?? string.Empty;
        Rennoria.Licensing.SetLicense();
    }
</script>
