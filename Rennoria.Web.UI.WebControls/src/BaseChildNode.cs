using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Rennoria.Web.UI.WebControls
{
	/// <summary>
	/// Base of the entries a calendar holds (CalendarItem, HolidayItem, ResourceItem). An entry is
	/// a naming container that the calendar's templates are instantiated into. It keeps its data in
	/// ViewState and exposes that state through IStateManager, so the collection that owns it can
	/// save it and rebuild it on postback. The calendar draws it by calling Render.
	/// </summary>
	[ToolboxItem(false)]
	public abstract class BaseChildNode : WebControl, INamingContainer, IStateManager, ICloneable
	{
		protected BaseChildNode() : base() {}

		/// <summary>
		/// Gets the object the entry belongs to. This hides Control.Parent; the control tree still
		/// uses its own parent.
		/// </summary>
		public new abstract object Parent
		{
			get;
		}

		/// <summary>
		/// Returns a new, empty instance of the runtime type. Subclasses copy their own properties
		/// into it.
		/// </summary>
		public virtual object Clone()
		{
			return Activator.CreateInstance(this.GetType());
		}

		/// <summary>
		/// Draws the entry with the designer markup at design time and the normal markup otherwise.
		/// This hides Control.Render rather than overriding it, so RenderControl still goes through
		/// WebControl.Render and does not come back here.
		/// </summary>
		internal new void Render(HtmlTextWriter writer)
		{
			if (DesignMode)
			{
				RenderDesigner(writer);
			}
			else
			{
				RenderNormal(writer);
			}
		}

		protected abstract void RenderNormal(HtmlTextWriter writer);

		protected abstract void RenderDesigner(HtmlTextWriter writer);

		/// <summary>
		/// Marks every value as changed, so the next save includes the whole state. Style values
		/// (CssClass, colours, Width) set before tracking began are only saved once they are set
		/// again while tracking, so the style is copied onto itself.
		/// </summary>
		internal void SetViewStateDirty()
		{
			ViewState.SetDirty(true);
			if (ControlStyleCreated)
			{
				ControlStyle.CopyFrom(ControlStyle);
			}
		}

		#region IStateManager

		/// <summary>
		/// Control keeps these members protected. They are forwarded here for the collections.
		/// </summary>
		bool IStateManager.IsTrackingViewState
		{
			get
			{
				return IsTrackingViewState;
			}
		}

		void IStateManager.LoadViewState(object savedState)
		{
			LoadViewState(savedState);
		}

		object IStateManager.SaveViewState()
		{
			return SaveViewState();
		}

		void IStateManager.TrackViewState()
		{
			TrackViewState();
		}

		#endregion
	}
}
