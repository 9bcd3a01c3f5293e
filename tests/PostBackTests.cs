using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Rennoria.Web.UI.WebControls;
using Xunit;

namespace Tests
{
	/// <summary>
	/// What the user clicks: a first request renders the calendar, a second posts what a rendered
	/// link (or the client script) posts, with the first response's view state.
	/// </summary>
	public class PostBackTests
	{
		/// <summary>One page session: the same build on every request, as markup would give.</summary>
		sealed class Session
		{
			/// <summary>
			/// Replaced on every request by Build, so after Post this is the calendar of the last
			/// request and the one the assertions read.
			/// </summary>
			public EventCalendar Cal;
			public readonly List<string> Raised = new List<string>();
			public readonly List<EventArgs> Args = new List<EventArgs>();
			public string Html;
			readonly Action<EventCalendar> m_setup;
			readonly string[] m_handled;
			public Action<TestPage> More;

			/// <summary>handled: the events the page handles itself; NeedRebind always rebinds.</summary>
			public Session(Action<EventCalendar> setup, params string[] handled)
			{
				m_setup = setup;
				m_handled = handled;
			}

			/// <summary>
			/// Runs once per request, and every request builds the same calendar, items and
			/// handlers, so the posted view state finds the same control tree it was saved from.
			/// The calendar joins the form before its handlers are hooked and before the Load
			/// handler binds.
			/// </summary>
			void Build(TestPage p)
			{
				Cal = Calendars.New();
				Cal.VisibleDate = Mar4;
				Cal.Items.Add(new CalendarItem { Title = "Dentist", StartDate = Mar4.AddHours(9), EndDate = Mar4.AddHours(10) });
				Cal.Items.Add(new CalendarItem { Title = "Trip", StartDate = new DateTime(2026, 3, 10), EndDate = new DateTime(2026, 3, 13) });
				m_setup(Cal);
				p.Form1.Controls.Add(Cal);
				// NeedRebind is always hooked, and last, so a postback whose own event the page
				// does not handle still lands in a handler and is recorded.
				foreach (var name in m_handled.Concat(new[] { "NeedRebind" }))
				{
					var ev = typeof(EventCalendar).GetEvent(name);
					// Closes Hook.On<T> over the second parameter type of the event's Invoke, so
					// that one method can serve each event whatever its EventArgs type.
					var on = typeof(Hook).GetMethod(nameof(Hook.On)).MakeGenericMethod(ev.EventHandlerType.GetMethod("Invoke").GetParameters()[1].ParameterType);
					ev.AddEventHandler(Cal, Delegate.CreateDelegate(ev.EventHandlerType, new Hook { Name = name, S = this }, on));
				}
				More?.Invoke(p);
				// Binds only on the first request. On a postback the items come from view state or
				// from the NeedRebind handler.
				p.Load += (s, e) => { if (!p.IsPostBack) Cal.DataBind(); };
			}

			sealed class Hook
			{
				public string Name;
				public Session S;
				public void On<T>(object sender, T e) where T : EventArgs
				{
					S.Raised.Add(Name);
					S.Args.Add(e);
					// Rebinding here lets the postback response render the items again, as a page
					// handling NeedRebind would.
					if (Name == "NeedRebind") S.Cal.DataBind();
				}
			}

			/// <summary>
			/// The response is kept because the next Post builds its form from it.
			/// </summary>
			public string Get() => Html = PageHost.Run(new TestPage { Build = Build });

			/// <summary>Posts a postback after the last response; fields are added to the post.</summary>
			public string Post(string target, string argument, NameValueCollection fields = null)
			{
				// The post carries the hidden fields of the last response, its view state among
				// them, plus the target and argument.
				var post = PageHost.PostBack(Html, target, argument);
				// NameValueCollection.Add appends, so a name already in the post gets a second
				// value rather than a replaced one.
				if (fields != null) post.Add(fields);
				return Html = PageHost.Run(new TestPage { Build = Build }, post);
			}

