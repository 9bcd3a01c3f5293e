using System;
using Rennoria.Web.UI;
using Rennoria.Web.UI.WebControls;

namespace Rennoria.Web.UI
{	
	/// <summary>
	/// Provide basic help method for recurring item
	/// </summary>
	internal class RecurrenceHelper : BaseEventCalendarHelper
	{
		public RecurrenceHelper( EventCalendar parent ) : base( parent )
		{
		}


		/// <summary>
		/// Check if the repeatWeekday string is valid
		/// </summary>
		/// <param name="repeatWeekday"></param>
		/// <returns></returns>
		protected bool IsRepeatWeekdayValid( string repeatWeekday )
		{
			// Accepts "day", "weekday" or "weekendday" in any case. Any other string is accepted
			// as long as it contains a "1".
			if ( string.Compare( repeatWeekday, "day", true ) != 0 &&
				string.Compare( repeatWeekday, "weekday", true ) != 0 &&
				string.Compare( repeatWeekday, "weekendday", true ) != 0 &&
				repeatWeekday.IndexOf( "1" ) < 0 ) 
			{
				return false;
			}
			return true;
		}

	}
}
