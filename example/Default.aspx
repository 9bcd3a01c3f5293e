<%@ Page Language="C#" ValidateRequest="false" %>
<%@ Register TagPrefix="pin" Namespace="Solberix.Components.Web.pinEdit" Assembly="Solberix.Components.Web.pinEdit" %>
<script runat="server">
    // Shows what the editor posted, as source, whenever its content changed.
    void Editor_Change(object sender, EventArgs e)
    {
        Result.Text = Server.HtmlEncode(Editor.Text);
    }
</script>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <title>pinEdit example</title>
</head>
<body>
    <form id="form1" runat="server">
        <p><a href="Calendar.aspx">EventCalendar example</a></p>
        <pin:pinEdit ID="Editor" runat="server" Width="600px" Height="250px" Text="Edit this text." OnChange="Editor_Change" />
        <p><asp:Button ID="Submit" runat="server" Text="Submit" /></p>
        <p>Changed text: <asp:Label ID="Result" runat="server" EnableViewState="false" /></p>
    </form>
</body>
</html>