			/// <summary>Follows the first rendered postback link whose argument starts with prefix.</summary>
			public string Click(string prefix)
			{
				// First throws when no rendered link has that prefix, which fails the test.
				var link = Links(Html).First(l => l[1].StartsWith(prefix));
				return Post(link[0], link[1]);
			}
		}

		/// <summary>The targets and arguments of the postbacks in a response.</summary>
		static List<string[]> Links(string html) => Regex.Matches(HttpUtility.HtmlDecode(html), @"__doPostBack\('([^']*)','([^']*)'\)")
			.Cast<Match>().Select(m => new[] { m.Groups[1].Value, m.Groups[2].Value }).ToList();

		/// <summary>A date as the server writes it into the links.</summary>
		static string D(DateTime d) => d.ToString(System.Globalization.DateTimeFormatInfo.CurrentInfo);

		/// <summary>
		/// A Wednesday. Dentist is on this day from 9:00 to 10:00, and Trip runs from 10 to 13
		/// March.
		/// </summary>
		static readonly DateTime Mar4 = new DateTime(2026, 3, 4);

		[Theory]
		[InlineData(false, "")]
		[InlineData(true, "en-US")]
		public void PrevNext_MovesTheVisibleDate(bool handled, string culture)
		{
			// D and the server both format dates with the current culture. Running under the
			// invariant culture ("") and under en-US checks that the server parses the dates it
			// wrote in either format.
			var was = System.Threading.Thread.CurrentThread.CurrentCulture;
			System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(culture);
			// The culture is restored in finally, so a failing run leaves no culture behind for
			// other tests.
			try { PrevNext(handled); } finally { System.Threading.Thread.CurrentThread.CurrentCulture = was; }
		}

		static void PrevNext(bool handled)
		{
			var s = new Session(c => c.Mode = CalendarMode.Month, handled ? new[] { "PrevNextClicked" } : new string[0]);
			s.Get();
			// Of March's two PrevNext links, the next one is the last. It carries 1 April.
			var next = Links(s.Html).Last(l => l[1].StartsWith("PrevNext,"));
			Assert.Equal("cal", next[0]);
			s.Post(next[0], next[1]);
			Assert.Equal(new DateTime(2026, 4, 1), s.Cal.VisibleDate.Date);
			// A handled event takes the place of NeedRebind, so exactly one name is recorded.
			Assert.Equal(handled ? "PrevNextClicked" : "NeedRebind", string.Join(",", s.Raised));
			// The calendar now shows April: its links lead to March and May.
			Assert.Contains("PrevNext," + D(new DateTime(2026, 5, 1)), Links(s.Html).Select(l => l[1]));
		}

		[Theory]
		[InlineData("ModeWeek", false)]
		[InlineData("ModeDay", true)]
		public void Toolbar_ModeButtonSwitchesTheMode(string button, bool handled)
		{
			var s = new Session(c => c.Mode = CalendarMode.Month, handled ? new[] { "ModeChanged" } : new string[0]);
			// Toolbar finds the calendar by its ID "cal".
			s.More = p => p.Form1.Controls.Add(new Toolbar { ID = "tb", ParentEventCalendarId = "cal" });
			s.Get();
			s.Click(button);
			// Strips "Mode", so "ModeWeek" gives CalendarMode.Week.
			var mode = (CalendarMode)Enum.Parse(typeof(CalendarMode), button.Substring(4));
			Assert.Equal(mode, s.Cal.Mode);
			Assert.Equal(handled ? "ModeChanged" : "NeedRebind", string.Join(",", s.Raised));
			// The toolbar marks the new mode's button as the selected one.
			Assert.Matches("qwsec_TB_SelectedItem[^>]*>" + mode + "<", s.Html);
		}

