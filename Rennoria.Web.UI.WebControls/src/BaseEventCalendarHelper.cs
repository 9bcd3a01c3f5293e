using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Rennoria.Web.UI.WebControls
{
	/// <summary>
	/// BaseEventCalendarHelper.
	/// </summary>
	internal class BaseEventCalendarHelper
	{
		/// <summary>
		/// The parent is stored once at construction and never reassigned, so every property below
		/// reads the calendar's current value on each access rather than a snapshot.
		/// </summary>
		EventCalendar _Parent;
		/// <summary>
		/// Every accessor below dereferences this field, so constructing a helper with a null
		/// parent fails only on first property access, not in the constructor.
		/// </summary>
		protected EventCalendar ParentEventCalendar { get { return _Parent; } }

		/// <summary>
		/// Parent.
		/// </summary>
		protected object Parent
		{
			// Returns the same instance as ParentEventCalendar, typed as object, for callers that
			// need no calendar members.
			get { return ParentEventCalendar;}
		}
		
		/// <summary>
		/// Calendar.
		/// </summary>
		protected System.Globalization.Calendar Calendar
		{
			get {return ParentEventCalendar.Calendar;}
		}
		
		/// <summary>
		/// .ctor.
		/// </summary>
		/// <param name="parent"></param>
		protected BaseEventCalendarHelper(EventCalendar parent)
		{
			// No null check is made here; the parent is taken as given and shared with every other
			// helper built on it.
			_Parent = parent;
		}

		/// <summary>
		/// VisibleDate.
		/// </summary>
		protected DateTime VisibleDate 
		{
			get {return ParentEventCalendar.VisibleDate;}
		}
		
		/// <summary>
		/// ShowStatisticsToolTipOnly.
		/// </summary>
		protected bool ShowStatisticsToolTipOnly
		{
			get { return ParentEventCalendar.ShowStatisticsToolTipOnly; }
		}
		
		/// <summary>
		/// StatisticsToolTipFormat.
		/// </summary>
		protected string StatisticsToolTipFormat
		{
			get { return ParentEventCalendar.StatisticsToolTipFormat; }
		}
		
		/// <summary>
		/// DateTimeFormat.
		/// </summary>
		protected DateTimeFormatInfo DateTimeFormat
		{
			get { return ParentEventCalendar.DateTimeFormat; }
		}
		
		/// <summary>
		/// BorderColor.
		/// </summary>
		protected Color BorderColor
		{
			get { return ParentEventCalendar.BorderColor;}
		}

		/// <summary>
		/// Mode.
		/// </summary>
		protected CalendarMode Mode
		{
			get { return ParentEventCalendar.Mode;}
		}

		/// <summary>
		/// Height.
		/// </summary>
		protected Unit Height
		{
			get { return ParentEventCalendar.Height;}
		}

		/// <summary>
		/// Width.
		/// </summary>
		protected Unit Width
		{
			get { return ParentEventCalendar.Width;}
		}

		/// <summary>
		/// StartWorkDay.
		/// </summary>
		protected DayOfWeek StartWorkDay
		{
			get { return ParentEventCalendar.StartWorkDay;}
		}
		
		/// <summary>
		/// EndWorkDay.
		/// </summary>
		protected DayOfWeek EndWorkDay
		{
			get { return ParentEventCalendar.EndWorkDay;}
		}
		
		protected bool ShowNewLink
		{
			get { return ParentEventCalendar.ShowNewLink;}
		}
		
		protected bool ShowDayOfYear
		{
			get { return ParentEventCalendar.ShowDayOfYear;}
		}
		
		/// <summary>
		/// RenderColumns.
		/// </summary>
		protected int RenderColumns
		{
			get { return ParentEventCalendar.RenderColumns;}
		}
		
		/// <summary>
		/// RenderRows.
		/// </summary>
		protected int RenderRows
		{
			get { return ParentEventCalendar.RenderRows;}
		}
		
		/// <summary>
		/// FirstDay.
		/// </summary>
		protected DateTime FirstDay
		{
			// FirstDay and LastDay, the Display and Data variants, and VisibleDate are separate
			// values on the parent; this class does not relate them to one another.
			get { return ParentEventCalendar.FirstDay;}
		}
		
		/// <summary>
		/// LastDay.
		/// </summary>
		protected DateTime LastDay
		{
			get { return ParentEventCalendar.LastDay;}
		}

		/// <summary>
		/// DisplayFirstDay.
		/// </summary>
		protected DateTime DisplayFirstDay
		{
			get { return ParentEventCalendar.DisplayFirstDay;}
		}
		
		/// <summary>
		/// DisplayLastDay.
		/// </summary>
		protected DateTime DisplayLastDay
		{
			get { return ParentEventCalendar.DisplayLastDay;}
		}

		/// <summary>
		/// FirstDataDay.
		/// </summary>
		protected DateTime FirstDataDay
		{
			get { return ParentEventCalendar.FirstDataDay;}
		}
		
		/// <summary>
		/// LastDataDay.
		/// </summary>
		protected DateTime LastDataDay
		{
			get { return ParentEventCalendar.LastDataDay;}
		}

		/// <summary>
		/// SelectedDate.
		/// </summary>
		protected DateTime SelectedDate
		{
			get { return ParentEventCalendar.SelectedDate;}
		}

		
		/// <summary>
		/// TodaysDate.
		/// </summary>
		protected DateTime TodaysDate
		{
			get { return ParentEventCalendar.TodaysDate;}
		}

		// style related properties

		/// <summary>
		/// IndividualCellHeaderRow.
		/// </summary>
		protected bool IndividualCellHeaderRow
		{
			// Read live from the parent, so a style change on the calendar between two accesses is
			// seen by the helper.
			get { return ParentEventCalendar.IndividualCellHeaderRow;}
		}

		// misc

		/// <summary>
		/// Font.
		/// </summary>
		protected FontInfo Font
		{
			get { return ParentEventCalendar.Font;}
		}

		/// <summary>
		/// NewLinkText.
		/// </summary>
		protected string NewLinkText
		{
			get { return ParentEventCalendar.NewLinkText;}
		}
		
		/// <summary>
		/// NewLinkScript.
		/// </summary>
		protected string NewLinkScript
		{
			get { return ParentEventCalendar.NewLinkScript;}
		}

		// Others

		/// <summary>
		/// ClientID.
		/// </summary>
		protected string ClientID
		{
			get { return ParentEventCalendar.ClientID;}
		}

		/// <summary>
		/// heightSourceObjects.
		/// </summary>
		protected ArrayList heightSourceObjects
		{
			// The six size-alignment lists are returned by reference, not copied, so anything a
			// helper adds to or removes from them changes the parent's own lists and is visible to
			// every other helper sharing that parent.
			get { return ParentEventCalendar.heightSourceObjects;}
		}

		/// <summary>
		/// heightTargetObjects.
		/// </summary>
		protected ArrayList heightTargetObjects
		{
			get { return ParentEventCalendar.heightTargetObjects;}
		}

		/// <summary>
		/// widthSourceObjects.
		/// </summary>
		protected ArrayList widthSourceObjects
		{
			get { return ParentEventCalendar.widthSourceObjects;}
		}

		/// <summary>
		/// widthTargetObjects.
		/// </summary>
		protected ArrayList widthTargetObjects
		{
			get { return ParentEventCalendar.widthTargetObjects;}
		}

		/// <summary>
		/// heightAdjusts.
		/// </summary>
		protected ArrayList heightAdjusts
		{
			// heightAdjusts and widthAdjusts are shared the same way as the source and target
			// lists above.
			get { return ParentEventCalendar.heightAdjusts;}
		}
		
		/// <summary>
		/// widthAdjusts.
		/// </summary>
		protected ArrayList widthAdjusts
		{
			get { return ParentEventCalendar.widthAdjusts;}
		}
	}
}
