using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;

namespace Rennoria.Web.UI.WebControls
{

	/// <summary>
	/// A lightweight table whose rows live in its own ArrayList instead of the control tree. Only
	/// VirtualTableRow entries are allowed; anything else throws when rendered.
	/// </summary>
	internal class VirtualTable : Control 
	{
		private ArrayList _Controls = null;

		public ArrayList Controls
		{
			get
			{
				if(_Controls == null)
				{
					_Controls = new ArrayList();
				}
				return _Controls;
			}
		}

		private Unit _Width = Unit.Empty;
		public Unit Width
		{
			get
			{
				return _Width;
			}
			set
			{
				_Width = value;
			}
		}
		
		private Unit _Height = Unit.Empty;
		public Unit Height
		{
			get
			{
				return _Height;
			}
			set
			{
				_Height = value;
			}
		}

		protected override void Render(HtmlTextWriter writer)
		{
			// Height and width attributes are written only when they have been set.
			if(Height != Unit.Empty)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Height, Height.ToString());
			}
			if(Width != Unit.Empty)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Width, Width.ToString());
			}
            writer.RenderBeginTag(HtmlTextWriterTag.Table);
			foreach(object item in Controls)
			{
				if(item is VirtualTableRow)
				{
					((VirtualTableRow)item).RenderControl(writer);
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