		[Theory]
		[InlineData("MonthDayHeader")]
		[InlineData("FullYearDay")]
		[InlineData("NavCalendarToday")]
		[InlineData("NoAutoSwitch")]
		[InlineData("Handled")]
		public void DayClicked_SelectsTheDayAndSwitchesToDayMode(string source)
		{
			var s = new Session(c =>
			{
				c.Mode = source == "FullYearDay" ? CalendarMode.FullYear : CalendarMode.Month;
				c.TodaysDate = Mar4;
				c.AutoSwitchMode = source != "NoAutoSwitch";
			}, source == "Handled" ? new[] { "DayClicked" } : new[] { "ModeChanged" });
			if (source == "NavCalendarToday")
				s.More = p => p.Form1.Controls.Add(new NavCalendar { ID = "nav", ParentEventCalendarId = "cal" });
			s.Get();
			var arg = "DayClicked," + D(Mar4);
			// The calendar itself always renders the DayClicked link for today, 4 March.
			Assert.Contains(arg, Links(s.Html).Select(l => l[1]));
			// The NavCalendar's today link.
			if (source == "NavCalendarToday")
				arg = Regex.Match(s.Html, "qwsec_NC_TodayPanel qwsecsb\" href=\"javascript:__doPostBack\\(&#39;cal&#39;,&#39;([^&]*)&#39;\\)").Groups[1].Value;
			// The NavCalendar's today link must select the same day as the calendar's own link.
			s.Post("cal", arg);
			Assert.Equal(Mar4, s.Cal.SelectedDate);
			var switched = source != "NoAutoSwitch";
			Assert.Equal(switched ? CalendarMode.Day : source == "FullYearDay" ? CalendarMode.FullYear : CalendarMode.Month, s.Cal.Mode);
			// Without auto switching, nothing handled fires, and the postback falls back to
			// NeedRebind.
			Assert.Equal(source == "Handled" ? "DayClicked" : switched ? "ModeChanged" : "NeedRebind", string.Join(",", s.Raised));
		}

		[Theory]
		[InlineData(CalendarMode.Month, "WeekClicked")]
		[InlineData(CalendarMode.FullYear, "WeekClicked")]
		[InlineData(CalendarMode.FullYear, "MonthClicked")]
		[InlineData(CalendarMode.Year, "MonthClicked")]
		public void WeekAndMonthClicked_SwitchToTheWeekOrMonth(CalendarMode mode, string prefix)
		{
			var s = new Session(c =>
			{
				c.Mode = mode;
				c.MonthWeek.ShowWeekOfYear = true;
				c.FullYear.ShowWeekOfYear = true;
				c.Year.ShowMonthNameAsLink = true;
			}, "ModeChanged");
			s.Get();
			// A week link is picked by the date it carries (1 March). A month link is picked by
			// year and month run together, so "202603" is March 2026.
			var arg = Links(s.Html).Select(l => l[1]).First(a => a.StartsWith(prefix) && a.Contains(prefix == "WeekClicked" ? D(new DateTime(2026, 3, 1)) : "202603"));
			s.Post("cal", arg);
			Assert.Equal("ModeChanged", string.Join(",", s.Raised));
			if (prefix == "WeekClicked")
			{
				Assert.Equal(new DateTime(2026, 3, 1), s.Cal.SelectedDate);
				Assert.Equal(CalendarMode.Week, s.Cal.Mode);
			}
			else
			{
				// MonthClicked moves the visible date to the 1st of that month rather than
				// selecting a day.
				Assert.Equal(new DateTime(2026, 3, 1), s.Cal.VisibleDate);
				Assert.Equal(CalendarMode.Month, s.Cal.Mode);
			}
		}

		[Theory]
		[InlineData(CalendarMode.Month, false)]
		[InlineData(CalendarMode.Day, true)]
		[InlineData(CalendarMode.ResourceDay, true)]
		public void NewLinkAndCellClick_RaiseNewLinkClicked(CalendarMode mode, bool cellNew)
		{
			var s = new Session(c =>
			{
				c.Mode = mode;
				c.ShowNewLink = true;
				c.EnableCellNew = cellNew;
				c.DoubleClickCellNew = cellNew;
				// With two resources, the last ResourceNewLinkClicked link belongs to the second
				// one, r2.
				c.ResourceItems.Add(new ResourceItem("r1", "Room 1", ""));
				c.ResourceItems.Add(new ResourceItem("r2", "Room 2", ""));
			}, "NewLinkClicked", "ResourceNewLinkClicked");
			s.Get();
			// The number after the event name is the resource's index: 1 is r2.
			var prefix = mode == CalendarMode.ResourceDay ? "ResourceNewLinkClicked,1," : "NewLinkClicked,";
			if (cellNew)
				Assert.Matches("ondblclick=\"javascript:__doPostBack\\(&#39;cal&#39;,&#39;" + prefix, s.Html);
			var link = Links(s.Html).Last(l => l[1].StartsWith(prefix));
			s.Post(link[0], link[1]);
			Assert.Equal(prefix.Substring(0, prefix.IndexOf(',')), string.Join(",", s.Raised));
			if (mode == CalendarMode.ResourceDay)
			{
				var e = (ResourceDateEventArgs)s.Args[0];
				Assert.Equal("r2", e.ResourceItem.ResourceValue);
				Assert.Equal(Mar4, e.Date.Date);
			}
			else
				Assert.Equal(DateTime.Parse(link[1].Substring(prefix.Length)), ((DateEventArgs)s.Args[0]).Date);
		}

