using System.Web.UI;

// Images served through ClientScript.GetWebResourceUrl; the names are those of the embedded
// resources (see the csproj).
[assembly: WebResource("R.A.spacer.gif", "image/gif")]
[assembly: WebResource("R.A.plus.gif", "image/gif")]
[assembly: WebResource("R.A.minus.gif", "image/gif")]
[assembly: WebResource("R.A.scrl_left.gif", "image/gif")]
[assembly: WebResource("R.A.scrl_right.gif", "image/gif")]
[assembly: WebResource("R.A.recurrence.gif", "image/gif")]
