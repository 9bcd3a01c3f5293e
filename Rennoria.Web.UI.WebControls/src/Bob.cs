/*
 * Renders the popup bubble for the calendar, which starts hidden. First comes an inline style
 * block, then a script block that passes the image folder to client script as the global
 * qwsbobImagePath. Last come two absolutely positioned divs: an arrow, and a three-by-three table
 * frame around the content div qwsbobmain. Render calls RenderStyle and then RenderBob, and both
 * the script and the corner images read ImagePath, so the path in effect at Render is the one
 * written to the page.
 */
namespace Rennoria.Web.UI.WebControls
{
using System;
using System.Web;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing.Design;
using System.Drawing;
using System.Resources;
using System.Web.SessionState;


[ToolboxItem(true)]
[ParseChildren(true)]
[ToolboxBitmapAttribute(typeof(Bob))]
[Designer(typeof(Rennoria.Web.UI.WebControls.Design.BobDesigner))]
public sealed class Bob : Control
{
    /// <summary>
    /// Relative path that already ends in a slash, the same form the ImagePath setter produces,
    /// because file names such as spacer.gif are appended to it directly.
    /// </summary>
    private string imagePath = "Rennoria_EventCalendar_AdditionalFiles/Appearance/bob/";


    /// <summary>
    /// Gets or sets the path of the bubble images.
    /// </summary>
    /// <value>The image path.</value>
    public string ImagePath
    {
        // Normalizes the value so file names can be concatenated onto it: for example images\bob
        // becomes images/bob/. An empty string becomes "/", and a null value throws from Replace.
        set
        {
            // ie doesn't allow backslashes in images path
            imagePath = value.Replace("\\", "/");
            
            // corecting path
            if( !imagePath.EndsWith("/") )
            {
                imagePath += "/";
            }
            
        }
        get { return imagePath; }
    }
    

    /// <summary>
    /// The style block and the script variable are written before the bubble markup, and the
    /// surrounding HTML comments mark where this control's output starts and ends in the page
    /// source.
    /// </summary>
    protected override void Render(HtmlTextWriter writer)
    {
        writer.Write("<!-- Rennoria Bob -->");

        RenderStyle(writer);
        
        writer.WriteLine("<script language=\"javascript\" type=\"text/javascript\">");
        writer.WriteLine("<!--");
        // ImagePath is written exactly as stored, between double quotes.
        writer.WriteLine("var qwsbobImagePath = \"" + ImagePath + "\";");
        writer.WriteLine("// -->");
        writer.Write("</script>");
        
        RenderBob(writer);

        writer.Write("<!-- Rennoria Bob End -->");

    }


    private void RenderStyle(HtmlTextWriter writer)
    {
        writer.WriteLine("<style>");
        writer.WriteLine(".qwsbobtitle { BACKGROUND-COLOR: white }");
        writer.WriteLine(".qwsbobmain { BACKGROUND-COLOR: white }");
        writer.WriteLine(".highlight { BACKGROUND-COLOR: #ccccee }");

        writer.WriteLine("</style>");
    }

    /// <summary>
    /// Both divs start with display none, and the arrow gets z-index 999 so it sits above the
    /// bubble at 998. Each div and cell carries an id beginning with qwsbob, which client script
    /// can use to find it.
    /// </summary>
    private void RenderBob(HtmlTextWriter writer)
    {
        // arrow
        writer.Write("<div class=\"transp\" id=\"qwsbobarrow\"" +							// div styles
                           " style=\"DISPLAY: none; Z-INDEX: 999; POSITION: absolute\"></div>");

        writer.Write("<div class=\"transp\" id=\"qwsbob\"" +							// div styles
                           " style=\"DISPLAY: none; Z-INDEX: 998; POSITION: absolute\">" +	// end of opening div tag
                           "<table cellSpacing=\"0\" cellPadding=\"0\" border=\"0\"><tr>");

        // line 1
        writer.Write("<td id=\"qwsbobtl\"><IMG height=\"29\" src=\"" + ImagePath + "spacer.gif\" width=\"29\"></td>");
        writer.Write("<td class=\"qwsbobt\" id=\"qwsbobt\">&nbsp;</td>");
        writer.Write("<td id=\"qwsbobtr\"><IMG height=\"29\" src=\"" + ImagePath + "spacer.gif\" width=\"39\"></td>");
        writer.Write("</tr><tr>");

        // line 2
        writer.Write("<td class=\"qwsbobl\" id=\"qwsbobl\">&nbsp;</td>");
        // The middle cell holds qwsbobmain, the only content area, with all padding and margin
        // zeroed and 100% height; RenderStyle gives it a white background.
        writer.Write("<td>" + "<div class=\"qwsbobmain\" id=\"qwsbobmain\"" +
                           " style=\"PADDING-RIGHT: 0px; PADDING-LEFT: 0px;" +
                           " PADDING-BOTTOM: 0px; MARGIN: 0px;" +
                           " PADDING-TOP: 0px; HEIGHT: 100%\"></div>" + "</td>");
        writer.Write("<td class=\"qwsbobr\" id=\"qwsbobr\">&nbsp;</td>");
        writer.Write("</tr><tr>");

        // line 3
        writer.Write("<td id=\"qwsbobbl\"><IMG height=\"39\" src=\"" + ImagePath + "spacer.gif\" width=\"29\"></td>");
        writer.Write("<td class=\"qwsbobb\" id=\"qwsbobb\">&nbsp;</td>");
        writer.Write("<td id=\"qwsbobbr\"><IMG height=\"39\" src=\"" + ImagePath + "spacer.gif\" width=\"39\"></td>");
        writer.Write("</tr></table></div>");        // end of html tags

        // An empty div with id qwshl0 is written after the bubble; nothing in this class fills it.
        writer.Write("<div id=\"qwshl0\"></div>");
    }
}
}