		[Theory]
		[InlineData(CalendarMode.Day)]
		[InlineData(CalendarMode.ResourceDay)]
		public void HourLink_RaisesHourClicked(CalendarMode mode)
		{
			var s = new Session(c =>
			{
				c.Mode = mode;
				c.ResourceItems.Add(new ResourceItem("r1", "Room 1", ""));
			}, "HourClicked", "ResourceHourClicked");
			s.Get();
			// The hour column of both modes posts HourClicked; ResourceHourClicked has no rendered
			// link left (only the unused ResourceDayRenderer writes it), so it is posted in that form.
			var link = Links(s.Html).First(l => l[1] == "HourClicked," + D(Mar4.AddHours(8)));
			// Index 0 is r1. The date part of the hour link is reused as it stands.
			var prefix = mode == CalendarMode.ResourceDay ? "ResourceHourClicked,0," : "HourClicked,";
			s.Post(link[0], prefix + link[1].Substring("HourClicked,".Length));
			Assert.Equal(prefix.Substring(0, prefix.IndexOf(',')), string.Join(",", s.Raised));
			if (mode == CalendarMode.ResourceDay)
			{
				Assert.Equal("r1", ((ResourceDateEventArgs)s.Args[0]).ResourceItem.ResourceValue);
				Assert.Equal(Mar4.AddHours(8), ((ResourceDateEventArgs)s.Args[0]).Date);
			}
			else
				Assert.Equal(Mar4.AddHours(8), ((DateEventArgs)s.Args[0]).Date);
		}

		[Theory]
		[InlineData("TimelineStartDateClicked,")]
		[InlineData("NavCalendarClicked,")]
		public void TimelineNavigatorAndNavCalendar_MoveTheVisibleDate(string prefix)
		{
			var s = new Session(c => c.Mode = prefix.StartsWith("Timeline") ? CalendarMode.Timeline : CalendarMode.Month);
			s.More = p => p.Form1.Controls.Add(new NavCalendar { ID = "nav", ParentEventCalendarId = "cal" });
			s.Get();
			var link = Links(s.Html).Last(l => l[1].StartsWith(prefix));
			var date = DateTime.Parse(link[1].Substring(prefix.Length));
			// The link must lead somewhere other than the visible date, or the move would not
			// show.
			Assert.NotEqual(date, s.Cal.VisibleDate);
			s.Post(link[0], link[1]);
			Assert.Equal(date, s.Cal.VisibleDate);
			// No event is handled by the page here, so both sources end in NeedRebind alone.
			Assert.Equal("NeedRebind", string.Join(",", s.Raised));
		}

