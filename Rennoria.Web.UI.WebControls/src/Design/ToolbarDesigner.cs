using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.Design.WebControls;
using System.Web.UI.Design;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace Rennoria.Web.UI.WebControls.Design
{
	/// <summary>
	/// Design-time support for the toolbar: resizing is allowed, and a Refresh verb regenerates the
	/// design-time HTML.
	/// </summary>
	internal class ToolbarDesigner:  ControlDesigner
	{

		// Data members to store current state.
		private DesignerVerbCollection _Verbs;

		public override bool AllowResize
		{
			get
			{
				return true;
			}
		}
		
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
				
			// Defers design-time rendering until the page has finished loading, so the toolbar is
			// drawn from its loaded state.
			SetViewFlags(ViewFlags.DesignTimeHtmlRequiresLoadComplete, true);
		}
		
		public override DesignerVerbCollection Verbs 
		{
			// Define the Refresh entry in the designer's context menu
			get 
			{
				// Built once and cached, so the context menu reuses the same verb collection.
				if (_Verbs == null) 
				{
					// Create the new verb.
					DesignerVerb refreshVerb = new DesignerVerb("Refresh", 
						new EventHandler(OnRefresh));
					
					// Add the new verb to the collection.
					_Verbs = new DesignerVerbCollection(new DesignerVerb[] {refreshVerb});
				}
				return _Verbs;
			}
		}
		
		private void OnRefresh(Object sender, EventArgs e)
		{
			// Refresh designer.
			UpdateDesignTimeHtml();
		}
		
	}
}
