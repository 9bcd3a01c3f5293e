/*
 * Static helpers shared by the calendar control. They cover reflection access to non-public
 * members, resource lookup, numeric clamping and grid rounding, date arithmetic over a supplied
 * Calendar, typed reading of palette XML attributes with fallbacks, packing of calendar items into
 * rows and columns, small HTML rendering helpers, and iCalendar export. The only shared state is
 * the lazily built resource manager and the ASP.NET cache that holds parsed palette files. Export
 * runs WriteHeader, one WriteVEvent per item, then WriteFooter, and finally ResponseWrite, which
 * replaces and ends the HTTP response. Many helpers read HttpContext.Current, so they work only
 * while a request is running.
 */
using System;
using System.Configuration;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Caching;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Resources;
using System.Collections.Generic;
using Calendar = System.Globalization.Calendar;

namespace Rennoria.Web.UI.WebControls
{	
	/// <summary>
	/// Util summary.
	/// </summary>
	public class Util
	{
		internal static string Version = "2008.1.4";
		/// <summary>
		/// Created on the first call to GetResourceManager and reused for every later string
		/// lookup.
		/// </summary>
		private static ResourceManager _ResourceManager = null;

		/// <summary>
		/// Builds the exact runtime type list used to pick a method overload. A null array returns
		/// null. An empty array, which is what a params call with no arguments passes, gives an
		/// empty type list and so selects the parameterless overload. GetType is called on each
		/// element, so a null element throws NullReferenceException.
		/// </summary>
		private static System.Type[] GetTypesOfParameters(object[] parameters)
		{
			if (parameters != null)
			{
				System.Type[] types = new System.Type[parameters.Length];
				for (int i = 0; i < parameters.Length; i++)
				{
					types[i] = parameters[i].GetType();
				}

				return types;
			}
			else
			{
				return null;
			}
		}
		/// <summary>
		/// The method is looked up on the given type, not on the instance's runtime type, and only
		/// among non-public instance methods whose parameter types match the arguments' runtime
		/// types exactly. When nothing matches, GetMethod returns null and the Invoke call throws
		/// NullReferenceException. The invoked method's return value is passed through, and it is
		/// null for void methods.
		/// </summary>
		public static object CallPrivateMethod(object instance, System.Type type, string methodName, params object[] parameters)
		{
			return type.GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, GetTypesOfParameters(parameters), null).Invoke(instance, parameters);
		}
		/// <summary>
		/// Looks up a non-public instance field declared on the given type and assigns value to it
		/// on instance. A missing field name makes GetField return null, so SetValue throws
		/// NullReferenceException.
		/// </summary>
		public static void SetPrivateField(object instance, System.Type type, string fieldName, object value)
		{
			type.GetField(fieldName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(instance, value);
		}

		/// <summary>
		/// Gets the resource manager.
		/// </summary>
		/// <returns></returns>
		internal static ResourceManager GetResourceManager()
		{
			if (_ResourceManager == null)
			{
				Type objtype = typeof(Util);
				// The base name is the namespace of Util, so the manager reads the embedded
				// resources named after that namespace in the assembly that contains Util.
				_ResourceManager = new ResourceManager(objtype.Namespace, objtype.Module.Assembly);
			}
			return _ResourceManager;
		}

		/// <summary>
		/// Gets the string resource.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns></returns>
		internal static string GetStringResource(string name)
		{
			// GetObject returns null for an unknown name, and the cast lets that null through. A
			// resource that exists but is not a string throws InvalidCastException.
			return (string)GetResourceManager().GetObject(name);
		}

		/// <summary>
		/// Determines whether the specified control is design mode.
		/// </summary>
		/// <param name="control">The control.</param>
		/// <returns>
		/// 	<c>true</c> if the specified control is design mode; otherwise, <c>false</c>.
		/// </returns>
		internal static bool IsDesignMode(Control control)
		{
			// A control with no Site is not hosted by a designer, so it is treated as running at
			// run time.
			if (control.Site == null)
			{
				return false;
			}
			return control.Site.DesignMode;
		}

		/// <summary>
		/// Gets the safe number.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="min">The min.</param>
		/// <returns></returns>
		internal static double GetSafeNumber(double value, double min)
		{
			// Clamps only from below and leaves large values unchanged. For example,
			// GetSafeNumber(-3.5, 0) returns 0 and GetSafeNumber(7, 0) returns 7.
			if (value < min)
			{
				return min;
			}
			return value;
		}
		/// <summary>
		/// Integer form of the same lower clamp. StringUtil.Right uses it to keep a start index
		/// from going negative.
		/// </summary>
		internal static int GetSafeNumber(int value, int min)
		{
			if (value < min)
			{
				return min;
			}
			return value;
		}

		/// <summary>
		/// Rounds original down to a multiple of step, and when isUpper is set it then adds one
		/// full step. With step 30: 125 gives 120, or 150 when upper. An exact multiple such as 120
		/// gives 120, or 150 when upper, because the step is added even when nothing was rounded. A
		/// step of 0 throws DivideByZeroException, and a negative original leaves the modulus at or
		/// below zero, so no rounding happens.
		/// </summary>
		internal static int GetUpperLowerBound(int original, int step, bool isUpper)
		{
			int mod = original % step;

			int retval = original;
			if (mod > 0)
			{
				retval = (original / step) * step;
			}
			if (isUpper)
			{
				retval = retval + step;
			}
			return retval;
		}
		/// <summary>
		/// Converts the font SIZE to html size.
		/// </summary>
		/// <param name="fu">The fu.</param>
		/// <returns></returns>
		internal static string ConvertToHtmlFontSize(FontUnit fu)
		{
			// The named FontSize members after Larger run from XXSmall (4) to XXLarge (10).
			// Subtracting 3 maps them onto HTML font sizes 1 to 7, so XXSmall gives "1", Medium
			// gives "4" and XXLarge gives "7".
			if (fu.Type > FontSize.Larger)
			{
				return ((int)(fu.Type - 3)).ToString();
			}
			else if (fu.Type == FontSize.AsUnit)
			{
				// Only point units are converted, using upper bounds 8, 10, 12, 14, 18 and 24. For
				// example, 11pt gives "3" and 30pt gives "7". Pixel, em or percentage units, and
				// the NotSet, Smaller and Larger sizes, all fall through to null.
				if (fu.Unit.Type == System.Web.UI.WebControls.UnitType.Point)
				{
					if (fu.Unit.Value <= 8)
					{
						return "1";
					}
					else if (fu.Unit.Value <= 10)
					{
						return "2";
					}
					else if (fu.Unit.Value <= 12)
					{
						return "3";
					}
					else if (fu.Unit.Value <= 14)
					{
						return "4";
					}
					else if (fu.Unit.Value <= 18)
					{
						return "5";
					}
					else if (fu.Unit.Value <= 24)
					{
						return "6";
					}
					else
					{
						return "7";
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Finds the form.
		/// </summary>
		/// <param name="child">The child.</param>
		/// <returns></returns>
		internal static Control FindForm(Control child)
		{
			// Walks up the Parent chain starting from child itself. It returns the first HtmlForm
			// found, which may be child itself, or null when no ancestor is a form.
			Control parent = child;
			while (parent != null)
			{
				if (parent is HtmlForm)
				{
					break;
				}
				parent = parent.Parent;
			}
			return parent;
		}

		/// <summary>
		/// Colors the to hex string.
		/// </summary>
		/// <param name="color">The color.</param>
		/// <returns></returns>
		internal static string ColorToHexString(string color)
		{
			// A value that already starts with '#' is returned unchanged and is not normalised, so
			// "#abc" stays three digits. An empty string throws IndexOutOfRangeException at this
			// first-character check.
			if (color[0] == '#')
			{
				return color;
			}
			// Named colours such as "Red" are resolved by ColorTranslator and then formatted as
			// six hex digits by the Color overload.
			Color cl = System.Drawing.ColorTranslator.FromHtml(color);
			return ColorToHexString(cl);
		}
		internal static string ColorToHexString(System.Drawing.Color c)
		{
			// Convert.ToString with base 16 writes lowercase digits with no padding, so each
			// channel is padded to two characters. For example, R=10, G=255, B=0 gives "0a", "ff"
			// and "00", which makes "#0aff00". Alpha is ignored.
			string r = Convert.ToString(c.R, 16);
			if (r.Length < 2)
			{
				r = "0" + r;
			}
			string g = Convert.ToString(c.G, 16);
			if (g.Length < 2)
			{
				g = "0" + g;
			}
			string b = Convert.ToString(c.B, 16);
			if (b.Length < 2)
			{
				b = "0" + b;
			}
			string rt = "#" + r + g + b;
			return rt;
		}

		/// <summary>
		/// Gets the day statistics.
		/// </summary>
		/// <param name="items">The items.</param>
		/// <param name="startDate">The start date.</param>
		/// <param name="endDate">The end date.</param>
		/// <returns></returns>
		internal static Hashtable GetDayStatistics(System.Collections.IList items, DateTime startDate, DateTime endDate, DateTimeFormatInfo datetimeFormat)
		{
			// Counts how many items touch each calendar day. The keys are DateTime values at
			// midnight and the values are boxed int counts. Items are skipped only when they lie
			// wholly outside startDate..endDate. The days of an overlapping item that fall outside
			// that range are still counted.
			Hashtable statis = new Hashtable();
			// Every element is cast to CalendarItem, so a list containing any other type throws
			// InvalidCastException.
			foreach (CalendarItem i in items)
			{
				if (i.DisplayEndDate < startDate || i.DisplayStartDate > endDate)
				{
					continue;
				}
				// Steps one day at a time through the supplied calendar, including the day of the
				// display end. An item shown from Monday 10:00 to Wednesday 09:00 adds 1 to
				// Monday, Tuesday and Wednesday.
				for (DateTime date = i.DisplayStartDate.Date; date <= i.DisplayEndDate.Date; date = datetimeFormat.Calendar.AddDays(date, 1))
				{
					if (statis.ContainsKey(date))
					{
						statis[date] = (int)statis[date] + 1;
					}
					else
					{
						statis.Add(date, 1);
					}
				}
			}
			return statis;
		}

		/// <summary>
		/// Counts items per week. The key is calendar year × 100 + week of year, so week 5 of year
		/// Y is stored as Y05. The week number follows the format's week rule and first day of the
		/// week.
		/// </summary>
		internal static Hashtable GetWeekStatistics(System.Collections.IList items, DateTime startDate, DateTime endDate, DateTimeFormatInfo datetimeFormat)
		{
			Hashtable statis = new Hashtable();
			int lastWeekNumber;
			int weekNumber;
			foreach (CalendarItem i in items)
			{
				if (i.DisplayEndDate < startDate || i.DisplayStartDate > endDate)
				{
					continue;
				}
				// Reset for each item, so one item adds at most 1 to each week it touches. It
				// still adds 1 to every distinct week key it crosses.
				lastWeekNumber = 0;
				for (DateTime date = i.DisplayStartDate.Date; date <= i.DisplayEndDate.Date; date = datetimeFormat.Calendar.AddDays(date, 1))
				{
					weekNumber = datetimeFormat.Calendar.GetYear(date) * 100 + Util.DateTimeUtil.GetWeekOfYear(date, datetimeFormat);
					// Days are visited in order, so the key changes only when the walk crosses
					// into a new week. The other days of that week add nothing more.
					if (weekNumber != lastWeekNumber)
					{
						if (statis.ContainsKey(weekNumber))
						{
							statis[weekNumber] = (int)statis[weekNumber] + 1;
						}
						else
						{
							statis.Add(weekNumber, 1);
						}
						lastWeekNumber = weekNumber;
					}
				}
			}
			return statis;
		}

		/// <summary>
		/// Counts items per month with the key calendar year × 100 + month, so month 3 of year Y is
		/// stored as Y03. Each item adds at most 1 to each month it touches.
		/// </summary>
		internal static Hashtable GetMonthStatistics(System.Collections.IList items, DateTime startDate, DateTime endDate, DateTimeFormatInfo datetimeFormat)
		{
			Hashtable statis = new Hashtable();
			int lastMonth;
			int month;
			foreach (CalendarItem i in items)
			{
				if (i.DisplayEndDate < startDate || i.DisplayStartDate > endDate)
				{
					continue;
				}
				// Reset for each item, so that consecutive days in the same month count the item
				// only once.
				lastMonth = 0;
				for (DateTime date = i.DisplayStartDate.Date; date <= i.DisplayEndDate.Date; date = datetimeFormat.Calendar.AddDays(date, 1))
				{
					month = datetimeFormat.Calendar.GetYear(date) * 100 + datetimeFormat.Calendar.GetMonth(date);
					if (month != lastMonth)
					{
						if (statis.ContainsKey(month))
						{
							statis[month] = (int)statis[month] + 1;
						}
						else
						{
							statis.Add(month, 1);
						}
						lastMonth = month;
					}
				}
			}
			return statis;
		}

		/// <summary>
		/// Exports to I calendar.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <param name="filename">The filename.</param>
		/// <param name="datetimeFormat">The datetime format.</param>
		public static void ExportToICalendar(CalendarItem item, string filename, DateTimeFormatInfo datetimeFormat, bool isLocalTime, bool useTimeZone, string timeZoneOffset)
		{
			// The whole document is built in memory before anything is sent. StringWriter keeps
			// its text after Close, so ResponseWrite can still read it with ToString.
			System.IO.StringWriter sw = new System.IO.StringWriter();
			ICalendar.WriteHeader(sw, useTimeZone, timeZoneOffset);
			ICalendar.WriteVEvent(sw, item, datetimeFormat, isLocalTime, useTimeZone);
			ICalendar.WriteFooter(sw);
			sw.Close();
			ICalendar.ResponseWrite(sw, filename);
		}
		/// <summary>
		/// Exports to I calendar.
		/// </summary>
		/// <param name="items">The items.</param>
		/// <param name="filename">The filename.</param>
		/// <param name="datetimeFormat">The datetime format.</param>
		public static void ExportToICalendar(CalendarItemCollection items, string filename, DateTimeFormatInfo datetimeFormat, bool isLocalTime, bool useTimeZone, string timeZoneOffset)
		{
			System.IO.StringWriter sw = new System.IO.StringWriter();
			ICalendar.WriteHeader(sw, useTimeZone, timeZoneOffset);
			foreach (CalendarItem item in items)
			{
				ICalendar.WriteVEvent(sw, item, datetimeFormat, isLocalTime, useTimeZone);
			}
			ICalendar.WriteFooter(sw);
			sw.Close();
			ICalendar.ResponseWrite(sw, filename);
		}
		/// <summary>
		/// Appends one line, prefixed with the local time, to a log file opened by a relative name.
		/// The name therefore resolves against the process's current directory. The file is opened
		/// and closed on every call.
		/// </summary>
		internal class Log
		{
			public static void Write(string message)
			{
				System.IO.TextWriter sw = new System.IO.StreamWriter("Rennoria EventCalendar.log", true);
				sw.WriteLine(System.DateTime.Now + " " + message);
				sw.Close();
			}
		}
		/// <summary>
		/// Each check is a case-insensitive substring test on the current request's User-Agent
		/// header. A request without that header makes ToLower throw NullReferenceException.
		/// </summary>
		internal class Browser
		{
			internal static bool IsWindow()
			{
				// Any agent that contains the letters "win" anywhere matches.
				return System.Web.HttpContext.Current.Request.UserAgent.ToLower().IndexOf("win") >= 0;
			}
			internal static bool IsMac()
			{
				return System.Web.HttpContext.Current.Request.UserAgent.ToLower().IndexOf("mac") >= 0;
			}
			internal static bool IsOpera()
			{
				return System.Web.HttpContext.Current.Request.UserAgent.ToLower().IndexOf("opera") >= 0;
			}
			internal static bool IsFirefox()
			{
				return System.Web.HttpContext.Current.Request.UserAgent.ToLower().IndexOf("firefox") >= 0;
			}
			internal static bool IsSafari()
			{
				return System.Web.HttpContext.Current.Request.UserAgent.ToLower().IndexOf("safari") >= 0;
			}
			internal static bool IsIE()
			{
				// Agents that contain both "opera" and "msie" count as Opera and not as IE.
				return !IsOpera() && System.Web.HttpContext.Current.Request.UserAgent.ToLower().IndexOf("msie") >= 0;
			}
			internal static bool IsIEMac()
			{
				// True only when the agent string passes the IE test and also contains "mac".
				return IsIE() && IsMac();
			}
			internal static bool IsKonqueror()
			{
				return System.Web.HttpContext.Current.Request.UserAgent.ToLower().IndexOf("konqueror") >= 0;
			}
		}
        /// <summary>
        /// Util.XML
        /// </summary>
		internal class XML
		{
	        /// <summary>
	        /// Returns the parsed palette XML, cached under its own path. A parsed file is stored
	        /// with a file dependency, so editing the file evicts it. A missing file stores the
	        /// FileNotFoundException itself, so later calls return null without touching the disk
	        /// until the cache drops that entry. Other load errors, such as malformed XML or a
	        /// missing directory, propagate and are not cached.
	        /// </summary>
	        internal static System.Xml.XmlDocument GetPaletteFile(string xmlPath)
			{
				Cache cache = HttpContext.Current.Cache;

				// A cached exception marks a known-missing file.
				if (cache[xmlPath] != null && cache[xmlPath] is FileNotFoundException)
				{
					return null;
				}
				else if (cache[xmlPath] == null)
				{
					try
					{
						CacheDependency fileDepend = new CacheDependency(xmlPath);
						System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
						doc.Load(xmlPath);
						// Insert uses the path as the key in the application-wide cache, so that
						// path string must not be used as a key for anything else.
						cache.Insert(xmlPath, doc, fileDepend);
					}
					catch (FileNotFoundException ex)
					{
						cache.Insert(xmlPath, ex);
						return null;
					}
				}
				// Reached for a cache hit or right after a successful load. Only XmlDocument or
				// FileNotFoundException values are inserted under this key here.
				return (XmlDocument)cache[xmlPath];
			}

	        /// <summary>
	        /// Every GetAttribute* helper follows the same steps. It matches the attribute name
	        /// case-insensitively, uses the first match only, and returns the default when the
	        /// attribute is absent. node must be an element, because Attributes is null for other
	        /// node kinds, and then the foreach throws.
	        /// </summary>
	        internal static string GetAttributeString(System.Xml.XmlNode node, string attribute, string defaultvalue)
			{
				foreach (XmlAttribute att in node.Attributes)
				{
					if (string.Compare(att.Name, attribute, true) == 0)
					{
						return att.Value;
					}
				}
				return defaultvalue;
			}
			/// <summary>
			/// Parses with the current culture. Empty, non-numeric or overflowing values return the
			/// default instead of throwing.
			/// </summary>
			internal static int GetAttributeInt(System.Xml.XmlNode node, string attribute, int defaultvalue)
			{
				foreach (XmlAttribute att in node.Attributes)
				{
					if (string.Compare(att.Name, attribute, true) == 0)
					{
						try
						{
							return Convert.ToInt32(att.Value);
						}
						catch
						{
							return defaultvalue;
						}
					}
				}
				return defaultvalue;
			}
			/// <summary>
			/// Convert.ToBoolean accepts only "true" or "false", in any case. Values such as "1" or
			/// "yes" fall back to the default.
			/// </summary>
			internal static bool GetAttributeBool(System.Xml.XmlNode node, string attribute, bool defaultvalue)
			{
				foreach (XmlAttribute att in node.Attributes)
				{
					if (string.Compare(att.Name, attribute, true) == 0)
					{
						try
						{
							return Convert.ToBoolean(att.Value);
						}
						catch
						{
							return defaultvalue;
						}
					}
				}
				return defaultvalue;
			}
			/// <summary>
			/// FromHtml accepts "#rrggbb" and named colours. Unrecognised text falls back to the
			/// default, and an empty value gives Color.Empty rather than the default.
			/// </summary>
			internal static Color GetAttributeColor(System.Xml.XmlNode node, string attribute, Color defaultvalue)
			{
				foreach (XmlAttribute att in node.Attributes)
				{
					if (string.Compare(att.Name, attribute, true) == 0)
					{
						try
						{
							return System.Drawing.ColorTranslator.FromHtml(Convert.ToString(att.Value));
						}
						catch
						{
							return defaultvalue;
						}
					}
				}
				return defaultvalue;
			}
			/// <summary>
			/// Unit.Parse accepts forms such as "12px" or "50%". Anything else returns the default.
			/// </summary>
			internal static Unit GetAttributeUnit(System.Xml.XmlNode node, string attribute, Unit defaultvalue)
			{
				foreach (XmlAttribute att in node.Attributes)
				{
					if (string.Compare(att.Name, attribute, true) == 0)
					{
						try
						{
							return Unit.Parse(att.Value);
						}
						catch
						{
							return defaultvalue;
						}
					}
				}
				return defaultvalue;
			}
			internal static System.Web.UI.WebControls.HorizontalAlign GetAttributeHorizontalAlign(System.Xml.XmlNode node, string attribute, HorizontalAlign defaultvalue)
			{
				foreach (XmlAttribute att in node.Attributes)
				{
					if (string.Compare(att.Name, attribute, true) == 0)
					{
						try
						{
							// Enum.Parse ignores case and also accepts numeric text and
							// comma-joined names. The IsDefined check rejects results such as "42"
							// that parse but name no member. Those fall through to the final
							// return of defaultvalue.
							HorizontalAlign ha = (HorizontalAlign)System.Enum.Parse(typeof(HorizontalAlign), att.Value, true);
							if (System.Enum.IsDefined(typeof(HorizontalAlign), ha))
							{
								return ha;
							}
						}
						catch
						{
							return defaultvalue;
						}
					}
				}

				return defaultvalue;
			}
			internal static System.Web.UI.WebControls.VerticalAlign GetAttributeVerticalAlign(System.Xml.XmlNode node, string attribute, VerticalAlign defaultvalue)
			{
				foreach (XmlAttribute att in node.Attributes)
				{
					if (string.Compare(att.Name, attribute, true) == 0)
					{
						try
						{
							VerticalAlign va = (VerticalAlign)System.Enum.Parse(typeof(VerticalAlign), att.Value, true);
							if (System.Enum.IsDefined(typeof(VerticalAlign), va))
							{
								return va;
							}
						}
						catch
						{
							return defaultvalue;
						}
					}
				}

				return defaultvalue;
			}
			/// <summary>
			/// Uses the current culture's decimal separator, so "1.5" parses only where '.' is that
			/// separator.
			/// </summary>
			internal static double GetAttributeDouble(System.Xml.XmlNode node, string attribute, double defaultvalue)
			{
				foreach (XmlAttribute att in node.Attributes)
				{
					if (string.Compare(att.Name, attribute, true) == 0)
					{
						try
						{
							return Convert.ToDouble(att.Value);
						}
						catch
						{
							return defaultvalue;
						}
					}
				}
				return defaultvalue;
			}
			internal static CalendarMode GetAttributeCalendarMode(System.Xml.XmlNode node, string attribute, CalendarMode defaultvalue)
			{
				foreach (XmlAttribute att in node.Attributes)
				{
					if (string.Compare(att.Name, attribute, true) == 0)
					{
						try
						{
							// Same parse-and-validate steps as the horizontal alignment reader. An
							// unknown mode name returns the default.
							CalendarMode cm = (CalendarMode)System.Enum.Parse(typeof(CalendarMode), att.Value, true);
							if (System.Enum.IsDefined(typeof(CalendarMode), cm))
							{
								return cm;
							}
						}
						catch
						{
							return defaultvalue;
						}
					}
				}

				return defaultvalue;
			}
			internal static HighlightMode GetAttributeHighlightMode(System.Xml.XmlNode node, string attribute, HighlightMode defaultvalue)
			{
				foreach (XmlAttribute att in node.Attributes)
				{
					if (string.Compare(att.Name, attribute, true) == 0)
					{
						try
						{
							// Same enum steps. A defined name in any case is accepted, and numbers
							// outside the enum are rejected.
							HighlightMode cm = (HighlightMode)System.Enum.Parse(typeof(HighlightMode), att.Value, true);
							if (System.Enum.IsDefined(typeof(HighlightMode), cm))
							{
								return cm;
							}
						}
						catch
						{
							return defaultvalue;
						}
					}
				}

				return defaultvalue;
			}
			internal static System.Web.UI.WebControls.DayNameFormat GetAttributeDayNameFormat(System.Xml.XmlNode node, string attribute, DayNameFormat defaultvalue)
			{
				foreach (XmlAttribute att in node.Attributes)
				{
					if (string.Compare(att.Name, attribute, true) == 0)
					{
						try
						{
							// Same enum steps for DayNameFormat.
							DayNameFormat cm = (DayNameFormat)System.Enum.Parse(typeof(DayNameFormat), att.Value, true);
							if (System.Enum.IsDefined(typeof(DayNameFormat), cm))
							{
								return cm;
							}
						}
						catch
						{
							return defaultvalue;
						}
					}
				}

				return defaultvalue;
			}
			internal static NavCalendarDirection GetAttributeNavCalendarDirection(System.Xml.XmlNode node, string attribute, NavCalendarDirection defaultvalue)
			{
				foreach (XmlAttribute att in node.Attributes)
				{
					if (string.Compare(att.Name, attribute, true) == 0)
					{
						try
						{
							// Same enum steps for the navigation direction.
							NavCalendarDirection cm = (NavCalendarDirection)System.Enum.Parse(typeof(NavCalendarDirection), att.Value, true);
							if (System.Enum.IsDefined(typeof(NavCalendarDirection), cm))
							{
								return cm;
							}
						}
						catch
						{
							return defaultvalue;
						}
					}
				}

				return defaultvalue;
			}
			internal static ExpandStatus GetAttributeExpandStatus(System.Xml.XmlNode node, string attribute, ExpandStatus defaultvalue)
			{
				foreach (XmlAttribute att in node.Attributes)
				{
					if (string.Compare(att.Name, attribute, true) == 0)
					{
						try
						{
							// Same enum steps for the expand status.
							ExpandStatus cm = (ExpandStatus)System.Enum.Parse(typeof(ExpandStatus), att.Value, true);
							if (System.Enum.IsDefined(typeof(ExpandStatus), cm))
							{
								return cm;
							}
						}
						catch
						{
							return defaultvalue;
						}
					}
				}

				return defaultvalue;
			}
			internal static Timescale GetAttributeTimescale(System.Xml.XmlNode node, string attribute, Timescale defaultvalue)
			{
				foreach (XmlAttribute att in node.Attributes)
				{
					if (string.Compare(att.Name, attribute, true) == 0)
					{
						try
						{
							// Same enum steps for Timescale, which is the value GetCellsByDates
							// later switches on.
							Timescale ts = (Timescale)System.Enum.Parse(typeof(Timescale), att.Value, true);
							if (System.Enum.IsDefined(typeof(Timescale), ts))
							{
								return ts;
							}
						}
						catch
						{
							return defaultvalue;
						}
					}
				}

				return defaultvalue;
			}
			internal static MonthWeekTitleFormat GetAttributeTitleFormat(System.Xml.XmlNode node, string attribute, MonthWeekTitleFormat defaultvalue)
			{
				foreach (XmlAttribute att in node.Attributes)
				{
					if (string.Compare(att.Name, attribute, true) == 0)
					{
						try
						{
							// Same enum steps for the month and week title format.
							MonthWeekTitleFormat fm = (MonthWeekTitleFormat)System.Enum.Parse(typeof(MonthWeekTitleFormat), att.Value, true);
							if (System.Enum.IsDefined(typeof(MonthWeekTitleFormat), fm))
							{
								return fm;
							}
						}
						catch
						{
							return defaultvalue;
						}
					}
				}

				return defaultvalue;
			}
			internal static System.Web.UI.WebControls.FirstDayOfWeek GetAttributeFirstDayOfWeek(System.Xml.XmlNode node, string attribute, FirstDayOfWeek defaultvalue)
			{
				foreach (XmlAttribute att in node.Attributes)
				{
					if (string.Compare(att.Name, attribute, true) == 0)
					{
						try
						{
							// Same enum steps for the web-control FirstDayOfWeek, whose Default
							// member is a distinct value.
							FirstDayOfWeek fdw = (FirstDayOfWeek)System.Enum.Parse(typeof(FirstDayOfWeek), att.Value, true);
							if (System.Enum.IsDefined(typeof(FirstDayOfWeek), fdw))
							{
								return fdw;
							}
						}
						catch
						{
							return defaultvalue;
						}
					}
				}

				return defaultvalue;
			}
			internal static System.Web.UI.WebControls.NextPrevFormat GetAttributeNextPrevFormat(System.Xml.XmlNode node, string attribute, NextPrevFormat defaultvalue)
			{
				foreach (XmlAttribute att in node.Attributes)
				{
					if (string.Compare(att.Name, attribute, true) == 0)
					{
						try
						{
							NextPrevFormat npf = (NextPrevFormat)System.Enum.Parse(typeof(NextPrevFormat), att.Value, true);
							if (System.Enum.IsDefined(typeof(NextPrevFormat), npf))
							{
								return npf;
							}
						}
						catch
						{
							return defaultvalue;
						}
					}
				}

				return defaultvalue;
			}
			internal static DayOfWeek GetAttributeDayOfWeek(System.Xml.XmlNode node, string attribute, DayOfWeek defaultvalue)
			{
				foreach (XmlAttribute att in node.Attributes)
				{
					if (string.Compare(att.Name, attribute, true) == 0)
					{
						try
						{
							// Same enum steps for System.DayOfWeek. Numeric text 0 to 6 is also
							// accepted, because those values are defined.
							DayOfWeek dow = (DayOfWeek)System.Enum.Parse(typeof(DayOfWeek), att.Value, true);
							if (System.Enum.IsDefined(typeof(DayOfWeek), dow))
							{
								return dow;
							}
						}
						catch
						{
							return defaultvalue;
						}
					}
				}

				return defaultvalue;
			}
			internal static System.Web.UI.WebControls.BorderStyle GetAttributeBorderStyle(System.Xml.XmlNode node, string attribute, BorderStyle defaultvalue)
			{
				foreach (XmlAttribute att in node.Attributes)
				{
					if (string.Compare(att.Name, attribute, true) == 0)
					{
						try
						{
							// Same enum steps for BorderStyle.
							BorderStyle bs = (BorderStyle)System.Enum.Parse(typeof(BorderStyle), att.Value, true);
							if (System.Enum.IsDefined(typeof(BorderStyle), bs))
							{
								return bs;
							}
						}
						catch
						{
							return defaultvalue;
						}
					}
				}

				return defaultvalue;
			}
			internal static DateTime GetAttributeDateTime(System.Xml.XmlNode node, string attribute, DateTime defaultvalue)
			{
				foreach (XmlAttribute att in node.Attributes)
				{
					if (string.Compare(att.Name, attribute, true) == 0)
					{
						try
						{
							// Parsed with the current culture's date conventions. Unparsable text
							// returns the default.
							return Convert.ToDateTime(att.Value);
						}
						catch
						{
							return defaultvalue;
						}
					}
				}
				return defaultvalue;
			}
			internal static CalendarWeekRule GetAttributeCalendarWeekRule(System.Xml.XmlNode node, string attribute, CalendarWeekRule defaultvalue)
			{
				foreach (XmlAttribute att in node.Attributes)
				{
					if (string.Compare(att.Name, attribute, true) == 0)
					{
						try
						{
							// Same enum steps for CalendarWeekRule.
							CalendarWeekRule cm = (CalendarWeekRule)System.Enum.Parse(typeof(CalendarWeekRule), att.Value, true);
							if (System.Enum.IsDefined(typeof(CalendarWeekRule), cm))
							{
								return cm;
							}
						}
						catch
						{
							return defaultvalue;
						}
					}
				}

				return defaultvalue;
			}
        }
        /// <summary>
        /// Util.DateTimeUtil
        /// </summary>
		internal class DateTimeUtil
		{
			/// <summary>
			/// Seconds since midnight as read through the given calendar. For example, 13:05:30
			/// gives 13×3600 + 5×60 + 30 = 47130.
			/// </summary>
			internal static int GetTimeInSeconds(DateTime date, Calendar calendar)
			{
				int hour = calendar.GetHour(date);
				int minute = calendar.GetMinute(date);
				int second = calendar.GetSecond(date);
				return hour * 3600 + minute * 60 + second;
			}
			/// <summary>
			/// Splits on any of the separator characters and reads six integers in the order year,
			/// month, day, hour, minute, second. Year, month and day are read in the supplied
			/// calendar's system. Fewer than six fields throws IndexOutOfRangeException, and
			/// non-numeric fields throw FormatException.
			/// </summary>
			internal static DateTime GetClientDate(string dateString, char[] sep, Calendar calendar)
			{
				string[] dates = dateString.Split(sep);
				return new DateTime(Convert.ToInt32(dates[0]),Convert.ToInt32(dates[1]), Convert.ToInt32(dates[2]), Convert.ToInt32(dates[3]), Convert.ToInt32(dates[4]), Convert.ToInt32(dates[5]), calendar);
			}
			/// <summary>
			/// FirstLetter and FirstTwoLetters cut the full localized name, and Short uses the
			/// abbreviated name. Any other value, including DayNameFormat.Shortest, yields an empty
			/// string.
			/// </summary>
			internal static string GetDayName(DayNameFormat dayNameFormat, DayOfWeek dayOfWeek, DateTimeFormatInfo dateTimeFormat)
			{
				switch (dayNameFormat)
				{
					case DayNameFormat.FirstLetter:
						return dateTimeFormat.GetDayName(dayOfWeek).Substring(0, 1);
					case DayNameFormat.FirstTwoLetters:
						return dateTimeFormat.GetDayName(dayOfWeek).Substring(0, 2);
					case DayNameFormat.Full:
						return dateTimeFormat.GetDayName(dayOfWeek);
					case DayNameFormat.Short:
						return dateTimeFormat.GetAbbreviatedDayName(dayOfWeek);
					default:
						return string.Empty;
				}
			}
			/// <summary>
			/// The mask is indexed by DayOfWeek number with Sunday at 0, and '1' marks a special
			/// day. For example, "0000011" marks Friday and Saturday. Positions past the mask's end
			/// count as not special, and characters beyond the seventh are ignored.
			/// </summary>
			internal static bool IsSpecialDay(DateTime date, string specialDayByWeek, Calendar calendar)
			{
				int wlen = specialDayByWeek.Length;
				if (wlen > 7)
				{
					wlen = 7;
				}				
				int week = (int)calendar.GetDayOfWeek(date);
				if (week < wlen && specialDayByWeek[week] == '1')
				{
					return true;
				}
				return false;
			}
			/// <summary>
			/// The mask is indexed by month − 1, so "100000000001" marks months 1 and 12. Months
			/// outside 1 to 12 are never special, and months past the mask's end are not special.
			/// </summary>
			internal static bool IsSpecialMonth(int month, string specialMonths)
			{
				int wlen = specialMonths.Length;
				if (month < 1 || month > 12)
				{
					return false;
				}
				if (wlen > 12)
				{
					wlen = 12;
				}
				if (month <= wlen && specialMonths[month - 1] == '1')
				{
					return true;
				}
				return false;
			}
			/// <summary>
			/// The first matching holiday returns true. An item matches on the same calendar date,
			/// or, when Repeat is set, on the same month and day formatted as "MMdd" through the
			/// supplied format. A repeating item on month 12 day 25 therefore matches day 25 of
			/// month 12 in every year. An empty collection returns false.
			/// </summary>
			internal static bool IsHoliday(DateTime date, HolidayItemCollection items, DateTimeFormatInfo dateTimeFormat)
			{
				foreach (HolidayItem item in items)
				{
					if (item.Date.Date != date.Date)
					{
						if (!item.Repeat)
						{
							continue;
						}
						if (item.Date.ToString("MMdd", dateTimeFormat) != date.ToString("MMdd", dateTimeFormat))
						{
							continue;
						}
					}
					return true;
				}
				return false;
			}
			/// <summary>
			/// Rejects months outside 1 to 12 with a localized message from resource
			/// EX_InvalidMonth. Days are clamped into the month instead of rejected: day 31 in a
			/// 30-day month becomes 30, and day 0 becomes 1. An invalid year is left for the
			/// DateTime constructor to reject.
			/// </summary>
			internal static DateTime CreateNewDateTime(int year, int month, int day, Calendar calendar)
			{
				string msg;
				if (month < 1 || month > 12)
				{					
					msg = AssemblyResourceManager.GetString("EX_InvalidMonth");
					throw new ArgumentOutOfRangeException("month", msg);
				}
				int daysInMonth = calendar.GetDaysInMonth(year, month);
				if (day > daysInMonth)
				{
					day = daysInMonth;
				}
				else if (day < 1)
				{
					day = 1;
				}
				return new DateTime(year, month, day, calendar);
			}
			/// <summary>
			/// Gets the start of day.
			/// </summary>
			/// <param name="date">The date.</param>
			/// <returns></returns>
			internal static DateTime GetStartOfDay(DateTime date)
			{
				return date.Date;
			}
			/// <summary>
			/// Gets the end of day.
			/// </summary>
			/// <param name="date">The date.</param>
			/// <returns></returns>
			internal static DateTime GetEndOfDay(DateTime date, Calendar calendar)
			{
				// Next midnight minus one second, which is 23:59:59 of the same day.
				return calendar.AddSeconds(calendar.AddDays(GetStartOfDay(date), 1), -1);
			}
			/// <summary>
			/// Gets the first day of month.
			/// </summary>
			/// <param name="date">The date.</param>
			/// <param name="calendar">The calendar.</param>
			/// <returns></returns>
			internal static DateTime GetFirstDayOfMonth(DateTime date, Calendar calendar)
			{
				return GetFirstDayOfMonth(date, calendar, true);
			}
			/// <summary>
			/// Gets the first day of month.
			/// </summary>
			/// <param name="date">The date.</param>
			/// <param name="calendar">The calendar.</param>
			/// <param name="dateonly">if set to <c>true</c> [dateonly].</param>
			/// <returns></returns>
			internal static DateTime GetFirstDayOfMonth(DateTime date, Calendar calendar, bool dateonly)
			{
				DateTime rt;
				if (dateonly)
				{
					// Steps back (day of month − 1) days. For example, day 17 at 15:30 moves back
					// 16 days to day 1 at 15:30, and .Date then makes it 00:00.
					rt = calendar.AddDays(date, 1 - calendar.GetDayOfMonth(date)).Date;
				}
				else
				{
					rt = calendar.AddDays(date, 1 - calendar.GetDayOfMonth(date));
				}
				return rt;
			}
			/// <summary>
			/// Gets the last day of month.
			/// </summary>
			/// <param name="date">The date.</param>
			/// <param name="calendar">The calendar.</param>
			/// <returns></returns>
			internal static DateTime GetLastDayOfMonth(DateTime date, Calendar calendar)
			{
				return GetLastDayOfMonth(date, calendar, true);
			}
			/// <summary>
			/// Gets the last day of month.
			/// </summary>
			/// <param name="date">The date.</param>
			/// <param name="calendar">The calendar.</param>
			/// <param name="dateonly">if set to <c>true</c> [dateonly].</param>
			/// <returns></returns>
			internal static DateTime GetLastDayOfMonth(DateTime date, Calendar calendar, bool dateonly)
			{
				DateTime rt;
				if (dateonly)
				{
					// The dateonly form goes to midnight on day 1, adds a month and removes one
					// second, so it returns the last day at 23:59:59 rather than at midnight. The
					// other form keeps the time of day and removes one day instead. For day 17 at
					// 15:30 in a 30-day month, true gives day 30 at 23:59:59 and false gives day
					// 30 at 15:30.
					rt = calendar.AddSeconds(calendar.AddMonths(calendar.AddDays(date.Date, 1 - calendar.GetDayOfMonth(date)), 1), -1);
				}
				else
				{
					rt = calendar.AddDays(calendar.AddMonths(calendar.AddDays(date, 1 - calendar.GetDayOfMonth(date)), 1), -1);
				}
				return rt;
			}
			/// <summary>
			/// Gets the first day of year.
			/// </summary>
			/// <param name="date">The date.</param>
			/// <returns></returns>
			internal static DateTime GetFirstDayOfYear(DateTime date, Calendar calendar)
			{
				// Day 1 of month 1 of the date's year, with year, month and day all read in the
				// given calendar.
				DateTime rt = new DateTime(calendar.GetYear(date), 1, 1, calendar);
				return rt;
			}
			/// <summary>
			/// Gets the week of year.
			/// </summary>
			/// <param name="date">The date.</param>
			/// <returns></returns>
			internal static int GetWeekOfYear(DateTime date, DateTimeFormatInfo datetimeFormat)
			{
				return datetimeFormat.Calendar.GetWeekOfYear(date, datetimeFormat.CalendarWeekRule, datetimeFormat.FirstDayOfWeek);
			}
			/// <summary>
			/// Gets the week of month.
			/// </summary>
			/// <param name="date">The date.</param>
			/// <returns></returns>
			internal static int GetWeekOfMonth(DateTime date, Calendar calendar, bool asc)
			{
				// Counts Sunday-started week rows. Ascending counts from the month's first row and
				// descending from its last row. A computed 0 is raised to 1.
				int result = -1;
				if (asc)
				{
					DateTime firstdayofMonth = GetFirstDayOfMonth(date, calendar);
					int shift = (int)calendar.GetDayOfWeek(firstdayofMonth);
					int days = calendar.GetDayOfMonth(date) + shift;
					result = days / 7;
					// Ascending example: in a month starting on Wednesday (shift 3), day 10 is a
					// Friday (5). That gives days 13 and result 1, and since 5 ≥ 3 the result
					// becomes 2, the second row. In a month starting on Sunday (shift 0), day 7 is
					// a Saturday, giving 7 / 7 = 1, and the Saturday exception keeps it at 1.
					if ((int)calendar.GetDayOfWeek(date) >= shift)
					{
						if (!(calendar.GetDayOfWeek(date) == DayOfWeek.Saturday && shift == 0))
						{
							result++;
						}
					}
				}
				else
				{
					DateTime lastdayOfMonth = GetLastDayOfMonth(date, calendar);
					int shift = (int)calendar.GetDayOfWeek(lastdayOfMonth);
					// Descending example: in a 30-day month ending on Tuesday (shift 2), day 28 is
					// a Sunday. That gives days (6 − 2) + 30 − 28 = 6 and result 0. Since 0 ≤ 2
					// the result becomes 1, the last row.
					int days = (6 - shift) + calendar.GetDayOfMonth(lastdayOfMonth) - calendar.GetDayOfMonth(date);
					result = days / 7;
					if ((int)calendar.GetDayOfWeek(date) <= shift)
					{
						result++;
					}
				}
				if (result == 0)
				{
					result = 1;
				}
				return result;
			}
			/// <summary>
			/// Gets the first day of week.
			/// </summary>
			/// <param name="date">The date.</param>
			/// <param name="firstDayOfWeek">The first day of week.</param>
			/// <returns></returns>
			internal static DateTime GetFirstDayOfWeek(DateTime date, DayOfWeek firstDayOfWeek, Calendar calendar)
			{
				// When the week starts on a day other than Sunday, Sunday is treated as 7 so that
				// it closes the week instead of opening it. With a Monday start, a Sunday moves
				// back 1 − 7 = −6 days to the Monday before, and a Wednesday moves back 1 − 3 = −2
				// days. The time of day is kept.
				int start = (int)firstDayOfWeek;
				int week = (int)calendar.GetDayOfWeek(date);
				if (start > 0)
				{
					week = (week == 0) ? 7 : week;
				}
				return calendar.AddDays(date, start - week);
			}
			/// <summary>
			/// Gets the first day of week.
			/// </summary>
			/// <param name="date">The date.</param>
			/// <param name="calendar">The calendar.</param>
			/// <returns></returns>
			internal static DateTime GetFirstDayOfWeek(DateTime date, Calendar calendar)
			{
				// Uses a Sunday-started week.
				return GetFirstDayOfWeek(date, DayOfWeek.Sunday, calendar);
			}
			/// <summary>
			/// Gets the last day of week.
			/// </summary>
			/// <param name="date">The date.</param>
			/// <param name="firstDayOfWeek">The first day of week.</param>
			/// <param name="calendar">The calendar.</param>
			/// <returns></returns>
			internal static DateTime GetLastDayOfWeek(DateTime date, DayOfWeek firstDayOfWeek, Calendar calendar)
			{
				DateTime first = GetFirstDayOfWeek(date, firstDayOfWeek, calendar);
				// Adds seven days to the week's start and removes one second. The time of day
				// comes from date, so only midnight input yields 23:59:59 on the sixth day after
				// the start.
				return calendar.AddSeconds(calendar.AddDays(first, 7), -1);
			}
			/// <summary>
			/// Gets the days by week day.
			/// </summary>
			/// <param name="date">The date.</param>
			/// <param name="calendar">The calendar.</param>
			/// <param name="weekday">The weekday.</param>
			/// <param name="firstDayOfWeek">The first day of week.</param>
			/// <returns></returns>
			internal static System.Collections.ArrayList GetDaysByWeekDay(DateTime date, Calendar calendar, string weekday, DayOfWeek firstDayOfWeek)
			{
				// Starts from the Sunday-started week of date. It rotates the Sunday-first mask by
				// firstDayOfWeek, moves the week's start by the same number of days, and returns
				// the dates of the positions marked '1'.
				System.Collections.ArrayList lists = new System.Collections.ArrayList();
				DateTime firstdayofWeek = GetFirstDayOfWeek(date, calendar);
				int len = weekday.Length;
				if (len > 7)
				{
					len = 7;
				}
				int shift = (int)firstDayOfWeek;
				if (shift > 6)
				{
					shift -= 7;
				}
				if (weekday.Length > shift)
				{
					// Example: mask "0100010" (Monday, Friday) with a Monday start becomes
					// "1000100", and the start moves from Sunday to Monday. Index 0 gives that
					// Monday and index 4 gives that Friday, now inside a Monday-to-Sunday window.
					// A mask no longer than the shift skips this block.
					weekday = weekday.Substring(shift) + weekday.Substring(0, shift);
					firstdayofWeek = calendar.AddDays(firstdayofWeek, shift);
					for (int i = 0; i < len; i++)
					{
						if (weekday.Substring(i, 1) == "1")
						{
							lists.Add(calendar.AddDays(firstdayofWeek, i));
						}
					}
				}
				// An empty selection never returns an empty list. The original date stands in as
				// the only result.
				if (lists.Count == 0)
				{
					lists.Add(date);
				}
				return lists;
			}
			internal static string AddDayNameToString(string src, DateTimeFormatInfo dtformat, DateTime date, Calendar calendar)
			{
				// Prefixes the full localized day name unless src already contains it. For
				// example, "10:00" on a Friday becomes "Friday, 10:00".
				string dayname = dtformat.GetDayName(calendar.GetDayOfWeek(date));
				if (src.IndexOf(dayname) >= 0)
				{
					return src;
				}
				else
				{
					return dayname + ", " + src;
				}
			}
			/// <summary>
			/// Parses hour ranges written as "[a;b][c]" into int[2] minute ranges. Each range is
			/// snapped to the timeInterval grid and clipped to startHour..endHour. A single value
			/// means from that time to minute 1440. Entries that do not parse, or that fall outside
			/// the window after clipping, are dropped. Values are parsed with the current culture.
			/// </summary>
			internal static System.Collections.ArrayList GetCellTimeFromString(string timeString, double startHour, double endHour, int timeInterval)
			{
				System.Collections.ArrayList list = new System.Collections.ArrayList();
				// Spaces are removed and each "][" becomes '$', so every bracketed entry becomes
				// one split piece.
				string _timeString = timeString.Replace(" ", "").Replace("][", "$");
				string[] strs = _timeString.Split('$');
				int minhour = (int)(startHour * 60);
				int maxhour = (int)(endHour * 60);
				foreach (string s in strs)
				{
					string _s = s.Replace("]", "").Replace("[", "");
					int index = _s.IndexOf(";");
					int[] parts = new int[2];
					if (index > 0)
					{
						try
						{
							// Example with interval 30, startHour 8 and endHour 18 (window 480 to
							// 1080) on "[8.5;12][14]". The first entry gives 510 rounded down to
							// 510.
							parts[0] = GetUpperLowerBound((int)(Convert.ToDouble(_s.Substring(0, index)) * 60), timeInterval, false);
						}
						catch
						{
							continue;
						}
						try
						{
							// One minute is taken off before rounding up because upward rounding
							// always adds a step. For the end 12, 719 becomes 720 rather than 750,
							// so the first entry is {510, 720}. An interval of 0 throws inside the
							// try and skips the entry.
							parts[1] = GetUpperLowerBound((int)(Convert.ToDouble(_s.Substring(index + 1)) * 60 - 1), timeInterval, true);
						}
						catch
						{
							continue;
						}
					}
					else
					{
						try
						{
							parts[0] = GetUpperLowerBound((int)(Convert.ToDouble(_s) * 60), timeInterval, false);
						}
						catch
						{
							continue;
						}
						try
						{
							parts[1] = 1440;
						}
						catch
						{
							continue;
						}
					}
					// The second entry of the example, {840, 1440}, overlaps the window and is
					// clipped below to {840, 1080}.
					if (parts[0] > maxhour || parts[1] < minhour)
					{
						continue;
					}
					if (parts[0] < minhour)
					{
						parts[0] = minhour;
					}
					if (parts[1] > maxhour)
					{
						parts[1] = maxhour;
					}
					// Empty or inverted ranges left after clipping are not added.
					if (parts[0] < parts[1])
					{
						list.Add(parts);
					}
				}
				return list;
			}
			/// <summary>
			/// Uses the same "[a;b][c]" layout for dates and returns DateTime[2] pairs. A single
			/// date is paired with DateTime.MaxValue. Pieces that fail to parse are skipped, so an
			/// empty input returns an empty list. No ordering or overlap checks are made.
			/// </summary>
			internal static System.Collections.ArrayList GetIncludeDates(string includedates, string format)
			{
				System.Collections.ArrayList list = new System.Collections.ArrayList();
				string _timeString = includedates.Replace("][", "$");
				string[] strs = _timeString.Split('$');
				foreach (string s in strs)
				{
					string _s = s.Replace("]", "").Replace("[", "");
					int index = _s.IndexOf(";");
					DateTime[] parts = new DateTime[2];
					// A new DateTimeFormatInfo is culture-independent. Setting only
					// FullDateTimePattern does not force an exact-format parse, because
					// DateTime.Parse still applies its general rules with this provider.
					DateTimeFormatInfo formatinfo = new DateTimeFormatInfo();
					formatinfo.FullDateTimePattern = format;
					if (index > 0)
					{
						try
						{
							parts[0] = DateTime.Parse(_s.Substring(0, index), formatinfo);
						}
						catch
						{
							continue;
						}
						try
						{
							parts[1] = DateTime.Parse(_s.Substring(index + 1), formatinfo);
						}
						catch
						{
							continue;
						}
					}
					else
					{
						try
						{
							parts[0] = DateTime.Parse(_s, formatinfo);
						}
						catch
						{
							continue;
						}
						try
						{
							parts[1] = DateTime.MaxValue;
						}
						catch
						{
							continue;
						}
					}
					list.Add(parts);
				}
				return list;
			}
			/// <summary>
			/// Returns the dates for the n-th occurrence within date's month, counting from the
			/// start when asc is set or from the end otherwise. A weeknumber of 0 or less, or an
			/// empty result, returns date alone.
			/// </summary>
			internal static System.Collections.ArrayList GetWeekDaysOfMonth(DateTime date, Calendar calendar, string weekday, int weeknumber, DayOfWeek firstDayOfWeek, bool asc)
			{
				System.Collections.ArrayList lists = new System.Collections.ArrayList();
				if (weeknumber > 0)
				{
					DateTime firstdayofMonth;
					if (asc)
					{
						// The time of day is kept (dateonly false), so the results carry date's
						// time.
						firstdayofMonth = GetFirstDayOfMonth(date, calendar, false);
					}
					else
					{
						firstdayofMonth = GetLastDayOfMonth(date, calendar, false);
					}
					DateTime firstdayofWeek = GetFirstDayOfWeek(firstdayofMonth, calendar);
					bool firstweek = true;
					int step = 1;
					if (!asc)
					{
						step = -1;
					}
					// The keywords "day", "weekday" and "weekendday" pick the n-th calendar day,
					// weekday or weekend day. Any other text is treated as a Sunday-first mask, as
					// in GetDaysByWeekDay.
					switch (weekday.ToLower())
					{
						case "day":
							lists.Add(GetDayByNumber(firstdayofMonth, calendar, weeknumber, step));
							break;
						case "weekday":
							lists.Add(GetWeekdayByNumber(firstdayofMonth, calendar, weeknumber, step));
							break;
						case "weekendday":
							lists.Add(GetWeekenddayByNumber(firstdayofMonth, calendar, weeknumber, step));
							break;
						default:

							int len = weekday.Length;
							if (len > 7)
							{
								len = 7;
							}
							int shift = (int)firstDayOfWeek;
							if (shift > 6)
							{
								shift -= 7;
							}
							weekday = weekday.Substring(shift) + weekday.Substring(0, shift);
							firstdayofWeek = calendar.AddDays(firstdayofWeek, shift);
							for (int i = 0; i < len; i++)
							{
								if (weekday.Substring(i, 1) == "1")
								{
									DateTime day = calendar.AddDays(firstdayofWeek, i);
									if (firstweek)
									{
										// The first marked day may fall in the neighbouring month,
										// since the week starts on the Sunday before the month's
										// first or last day. In that case one more week is
										// counted. Example, ascending: the month starts on
										// Wednesday, the mask is Monday only, and weeknumber is 2.
										// That Monday lies in the previous month, so weeknumber
										// becomes 3, and adding 14 days lands on day 13, the
										// month's second Monday.
										if (calendar.GetMonth(day) != calendar.GetMonth(date))
										{
											weeknumber++;
										}
										firstweek = false;
									}
									if (asc)
									{
										lists.Add(calendar.AddDays(firstdayofWeek, 7 * (weeknumber - 1) + i));
									}
									else
									{
										// Descending moves back whole weeks. Example: the month
										// ends on Tuesday, the mask is Friday and weeknumber is 1.
										// The Friday after that Tuesday is in the next month, so
										// weeknumber becomes 2 and the date moves back 7 days to
										// the last Friday.
										lists.Add(calendar.AddDays(firstdayofWeek, 7 * (1 - weeknumber) + i));
									}
								}
							}
							break;
					}
				}
				if (lists.Count == 0)
				{
					lists.Add(date);
				}
				return lists;
			}
			/// <summary>
			/// Gets the day start time.
			/// </summary>
			/// <param name="date">The date.</param>
			/// <param name="startHour">The start hour.</param>
			/// <returns></returns>
			internal static DateTime GetDayStartTime(DateTime date, double startHour)
			{
				// Fractional hours are allowed. For example, 8.5 gives 08:30 on the same day.
				return date.Date.AddHours(startHour);
			}

			/// <summary>
			/// Gets the day end time.
			/// </summary>
			/// <param name="date">The date.</param>
			/// <param name="endHour">The end hour.</param>
			/// <returns></returns>
			internal static DateTime GetDayEndTime(DateTime date, double endHour, Calendar calendar)
			{
				// One second before the end hour, so 18 gives 17:59:59 and 24 gives 23:59:59 of
				// the same day.
				return calendar.AddSeconds(date.Date.AddHours(endHour), -1);
			}
			/// <summary>
			/// Gets the day by number.
			/// </summary>
			/// <param name="firstdayofMonth">The firstdayof month.</param>
			/// <param name="calendar">The calendar.</param>
			/// <param name="number">The number.</param>
			/// <param name="step">The step.</param>
			/// <returns></returns>
			internal static DateTime GetDayByNumber(DateTime firstdayofMonth, Calendar calendar, int number, int step)
			{
				// Steps number − 1 days in the direction of step. For example, number 3 ascending
				// from day 1 gives day 3, and a number of 1 or less returns the start. If number
				// exceeds the days in the month, the walk stops on the first day outside the
				// month.
				DateTime d = firstdayofMonth;
				for (int i = 1; i < number && (calendar.GetMonth(d) == calendar.GetMonth(firstdayofMonth)); d = calendar.AddDays(d, step), i++)
				{
				}
				return d;
			}
			/// <summary>
			/// Gets the weekday by number.
			/// </summary>
			/// <param name="firstdayofMonth">The firstdayof month.</param>
			/// <param name="calendar">The calendar.</param>
			/// <param name="number">The number.</param>
			/// <param name="step">The step.</param>
			/// <returns></returns>
			internal static DateTime GetWeekdayByNumber(DateTime firstdayofMonth, Calendar calendar, int number, int step)
			{
				// The start counts when it is Monday to Friday. The walk then advances until
				// number weekdays have been counted. For example, in a month starting on Saturday,
				// number 1 gives Monday, day 3. The walk also stops once it leaves the month.
				DateTime d = firstdayofMonth;
				DayOfWeek day = calendar.GetDayOfWeek(d);
				int count = 0;
				if (!(day == DayOfWeek.Saturday || day == DayOfWeek.Sunday))
				{
					count++;
				}
				while (count < number && (calendar.GetMonth(d) == calendar.GetMonth(firstdayofMonth)))
				{
					d = calendar.AddDays(d, step);
					day = calendar.GetDayOfWeek(d);
					if (!(day == DayOfWeek.Saturday || day == DayOfWeek.Sunday))
					{
						count++;
					}
				}
				return d;
			}
			/// <summary>
			/// Gets the weekendday by number.
			/// </summary>
			/// <param name="firstdayofMonth">The firstdayof month.</param>
			/// <param name="calendar">The calendar.</param>
			/// <param name="number">The number.</param>
			/// <param name="step">The step.</param>
			/// <returns></returns>
			internal static DateTime GetWeekenddayByNumber(DateTime firstdayofMonth, Calendar calendar, int number, int step)
			{
				// The same counting for Saturdays and Sundays. In a month starting on Wednesday,
				// number 2 ascending gives the Sunday on day 5.
				DateTime d = firstdayofMonth;
				DayOfWeek day = calendar.GetDayOfWeek(d);
				int count = 0;
				if (day == DayOfWeek.Saturday || day == DayOfWeek.Sunday)
				{
					count++;
				}
				while (count < number && (calendar.GetMonth(d) == calendar.GetMonth(firstdayofMonth)))
				{
					d = calendar.AddDays(d, step);
					day = calendar.GetDayOfWeek(d);
					if (day == DayOfWeek.Saturday || day == DayOfWeek.Sunday)
					{
						count++;
					}
				}
				return d;
			}
			internal static bool IsSameWeek(DateTime date, DateTime datetocheck, DayOfWeek firstday, Calendar calendar)
			{
				// The numeric value of the day is taken, so Sunday is 0. A value
				// of 7 is folded to Sunday.
				int firstDayOfWeek = (int)firstday;
				if (firstDayOfWeek == 7)
				{
					firstDayOfWeek = 0;
				}
				int shiftdays = 0;
				int d = (int)calendar.GetDayOfWeek(date);
				if (firstDayOfWeek > d)
				{
					// When the first day comes later in the numbering than date's day, the shift
					// goes back into the previous week. With a Monday start, a Sunday date gives 1
					// − 0 − 7 = −6, which is the Monday before.
					shiftdays = firstDayOfWeek - d - 7;
				}
				else
				{
					shiftdays = firstDayOfWeek - d;
				}
				DateTime startday = calendar.AddDays(date, shiftdays);
				DateTime endday = calendar.AddDays(startday, 6);
				// Both bounds keep date's time of day, so times are compared and not just days.
				// With date at 00:00, an afternoon on the sixth day falls after endday.
				if (datetocheck >= startday && datetocheck <= endday)
				{
					return true;
				}
				return false;
			}
			internal static TimeSpan GetTimeSpanOfDay(DateTime date, Calendar calendar)
			{
				// The time of day read through the given calendar, without any day part.
				return new TimeSpan(calendar.GetHour(date), calendar.GetMinute(date), calendar.GetSecond(date));
			}
			internal static string GetMonthName(DateTimeFormatInfo datetimeFormat, int month)
			{
				// MonthNames is zero-based, so month is used as a zero-based index and 0 gives the
				// first month's name.
				return datetimeFormat.MonthNames[month];
			}
		}
		internal class Path
		{
			/// <summary>
			/// Maps the virtual path to a physical one. A missing file either throws with the
			/// EX_FileNotFound message, with "{0}" replaced by the physical path, or returns false.
			/// </summary>
			internal static bool CheckFilePath(string path, bool throwException)
			{
				string filepath = HttpContext.Current.Server.MapPath(path);
				if (!File.Exists(filepath))
				{
					if (throwException)
					{
						string msg = AssemblyResourceManager.GetString("EX_FileNotFound");
						msg = msg.Replace("{0}", filepath);
						throw new Exception(msg);
					}
					return false;
				}
				return true;
			}
			/// <summary>
			/// A relative folder name. Server.MapPath resolves it against the current request's
			/// directory.
			/// </summary>
			private static string AdditionalFileRootDefault = "Rennoria_EventCalendar_AdditionalFiles/";
			private static string AdditionalFileRootAppSettingName = "Rennoria_EventCalendar_AdditionalFiles";
			/// <summary>
			/// Normalises a folder path. Null or empty gives an empty string. When a request is
			/// given and the path starts with "~", every '~' is replaced by the application path.
			/// Backslashes become forward slashes, and a trailing '/' is ensured. For example,
			/// "~\files" with application path "/app" becomes "/app/files/".
			/// </summary>
			private static string GetPath(string path, HttpRequest request)
			{
				if (path == null || path.Length == 0)
				{
					return string.Empty;
				}
				if (path.StartsWith("~") && request != null)
				{
					path = path.Replace("~", request.ApplicationPath);
				}
				path = path.Replace("\\", "/");
				if (!path.EndsWith("/"))
				{
					path += "/";
				}
				return path;
			}
			/// <summary>
			/// Picks the folder for extra files in a fixed order: the app setting, then the default
			/// folder relative to the current page, then under the application path, then at the
			/// site root. If none of these exists, an empty string is returned.
			/// </summary>
			internal static string GetAdditionalFileRoot()
			{
				HttpContext context = HttpContext.Current;

				//appsetting			
				string path = GetPath(ConfigurationSettings.AppSettings[AdditionalFileRootAppSettingName], context.Request);
				if (path != null && path.Length > 0)
				{
					// A configured folder that does not exist throws instead of falling back to
					// the defaults.
					string serverpath = context.Server.MapPath(path);
					if (Directory.Exists(serverpath))
					{
						return path;
					}
					else
					{
						string msg = AssemblyResourceManager.GetString("EX_FileNotFound");
						msg = msg.Replace("{0}", serverpath);
						throw new Exception(msg);
					}
				}

				//default
				string defaultpath = context.Server.MapPath(AdditionalFileRootDefault);
				if (Directory.Exists(defaultpath))
				{
					return AdditionalFileRootDefault;
				}

				//try web application path
				path = GetPath(context.Request.ApplicationPath, context.Request) + AdditionalFileRootDefault;
				string testpath = context.Server.MapPath(path);
				if (Directory.Exists(testpath))
				{
					return path;
				}

				//try web root path
				path = "/" + AdditionalFileRootDefault;
				testpath = context.Server.MapPath(path);
				if (Directory.Exists(testpath))
				{
					return path;
				}
				return string.Empty;
			}
			internal static string GetAppearancePath()
			{
				// When no root is found these become relative paths such as "Appearance/".
				return GetAdditionalFileRoot() + "Appearance/";
			}
			internal static string GetScriptPath()
			{
				return GetAdditionalFileRoot() + "ClientScripts/";
			}
			internal static string GetSkinFilePath()
			{
				return GetAdditionalFileRoot() + "SkinFiles/";
			}
			/// <summary>
			/// Rounds the minute to the nearest five, rounding up when the remainder exceeds 2, and
			/// names a clock image as HHmm.gif. 14:38 gives 35 plus 5, which is "1440.gif". 10:58
			/// rolls over to "1100.gif". 23:58 rolls over to 00:00, and midnight returns an empty
			/// string rather than an image. The URL is resolved as an embedded resource of the
			/// EventCalendar's runtime type.
			/// </summary>
			internal static string GetClockFile(DateTime date, EventCalendar eventCalendar)
			{
				int hour = eventCalendar.Calendar.GetHour(date);
				int minute = eventCalendar.Calendar.GetMinute(date);
				int min = (minute / 5) * 5;
				if ((minute - min) > 2)
				{
					min += 5;
				}
				if (min >= 60)
				{
					hour++;
					hour = (hour == 24) ? 0 : hour;
					min = 0;
				}
				if (hour + min == 0)
				{
					return string.Empty;
				}
				string file = hour.ToString("00") + min.ToString("00") + ".gif";
				string resurl = eventCalendar.Page.ClientScript.GetWebResourceUrl(eventCalendar.GetType(), "R.A.C." + file);
				return resurl;
			}
		}
		internal class ItemData
		{
			/// <summary>
			/// Arraies the list compare.
			/// </summary>
			/// <param name="arrayList1">The array list1.</param>
			/// <param name="arrayList2">The array list2.</param>
			/// <returns></returns>
			public static int ArrayListCompare(System.Collections.ArrayList arrayList1, System.Collections.ArrayList arrayList2)
			{
				return ArrayListCompare(arrayList1, arrayList2, 0);
			}
			/// <summary>
			/// Arraies the list compare.
			/// </summary>
			/// <param name="arrayList1">The array list1.</param>
			/// <param name="arrayList2">The array list2.</param>
			/// <param name="index">The index.</param>
			/// <returns></returns>
			public static int ArrayListCompare(System.Collections.ArrayList arrayList1, System.Collections.ArrayList arrayList2, int index)
			{
				// Compares string elements in order with culture-aware CompareTo, and the first
				// difference decides. When one list is shorter and every shared element is equal,
				// the result is 0, so length is ignored. A non-string element throws
				// InvalidCastException.
				if (index >= 0 && arrayList1.Count > index && arrayList2.Count > index)
				{
					string s = (string)arrayList1[index];
					string t = (string)arrayList2[index];
					int rt = s.CompareTo(t);
					if (rt == 0)
					{
						index++;
						return ArrayListCompare(arrayList1, arrayList2, index);
					}
					else
					{
						return rt;
					}
				}
				return 0;
			}
			/// <summary>
			/// Copies the items, then repeatedly takes every item that shares the first remaining
			/// item's Title and packs that group into rows. Groups appear in the order their titles
			/// first appear.
			/// </summary>
			public static System.Collections.ArrayList ReorderTimelineData(ICollection items)
			{
				ArrayList arlistAll = new ArrayList();
				ArrayList arlistTemp = new ArrayList();
				foreach (CalendarItem item in items)
				{
					arlistTemp.Add(item);
				}
				while (arlistTemp.Count > 0)
				{
					// The group's items are removed from arlistTemp through ref. Each pass removes
					// at least the first item, so the loop ends.
					ArrayList arlistGroup = GetGroupByTitle(ref arlistTemp);
					SortGroupForTimeline(ref arlistGroup);
					arlistAll.AddRange(arlistGroup);
				}
				return arlistAll;
			}
			/// <summary>
			/// Sorts with the items' own comparison, then rebuilds the list as rows taken one after
			/// another from the sorted remainder.
			/// </summary>
			private static void SortGroupForTimeline(ref ArrayList items)
			{
				items.Sort();
				ArrayList arlist = (ArrayList)items.Clone();
				items.Clear();
				while (arlist.Count > 0)
				{
					ArrayList arlist2 = GetRowForTimelineGroup(ref arlist);
					items.AddRange(arlist2);
				}
			}
			/// <summary>
			/// Takes the first item and then, moving forward, adds each later item that starts
			/// strictly after the last added item ends. Example: A 9–10, B 10–11 and C 11:30–12
			/// give the row A, C. B starts exactly at 10, so it waits for the next row. Lists of 0
			/// or 1 items move over whole.
			/// </summary>
			private static ArrayList GetRowForTimelineGroup(ref ArrayList items)
			{
				ArrayList arlist2 = new ArrayList();
				if (items.Count <= 1)
				{
					arlist2.AddRange(items);
					items.Clear();
					return arlist2;
				}
				CalendarItem firstItem = (CalendarItem)items[0];
				DateTime lastDate = firstItem.DisplayEndDate;
				arlist2.Add(firstItem);
				items.RemoveAt(0);
				ArrayList itemsR = (ArrayList)items.Clone();
				// The working list is reversed so that the element at forward position i sits at
				// count − i − 1. Each removal then shifts only elements that were already visited.
				// The list is reversed back at the end, which restores the original order of the
				// leftovers.
				items.Reverse();
				int count = itemsR.Count;
				for (int i = 0; i < count; i++)
				{
					CalendarItem itemR = (CalendarItem)itemsR[i];
					if (itemR.DisplayStartDate > lastDate)
					{
						arlist2.Add(itemR);
						items.RemoveAt(count - i - 1);
						lastDate = itemR.DisplayEndDate;
					}
				}
				items.Reverse();
				return arlist2;
			}
			/// <summary>
			/// Scans backwards so that RemoveAt(i) never shifts an unvisited index. The result
			/// comes out in reverse input order, and SortGroupForTimeline sorts it afterwards.
			/// Titles are compared with culture-aware, case-sensitive rules.
			/// </summary>
			private static ArrayList GetGroupByTitle(ref ArrayList items)
			{
				ArrayList arlist = new ArrayList();
				if (items.Count == 0)
				{
					return arlist;
				}
				ArrayList itemsR = (ArrayList)items.Clone();
				int itemCount = itemsR.Count;
				string title = ((CalendarItem)itemsR[0]).Title;
				for (int i = itemCount - 1; i >= 0; i--)
				{
					CalendarItem item = (CalendarItem)itemsR[i];
					if (string.Compare(item.Title, title) == 0)
					{
						arlist.Add(item);
						items.RemoveAt(i);
					}
				}
				return arlist;
			}
			public static void SetItemSpanFromTo(CalendarItem item)
			{
				// Uses a one-second tolerance at the end.
				SetItemSpanFromTo(item, 1);
			}
			public static void SetItemSpanFromTo(CalendarItem item, int minIntervalInSeconds)
			{
				item.SpanFrom = false;
				item.SpanTo = false;
				if (item.StartDate < item.DisplayStartDate)
				{
					item.SpanFrom = true;
				}
				// The tolerance means an item that ends at next midnight while shown until
				// 23:59:59 differs by exactly 1 second. With the default of 1 that is not more
				// than the tolerance, so SpanTo stays false.
				if (item.EndDate.Subtract(item.DisplayEndDate).TotalSeconds > minIntervalInSeconds)
				{
					item.SpanTo = true;
				}
			}
			/// <summary>
			/// Returns clones of items whose display days overlap startDate..endDate, so changes
			/// never reach the source items. With trim set, bounds outside the window are replaced
			/// by startDate or endDate and the matching span flag is set. Without trim, the clones
			/// keep their original bounds and flags.
			/// </summary>
			public static System.Collections.ArrayList GetItemsByDateScope(System.Collections.IList sourceItems, DateTime startDate, DateTime endDate, bool trim)
			{
				System.Collections.ArrayList items = new System.Collections.ArrayList();
				if (sourceItems.Count > 0)
				{
					foreach (CalendarItem temp in sourceItems)
					{
						if (temp.DisplayStartDate.Date <= endDate)
						{
							if (temp.DisplayEndDate.Date >= startDate)
							{
								CalendarItem item = (CalendarItem)temp.Clone();
								if (item.DisplayStartDate.Date < startDate)
								{
									if (trim)
									{
										item.DisplayStartDate = startDate;
										item.SpanFrom = true;
									}
								}
								if (item.DisplayEndDate.Date > endDate)
								{
									if (trim)
									{
										item.DisplayEndDate = endDate;
										item.SpanTo = true;
									}
								}
								items.Add(item);
							}
						}
					}
				}
				return items;
			}
			public static void SnapItemToDayCell(ref CalendarItem item, DateTime dayStartTime, DateTime dayEndTime, int timeInterval, Calendar calendar)
			{
				// Floors the start to the grid measured from dayStartTime. With day start 08:00
				// and interval 30, a start of 09:10 is minute 70, which becomes 60, so 09:00. A
				// start before the day start gives negative minutes, which truncate towards zero
				// and are clamped below anyway.
				int minute = (int)(item.StartDate.Subtract(dayStartTime).TotalMinutes / timeInterval) * timeInterval;
				DateTime startTime = calendar.AddMinutes(dayStartTime, minute);
				int m1 = (int)(item.EndDate.Subtract(dayStartTime).TotalMinutes);
				// Rounds the end up to the grid and then removes one second. An end of 10:05 is
				// minute 125, which becomes 150, giving 10:29:59.
				int m2 = (m1 / timeInterval) * timeInterval;
				if (m2 < m1)
				{
					m2 += timeInterval;
				}
				DateTime endTime = calendar.AddSeconds(calendar.AddMinutes(dayStartTime, m2), -1);

				// Keeps the snapped end from falling before the start. An item from 09:00 to 09:00
				// would end at 08:59:59, so one interval is added, giving 09:29:59.
				while (endTime < startTime)
				{
					endTime = calendar.AddMinutes(endTime, timeInterval);
				}
				if (startTime < dayStartTime)
				{
					startTime = dayStartTime;
				}
				if (endTime > dayEndTime)
				{
					endTime = dayEndTime;
				}
				item.DisplayStartDate = startTime;
				item.DisplayEndDate = endTime;

			}
			internal static bool IsDayItem(CalendarItem item, DateTime date)
			{
				// Compares the actual start and end with the whole day, inclusive at both ends. An
				// item ending exactly at midnight also counts for the day that begins then.
				DateTime startTime = date.Date;
				DateTime endTime = date.Date.Add(new TimeSpan(23, 59, 59));
				if (item.EndDate >= startTime && item.StartDate <= endTime)
				{
					return true;
				}
				return false;
			}
			internal static bool IsDisplayDayItem(CalendarItem item, DateTime date)
			{
				// The same whole-day overlap test, but on the displayed bounds.
				DateTime startTime = date.Date;
				DateTime endTime = date.Date.Add(new TimeSpan(23, 59, 59));
				if (item.DisplayEndDate >= startTime && item.DisplayStartDate <= endTime)
				{
					return true;
				}
				return false;
			}
			/// <summary>
			/// An item on the date goes in the top band when it is all-day, or when it is not
			/// wholly inside the working-hours window. With hours 8 to 18, an item from 07:30 to
			/// 09:00 is top and one from 09:00 to 10:00 is not.
			/// </summary>
			internal static bool IsDayTopItem(CalendarItem item, DateTime date, double startHour, double endHour, Calendar calendar)
			{
				if (!IsDayItem(item, date))
				{
					return false;
				}
				if (item.IsAllDayEvent)
				{
					return true;
				}

				DateTime startTime = Util.DateTimeUtil.GetDayStartTime(date, startHour);
				DateTime endTime = Util.DateTimeUtil.GetDayEndTime(date, endHour, calendar);
				if (item.StartDate >= startTime && item.EndDate <= endTime)
				{
					return false;
				}
				return true;
			}
			/// <summary>
			/// The same decision with the window bounds given directly.
			/// </summary>
			internal static bool IsDayTopItem(CalendarItem item, DateTime date, DateTime dayStartTime, DateTime dayEndTime)
			{
				if (!IsDayItem(item, date))
				{
					return false;
				}
				if (item.IsAllDayEvent)
				{
					return true;
				}

				if (item.StartDate >= dayStartTime && item.EndDate <= dayEndTime)
				{
					return false;
				}
				return true;
			}
			/// <summary>
			/// A timed item is a detail item only when it lies wholly inside the window built from
			/// date and the hours. The date is not checked apart from that window.
			/// </summary>
			internal static bool IsDayDetailItem(CalendarItem item, DateTime date, double startHour, double endHour, Calendar calendar)
			{
				if (item.IsAllDayEvent)
				{
					return false;
				}
				DateTime startTime = Util.DateTimeUtil.GetDayStartTime(date, startHour);
				DateTime endTime = Util.DateTimeUtil.GetDayEndTime(date, endHour, calendar);
				if (item.StartDate >= startTime && item.EndDate <= endTime)
				{
					return true;
				}
				return false;
			}
			internal static bool IsDayDetailItem(CalendarItem item, DateTime dayStartTime, DateTime dayEndTime)
			{
				if (item.IsAllDayEvent)
				{
					return false;
				}
				if (item.StartDate >= dayStartTime && item.EndDate <= dayEndTime)
				{
					return true;
				}
				return false;
			}
			/// <summary>
			/// Also accepts items whose Span is false and whose display range overlaps the window.
			/// </summary>
			internal static bool IsWorkWeekDayDetailItem(CalendarItem item, DateTime dayStartTime, DateTime dayEndTime)
			{
				if (IsDayDetailItem(item, dayStartTime, dayEndTime))
				{
					return true;
				}
				if (!item.Span && item.DisplayStartDate <= dayEndTime && item.DisplayEndDate >= dayStartTime)
				{
					return true;
				}
				return false;
			}
			/// <summary>
			/// Gets the sorted horizontal items.
			/// </summary>
			/// <param name="items">The items.</param>
			/// <returns></returns>
			internal static int GetSortedHorizontalItems(ref ArrayList items)
			{
				// Sorts with the items' default comparison.
				return GetSortedHorizontalItems(ref items, null);
			}
			/// <summary>
			/// Gets the sorted horizontal items.
			/// </summary>
			/// <param name="items">The items.</param>
			/// <param name="comparer">The comparer.</param>
			/// <returns></returns>
			internal static int GetSortedHorizontalItems(ref ArrayList items, IComparer comparer)
			{
				// Replaces the caller's list with column-assigned copies and returns the number of
				// columns used.
				int col = 0;
				items = ReorderAndFormatItemsByColumn(items, ref col, comparer);
				return col;
			}
			/// <summary>
			/// Gets the sorted vertical items.
			/// </summary>
			/// <param name="items">The items.</param>
			/// <returns></returns>
			internal static int GetSortedVerticalItems(ref ArrayList items)
			{
				// Sorts with the items' default comparison.
				return GetSortedVerticalItems(ref items, null);
			}
			/// <summary>
			/// Gets the sorted vertical items.
			/// </summary>
			/// <param name="items">The items.</param>
			/// <returns></returns>
			internal static int GetSortedVerticalItems(ref ArrayList items, IComparer comparer)
			{
				// After the columns are assigned, sets each copy's Colspan to the number of
				// columns it can stretch right before it meets an item that overlaps it in time.
				int col = 0;
				ArrayList arlist = ReorderAndFormatItemsByColumn(items, ref col, comparer);
				int icount = arlist.Count;
				for (int i = 0; i < icount; i++)
				{
					CalendarItem item = (CalendarItem)arlist[i];
					// By default an item reaches the last column. With 3 columns, an item in
					// column 1 gets 3 − 1 + 1 = 3.
					item.Colspan = col - item.RowCol + 1;
					for (int j = (i + 1); j < icount; j++)
					{
						CalendarItem nextItem = (CalendarItem)arlist[j];
						// The list is ordered column by column, and items in the same column never
						// overlap strictly. The first overlap found is therefore in a later
						// column. An overlap in column 3 caps the column-1 item's Colspan at 2.
						if (item.DisplayStartDate < nextItem.DisplayEndDate
							 && item.DisplayEndDate > nextItem.DisplayStartDate)
						{
							item.Colspan = nextItem.RowCol - item.RowCol;
							break;
						}
					}
				}
				items = arlist;
				return col;
			}
			/// <summary>
			/// Sorts the caller's list in place, then fills column col + 1 greedily with copies of
			/// items that start at or after the last placed item ends. The leftovers are passed to
			/// a recursive call for the next column. Example: A 9–10, B 9:30–10:30 and C 10–11
			/// sorted in that order give column 1 = A, C (touching is allowed) and column 2 = B. An
			/// empty list returns the same list, which ends the recursion.
			/// </summary>
			private static System.Collections.ArrayList ReorderAndFormatItemsByColumn(System.Collections.ArrayList items, ref int col, IComparer comparer)
			{
				ArrayList items2 = new ArrayList();
				CalendarItem lastItem = null;
				CalendarItem item = null;
				if (comparer != null)
				{
					items.Sort(comparer);
				}
				else
				{
					items.Sort();
				}
				ArrayList processItems = (ArrayList)items.Clone();
				// The reversed clone lets the element at forward position k be removed at index i
				// − 1 = count − 1 − k. Each removal shifts only entries already passed, so the
				// leftovers keep their sorted order.
				processItems.Reverse();
				int i = items.Count;
				IEnumerator ie = items.GetEnumerator();
				if (items.Count > 0)
				{
					col++;
					item = new CalendarItem();
					item.CopyFrom((CalendarItem)items[0]);
					item.RowCol = col;
					items2.Add(item);
					lastItem = item;
					processItems.RemoveAt(i - 1);
					i--;
					ie.MoveNext();
				}
				else
				{
					return items;
				}

				while (ie.MoveNext())
				{
					CalendarItem nextItem = (CalendarItem)ie.Current;
					if (nextItem.DisplayStartDate >= lastItem.DisplayEndDate)
					{
						item = new CalendarItem();
						item.CopyFrom(nextItem);
						item.RowCol = col;
						items2.Add(item);
						lastItem = item;
						processItems.RemoveAt(i - 1);
					}
					// i counts down once for every enumerated item, whether or not it was placed,
					// so it stays aligned with the enumerator.
					i--;
				}
				items2.AddRange(ReorderAndFormatItemsByColumn(processItems, ref col, comparer));
				return items2;
			}
		}
		internal class Render
		{
			public static bool EditionCheck(string authorizedControls, string controlName)
			{
				// Both sides are upper-cased, so the search for "[NAME]" ignores case. For
				// example, "[day][month]" authorizes "Month".
				authorizedControls = authorizedControls.ToUpper();
				controlName = controlName.ToUpper();
				if (authorizedControls.IndexOf("[" + controlName + "]") >= 0)
				{
					return true;
				}
				return false;
			}
			/// <summary>
			/// Collects UniqueIDs depth-first, but only from WebControl descendants. Other child
			/// controls and their whole subtrees are skipped. A "DisableCallBack" attribute equal
			/// to "true" in any case leaves out that control's own ID, but its children are still
			/// visited.
			/// </summary>
			public static System.Collections.ArrayList GetPostBackChildrenIDs(System.Web.UI.Control control)
			{
				System.Collections.ArrayList ar = new ArrayList();
				foreach (Control c in control.Controls)
				{
					if (c is System.Web.UI.WebControls.WebControl)
					{
						System.Web.UI.WebControls.WebControl wc = (System.Web.UI.WebControls.WebControl)c;
						string dcb = wc.Attributes["DisableCallBack"];
						if (dcb == null || dcb.ToLower() != "true")
						{
							ar.Add(wc.UniqueID);
						}

						if (c.Controls.Count > 0)
						{
							ar.AddRange(Util.Render.GetPostBackChildrenIDs(c));
						}
					}
				}
				return ar;
			}
			public static void AddBorderToCell(EventCalendar eventCalendar, System.Web.UI.WebControls.TableCell cell, Color borderColor, BorderDirection direction)
			{
				// Adds a 1px solid border only when the calendar shows grid lines. Horizontal
				// styles the bottom edge, Vertical the right edge and Both all four edges. A null
				// calendar or cell does nothing.
				if (eventCalendar != null)
				{
					if (eventCalendar.ShowGridLines)
					{
						if (cell != null)
						{
							switch (direction)
							{
								case BorderDirection.Horizontal:
									cell.Style.Add("border-bottom", GetBorderHtml(borderColor));
									break;
								case BorderDirection.Vertical:
									cell.Style.Add("border-right", GetBorderHtml(borderColor));
									break;
								case BorderDirection.Both:
									cell.Style.Add("border", GetBorderHtml(borderColor));
									break;
								default:
									break;
							}
						}
					}
				}
			}
			/// <summary>
			/// The style is queued on the writer and applies to the next tag it begins, so call
			/// this right before RenderBeginTag.
			/// </summary>
			public static void AddBorderToCell(EventCalendar eventCalendar, System.Web.UI.HtmlTextWriter writer, Color borderColor, BorderDirection direction)
			{
				if (eventCalendar != null)
				{
					if (eventCalendar.ShowGridLines)
					{
						switch (direction)
						{
							case BorderDirection.Horizontal:
								writer.AddStyleAttribute("border-bottom", GetBorderHtml(borderColor));
								break;
							case BorderDirection.Vertical:
								writer.AddStyleAttribute("border-right", GetBorderHtml(borderColor));
								break;
							case BorderDirection.Both:
								writer.AddStyleAttribute("border", GetBorderHtml(borderColor));
								break;
							default:
						break;
						}
					}
				}
			}
			/// <summary>
			/// Builds "colour width px style". For example, Red, 2 and Dashed give "Red 2px
			/// Dashed". NotSet and None are written as Solid, so a border is always visible.
			/// </summary>
			public static string GetBorderStyle(int borderWidth, BorderStyle borderStyle, Color color)
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				sb.Append(System.Drawing.ColorTranslator.ToHtml(color));
				sb.Append(" ");
				sb.Append(borderWidth.ToString());
				sb.Append("px ");
				if (borderStyle == BorderStyle.NotSet || borderStyle == BorderStyle.None)
				{
					sb.Append(BorderStyle.Solid.ToString());
				}
				else
				{
					sb.Append(borderStyle.ToString());
				}
				return sb.ToString();
			}

			/// <summary>
			/// Gets the number of cells between the dates.
			/// </summary>
			/// <param name="startDate">The start date.</param>
			/// <param name="endDate">The end date.</param>
			/// <param name="timescale">The timescale.</param>
			/// <param name="cellInterval">The interval of a cell.</param>
			/// <param name="calendar">The calendar.</param>
			/// <returns></returns>
			public static int GetCellsByDates(DateTime startDate,  DateTime endDate, Timescale timescale, int cellInterval, Calendar calendar)
			{
				// For time-based scales the result is the span divided by the interval, rounded
				// up. 90 minutes with interval 30 gives 3, and 100 minutes gives 4. Week uses days
				// divided by 7 × interval. Scales not listed give 0.
				int cells = 0;
				switch (timescale)
				{
					case Timescale.Second:
						TimeSpan ts1 = endDate.Subtract(startDate);
						cells = (int)Math.Ceiling(ts1.TotalSeconds/ cellInterval);
						break;
					case Timescale.Minute:
						TimeSpan ts2 = endDate.Subtract(startDate);
						cells = (int)Math.Ceiling(ts2.TotalMinutes / cellInterval);
						break;
					case Timescale.Hour:
						TimeSpan ts3 = endDate.Subtract(startDate);
						cells = (int)Math.Ceiling(ts3.TotalHours / cellInterval);
						break;
					case Timescale.Day:
					case Timescale.DayName:
						TimeSpan ts4 = endDate.Subtract(startDate);
						cells = (int)Math.Ceiling(ts4.TotalDays / cellInterval);
						break;
					case Timescale.Week:
						TimeSpan ts5 = endDate.Subtract(startDate);
						cells = (int)Math.Ceiling(ts5.TotalDays / (7d * cellInterval));
						break;
					case Timescale.Month:
						// Months are counted as a difference of year × 12 + month in the given
						// calendar, with integer division, so the days within each month are
						// ignored. Month 1 to month 4 of the same year gives 3 cells with interval
						// 1 and 1 cell with interval 2.
						int s = calendar.GetYear(startDate) * 12 + calendar.GetMonth(startDate);
						int e = calendar.GetYear(endDate) * 12 + calendar.GetMonth(endDate);
						cells = (e - s) / cellInterval;
						break;
					case Timescale.Year:
						int s1 = calendar.GetYear(startDate);
						int e1 = calendar.GetYear(endDate);
						cells = (e1 - s1) / cellInterval;
						break;
				}
				return cells;
			}
			internal static string GetBorderHtml(Color borderColor)
			{
				// The fixed grid-line border used by AddBorderToCell.
				return System.Drawing.ColorTranslator.ToHtml(borderColor) + " 1px Solid";
			}
			internal static void ClearUnsafeStyle(WebControl control)
			{
				ClearUnsafeStyle(control, "qwsecs");
			}
			internal static void ClearUnsafeStyleWithBackground(WebControl control)
			{
				ClearUnsafeStyle(control, "qwsecsb");
			}
			/// <summary>
			/// Appends the class and clears the inline size, border and background on both the
			/// control and its ControlStyle. This leaves those properties to the CSS class. Each
			/// call appends the class again.
			/// </summary>
			private static void ClearUnsafeStyle(WebControl control, string cssClass)
			{
				control.CssClass = control.CssClass + " " + cssClass;
				control.Width = Unit.Empty;
				control.Height = Unit.Empty;
				control.BorderWidth = Unit.Empty;
				control.BackColor = Color.Empty;
				control.BorderColor = Color.Empty;
				control.BorderStyle = BorderStyle.NotSet;
				control.ControlStyle.Width = Unit.Empty;
				control.ControlStyle.Height = Unit.Empty;
				control.ControlStyle.BorderWidth = Unit.Empty;
				control.ControlStyle.BackColor = Color.Empty;
				control.ControlStyle.BorderColor = Color.Empty;
				control.ControlStyle.BorderStyle = BorderStyle.NotSet;
			}
			internal static System.Web.UI.LiteralControl CreateSpace()
			{
				// A literal non-breaking space.
				return new LiteralControl("&nbsp;");
			}
			internal static void RenderImage(System.Web.UI.HtmlTextWriter writer, string imageUrl, string toolTip, bool checkExists)
			{
				// Writes a borderless img aligned "absmiddle". A non-empty tooltip is written as
				// both alt and title.
				writer.AddAttribute(HtmlTextWriterAttribute.Src, imageUrl);
				writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
				writer.AddAttribute(HtmlTextWriterAttribute.Align, "absmiddle");
				if (toolTip.Length > 0)
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Alt, toolTip);
					writer.AddAttribute(HtmlTextWriterAttribute.Title, toolTip);
				}
				writer.RenderBeginTag(HtmlTextWriterTag.Img);
				writer.RenderEndTag();
			}
			internal static System.Web.UI.WebControls.Image GetImage(string imageUrl, string toolTip, bool checkExists)
			{
				System.Web.UI.WebControls.Image img = new System.Web.UI.WebControls.Image();
				img.ImageUrl = imageUrl;
				img.BorderStyle = BorderStyle.None;
				if (toolTip.Length > 0)
				{
					img.ToolTip = toolTip;
					img.AlternateText = toolTip;
				}
				return img;
			}
			internal static void RenderImage(System.Web.UI.HtmlTextWriter writer, string imageUrl, string toolTip, string height, string width)
			{
				// Width and height are queued before the call to RenderImage, so they land on the
				// same img tag. They get "px" appended, so pass bare numbers such as "16".
				if (height.Length > 0)
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Height, (height + "px"));
				}
				if (width.Length > 0)
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Width, (width + "px"));
				}
				RenderImage(writer, imageUrl, toolTip, false);
			}
			internal static void RenderSpacer(System.Web.UI.HtmlTextWriter writer, EventCalendar eventCalendar, string height, string width)
			{
				// An img that uses the calendar's spacer path, with optional size in pixels.
				writer.AddAttribute(HtmlTextWriterAttribute.Src, eventCalendar.SpacerPath);
				if (height.Length > 0)
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Height, (height + "px"));
				}
				if (width.Length > 0)
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Width, (width + "px"));
				}
				writer.RenderBeginTag(HtmlTextWriterTag.Img);
				writer.RenderEndTag();
			}
			internal static System.Web.UI.WebControls.Image GetSpacer(EventCalendar eventCalendar, int height, int width)
			{
				System.Web.UI.WebControls.Image spacer = new System.Web.UI.WebControls.Image();
				// Control form of the spacer, sized in pixels.
				spacer.ImageUrl = eventCalendar.SpacerPath;
				spacer.Height = Unit.Pixel(height);
				spacer.Width = Unit.Pixel(width);
				return spacer;
			}

			/// <summary>
			/// Gets the attribute rules.
			/// </summary>
			/// <param name="eventCalendar">The event calendar.</param>
			/// <returns></returns>
			private static string GetAttributeRules(EventCalendar eventCalendar)
			{
				// HTML table rules: "cols" by default, and "rows" for Day, WorkWeek and
				// ResourceDay. Timeline is named in both checks, and the second check wins, so
				// Timeline and TimelinePro both get "all".
				string rules = "cols";
				if (eventCalendar.Mode == CalendarMode.Day || eventCalendar.Mode == CalendarMode.WorkWeek || eventCalendar.Mode == CalendarMode.Timeline || eventCalendar.Mode == CalendarMode.ResourceDay)
				{
					rules = "rows";
				}
				if (eventCalendar.Mode == CalendarMode.Timeline || eventCalendar.Mode == CalendarMode.TimelinePro)
				{
					rules = "all";
				}
				return rules;
			}
			/// <summary>
			/// Adds the main table attributes.
			/// </summary>
			/// <param name="writer">The writer.</param>
			/// <param name="eventCalendar">The event calendar.</param>
			internal static void AddMainTableAttributes(System.Web.UI.HtmlTextWriter writer, EventCalendar eventCalendar)
			{
				// Queues attributes for the next table tag. Grid-line colour, width, rules and
				// collapse are added only with grid lines. A border style is always emitted, and
				// it is Solid when none is set.
				if (eventCalendar.ShowGridLines)
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Bordercolor, System.Drawing.ColorTranslator.ToHtml(eventCalendar.BorderColor));
					writer.AddStyleAttribute(HtmlTextWriterStyle.BorderWidth, "1");
					writer.AddAttribute(HtmlTextWriterAttribute.Rules, GetAttributeRules(eventCalendar));
					writer.AddStyleAttribute(HtmlTextWriterStyle.BorderCollapse, "collapse");
				}
				if (eventCalendar.BorderStyle != BorderStyle.NotSet)
				{
					writer.AddStyleAttribute(HtmlTextWriterStyle.BorderStyle, eventCalendar.BorderStyle.ToString());
				}
				else
				{
					writer.AddStyleAttribute(HtmlTextWriterStyle.BorderStyle, BorderStyle.Solid.ToString());
				}
			}
		}
		/// <summary>
		/// Util.iCalendar
		/// </summary>
		internal class ICalendar
		{
			/// <summary>
			/// Forces a ".ics" ending (the check ignores case) and replaces reserved filename
			/// characters. It then discards any buffered page output, sends the text as an
			/// attachment and ends the response. In classic ASP.NET, Response.End raises
			/// ThreadAbortException, so code after the export call does not run.
			/// </summary>
			internal static void ResponseWrite(System.IO.StringWriter sw, string filename)
			{
				if (!filename.ToLower().EndsWith(".ics"))
				{
					filename += ".ics";
				}
				filename = RemoveInvalidCharactersForFilename(filename);
				HttpContext.Current.Response.Clear();
				HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment;filename=" + filename);
				HttpContext.Current.Response.ContentType = "application/plain";
				HttpContext.Current.Response.Charset = string.Empty;
				HttpContext.Current.Response.Write(sw.ToString());
				HttpContext.Current.Response.End();
			}
			/// <summary>
			/// Writes the fixed VCALENDAR opening lines. When time-zone references are wanted, it
			/// adds a VTIMEZONE built for today's offset, which WriteVEvent's TZID parameters point
			/// to.
			/// </summary>
			internal static void WriteHeader(System.IO.StringWriter sw, bool timezoneref, string timezoneoffset)
			{
				sw.WriteLine("BEGIN:VCALENDAR");
				sw.WriteLine("PRODID:-//www.vendor.example//EventCalendar 3.0.0");
				sw.WriteLine("VERSION:2.0");
				sw.WriteLine("METHOD:PUBLISH");
				if (timezoneref)
				{
					WriteTimeZone(sw, DateTime.Today, timezoneoffset);
				}
			}
			internal static void WriteFooter(System.IO.StringWriter sw)
			{
				sw.WriteLine("END:VCALENDAR");
			}
			/// <summary>
			/// Writes one VEVENT. Timed items use "yyyyMMddTHHmmss". When localtime is false, 'Z'
			/// is appended, but the stored times are written without conversion. All-day items use
			/// date-only values with an exclusive end.
			/// </summary>
			internal static void WriteVEvent(System.IO.StringWriter sw, CalendarItem item, DateTimeFormatInfo dtformat, bool localtime, bool timezoneref)
			{
				// iCalendar dates are Gregorian, whatever the calendar's culture.
				dtformat = DateTimeFormatInfo.InvariantInfo;
				string rs = "";
				string fstring = "yyyyMMddTHHmmss";
				string start = "DTSTART";//:19970714T133000
				string end = "DTEND";//:19970710T170000Z	 
				if (localtime)
				{
					//use local time				
				}
				else
				{
					fstring += "Z";
					//use utc time					
				}
				if (timezoneref)
				{
					// The TZID matches the one WriteTimeZone writes, because both use the same
					// prefix and the server's standard zone name.
					start += ";TZID=QWSEC" + System.TimeZone.CurrentTimeZone.StandardName;
					end += ";TZID=QWSEC" + System.TimeZone.CurrentTimeZone.StandardName;
				}
				start += ":";
				end += ":";
				if (item.IsAllDayEvent)
				{
					fstring = "yyyyMMdd";
					start = "DTSTART;VALUE=DATE:" + item.StartDate.ToString(fstring, dtformat);
					end = "DTEND;VALUE=DATE:";
					// The all-day end is exclusive. An end at 23:59:59 of day D is written as D +
					// 1, while an end already at midnight is written as it is.
					if (item.EndDate.ToString("HHmmss") != "000000")
					{
						end += item.EndDate.AddDays(1).ToString(fstring, dtformat);
					}
					else
					{
						end += item.EndDate.ToString(fstring, dtformat);
					}
				}
				else
				{
					start += item.StartDate.ToString(fstring, dtformat);
					end += item.EndDate.ToString(fstring, dtformat);
				}
				sw.WriteLine("BEGIN:VEVENT");
				rs = start;
				sw.WriteLine(rs);
				rs = end;
				sw.WriteLine(rs);
				// Repeating items may add an RRULE line and an EXDATE line. Each line is written
				// only when it is non-empty.
				if (item.Repeat)
				{
					rs = GetRRule(item, dtformat);
					if (rs != string.Empty)
					{
						sw.WriteLine(rs);
					}
					rs = GetExDate(item.RepeatExcludeDates, item.StartDate.ToString("HHmmss", dtformat));
					if (rs != string.Empty)
					{
						sw.WriteLine(rs);
					}
				}
				sw.WriteLine("LOCATION:" + item.Location);
				sw.WriteLine("TRANSP:OPAQUE");
				sw.WriteLine("SEQUENCE:0");
				// The UID is derived from the start ticks, so two items with the same start share
				// a UID.
				sw.WriteLine("UID:RENNORIAEVENTCALENDAR" + item.StartDate.Ticks.ToString());
				sw.WriteLine("DTSTAMP:" + DateTime.Now.ToString("yyyyMMddTHHmmssZ", dtformat));
				// CRLF pairs in the description become the two characters backslash and 'n'.
				rs = "DESCRIPTION:" + item.Description.Replace("\r\n", "\\n");
				sw.WriteLine(rs);
				rs = "SUMMARY:" + item.Title;
				sw.WriteLine(rs);
				// For an enum, GetHashCode gives its underlying integer value, so the priority is
				// the Importance member's number.
				rs = "PRIORITY:" + item.Importance.GetHashCode();
				sw.WriteLine(rs);
				rs = "CLASS:";
				// Sensitivity values not listed leave "CLASS:" with nothing after it.
				switch (item.Sensitivity)
				{
					case EventSensitivity.Confidential:
						rs += "CONFIDENTIAL";
						break;
					case EventSensitivity.Normal:
						rs += "PUBLIC";
						break;
					case EventSensitivity.Private:
					case EventSensitivity.Personal:
						rs += "PRIVATE";
						break;
				}
				sw.WriteLine(rs);
				sw.WriteLine("END:VEVENT");
			}
			/// <summary>
			/// Writes the time zone.
			/// </summary>
			/// <param name="sw">The sw.</param>
			private static void WriteTimeZone(System.IO.StringWriter sw, DateTime date, string timezoneoffset)
			{
				sw.WriteLine("BEGIN:VTIMEZONE");
				sw.WriteLine("TZID:QWSEC" + System.TimeZone.CurrentTimeZone.StandardName);
				sw.WriteLine("BEGIN:STANDARD");
				TimeSpan offset = System.TimeZone.CurrentTimeZone.GetUtcOffset(date);
				// A non-empty timezoneoffset is used as given. Otherwise the server's UTC offset
				// on date is formatted: +05:30 gives "0530" and then "+0530", while −05:00 gives
				// "-0500" and no plus sign is added.
				string ds = timezoneoffset;
				if (ds.Length == 0)
				{
					ds = offset.Hours.ToString("00") + offset.Minutes.ToString("00");
					if (ds.Substring(0, 1) != "-")
					{
						ds = "+" + ds;
					}
				}
				// A single STANDARD block with the same offset for FROM and TO.
				sw.WriteLine("TZOFFSETFROM:" + ds);
				sw.WriteLine("TZOFFSETTO:" + ds);
				sw.WriteLine("TZNAME:Standard Time");
				sw.WriteLine("END:STANDARD");
				sw.WriteLine("END:VTIMEZONE");
			}

			/// <summary>
			/// Maps the repeat mode to RRULE parts. Any unsupported or incomplete setup gives an
			/// empty string, which the caller skips. The parts are written in the order FREQ,
			/// COUNT, UNTIL, INTERVAL, BYDAY, BYSETPOS, BYMONTHDAY and BYMONTH, followed by
			/// WKST=SU. Example: a weekly rule every 2 weeks on mask "0101000" with 10 occurrences
			/// gives "RRULE:FREQ=WEEKLY;COUNT=10;INTERVAL=2;BYDAY=MO,WE;WKST=SU".
			/// </summary>
			private static string GetRRule(CalendarItem item, DateTimeFormatInfo dtformat)
			{
				string rt = string.Empty;
				string freq = string.Empty;
				string istr = string.Empty;
				string cstr = string.Empty;
				string untilstr = string.Empty;
				string setpstr = string.Empty;
				string monthdaystr = string.Empty;
				string monthstr = string.Empty;
				string byweekday = string.Empty;
				string wkst = "SU";
				bool done = true;
				if (item.Repeat)
				{
					switch (item.RepeatMode)
					{
						case RepeatMode.OutlookDaily1:
							freq = "DAILY";
							istr = item.RepeatPeriodic.ToString().Trim();
							if (istr.Length == 0)
							{
								done = false;
							}
							break;
						case RepeatMode.OutlookDaily2:
							freq = "DAILY";
							istr = "1";
							// The every-weekday daily form.
							byweekday = "MO,TU,WE,TH,FR";
							break;
						case RepeatMode.OutlookWeekly:
							freq = "WEEKLY";
							istr = item.RepeatPeriodic.ToString();
							byweekday = GetRepeatWeekday(item.RepeatWeekday);
							if (istr.Trim() == string.Empty || byweekday.Trim() == string.Empty)
							{
								done = false;
							}
							break;
						case RepeatMode.OutlookMonthly1:
							freq = "MONTHLY";
							istr = item.RepeatPeriodic.ToString();
							monthdaystr = item.RepeatDayOfMonth.ToString();
							if (istr.Trim() == string.Empty || monthdaystr.Trim() == string.Empty)
							{
								done = false;
							}
							break;
						case RepeatMode.OutlookMonthly2:
							// Only single weekdays, the weekday and weekend masks, or the
							// keywords, combined with week 1 to 4 or −1, are exported. For
							// example, mask "0010000" with week 3 gives BYDAY=TU;BYSETPOS=3.
							if (!CheckWeekdays(item.RepeatWeekday) || !CheckWeekNumber(item.RepeatWeekNumber))
							{
								done = false;
								break;
							}
							freq = "MONTHLY";
							istr = item.RepeatPeriodic.ToString();
							byweekday = GetRepeatWeekday(item.RepeatWeekday);
							setpstr = item.RepeatWeekNumber.ToString();
							if (istr.Trim() == string.Empty || byweekday.Trim() == string.Empty || setpstr.Trim() == string.Empty)
							{
								done = false;
							}
							break;
						case RepeatMode.OutlookYearly1:
							freq = "YEARLY";
							istr = "1";
							monthdaystr = item.RepeatDayOfMonth.ToString();
							// The month comes from the start date, read through the invariant
							// Gregorian calendar that WriteVEvent passes in.
							monthstr = dtformat.Calendar.GetMonth(item.StartDate).ToString();
							if (istr.Trim() == string.Empty || monthdaystr.Trim() == string.Empty || monthstr.Trim() == string.Empty)
							{
								done = false;
							}
							break;
						case RepeatMode.OutlookYearly2:
							if (!CheckWeekdays(item.RepeatWeekday) || !CheckWeekNumber(item.RepeatWeekNumber))
							{
								done = false;
								break;
							}
							freq = "YEARLY";
							istr = "1";
							byweekday = GetRepeatWeekday(item.RepeatWeekday);
							monthstr = dtformat.Calendar.GetMonth(item.StartDate).ToString();
							setpstr = item.RepeatWeekNumber.ToString();
							if (istr.Trim() == string.Empty || byweekday.Trim() == string.Empty || monthstr.Trim() == string.Empty || setpstr.Trim() == string.Empty)
							{
								done = false;
							}
							break;
						default:
							done = false;
							break;
					}
					if (done)
					{
						rt += "RRULE:";
						// COUNT and UNTIL are independent, so both are written when both are set.
						if (item.RepeatEndOccurrences > 0)
						{
							cstr = item.RepeatEndOccurrences.ToString();
						}
						if (item.RepeatEndDate < DateTime.MaxValue)
						{
							untilstr = item.RepeatEndDate.ToString("yyyyMMddTHHmmssZ", dtformat);
						}
						rt += "FREQ=" + freq + ";";
						if (cstr != string.Empty)
						{
							rt += "COUNT=" + cstr + ";";
						}
						if (untilstr != string.Empty)
						{
							rt += "UNTIL=" + untilstr + ";";
						}
						if (istr != string.Empty)
						{
							rt += "INTERVAL=" + istr + ";";
						}
						if (byweekday != string.Empty)
						{
							rt += "BYDAY=" + byweekday + ";";
						}
						if (setpstr != string.Empty)
						{
							rt += "BYSETPOS=" + setpstr + ";";
						}
						if (monthdaystr != string.Empty)
						{
							rt += "BYMONTHDAY=" + monthdaystr + ";";
						}
						if (monthstr != string.Empty)
						{
							rt += "BYMONTH=" + monthstr + ";";
						}
						rt += "WKST=" + wkst;
					}
				}
				return rt;
			}
			private static string GetExDate(string exdates, string time)
			{
				string rt = string.Empty;
				// Brackets are turned into ';' separators. Each eight-character token has its
				// first four characters moved after the last four, so "abcdefgh" becomes
				// "efghabcd", and then "T" and the start time are appended. Tokens of any other
				// length are ignored. The results are joined with commas into a single EXDATE
				// line.
				exdates = exdates.Replace("][", ";").Replace("[", "").Replace("]", "");
				string[] datearray = exdates.Split(';');
				foreach (string d in datearray)
				{
					if (d.Length == 8)
					{
						rt += d.Substring(4, 4) + d.Substring(0, 4) + "T" + time + ",";
					}
				}
				if (rt.EndsWith(","))
				{
					rt = rt.Substring(0, rt.Length - 1);
				}
				if (rt != string.Empty)
				{
					rt = "EXDATE:" + rt;
				}
				return rt;
			}
			/// <summary>
			/// The keywords map to fixed day lists. Otherwise the mask is read Sunday-first, so
			/// "0100010" gives "MO,FR" and an all-zero mask gives an empty string.
			/// </summary>
			private static string GetRepeatWeekday(string weekday)
			{
				string rt = "";
				weekday = weekday.ToLower();
				if (weekday == "day")
				{
					rt = "SU,MO,TU,WE,TH,FR,SA";
				}
				else if (weekday == "weekday")
				{
					rt = "MO,TU,WE,TH,FR";
				}
				else if (weekday == "weekendday")
				{
					rt = "SU,SA";
				}
				else
				{
					int len = weekday.Length;
					string[] s = { "SU,", "MO,", "TU,", "WE,", "TH,", "FR,", "SA," };
					if (len > 7)
					{
						len = 7;
					}
					for (int i = 0; i < len; i++)
					{
						if (weekday.Substring(i, 1) == "1")
						{
							rt += s[i];
						}
					}
					if (rt.EndsWith(","))
					{
						rt = rt.Substring(0, rt.Length - 1);
					}
				}
				return rt;
			}
			private static bool CheckWeekdays(string weekdays)
			{
				weekdays = weekdays.ToLower();
				// Accepts the weekend mask, the weekday mask, the keywords, or a mask with exactly
				// one character left after removing zeros, such as "0010000". "0000000" leaves
				// nothing and is rejected.
				if (weekdays == "1000001" || weekdays == "0111110"
					 || weekdays.Replace("0", "").Length == 1
					 || weekdays == "day" || weekdays == "weekday" || weekdays == "weekendday"
					 )
				{
					return true;
				}
				return false;
			}
			private static bool CheckWeekNumber(int weeknumber)
			{
				// Week 1 to 4, or −1 for the last week.
				if ((weeknumber > 0 && weeknumber < 5) || weeknumber == -1)
				{
					return true;
				}
				return false;
			}
			private static string RemoveInvalidCharactersForFilename(string filename)
			{
				// Characters not allowed in Windows file names become spaces. For example,
				// "a/b:c.ics" becomes "a b c.ics".
				string rt = filename;
				rt = rt.Replace("\\", " ");
				rt = rt.Replace("/", " ");
				rt = rt.Replace(":", " ");
				rt = rt.Replace("*", " ");
				rt = rt.Replace("?", " ");
				rt = rt.Replace("\"", " ");
				rt = rt.Replace("<", " ");
				rt = rt.Replace(">", " ");
				rt = rt.Replace("|", " ");
				return rt;
			}
		}
        /// <summary>
        /// Util.StringUtil
        /// </summary>
		internal class StringUtil
		{
			/// <summary>
			/// Lefts the specified value.
			/// </summary>
			/// <param name="value">The value.</param>
			/// <param name="length">The length.</param>
			/// <returns></returns>
			internal static string Left(string value, int length)
			{
				// A length longer than the string returns the whole string.
				return value.Substring(0, Math.Min(length, value.Length));
			}
			/// <summary>
			/// Rights the specified value.
			/// </summary>
			/// <param name="value">The value.</param>
			/// <param name="length">The length.</param>
			/// <returns></returns>
			internal static string Right(string value, int length)
			{
				int len = value.Length;
				// The start is clamped at 0. "abcdef" with 2 gives "ef", and with 10 it gives the
				// whole string.
				int start = Util.GetSafeNumber(len - length, 0);
				return value.Substring(start);
			}
			internal static string IgnoreCaseReplace(string inputstring, string oldstring, string newstring)
			{
				// oldstring is used as a regular expression, and "{Date}"-style text is matched
				// literally by .NET. newstring is a replacement pattern, so '$' sequences in it
				// are substituted.
				Regex re = new Regex(oldstring, RegexOptions.IgnoreCase);
				return re.Replace(inputstring, newstring);
			}
			/// <summary>
			/// Replaces the tag string.
			/// </summary>
			/// <param name="source">The source.</param>
			/// <param name="key">The key.</param>
			/// <param name="keyValue">The key value.</param>
			/// <param name="tagName">Name of the tag.</param>
			/// <returns></returns>
			internal static string ReplaceTagString(string source, string key, int keyValue, string tagName)
			{
				return ReplaceTagString(source, key, keyValue, tagName, true);
			}
			/// <summary>
			/// Replaces the tag string.
			/// </summary>
			/// <param name="source">The source.</param>
			/// <param name="key">The key.</param>
			/// <param name="keyValue">The key value.</param>
			/// <param name="tagName">Name of the tag.</param>
			/// <param name="removeIfEmptyKey">if set to <c>true</c> [remove if empty key].</param>
			/// <returns></returns>
			internal static string ReplaceTagString(string source, string key, int keyValue, string tagName, bool removeIfEmptyKey)
			{
				string strValue = string.Empty;
				// Zero or negative numbers become an empty value, which with removeIfEmptyKey
				// drops the tagged block.
				if (keyValue > 0)
				{
					strValue = keyValue.ToString();
				}
				return ReplaceTagString(source, key, strValue, tagName, removeIfEmptyKey);
			}
			/// <summary>
			/// Replaces the tag string.
			/// </summary>
			/// <param name="source">The source.</param>
			/// <param name="key">The key.</param>
			/// <param name="keyValue">The key value.</param>
			/// <param name="tagName">Name of the tag.</param>
			/// <param name="removeIfEmptyKey">if set to <c>true</c> [remove if empty key].</param>
			/// <returns></returns>
			internal static string ReplaceTagString(string source, string key, string keyValue, string tagName, bool removeIfEmptyKey)
			{
				// Finds the first "[tag]…[/tag]" block. With an empty value and removeIfEmptyKey
				// set, the block is removed. Otherwise the tags are removed and the inner text is
				// kept. Afterwards every occurrence of key is replaced with keyValue. For example,
				// "Room [r]#{N}[/r]" with key "{N}" becomes "Room #5" for "5" and "Room " for an
				// empty value.
				string rt = source;
				string tagstr = GetTagString(source, tagName, true);
				if (tagstr != string.Empty)
				{
					if (removeIfEmptyKey && keyValue == string.Empty)
					{
						rt = source.Replace(tagstr, "");
					}
					else
					{
						try
						{
							// Skips "[tag]" (name + 2 characters) and drops "[/tag]" (name + 3
							// characters). For tag "b", "[b]x{K}[/b]" has length 11, so the
							// substring starts at 3 with length 11 − 2 − 5 = 4, giving "x{K}".
							rt = source.Replace(tagstr, tagstr.Substring(tagName.Length + 2, tagstr.Length - (tagName.Length * 2) - 5));
						}
						catch
						{
						}
					}
				}
				rt = rt.Replace(key, keyValue);
				return rt;
			}
			/// <summary>
			/// Gets the post back string.
			/// </summary>
			/// <param name="page">The page.</param>
			/// <param name="control">The control.</param>
			/// <param name="postbackText">The postback text.</param>
			/// <returns></returns>
			internal static string GetPostBackString(System.Web.UI.Page page, System.Web.UI.Control control, string postbackText)
			{
				if (page != null)
				{
					// Wraps the page's postback call as a javascript: URL. A null page gives an
					// empty string.
					return "javascript:" + page.GetPostBackEventReference(control, postbackText) + ";";
				}
				else
				{
					return string.Empty;
				}
			}
			/// <summary>
			/// Gets the tool tip string.
			/// </summary>
			/// <param name="src">The STR.</param>
			/// <param name="date">The date.</param>
			/// <param name="dateTimeInfo">The date time info.</param>
			/// <returns></returns>
			internal static string GetToolTipString(string src, DateTime date, DateTimeFormatInfo dateTimeInfo)
			{
				// The text inside [tip]…[/tip] with its date placeholders filled. Without a tip
				// block the result is empty.
				string rt = GetToolTipFromScriptString(src, false);
				rt = ReplaceDateString(rt, date, dateTimeInfo);
				return rt;
			}
			/// <summary>
			/// Gets the script string.
			/// </summary>
			/// <param name="src">The STR.</param>
			/// <param name="date">The date.</param>
			/// <param name="dateTimeInfo">The date time info.</param>
			/// <returns></returns>
			internal static string GetScriptString(string src, DateTime date, DateTimeFormatInfo dateTimeInfo)
			{
				// The text with any tip block removed, placeholders filled and "javascript:" in
				// front.
				string script = GetScriptFromScriptString(src);
				script = "javascript:" + ReplaceDateString(script, date, dateTimeInfo);
				return script;
			}
			/// <summary>
			/// Gets the tool tip from script string.
			/// </summary>
			/// <param name="src">The STR.</param>
			/// <param name="withTag">if set to <c>true</c> [with tag].</param>
			/// <returns></returns>
			private static string GetToolTipFromScriptString(string src, bool withTag)
			{
				return GetTagString(src, "tip", withTag);
			}
			/// <summary>
			/// Gets the script from script string.
			/// </summary>
			/// <param name="src">The STR.</param>
			/// <returns></returns>
			private static string GetScriptFromScriptString(string src)
			{
				string rt = src;
				// The whole tagged block is found and then removed wherever that same text
				// appears.
				string tip = GetToolTipFromScriptString(rt, true);
				if (tip != string.Empty)
				{
					rt = rt.Replace(tip, "");
				}
				return rt;
			}
			/// <summary>
			/// Replaces the date string.
			/// </summary>
			/// <param name="src">The STR.</param>
			/// <param name="date">The date.</param>
			/// <param name="dateTimeInfo">The date time info.</param>
			/// <returns></returns>
			private static string ReplaceDateString(string src, DateTime date, DateTimeFormatInfo dateTimeInfo)
			{
				string rt = "";
				// Placeholders are matched without regard to case. {Date} uses the default format
				// with the given format info, and the other fields are unpadded numbers from that
				// format's calendar, so 09:05 gives {Hour} "9" and {Minute} "5".
				rt = IgnoreCaseReplace(src, "{Date}", date.ToString(dateTimeInfo));
				rt = IgnoreCaseReplace(rt, "{Year}", dateTimeInfo.Calendar.GetYear(date).ToString());
				rt = IgnoreCaseReplace(rt, "{Month}", dateTimeInfo.Calendar.GetMonth(date).ToString());
				rt = IgnoreCaseReplace(rt, "{Day}", dateTimeInfo.Calendar.GetDayOfMonth(date).ToString());
				rt = IgnoreCaseReplace(rt, "{Hour}", dateTimeInfo.Calendar.GetHour(date).ToString());
				rt = IgnoreCaseReplace(rt, "{Minute}", dateTimeInfo.Calendar.GetMinute(date).ToString());
				rt = IgnoreCaseReplace(rt, "{Second}", dateTimeInfo.Calendar.GetSecond(date).ToString());
				return rt;
			}
			/// <summary>
			/// Gets the tag string.
			/// </summary>
			/// <param name="source">The source.</param>
			/// <param name="tagName">Name of the tag.</param>
			/// <param name="withTag">if set to <c>true</c> [with tag].</param>
			/// <returns></returns>
			internal static string GetTagString(string source, string tagName, bool withTag)
			{
				string rt = string.Empty;
				// The search runs on a lower-cased copy while frontTag keeps tagName's case, so
				// only lower-case tag names can match. The indexes found are then applied to the
				// original text.
				string lsource = source.ToLower();
				string frontTag = "[" + tagName + "]";
				string backTag = "[/" + tagName + "]";
				int index1 = lsource.IndexOf(frontTag);
				int index2 = lsource.IndexOf(backTag);
				// Requires non-empty content after the first opening tag. "[tip]Hi[/tip]" gives
				// the whole block with withTag and "Hi" without it, while "[tip][/tip]" gives an
				// empty string.
				if (index1 >= 0 && (index2 - index1) > frontTag.Length)
				{
					if (withTag)
					{
						rt = source.Substring(index1, index2 - index1 + backTag.Length);
					}
					else
					{
						rt = source.Substring(index1 + frontTag.Length, index2 - index1 - frontTag.Length);
					}
				}
				return rt;
			}
			internal static string ExtractNumberString(string str)
			{
				// The first run of digits. For example, "w12h30" gives "12", and text with no
				// digits gives an empty string.
				string[] ss = ExtractNumberStrings(str);
				if (ss.Length > 0)
				{
					return ss[0];
				}
				return string.Empty;
			}
			internal static string[] ExtractNumberStrings(string str)
			{
				// Null input gives an empty array. Otherwise every run of digits is returned in
				// order, so "w12h30" gives "12" and "30".
				if (str == null)
				{
					return new string[] { };
				}
				MatchCollection mc = Regex.Matches(str, "(\\d+)", RegexOptions.Singleline | RegexOptions.IgnoreCase);
				string[] result = new string[mc.Count];
				int i = 0;
				foreach (Match m in mc)
				{
					if (m.Success)
					{
						result[i] = m.Value;
					}
					else
					{
						result[i] = string.Empty;
					}
					i += 1;
				}
				return result;
			}
		}
	}
}