		[Fact]
		public void DragAndDrop_RaisesEventChangedWithTheItemAndItsNewDates()
		{
			var s = new Session(c =>
			{
				c.Mode = CalendarMode.ResourceDay;
				c.ResourceItems.Add(new ResourceItem("r1", "Room 1", ""));
				c.ResourceItems.Add(new ResourceItem("r2", "Room 2", ""));
				foreach (CalendarItem i in c.Items) i.ResourceValue = "r1";
			}, "EventChanged");
			s.Get();
			// The item registered for the client: its id, resource and dates; the client posts the
			// index in the id with the resource and the dates it was dropped on.
			var m = Regex.Match(s.Html, @"\['cal_?E(\d+)','r1','2026-3-4-9-0-0'");
			Assert.True(m.Success);
			// Dropped into r2 from 11:00 to 12:30, so "12-30-0" becomes Mar4 plus 12.5 hours.
			s.Post("cal", "EventChanged," + m.Groups[1].Value + ",r2,2026-3-4-11-0-0,2026-3-4-12-30-0");
			// Single: the handled EventChanged is raised, and NeedRebind is not.
			var e = (EventChangedEventArgs)s.Args.Single();
			Assert.Equal("Dentist", e.Item.Title);
			Assert.Equal("r2", e.NewResource.ResourceValue);
			Assert.Equal(Mar4.AddHours(11), e.NewStartDate);
			Assert.Equal(Mar4.AddHours(12.5), e.NewEndDate);
		}

		[Theory]
		[InlineData(CalendarMode.Month, true)]
		[InlineData(CalendarMode.Year, true)]
		[InlineData(CalendarMode.Month, false)]
		public void PostBackWithoutRebinding_RendersTheSameItems(CalendarMode mode, bool dataViewState)
		{
			var s = new Session(c => { c.Mode = mode; c.EnableDataViewState = dataViewState; });
			var first = s.Get();
			Assert.Contains(">Dentist<", first);
			// An empty target and argument make a plain postback that raises no calendar event, so
			// nothing rebinds the items.
			s.Post("", "");
			Assert.Empty(s.Raised);
			// Kept in view state (not in Year mode), the items come back as they were; else the
			// page has to supply them again, and the postback still runs.
			Assert.Equal(dataViewState && mode != CalendarMode.Year, s.Html.Contains(">Dentist<"));
		}

		sealed class CommandTemplate : ITemplate
		{
			readonly string m_command;
			public CommandTemplate(string command) { m_command = command; }
			/// <summary>
			/// A LinkButton's click raises a Command event that bubbles up to the calendar with
			/// this command name.
			/// </summary>
			public void InstantiateIn(Control container) => container.Controls.Add(new LinkButton { ID = "cmd", CommandName = m_command, Text = m_command });
		}

		[Theory]
		[InlineData(CalendarMode.ResourceDay, "Open", "ItemCommand")]
		[InlineData(CalendarMode.ResourceDay, "Book", "ResourceItemCommand")]
		[InlineData(CalendarMode.ResourceDay, "Add", "CellBobCommand")]
		[InlineData(CalendarMode.TimelinePro, "Add", "CellBobCommand")]
		public void TemplateCommands_BubbleToTheCalendar(CalendarMode mode, string command, string raised)
		{
			var s = new Session(c =>
			{
				c.Mode = mode;
				c.ResourceItems.Add(new ResourceItem("r1", "Room 1", ""));
				// Both items sit on r1. Their groups are "Team Dentist" and "Team Trip".
				foreach (CalendarItem i in c.Items) { i.ResourceValue = "r1"; i.GroupBys.Add("Team " + i.Title); }
				c.DefaultItemTemplate = new CommandTemplate("Open");
				c.ResourceDay.ResourceTemplate = new CommandTemplate("Book");
				c.ResourceDay.CellBobTemplate = new CommandTemplate("Add");
				c.TimelinePro.CellBobTemplate = new CommandTemplate("Add");
			}, raised);
			s.Get();
			// What the client script writes into the selection fields before the pop-up's command posts.
			var fields = new NameValueCollection();
			// Each hidden field is found by its id ("cal_ssd" and so on), and its name attribute
			// is what the post is keyed by. A gi of 1 is what the assertion below ties to "Team
			// Trip". In ResourceDay it stays empty.
			foreach (var f in new[] { "ssd:2026-3-4-9-0-0", "sed:2026-3-4-10-0-0", "sr:r1", mode == CalendarMode.TimelinePro ? "gi:1" : "gi:" })
				fields[Regex.Match(s.Html, "name=\"([^\"]+)\" type=\"hidden\" id=\"cal_" + f.Split(':')[0] + "\"").Groups[1].Value] = f.Split(':')[1];
			// The command's link posts with an empty argument, and its encoded target is decoded
			// before posting.
			var target = HttpUtility.HtmlDecode(Regex.Match(s.Html, @"__doPostBack\(&#39;([^&]+)&#39;,&#39;&#39;\)"">" + command + "</a>").Groups[1].Value);
			s.Post(target, "", fields);
			Assert.Equal(raised, string.Join(",", s.Raised));
			var e = (CommandEventArgs)s.Args[0];
			Assert.Equal(command, e.CommandName);
			if (e is CalendarCommandEventArgs ic) Assert.Equal("Dentist", ic.Item.Title);
			if (e is ResourceCommandEventArgs rc) Assert.Equal("r1", rc.Item.ResourceValue);
			if (e is CellBobCommandEventArgs cc)
			{
				// The selected dates come back from the ssd and sed fields: 9:00 to 10:00 on 4
				// March.
				Assert.Equal(Mar4.AddHours(9), cc.SelectedStartDate);
				Assert.Equal(Mar4.AddHours(10), cc.SelectedEndDate);
				if (mode == CalendarMode.TimelinePro)
					Assert.Equal("Team Trip", cc.GroupNames.Cast<string>().Single());
				else
				{
					Assert.Equal("r1", cc.Resource.ResourceValue);
					Assert.Empty(cc.GroupNames);
				}
			}
		}

