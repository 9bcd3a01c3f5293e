using System.Web.UI.Design;

namespace Solberix.Components.Web.pinEdit
{
    /// <summary>
    /// Designer of pinEdit. The editor itself only runs in the browser, so the design surface
    /// shows a box of the control's size with its ID in place of it.
    /// </summary>
    public class pinEditDesign : ControlDesigner
    {
        public override string GetDesignTimeHtml()
        {
            pinEdit oEdit = (pinEdit)Component;

            return "<div style='border: 1px solid #c0c0c0; font-family: arial; font-size: 12px; width: " + oEdit.Width.ToString() + "; height: " + oEdit.Height.ToString() + "'>pinEdit - " + oEdit.ID + "</div>";
        }
    }
}
