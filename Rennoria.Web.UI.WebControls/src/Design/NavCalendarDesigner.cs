using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.UI.Design;

namespace Rennoria.Web.UI.WebControls.Design
{
	/// <summary>
	/// Design-time support that lets the calendar be resized and redrawn on demand.
	/// </summary>
	internal class NavCalendarDesigner 
		: ControlDesigner
	{
		private DesignerVerbCollection _Verbs;

		/// <summary>
		/// Gets a value indicating whether the control can be resized by the user when
		/// in design view.
		/// </summary>
		public override bool AllowResize 
		{
			get 
			{ 
				return true; 
			}
		}
		/// <summary>
		/// Initializes the designer and loads zero or more components to associate with the designer.
		/// </summary>
		/// <param name="component">The associated Navigation Calendar.</param>
		public override void Initialize(IComponent component)
		{
			base.Initialize (component);

			// See if we need to call the GetDesignTimeHtml twice
			SetViewFlags(ViewFlags.DesignTimeHtmlRequiresLoadComplete, true);
		}
		/// <summary>
		/// Gets the designer verbs, holding a single Refresh verb.
		/// </summary>
		public override DesignerVerbCollection Verbs 
		{
			get 
			{
				// Built once and reused, so the same Refresh verb is returned each time.
				if (_Verbs == null) 
					_Verbs = new DesignerVerbCollection(new DesignerVerb[] 
						{ new DesignerVerb("Refresh", new EventHandler(OnRefresh)) } );
				return _Verbs;
			}
		}

		private void OnRefresh(object sender, EventArgs e) 
		{
			// Rebuilds the design-time HTML so the design surface reflects the control's current
			// properties.
			UpdateDesignTimeHtml();
		}


	}
}
