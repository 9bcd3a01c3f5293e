/*
 * Adds the client-side resources an EventCalendar needs to its page: a script block that preloads
 * plus and minus images from embedded web resources, a stylesheet link, a global variable holding
 * the appearance folder path, and a startup tag that loads the script library. Register runs these
 * steps in order. Each step checks a page-level key before it registers its markup.
 */
using System.Drawing;
using System.Drawing.Design;
using System.Resources;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Windows.Forms;
using System.Xml.Xsl;



namespace Rennoria.Web.UI
{
	internal class ScriptHelper : Rennoria.Web.UI.WebControls.BaseEventCalendarHelper 
	{
		public ScriptHelper(Rennoria.Web.UI.WebControls.EventCalendar parent) : base(parent)
		{
		}


		/// <summary>
		/// outputs the client scripts to use Rennoria Event Calendar
		/// </summary>
		public void Register()
		{
			RegisterPreLoadImages();
			string stylesheet = Rennoria.Web.UI.WebControls.Util.Path.GetAppearancePath() + "defaultStyle.css";
			Rennoria.Web.UI.WebControls.Util.Path.CheckFilePath(stylesheet, true);
			RegisterStyleFile("defaultStyle", stylesheet);

			string jsFile =	Rennoria.Web.UI.WebControls.Util.Path.GetScriptPath() + "qws_lib.js";
			Rennoria.Web.UI.WebControls.Util.Path.CheckFilePath(jsFile, true);
			// Client script blocks render near the top of the form and startup scripts near its
			// end, so the path variable is defined before the library file loads.
			RegisterAppearancePath();
			RegisterJSFile("RennoriaECLib", jsFile);
		}
		private void RegisterAppearancePath()
		{
			StringBuilder sb =new StringBuilder();
			sb.Append("<script language='javascript' type='text/javascript'>\r\n");
			sb.Append("\r\n");
			sb.Append("var qwsecAppearancePath = \"" + Rennoria.Web.UI.WebControls.Util.Path.GetAppearancePath() + "\";");
			sb.Append("\r\n");
			sb.Append("\r\n</script>");

			// The key includes the calendar ID, so each calendar on a page registers its own
			// block, although every block sets the same global variable.
			string key = "qwsec_" + ParentEventCalendar.ID+"_AppearancePath";
			if (!(ParentEventCalendar.Page.IsClientScriptBlockRegistered(key)))
			{
				ParentEventCalendar.Page.RegisterClientScriptBlock(key, sb.ToString());
			}

		}
		private void RegisterPreLoadImages()
		{
			//preload the images

			StringBuilder sb = new StringBuilder();
			// The image URLs are resolved through the assembly of the calendar's runtime type,
			// where the named resources are embedded.
			string rollImage = ParentEventCalendar.Page.ClientScript.GetWebResourceUrl(ParentEventCalendar.GetType(), "R.A.plus.gif");
			string rollOverImage = ParentEventCalendar.Page.ClientScript.GetWebResourceUrl(ParentEventCalendar.GetType(), "R.A.minus.gif");

			sb.Append("<script type='text/javascript'>\r\n");
            sb.Append("var qwsPlusImg = new Image();\r\n");
            sb.Append("qwsPlusImg.src='" + rollImage + "';");

            sb.Append("var qwsMinusImg = new Image();\r\n");
            sb.Append("qwsMinusImg.src='" + rollOverImage + "';");

            sb.Append("\r\n</script>");

			// This key is fixed, so the images are preloaded at most once per page, however many
			// calendars it holds.
			string key = "qwsec_preloadimages";
			if (!(ParentEventCalendar.Page.IsClientScriptBlockRegistered(key)))
			{
				ParentEventCalendar.Page.RegisterClientScriptBlock(key, sb.ToString());
			}

		}

		/// <summary>
		/// Emits a script tag whose src is the given path, as a startup script.
		/// </summary>
		private void RegisterJSFile(string scriptKey, string filename)
		{
			//script source is obtained via url

			if (!(ParentEventCalendar.Page.IsStartupScriptRegistered(scriptKey)))
			{
				string script = "<script src=\"" + filename + "\" type=\"text/javascript\"></script>";
				ParentEventCalendar.Page.RegisterStartupScript(filename, script);
			}
		}
		/// <summary>
		/// Emits a stylesheet link tag as a client script block, so it renders near the top of the
		/// form.
		/// </summary>
		private void RegisterStyleFile(string scriptKey, string filename)
		{
			//same as RegisterJSFile, but no script/endscript tags.

			//check if already registered
			if (!(ParentEventCalendar.Page.IsClientScriptBlockRegistered(scriptKey)))
			{
				string script = "<link href=\"" + filename + "\" type=\"text/css\" rel=\"stylesheet\" />";
				ParentEventCalendar.Page.RegisterClientScriptBlock(filename, script);
			}
		}
	}
}
