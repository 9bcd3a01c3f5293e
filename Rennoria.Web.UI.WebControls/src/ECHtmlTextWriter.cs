/*
 * Wraps an existing HtmlTextWriter in a subclass that adds no behavior of its own.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Rennoria.Web.UI.WebControls
{
	internal class ECHtmlTextWriter: System.Web.UI.HtmlTextWriter
	{
		public ECHtmlTextWriter(HtmlTextWriter writer): base(writer)
		{
		}
	}
}