		/// <summary>
		/// Placeholders are filled for the link's date or resource, e.g. "n({Year},{Month},{Day})"
		/// gives "n(2026,3,4)" for 4 March. DATE in the expected value stands for D(Mar4).
		/// </summary>
		[Theory]
		[InlineData(CalendarMode.Month, "NewLinkScript", "n({Year},{Month},{Day})", "javascript:n(2026,3,4)", "NewLinkClicked,")]
		[InlineData(CalendarMode.Month, "MonthWeek.DayLinkScript", "d({Date})", "javascript:d(DATE)", "DayClicked,")]
		[InlineData(CalendarMode.Month, "MonthWeek.WeekLinkScript", "w({Week},{Day})", "javascript:w(10,1)", "WeekClicked,")]
		[InlineData(CalendarMode.Day, "Day.HourLinkScript", "h({Hour}:{Minute})", "javascript:h(8:30)", "HourClicked,")]
		[InlineData(CalendarMode.ResourceDay, "ResourceDay.NewLinkScript", "r('{RNAME}','{RID}',{Hour})", "javascript:r('Room 1','r1',8)", "ResourceNewLinkClicked,")]
		[InlineData(CalendarMode.Year, "Year.MonthLinkScript", "m({Year},{Month})", "javascript:m(2026,3);", "MonthClicked,")]
		[InlineData(CalendarMode.FullYear, "FullYear.DayLinkScript", "f({Month}/{Day})", "javascript:f(3/4)", "DayClicked,")]
		public void ScriptOverrides_ReplaceThePostBack(CalendarMode mode, string property, string script, string expected, string replaced)
		{
			var s = new Session(c =>
			{
				c.Mode = mode;
				c.ShowNewLink = true;
				c.EnableCellNew = true;
				c.MonthWeek.ShowWeekOfYear = true;
				c.Year.ShowMonthNameAsLink = true;
				c.ResourceItems.Add(new ResourceItem("r1", "Room 1", ""));
				object owner = c;
				// A dotted name walks sub-objects: "Day.HourLinkScript" reads c.Day and then sets
				// HourLinkScript on it.
				var path = property.Split('.');
				foreach (var name in path.Take(path.Length - 1))
					owner = owner.GetType().GetProperty(name).GetValue(owner);
				owner.GetType().GetProperty(path.Last()).SetValue(owner, script);
			});
			// Decoded so the quotes in the scripts compare as written.
			var html = HttpUtility.HtmlDecode(s.Get());
			Assert.Contains(expected.Replace("DATE", D(Mar4)), html);
			// With a script set, no postback with that event is rendered any more.
			Assert.DoesNotContain(Links(html), l => l[1].StartsWith(replaced));
		}
	}
}
