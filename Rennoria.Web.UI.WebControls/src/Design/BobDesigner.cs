/*
 * Stands in for the control at design time by returning a fixed instruction string instead of
 * rendered markup, with resizing disabled. An exception while producing that text is turned into
 * the designer's standard error markup.
 */
using System;
using System.Drawing.Design;
using System.IO;
using System.Web.UI;
using System.Web.UI.Design;

namespace Rennoria.Web.UI.WebControls.Design
{
	/// <summary>
	/// Designer that shows a placement hint instead of the control at design time.
	/// </summary>
	[
	SupportsPreviewControl( false )
	]
	internal class BobDesigner : System.Web.UI.Design.ControlDesigner
	{
		public override bool AllowResize
		{
			get
			{
				return false;
			}
		}

		public override void Initialize( System.ComponentModel.IComponent component )
		{
			base.Initialize( component );
			// Asks the designer host to request design-time HTML only after the page has finished
			// loading.
			SetViewFlags( ViewFlags.DesignTimeHtmlRequiresLoadComplete, true );
		}

		public override string GetDesignTimeHtml()
		{
			try
			{
				StringWriter sw = new StringWriter();
				HtmlTextWriter tw = new HtmlTextWriter( sw );
				return "Please place this control below the form markup";
			}
			catch ( Exception ex )
			{
				return GetErrorDesignTimeHtml( ex );
			}
		}
	}
}
