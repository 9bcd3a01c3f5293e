using System;
using System.Collections.Specialized;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Rennoria.Web.UI.WebControls
{
	/// <summary>
	/// Provides a standard UI and base intrinsic functions for all controls.
	/// </summary>
	public abstract class BaseWebControl : WebControl , INamingContainer, IPostBackEventHandler, IPostBackDataHandler
	{
		/// <summary>
		/// Site is null outside a designer host, so at run time this always returns false.
		/// </summary>
		protected bool IsDesignMode
		{
			get
			{
				if (Site == null)
				{
					return false;
				}
				return Site.DesignMode;
			}
		}

		#region IPostBackDataHandler interface

		protected virtual bool LoadPostData(string postDataKey, NameValueCollection postCollection) 
		{
			// Child controls must exist before the base control can look for post data in them;
			// the base class itself reports no change.
			this.EnsureChildControls();	//Needs to search its child controls for its PostData.
			return false;
		}

		protected virtual void RaisePostDataChangedEvent() 
		{
		}

		#endregion IPostBackData Members

		#region IPostBackEventHandler interface

		protected virtual void RaisePostBackEvent(string eventArgument) 
		{
		}
		
		#endregion IPostBackEventHandler interface

		#region Interface maps to member function.

		/// <summary>
		/// These explicit interface implementations forward to protected virtual members so derived
		/// controls can override them without re-implementing the interfaces.
		/// </summary>
		bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			return LoadPostData(postDataKey, postCollection);
		}	

		void IPostBackDataHandler.RaisePostDataChangedEvent()
		{
			RaisePostDataChangedEvent();
		}
		

		void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
		{
			RaisePostBackEvent(eventArgument);
		}
		#endregion

		protected string GetViewStateOfPage(Page page)
		{
			return null;
		}

		protected string newGetViewStateOfPage(Page page)
		{
			// The page's private render flag is cleared so that the page can be rendered a second
			// time, and it is set again after rendering.
			Util.SetPrivateField(page, typeof(Page), "_fOnFormRenderCalled", false);
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			StringWriter sw = new StringWriter(sb);
			HtmlTextWriter writer = new HtmlTextWriter(sw);
			page.RenderControl(writer);
			string szPage = sb.ToString();
			// The offset of 26 skips the matched prefix, which ends with the opening quote, so the substring
			// starts at the first character of the view state value.
			int nPos1 = szPage.IndexOf("name=\"__VIEWSTATE\" value=\"") + 26;
			int nPos2 = szPage.IndexOf("\"", nPos1);
			Util.SetPrivateField(page, typeof(Page), "_fOnFormRenderCalled", true);
			return szPage.Substring(nPos1, nPos2 - nPos1);
		}
	}
}
