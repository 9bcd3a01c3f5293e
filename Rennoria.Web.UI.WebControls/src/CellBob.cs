using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Rennoria.Web.UI.WebControls
{
	
	/// <summary>
	/// Class used as a repeater element. Can recieve a "command" (CalendarCommandName) to communicate with parent control.
	/// </summary>
	public class CellBob : Control, INamingContainer
	{
		/// <summary>
		/// This control will communicate with it's parent via "RaiseBubbleEvent"
		/// </summary>
		protected override bool OnBubbleEvent(object source, EventArgs e)
		{
			// Only command events are wrapped with this cell as the sender and passed on upward;
			// returning true stops the original event from bubbling further.
			if (e is CommandEventArgs)
			{
				CellBobCommandEventArgs cea = new CellBobCommandEventArgs(this, source, (CommandEventArgs)e); 
				this.RaiseBubbleEvent(source, cea); 
				return true;
			}
			// Other events are not handled here and keep bubbling unchanged.
			return false;
		}
	}
}
