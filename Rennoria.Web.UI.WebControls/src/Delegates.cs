/*
 * Declares the handler signatures for the calendar control's events. Each one pairs a sender or
 * source object with an argument type named after the delegate. NeedRebindEventHandler is the only
 * one that takes plain EventArgs, so its event carries no extra data. The command, event-changed
 * and resource-command handlers name their first parameter source; the rest name it sender.
 */
using System;

namespace Rennoria.Web.UI.WebControls
{
	public delegate void CalendarCommandEventHandler(object source, CalendarCommandEventArgs e);

	public delegate void CalendarItemEventHandler(object sender, CalendarItemEventArgs e);

	public delegate void CellBobCommandEventHandler(object source, CellBobCommandEventArgs e);

	public delegate void ControlEventHandler(object sender, ControlEventArgs e);

	public delegate void DateEventHandler(object sender, DateEventArgs e);

	public delegate void EventChangedEventHandler(object source, EventChangedEventArgs e);

	public delegate void ModeChangedEventHandler(object sender, ModeChangedEventArgs e);

	public delegate void MonthClickedEventHandler(object sender, MonthClickedEventArgs e);

	public delegate void NeedRebindEventHandler(object sender, EventArgs e);

	public delegate void PrevNextClickedEventHandler(object sender, PrevNextClickedEventArgs e);

	public delegate void ResourceCommandEventHandler(object source, ResourceCommandEventArgs e);

	public delegate void ResourceDateEventHandler(object sender, ResourceDateEventArgs e);

	public delegate void ResourceItemEventHandler(object sender, ResourceItemEventArgs e);

	public delegate void WeekClickedEventHandler(object sender, WeekClickedEventArgs e);
}
