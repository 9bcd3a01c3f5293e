/*
 * Exposes the general settings of the calendar control and works out which date range it shows.
 * Most settings keep their value in ViewState and, when nothing is stored, fall back to a matching
 * _Default field, so the control remembers them across postbacks. FirstDay and LastDay combine
 * Mode, VisibleDate, the work-day bounds and the per-mode option groups into the start and end of
 * the shown range. The internal data, display and statistics days layer on top of that range: each
 * returns a stored override when one exists and otherwise falls back to the computed range. Styles
 * are created on first read, while templates and item collections are held in plain fields.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing.Design;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Windows.Forms;
using System.Xml.Serialization;
using Rennoria.Web.UI.WebControls.Design;

namespace Rennoria.Web.UI.WebControls {
	public sealed partial class EventCalendar : BaseWebControl {
		#region General properties
		/// <summary>
		/// Setting a non-empty name also rebuilds CultureInfo as a specific culture, so a neutral
		/// name such as "fr" becomes "fr-FR". An empty string is stored, but CultureInfo keeps its
		/// previous value.
		/// </summary>
		[ResDescription("ATT_General_Culture")]
		[DefaultValue("")]
		public string Culture {
			// Every simple property in this file reads this way: a value stored in ViewState wins,
			// and otherwise the matching _Default field is returned without being written back.
			get {
				object obj = ViewState["Culture"];
				if(obj != null) return (string) obj;
				return _DefaultCulture;
			}
			set {
				ViewState["Culture"] = value;
				ViewState.SetItemDirty("Culture", true);
				if(value.Length > 0) {
					try{
						CultureInfo = System.Globalization.CultureInfo.CreateSpecificCulture(value);
					}catch {
						// A name that CreateSpecificCulture rejects does not reach the caller; the
						// current thread culture's specific culture is used instead.
						CultureInfo = System.Globalization.CultureInfo.CreateSpecificCulture(System.Globalization.CultureInfo.CurrentCulture.Name);
					}
				}
			}
		}

		[DefaultValue(false)]
		[ResDescription("ATT_General_IsAdmin")]
		public bool IsAdmin {
			get {
				object obj = ViewState["IsAdmin"];
				if(obj != null) return (bool) obj;
				return _DefaultIsAdmin;
			}
			set {
				ViewState["IsAdmin"] = value;
				ViewState.SetItemDirty("IsAdmin", true);
			}
		}

		/// <summary>
		/// FirstDay and LastDay compare StartWorkDay and EndWorkDay by their enum numbers (Sunday 0
		/// to Saturday 6). A day counts as a work day when its number lies between the two, so the
		/// start is expected to be numerically no greater than the end.
		/// </summary>
		[ResDescription("ATT_General_StartWorkDay")]
		[DefaultValue(DayOfWeek.Monday)]
		public DayOfWeek StartWorkDay {
			get {
				object obj = ViewState["StartWorkDay"];
				if(obj != null) return (DayOfWeek) obj;
				return _DefaultStartWorkDay;
			}
			set {
				if((int)value < (int)DayOfWeek.Sunday && (int)value > (int)DayOfWeek.Saturday) {
					string msg = AssemblyResourceManager.GetString("EX_InvalidDayOfWeek");
					throw new ArgumentException(msg);
				}
				ViewState["StartWorkDay"] = value;
				ViewState.SetItemDirty("StartWorkDay", true);
			}
		}

		/// <summary>
		/// Upper bound of the work-day window. With the defaults Monday..Friday, the days 1 through
		/// 5 count as work days.
		/// </summary>
		[DefaultValue(DayOfWeek.Friday)]
		[ResDescription("ATT_General_EndWorkDay")]
		public DayOfWeek EndWorkDay {
			get {
				object obj = ViewState["EndWorkDay"];
				if(obj != null) return (DayOfWeek) obj;
				return _DefaultEndWorkDay;
			}
			set {
				if((int)value < (int)DayOfWeek.Sunday && (int)value > (int)DayOfWeek.Saturday) {
					string msg = AssemblyResourceManager.GetString("EX_InvalidDayOfWeek");
					throw new ArgumentException(msg);
				}
				ViewState["EndWorkDay"] = value;
				ViewState.SetItemDirty("EndWorkDay", true);
			}
		}
		[DefaultValue("More...")]
		[ResDescription("ATT_General_MoreText")]
		public string MoreText {
			get {
				object obj = ViewState["MoreText"];
				if(obj != null) return (string) obj;
				return _DefaultMoreText;
			}
			set {
				ViewState["MoreText"] = value;
				ViewState.SetItemDirty("MoreText", true);
			}
		}
		[ResDescription("ATT_General_ShowNewLink")]
		[DefaultValue(false)]
		[Category("Appearance")]
		public bool ShowNewLink {
			get {
				object obj = ViewState["ShowNewLink"];
				if(obj != null) return (bool) obj;
				return _DefaultShowNewLink;
			}
			set {
				ViewState["ShowNewLink"] = value;
				ViewState.SetItemDirty("ShowNewLink", true);
			}
		}
		[ResDescription("ATT_General_NewLinkText")]
		[DefaultValue("New")]
		public string NewLinkText {
			get {
				object obj = ViewState["NewLinkText"];
				if(obj != null) return (string) obj;
				return _DefaultNewLinkText;
			}
			set {
				ViewState["NewLinkText"] = value;
				ViewState.SetItemDirty("NewLinkText", true);
			}
		}
		[DefaultValue("")]
		[ResDescription("ATT_General_NewLinkScript")]
		public string NewLinkScript {
			get {
				object obj = ViewState["NewLinkScript"];
				if(obj != null) return (string) obj;
				return _DefaultNewLinkScript;
			}
			set {
				ViewState["NewLinkScript"] = value;
				ViewState.SetItemDirty("NewLinkScript", true);
			}
		}
		[ResDescription("ATT_General_ShowDayOfYear")]
		[DefaultValue(false)]
		[Category("Appearance")]
		public bool ShowDayOfYear {
			get {
				object obj = ViewState["ShowDayOfYear"];
				if(obj != null) return (bool) obj;
				return _DefaultShowDayOfYear;
			}
			set {
				ViewState["ShowDayOfYear"] = value;
				ViewState.SetItemDirty("ShowDayOfYear", true);
			}
		}

		/// <summary>
		/// Stored as given, time of day included. Nothing in this file reads it.
		/// </summary>
		[Description("Gets or sets the selected date.")]
		public System.DateTime SelectedDate {
			get {
				object obj = ViewState["SelectedDate"];
				if(obj != null) return (System.DateTime) obj;
				return _DefaultSelectedDate;
			}
			set {
				ViewState["SelectedDate"] = value;
				ViewState.SetItemDirty("SelectedDate", true);
			}
		}

		/// <summary>
		/// Fallback date for VisibleDate when none is stored, and for FirstDay and LastDay when
		/// their fields still hold the MinValue or MaxValue sentinels.
		/// </summary>
		[Browsable(false)]
		[ResDescription("ATT_General_TodaysDate")]
		public System.DateTime TodaysDate {
			get {
				object obj = ViewState["TodaysDate"];
				if(obj != null) return (System.DateTime) obj;
				return _DefaultTodaysDate;
			}
			set {
				ViewState["TodaysDate"] = value;
				ViewState.SetItemDirty("TodaysDate", true);
			}
		}

		/// <summary>
		/// Anchor date from which FirstDay and LastDay derive the visible range.
		/// </summary>
		[ResDescription("ATT_General_VisibleDate")]
		public System.DateTime VisibleDate {
			get {
				object obj = ViewState["VisibleDate"];
				// With nothing stored, this yields midnight of TodaysDate.
				if(obj == null) return TodaysDate.Date;
				// TimelinePro keeps the time of day because its Second, Minute and Hour timescales
				// start the range inside a day. Every other mode drops the time.
				if(Mode == CalendarMode.TimelinePro) return (System.DateTime) obj;
				return ((System.DateTime)obj).Date;
			}
			set {
				ViewState["VisibleDate"] = value;
				ViewState.SetItemDirty("VisibleDate", true);
			}
		}

		/// <summary>
		/// FirstDay, LastDay, VisibleDate and the Display days all branch on this value, so
		/// changing it changes the computed range on the next read.
		/// </summary>
		[ResDescription("ATT_General_Mode")]
		[DefaultValue(CalendarMode.Month)]
		public CalendarMode Mode {
			get {
				object obj = ViewState["Mode"];
				if(obj != null) return (CalendarMode) obj;
				return _DefaultMode;
			}
			set {
				// This range check relies on FullYear and TimelinePro being the lowest and highest
				// CalendarMode values.
				if((int)value < (int)CalendarMode.FullYear || (int)value > (int)CalendarMode.TimelinePro)
				{
					string msg = AssemblyResourceManager.GetString("EX_InvalidCalendarMode");
					throw new ArgumentException(msg);
				}
				ViewState["Mode"] = value;
				ViewState.SetItemDirty("Mode", true);
			}
		}

		[Category("DataFields")]
		[ResDescription("ATT_General_AutoSpan")]
		[DefaultValue(false)]
		public bool AutoSpan {
			get {
				object obj = ViewState["AutoSpan"];
				if(obj != null) return (bool) obj;
				return _DefaultAutoSpan;
			}
			set {
				ViewState["AutoSpan"] = value;
				ViewState.SetItemDirty("AutoSpan", true);
			}
		}

		[ResDescription("ATT_General_ScrollbarCssClass")]
		[DefaultValue("")]
		[Category("Appearance")]
		public string ScrollbarCssClass {
			get {
				object obj = ViewState["ScrollbarCssClass"];
				if(obj != null) return (string) obj;
				return _DefaultScrollbarCssClass;
			}
			set {
				ViewState["ScrollbarCssClass"] = value;
				ViewState.SetItemDirty("ScrollbarCssClass", true);
			}
		}

		/// <summary>
		/// Computes the first instant of the visible range and caches it in _firstDay. LastDay
		/// reads that field directly after calling this getter. A mode that matches no case leaves
		/// whatever value the field already held.
		/// </summary>
		[Browsable(false)]
		public DateTime FirstDay { 
			get {
				switch(Mode) {
					case CalendarMode.FullYear:
					case CalendarMode.Year:
						// The range starts at Year.StartMonth; when that month lies after the
						// visible month, it belongs to the previous year. With StartMonth 4 and a
						// visible month of 2, the code goes back one year and forward 2 months,
						// landing on April 1 of the prior year.
						if(Year.StartMonth > Calendar.GetMonth(VisibleDate)) {
							_firstDay = Util.DateTimeUtil.GetFirstDayOfMonth(Calendar.AddMonths(Calendar.AddYears(VisibleDate, -1), Year.StartMonth - Calendar.GetMonth(VisibleDate)), Calendar);
						}else {
							_firstDay = Util.DateTimeUtil.GetFirstDayOfMonth(Calendar.AddMonths(VisibleDate, Year.StartMonth - Calendar.GetMonth(VisibleDate)), Calendar);
						}
						break;
					case CalendarMode.MultiMonths:
					case CalendarMode.Month:
						_firstDay = Util.DateTimeUtil.GetFirstDayOfMonth(VisibleDate, Calendar);
						if(MonthWeek.ShowWorkDaysOnly) {
							// Skips forward past non-work days, so a month starting on a Saturday
							// begins at Monday the 3rd when the window is Monday..Friday.
							while(Calendar.GetDayOfWeek(_firstDay) < StartWorkDay || Calendar.GetDayOfWeek(_firstDay) > EndWorkDay) {
								_firstDay = Calendar.AddDays(_firstDay, 1);
							}
						}
						if(!MonthWeek.ShowCurrentMonthDaysOnly) {
							// Steps back to the culture's first day of the week. With Monday (1)
							// as the first day: a month starting Wednesday (3) gives 1-3 = -2, two
							// days back. A month starting Sunday (0) gives 1, which becomes -6, so
							// the range starts on the preceding Monday.
							int offset = (int)DateTimeFormat.FirstDayOfWeek - (int)Calendar.GetDayOfWeek(_firstDay);
							if(offset > 0) offset -= 7;
							_firstDay = Calendar.AddDays(_firstDay, offset);
							if(MonthWeek.ShowWorkDaysOnly) {
                                // After snapping to the week start, the start moves forward by
                                // StartWorkDay's number. With Sunday as the week start and Monday
                                // as StartWorkDay, that is one day, so the range begins on Monday.
                                _firstDay = Calendar.AddDays(_firstDay, (int)StartWorkDay);
							}
						}
						break;
					case CalendarMode.WorkWeek:
					case CalendarMode.Week:
					case CalendarMode.OutlookWeek:
						if(MonthWeek.ShowWorkDaysOnly) {
							while(Calendar.GetDayOfWeek(VisibleDate) < StartWorkDay || Calendar.GetDayOfWeek(VisibleDate) > EndWorkDay) {
								// Writes the advanced date back through the VisibleDate setter,
								// which stores it in ViewState. Reading FirstDay in these modes
								// can therefore change VisibleDate for later reads and postbacks.
								VisibleDate = Calendar.AddDays(VisibleDate.Date, 1);
							}
						}
						// Same week-start arithmetic as the month branch, applied to the (possibly
						// advanced) visible date.
						int v = (int)DateTimeFormat.FirstDayOfWeek - (int)Calendar.GetDayOfWeek(VisibleDate);
						if(v > 0) v -= 7;
						_firstDay = Calendar.AddDays(VisibleDate.Date, v);
						if(MonthWeek.ShowWorkDaysOnly) {
                            _firstDay = Calendar.AddDays(_firstDay, (int)StartWorkDay);
						}
						break;
					case CalendarMode.Day:
					case CalendarMode.ResourceDay:
					case CalendarMode.GridDay:
						_firstDay = VisibleDate.Date;
						break;
					case CalendarMode.Timeline:
						_firstDay = VisibleDate.Date;
						if(Timeline.ShowWorkDaysOnly) {
							while(Calendar.GetDayOfWeek(_firstDay) < StartWorkDay || Calendar.GetDayOfWeek(_firstDay) > EndWorkDay) {
								_firstDay = Calendar.AddDays(_firstDay, 1);
							}
						}
						break;
					case CalendarMode.TimelinePro:
						// The start is truncated to the timescale unit. The Week, Month and Year
						// scales use the DateTimeUtil helpers on the date part.
						switch(TimelinePro.Timescale) {
							case Timescale.Second:
								_firstDay = VisibleDate;
								break;
							case Timescale.Minute:
								// Subtracts only the whole seconds, so 10:37:12 becomes 10:37:00.
								_firstDay = Calendar.AddSeconds(VisibleDate, -Calendar.GetSecond(VisibleDate));
								break;
							case Timescale.Hour:
								// Rebuilds the value from midnight plus the hour, dropping minutes
								// and seconds: 10:37:12 becomes 10:00:00.
								_firstDay = Calendar.AddHours(VisibleDate.Date, Calendar.GetHour(VisibleDate));
								break;
							case Timescale.NotSet:
							case Timescale.Day:
							case Timescale.DayName:
								_firstDay = VisibleDate.Date;
								break;
							case Timescale.Week:
								_firstDay = Util.DateTimeUtil.GetFirstDayOfWeek(VisibleDate.Date, Calendar);
								break;
							case Timescale.Month:
								_firstDay = Util.DateTimeUtil.GetFirstDayOfMonth(VisibleDate.Date, Calendar);
								break;
							case Timescale.Year:
								_firstDay = Util.DateTimeUtil.GetFirstDayOfYear(VisibleDate.Date, Calendar);
								break;
						}
						break;
				}
				// MinValue is treated as "not computed" and replaced by TodaysDate.
				if(_firstDay != DateTime.MinValue) return _firstDay;
				return TodaysDate;
			}
		}

		/// <summary>
		/// Computes the last instant of the visible range. Most branches end one second before the
		/// next day, so a range ending Sunday returns Sunday 23:59:59.
		/// </summary>
		[Browsable(false)]
		public DateTime LastDay { 
			get {
				// Reading FirstDay here also refreshes _firstDay, which the Week, WorkWeek and
				// OutlookWeek branches use directly below. This line must stay ahead of the
				// switch.
				_lastDay = FirstDay;
				switch(Mode) {
					case CalendarMode.FullYear:
					case CalendarMode.Year:
						// Mirrors FirstDay: an end month earlier than the visible month belongs to
						// the next year. With EndMonth 3 and a visible month of 5, the code adds a
						// year and then -2 months, giving the last day of March in the following
						// year.
						if(Year.EndMonth < Calendar.GetMonth(VisibleDate)) {
							_lastDay = Util.DateTimeUtil.GetLastDayOfMonth(Calendar.AddMonths(Calendar.AddYears(VisibleDate, 1), Year.EndMonth - Calendar.GetMonth(VisibleDate)), Calendar);
						}else {
							_lastDay = Util.DateTimeUtil.GetLastDayOfMonth(Calendar.AddMonths(VisibleDate, Year.EndMonth - Calendar.GetMonth(VisibleDate)), Calendar);
						}
						break;
					case CalendarMode.MultiMonths:
						// Ends at the last month of the block. With DisplayMonths 3 and a visible
						// date in January, that is the last day of March.
						_lastDay = Util.DateTimeUtil.GetLastDayOfMonth(Calendar.AddMonths(VisibleDate, MultiMonths.DisplayMonths - 1), Calendar);
						if(MonthWeek.ShowWorkDaysOnly) {
							while(Calendar.GetDayOfWeek(_lastDay) < StartWorkDay || Calendar.GetDayOfWeek(_lastDay) > EndWorkDay) {
								_lastDay = Calendar.AddDays(_lastDay, -1);
							}
						}
						if(!MonthWeek.ShowCurrentMonthDaysOnly) {
							// Finds the days up to the next week start. With Monday (1) as the
							// first day: a range ending Tuesday (2) gives 1+7-2 = 6, reaching the
							// next Monday at 00:00, and one second earlier is Sunday 23:59:59. A
							// range ending Sunday (0) gives 8, reduced to 1, so it ends that same
							// Sunday.
							int offset = (int)DateTimeFormat.FirstDayOfWeek + 7 - (int)Calendar.GetDayOfWeek(_lastDay);
							if(offset > 7) offset -= 7;
							_lastDay = Calendar.AddSeconds(Calendar.AddDays(_lastDay, offset), -1);
							if(MonthWeek.ShowWorkDaysOnly) {
								// When only work days show, trailing days after EndWorkDay are
								// trimmed. The one-second-earlier time of day is kept.
								while(Calendar.GetDayOfWeek(_lastDay) > EndWorkDay) {
									_lastDay = Calendar.AddDays(_lastDay, -1);
								}
							}
						}
						break;
					case CalendarMode.Month:
						_lastDay = Util.DateTimeUtil.GetLastDayOfMonth(VisibleDate, Calendar);
						if(MonthWeek.ShowWorkDaysOnly) {
							while(Calendar.GetDayOfWeek(_lastDay) < StartWorkDay || Calendar.GetDayOfWeek(_lastDay) > EndWorkDay) {
								_lastDay = Calendar.AddDays(_lastDay, -1);
							}
						}
						if(!MonthWeek.ShowCurrentMonthDaysOnly) {
							int offset = (int)DateTimeFormat.FirstDayOfWeek + 7 - (int)Calendar.GetDayOfWeek(_lastDay);
							if(offset > 7) offset -= 7;
							_lastDay = Calendar.AddSeconds(Calendar.AddDays(_lastDay.Date, offset), -1);
							if(MonthWeek.ShowWorkDaysOnly) {
								while(Calendar.GetDayOfWeek(_lastDay) > EndWorkDay) {
									_lastDay = Calendar.AddDays(_lastDay, -1);
								}
							}
						}
						break;
					case CalendarMode.Week:
						if(MonthWeek.ShowWorkDaysOnly) {
                            // Covers all full weeks except the last, plus the work-day span of the
                            // final week. With DisplayWeeks 2 and Monday..Friday, that is 7 + 5 =
                            // 12 days after _firstDay, minus one second.
                            _lastDay = Calendar.AddSeconds(Calendar.AddDays(_firstDay, 7 * (Week.DisplayWeeks - 1) + (int)EndWorkDay - (int)StartWorkDay + 1), -1);
						}else {
							_lastDay = Calendar.AddSeconds(Calendar.AddDays(_firstDay, 7 * Week.DisplayWeeks), -1);
						}
						break;
					case CalendarMode.WorkWeek:
					case CalendarMode.OutlookWeek:
						if(MonthWeek.ShowWorkDaysOnly) {
                            // A single week: Monday..Friday spans 5 days, so the range ends on
                            // Friday at 23:59:59.
                            _lastDay = Calendar.AddSeconds(Calendar.AddDays(_firstDay, (int)EndWorkDay - (int)StartWorkDay + 1), -1);
						}else {
							_lastDay = Calendar.AddSeconds(Calendar.AddDays(_firstDay, 7), -1);
						}
						break;
					case CalendarMode.Day:
					case CalendarMode.ResourceDay:
					case CalendarMode.GridDay:
						// Day.NextNDays sets the span: 1 ends tonight at 23:59:59, and 0 gives the
						// second before the visible day.
						_lastDay = Calendar.AddSeconds(Calendar.AddDays(VisibleDate.Date, Day.NextNDays), -1);
						break;
					case CalendarMode.Timeline:
						if(Timeline.ShowWorkDaysOnly) {
							// Counts work days forward from the display start, with the start day
							// counted as 1. With DisplayDays 3, a Thursday start and
							// Monday..Friday, Friday makes 2, the weekend is skipped, and Monday
							// makes 3, so the range ends Monday 23:59:59.
							DateTime day = DisplayFirstDay.Date;
							int counter = 1;
							do {
								day = Calendar.AddDays(day, 1);
								DayOfWeek dw = Calendar.GetDayOfWeek(day);
								if(dw >= StartWorkDay && dw <= EndWorkDay) counter++;
							}while(counter < Timeline.DisplayDays);
							_lastDay = Calendar.AddSeconds(Calendar.AddDays(day, 1), -1);
						}else {
							_lastDay = Calendar.AddSeconds(Calendar.AddDays(VisibleDate.Date, Timeline.DisplayDays), -1);
						}
						break;
					case CalendarMode.TimelinePro:
						// The span equals cells times interval units. For example, 24 cells of 1
						// at the Hour scale advance FirstDay by 24 hours.
						int td = TimelinePro.DisplayCells * TimelinePro.TimeInterval;
						switch(TimelinePro.Timescale) {
							case Timescale.Second:
								_lastDay = Calendar.AddSeconds(FirstDay, td);
								break;
							case Timescale.Minute:
								_lastDay = Calendar.AddMinutes(FirstDay, td);
								break;
							case Timescale.Hour:
								_lastDay = Calendar.AddHours(FirstDay, td);
								break;
							case Timescale.NotSet:
							case Timescale.Day:
							case Timescale.DayName:
								_lastDay = Calendar.AddDays(FirstDay, td);
								break;
							case Timescale.Week:
								_lastDay = Calendar.AddWeeks(FirstDay, td);
								break;
							case Timescale.Month:
								_lastDay = Calendar.AddMonths(FirstDay, td);
								break;
							case Timescale.Year:
								_lastDay = Calendar.AddYears(FirstDay, td);
								break;
						}
						// All TimelinePro scales end one second before the next cell boundary.
						_lastDay = Calendar.AddSeconds(_lastDay, -1);
						break;
				}
				// MaxValue is treated as "not computed" and replaced by TodaysDate.
				if(_lastDay != DateTime.MaxValue) return _lastDay;
				return TodaysDate;
			}
		}

		/// <summary>
		/// The start of the data range. A stored value wins; otherwise it is FirstDay. The paired
		/// LastDataDay works the same way with LastDay.
		/// </summary>
		internal DateTime FirstDataDay {
			get {
				object obj = ViewState["FirstDataDay"];
				if(obj != null) return (DateTime)obj;
				return FirstDay;
			}
			set {
				ViewState["FirstDataDay"] = value;
			}
		}
		internal DateTime LastDataDay {
			get {
				object obj = ViewState["LastDataDay"];
				if(obj != null) return (DateTime)obj;
				return LastDay;
			}
			set {
				ViewState["LastDataDay"] = value;
			}
		}

		/// <summary>
		/// When ShowCurrentMonthDaysOnly keeps FirstDay inside the month, Month and MultiMonths
		/// modes still widen the data start back to a week start. It uses the same offset
		/// arithmetic as FirstDay, so the display grid starts on whole weeks. Other modes return
		/// FirstDataDay unchanged.
		/// </summary>
		internal DateTime DisplayFirstDay {
			get {
				DateTime retval = FirstDataDay;
				if(MonthWeek.ShowCurrentMonthDaysOnly) {
					if(Mode == CalendarMode.Month || Mode == CalendarMode.MultiMonths) {
						int offset = (int)DateTimeFormat.FirstDayOfWeek - (int)Calendar.GetDayOfWeek(retval);
						if(offset > 0) offset -= 7;
						retval = Calendar.AddDays(retval, offset);
						if(MonthWeek.ShowWorkDaysOnly) {
							retval = Calendar.AddDays(retval, (int)StartWorkDay);
						}
					}
				}
				return retval;
			}
		}
		/// <summary>
		/// Widens the data end forward to the end of its week in Month and MultiMonths modes, using
		/// LastDay's offset rule. With ShowWorkDaysOnly it then trims days after EndWorkDay.
		/// </summary>
		internal DateTime DisplayLastDay {
			get {
				DateTime retval = LastDataDay;
				if(MonthWeek.ShowCurrentMonthDaysOnly) {
					if(Mode == CalendarMode.Month || Mode == CalendarMode.MultiMonths) {
						int offset = (int)DateTimeFormat.FirstDayOfWeek + 7 - (int)Calendar.GetDayOfWeek(retval);
						if(offset > 7) offset -= 7;
						retval = Calendar.AddSeconds(Calendar.AddDays(retval.Date, offset), -1);
						if(MonthWeek.ShowWorkDaysOnly) {
							while(Calendar.GetDayOfWeek(retval) > EndWorkDay) retval = Calendar.AddDays(retval, -1);
						}
					}
				}
				return retval;
			}
		}
		/// <summary>
		/// A stored value wins; otherwise this falls back through FirstDataDay to FirstDay, or for
		/// the last-day property through LastDataDay to LastDay.
		/// </summary>
		internal DateTime StatisticsFirstDay {
			get {
				object obj = ViewState["StatisticsFirstDay"];
				if(obj != null) return (DateTime) obj;
				return FirstDataDay;
			}
			set {
				ViewState["StatisticsFirstDay"] = value;
			}
		}
		internal DateTime StatisticsLastDay {
			get {
				object obj = ViewState["StatisticsLastDay"];
				if(obj != null) return (DateTime) obj;
				return LastDataDay;
			}
			set {
				ViewState["StatisticsLastDay"] = value;
			}
		}
		/// <summary>
		/// These templates are held in plain fields and not in ViewState, so they must be assigned
		/// again on each request.
		/// </summary>
		[Browsable(false)]
		[ResDescription("ATT_General_DefaultItemBobTemplate")]
		[NotifyParentProperty(true)]
		[PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(CalendarItem)), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ITemplate DefaultItemBobTemplate {
			get { return _defaultItemBobTemplate; }
			set { _defaultItemBobTemplate = value; }
		}
		[NotifyParentProperty(true)]
		[ResDescription("ATT_General_DefaultCellBobTemplate")]
		[PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(CellBob)), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		public ITemplate DefaultCellBobTemplate {
			get { return _defaultCellBobTemplate; }
			set { _defaultCellBobTemplate = value; }
		}
		[ResDescription("ATT_General_DefaultItemTemplate")]
		[PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(CalendarItem)), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		[Browsable(false)]
		public ITemplate DefaultItemTemplate {
			get { return _defaultItemTemplate; }
			set { _defaultItemTemplate = value; }
		}

		[ResDescription("ATT_General_AdminItemTemplate")]
		[Browsable(false)]
		[PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(CalendarItem)), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public ITemplate AdminItemTemplate {
			get { return _adminItemTemplate; }
			set { _adminItemTemplate = value; }
		}
		#endregion
		#region Styles
		/// <summary>
		/// Created on first read. When the control is already tracking ViewState, the new style
		/// starts tracking too, so its later changes are saved. The other public styles follow the
		/// same pattern.
		/// </summary>
		[ResDescription("ATT_General_MoreTextStyle")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[PersistenceMode(PersistenceMode.InnerProperty), Category("Styles"), NotifyParentProperty(true)]
		public Style MoreTextStyle {
			get {
				if(_moretextStyle == null) {
					_moretextStyle = new Style();
					if(IsTrackingViewState) ((IStateManager)_moretextStyle).TrackViewState();
				}
				return _moretextStyle;
			}
		}

		[Category("Styles"), PersistenceMode(PersistenceMode.InnerProperty), ResDescription("ATT_General_CalendarHeaderStyle"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public TableItemStyle CalendarHeaderStyle {
			get {
				if(_calendarHeaderStyle == null) {
					_calendarHeaderStyle = new TableItemStyle();
					if(IsTrackingViewState) ((IStateManager)_calendarHeaderStyle).TrackViewState();
				}
				return _calendarHeaderStyle;
			}
		}

		[ResDescription("ATT_General_NextPrevStyle")]
		[Category("Styles"), PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public TableItemStyle NextPrevStyle {
			get {
				if(_nextprevStyle == null) {
					_nextprevStyle = new TableItemStyle();
					if(IsTrackingViewState) ((IStateManager)_nextprevStyle).TrackViewState();
				}
				return _nextprevStyle;
			}
		}
		/// <summary>
		/// Builds a fresh style on every read, so changes to the returned object are not kept.
		/// </summary>
		private TableItemStyle CurrentNextPrevStyle {
			get {
				TableItemStyle style = new TableItemStyle();
				// Order decides precedence. The title defaults come first, then the class name
				// replaces the title class, and finally the values set in NextPrevStyle override
				// both.
				style.CopyFrom(CurrentTitleStyle);
				style.CssClass = "qwsec_NextPrev";
				style.CopyFrom(NextPrevStyle);
				return style;
			}
		}

		[ResDescription("ATT_General_TitleStyle")]
		[PersistenceMode(PersistenceMode.InnerProperty), Category("Styles"), NotifyParentProperty(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public TableItemStyle TitleStyle {
			get {
				if(_titleStyle == null) {
					_titleStyle = new TableItemStyle();
					if(IsTrackingViewState) ((IStateManager)_titleStyle).TrackViewState();
				}
				return _titleStyle;
			}
		}
		/// <summary>
		/// Starts from the fixed class and centred alignment; any values set in TitleStyle then
		/// override them.
		/// </summary>
		private TableItemStyle CurrentTitleStyle {
			get {
				TableItemStyle style = new TableItemStyle();
				style.CssClass = "qwsec_Title";
				style.HorizontalAlign = HorizontalAlign.Center;
				style.CopyFrom(TitleStyle);
				return style;
			}
		}
		#endregion
		#region Holidays

		/// <summary>
		/// Returns the field as is, without lazy creation; the internal holiday collections below
		/// work the same way.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		[Category("HolidayData")]
		[ResDescription("ATT_General_HolidayItems")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public HolidayItemCollection HolidayItems {
			get { return _HolidayItems;}
		}
		internal HolidayItemCollection InnerHolidayItems {
			get { return _InnerHolidayItems; }
		}
		internal HolidayItemCollection BindHolidayItems {
			get { return _BindHolidayItems; }
		}


		/// <summary>
		/// Created on first read. Unlike the styles, it is not linked to ViewState tracking here.
		/// </summary>
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[Category("DataFields")]
		[NotifyParentProperty(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public HolidayDataProperties HolidayData {
			get {
				if(_holidayDataProperties == null) {
					_holidayDataProperties = new HolidayDataProperties();
				}
				return _holidayDataProperties;
			}
		}
		#endregion

		#region Resources
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[Category("ResourceData")]
		[NotifyParentProperty(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[ResDescription("ATT_General_ResourceItems")]
		public ResourceItemCollection ResourceItems {
			get { return _ResourceItems;}
		}
		internal ResourceItemCollection InnerResourceItems {
			get { return this._InnerResourceItems; }
		}
		[Category("DataFields")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[NotifyParentProperty(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ResourceDataProperties ResourceData {
			get {
				if(_resourceDataProperties == null) {
					_resourceDataProperties = new ResourceDataProperties();
				}
				return _resourceDataProperties;
			}
		}
		#endregion

		#region Event properties
		/// <summary>
		/// Reads ViewState directly and returns an empty string when nothing is stored, since no
		/// _Default field is involved.
		/// </summary>
		[DefaultValue("")]
		[Category("ItemData")]
		[ResDescription("ATT_General_ItemDataKeyField")]
		public string ItemDataKeyField {
			get {
				string retval = (string)ViewState["ItemDataKeyField"];
				if(retval != null) return retval;
				return string.Empty;
			}
			set {
				ViewState["ItemDataKeyField"] = value;
			}
		}
		#endregion Event properties
	}
}
