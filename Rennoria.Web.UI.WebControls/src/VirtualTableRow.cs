/*
 * Builds a table row in memory that renders as a TR element: attributes collect in a detached
 * AttributeCollection and children in an ArrayList, and RenderControl writes the attributes, opens
 * the tag, renders each child by its type, then closes the tag.
 */
using System; 

using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Rennoria.Web.UI.WebControls 
{
	/// <summary>
	/// This is a class to simulate an HTML row ('TR' tag).
	/// You can add TableCell, CalendarItem or WebControl into the 'Controls' property
	/// </summary>
	internal class VirtualTableRow
	{
		private ArrayList _Controls;
		public ArrayList Controls
		{
			get
			{
				if (this._Controls == null)
				{
					this._Controls = new ArrayList();
				}
				return this._Controls;
			}
		}

		private AttributeCollection _Attributes;
		public AttributeCollection Attributes
		{
			get
			{
				if (this._Attributes == null)
				{
					this._Attributes = new AttributeCollection(new StateBag());
				}
				return this._Attributes;
			}
		}
		public void RenderControl(HtmlTextWriter writer)
		{
			if (this.Attributes.Count > 0)
			{
				// Attributes must be added before RenderBeginTag, because HtmlTextWriter attaches
				// pending attributes to the next tag it opens.
				this.Attributes.AddAttributes(writer);
			}

			writer.RenderBeginTag(HtmlTextWriterTag.Tr);

			foreach (object c in this.Controls)
			{
				if (c is TableCell)
				{
					((TableCell)c).RenderControl(writer);
				}
				else if (c is CalendarItem)
				{
					((CalendarItem)c).Render(writer);
				}
				else if (c is WebControl)
				{
					((WebControl)c).RenderControl(writer);
				}
				else
				{
					throw new Exception("Invalid control.");
				}
			}
			writer.RenderEndTag();
		}
	}
}
