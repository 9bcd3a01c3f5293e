<%@ Page Language="C#" %>
<%@ Register TagPrefix="rn" Namespace="Rennoria.Web.UI.WebControls" Assembly="Rennoria.Web.UI.WebControls" %>
<script runat="server">
    // The calendar, its Toolbar and NavCalendar are declared below; dates are set here, since the
    // page compiler cannot compile date attributes. Without a licence (see Global.asax and
    // web.config) creating the calendar fails, and the page shows that refusal as its error.
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            Cal.VisibleDate = DateTime.Today;
            Bind();
        }
    }

    // A few items around today, a holiday, and the data bound again after each change of view.
    void Bind()
    {
        DateTime today = DateTime.Today;
        Cal.Items.Clear();
        Cal.Items.Add(new CalendarItem { Title = "Team meeting", StartDate = today.AddHours(9), EndDate = today.AddHours(10), ResourceValue = "room1" });
        Cal.Items.Add(new CalendarItem { Title = "Lunch with Ann", StartDate = today.AddDays(1).AddHours(12), EndDate = today.AddDays(1).AddHours(13), ResourceValue = "room2" });
        Cal.Items.Add(new CalendarItem { Title = "Conference", StartDate = today.AddDays(3), EndDate = today.AddDays(5), IsAllDayEvent = true, ResourceValue = "room1" });
        Cal.HolidayItems.Clear();
        Cal.HolidayItems.Add(new HolidayItem { Title = "Company day", Date = today.AddDays(7) });
        Nav.SyncParentStatistics();
        Cal.DataBind();
    }

    void Show(string what)
    {
        Arrived.Text = Server.HtmlEncode(what);
    }

    void Cal_PrevNextClicked(object sender, PrevNextClickedEventArgs e)
    {
        Show("PrevNextClicked: " + e.PreviousDate.ToShortDateString() + " to " + e.NewDate.ToShortDateString());
        Bind();
    }

    void Cal_ModeChanged(object sender, ModeChangedEventArgs e)
    {
        Show("ModeChanged: " + e.PreviousMode + " to " + e.Mode);
        Bind();
    }

    void Cal_DayClicked(object sender, DateEventArgs e)
    {
        Show("DayClicked: " + e.Date.ToShortDateString());
        Cal.VisibleDate = e.Date;
        Bind();
    }

    void Cal_NavCalendarClicked(object sender, DateEventArgs e)
    {
        Show("NavCalendarClicked: " + e.Date.ToShortDateString());
        Bind();
    }

    void Cal_NeedRebind(object sender, EventArgs e)
    {
        Show("NeedRebind");
        Bind();
    }
</script>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <title>EventCalendar example</title>
</head>
<body>
    <form id="form1" runat="server">
        <p><a href="Default.aspx">pinEdit example</a></p>
        <rn:Toolbar ID="Bar" runat="server" ParentEventCalendarId="Cal" PropertySkin="Toolbar.xml" />
        <rn:NavCalendar ID="Nav" runat="server" ParentEventCalendarId="Cal" ParentToolbarId="Bar" PropertySkin="NavCalendar.xml" ShowDayStatistics="true" />
        <rn:EventCalendar ID="Cal" runat="server" Mode="Month" PropertySkin="EventCalendar.xml"
            OnPrevNextClicked="Cal_PrevNextClicked" OnModeChanged="Cal_ModeChanged" OnDayClicked="Cal_DayClicked"
            OnNavCalendarClicked="Cal_NavCalendarClicked" OnNeedRebind="Cal_NeedRebind">
            <ResourceItems>
                <rn:ResourceItem ResourceValue="room1" ResourceName="Room 1" />
                <rn:ResourceItem ResourceValue="room2" ResourceName="Room 2" />
            </ResourceItems>
        </rn:EventCalendar>
        <p>Arrived: <asp:Label ID="Arrived" runat="server" EnableViewState="false" /></p>
    </form>
</body>
</html>
