/*
 * Reads skin XML files and copies their values into the _Default* fields of an EventCalendar and
 * its sub-views, a NavCalendar and a Toolbar. A public reader takes a file path and finds the
 * top-level element named after the control, then that element's DefaultProperties child. It hands
 * recognised section elements to private readers that assign one field per attribute. Every
 * attribute read passes the field's current value to an XML helper as its fallback, so the helper
 * is always given whatever the control already held. GetPropertySkinFile separately maps a file
 * name under the skin directory to a physical server path through the current request. The class
 * keeps no state, and all of its writes go into the control objects passed in.
 */
using System;
using Rennoria.Web.UI.WebControls;
using static Rennoria.Web.UI.WebControls.Util;

namespace Rennoria.Web.UI
{
	/// <summary>
	/// Declares no fields, so every method depends only on its arguments and on the static helpers
	/// it calls. One instance can therefore be used for any number of controls and calls.
	/// </summary>
	internal class SkinFileHelper
	{
		/// <summary>
		/// There is nothing to set up, because the class keeps no state of its own.
		/// </summary>
		public SkinFileHelper()
		{
		}
		
		#region Properties
		/// <summary>
		/// The result is either an empty string, for an empty file name, or a physical server path.
		/// The path is not checked for existence here, so a missing skin file still produces a
		/// path.
		/// </summary>
		public string GetPropertySkinFile(EventCalendar eventCalendar, string filename)
		{
			// An empty file name gives an empty string rather than a mapped path, so callers can
			// tell "no skin" apart from a real file. A null file name throws here, because Length
			// is read before any check.
			if (filename.Length == 0)
				return string.Empty;
			else
			{
				// The skin directory is fetched on every call, and this class keeps no copy of it
				// between calls.
				string skinFilePath = WebControls.Util.Path.GetSkinFilePath();
				// The skin directory and the file name are joined without a separator, so
				// GetSkinFilePath must end with a slash. For example, "~/skins/" + "blue.xml"
				// gives "~/skins/blue.xml".
				string filePath = skinFilePath + filename;
				// MapPath goes through HttpContext.Current, so this only works while a request is
				// being served. Outside a request Current is null and the call throws.
				return System.Web.HttpContext.Current.Server.MapPath(filePath);
			}
		}
		/// <summary>
		/// Finds the first top-level node of the skin document whose name matches rootName,
		/// ignoring case. Returns null for an empty path, for a document that could not be loaded,
		/// or when no node matches. A null path throws on Length.
		/// </summary>
		private System.Xml.XmlNode GetRootNode(string xmlPath, string rootName)
		{
			// An empty path skips loading altogether. GetDefaultPropertiesNode then sees a null
			// root and returns null too, so the public readers change nothing on the control.
			if (xmlPath.Length == 0)
				return null;
			else
			{
				// Loading is left to XML.GetPaletteFile. A null result here is handled the same
				// way as a document with no children: the method falls through to return null.
				System.Xml.XmlDocument xmlDoc = XML.GetPaletteFile(xmlPath);
				// The HasChildNodes test only guards the loop. An empty ChildNodes list would also
				// skip the loop and reach the final return null.
				if (xmlDoc != null && xmlDoc.HasChildNodes)
				{
					// Only the document's direct children are searched, so the control's element
					// must sit at the top level of the file. Nested elements with the same name
					// are never found.
					foreach (System.Xml.XmlNode node in xmlDoc.ChildNodes)
					{
						// The comparison ignores case and uses the current culture. The first
						// match wins, so any later element with the same name is ignored.
						if (string.Compare(node.Name, rootName, true) == 0)
							return node;
					}
				}
				// Reached when loading failed, when the document is empty, or when no top-level
				// node has the requested name. For example, a file whose only top-level element is
				// NavCalendar gives null when EventCalendar is asked for.
				return null;
			}
		}

		/// <summary>
		/// Returns the first DefaultProperties child of the control's root node, ignoring case.
		/// Returns null when either the root or this child is missing, and callers then leave every
		/// default unchanged.
		/// </summary>
		private System.Xml.XmlNode GetDefaultPropertiesNode(string xmlPath, string rootName)
		{
			// Both lookups ignore case, so <eventcalendar><defaultproperties> is found just as
			// <EventCalendar><DefaultProperties> is.
			System.Xml.XmlNode xmlRootNode = GetRootNode(xmlPath, rootName);
			if (xmlRootNode != null)
			{
				// Only direct children of the root are examined. A DefaultProperties element
				// nested any deeper is not found.
				foreach (System.Xml.XmlNode node in xmlRootNode.ChildNodes)
				{
					// The first DefaultProperties child wins. A second DefaultProperties element
					// under the same root is never read, and its sections have no effect.
					if (string.Compare(node.Name, "DefaultProperties", true) == 0)
						return node;
				}
			}
			return null;
		}

		#region EventCalendar
		/// <summary>
		/// Applies every recognised section under EventCalendar/DefaultProperties to the calendar
		/// and its sub-views. This method writes only the _Default* fields, never the live
		/// properties.
		/// </summary>
		public void GetEventCalendarDefaultProperties(EventCalendar eventCalendar, string xmlPath)
		{
			// Only a top-level element named EventCalendar, in any letter case, is searched.
			// Sections under any other top-level element are not considered by this method.
			System.Xml.XmlNode xmlEventCalendarDefaultPropertiesNode = GetDefaultPropertiesNode(xmlPath, "EventCalendar");
			// Without a DefaultProperties node the calendar keeps whatever _Default* values it
			// already had, and the method returns without any error.
			if (xmlEventCalendarDefaultPropertiesNode != null)
			{
				// ChildNodes can include comment and whitespace nodes. Their names, such as
				// "#comment", match none of the case labels, so they are skipped along with
				// unknown elements.
				foreach (System.Xml.XmlNode node in xmlEventCalendarDefaultPropertiesNode.ChildNodes)
				{
					// Section names are lowered with the current culture and matched against
					// lowercase literals, so a new case label must be all lowercase or it will
					// never match. Unknown element names fall through the switch and are ignored.
					// If a section appears twice, both are applied in document order and the later
					// one is the last to write.
					switch (node.Name.ToLower())
					{
						// After lowering, each label must equal the whole element name. For
						// example, <FullYear> becomes "fullyear" and reaches the FullYear reader,
						// while <Full-Year> or <FullYearView> matches nothing.
						case "fullyear":
							// Every sub-view reader writes through a property of the calendar,
							// such as FullYear here. If that property is null, the reader throws a
							// NullReferenceException on its first assignment.
							GetEventCalendarFullYearProperties(eventCalendar, node);
							break;
						case "year":
							GetEventCalendarYearProperties(eventCalendar, node);
							break;
						case "timeline":
							GetEventCalendarTimelineProperties(eventCalendar, node);
							break;
						// "timelinepro" and "timeline" are separate exact labels, so a TimelinePro
						// element never reaches the Timeline reader, and the reverse holds as
						// well.
						case "timelinepro":
							GetEventCalendarTimelineProProperties(eventCalendar, node);
							break;
						case "outlookweek":
							GetEventCalendarOutlookWeekProperties(eventCalendar, node);
							break;
						// "resourceday" and "day" are matched as whole names, so a ResourceDay
						// element reaches only the ResourceDay reader and never the Day reader.
						case "resourceday":
							GetEventCalendarResourceDayProperties(eventCalendar, node);
							break;
						case "day":
							GetEventCalendarDayProperties(eventCalendar, node);
							break;
						case "multimonths":
							GetEventCalendarMultiMonthsProperties(eventCalendar, node);
							break;
						case "monthweek":
							GetEventCalendarMonthWeekProperties(eventCalendar, node);
							break;
						// "workweek" and "week" are likewise distinct labels. A WorkWeek element
						// therefore never sets the Week view's DisplayWeeks.
						case "workweek":
							GetEventCalendarWorkWeekProperties(eventCalendar, node);
							break;
						case "week":
							GetEventCalendarWeekProperties(eventCalendar, node);
							break;
						case "eventbar":
							GetEventCalendarEventbarProperties(eventCalendar, node);
							break;
						// General writes only fields that sit directly on the calendar. Every
						// other section writes through one sub-view property.
						case "general":
							GetEventCalendarGeneralProperties(eventCalendar, node);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Each attribute read passes the field's current value as the fallback argument. The value
		/// handed to the helper is therefore whatever was set before: the constructor's default or
		/// a section applied earlier.
		/// </summary>
		private void GetEventCalendarGeneralProperties(EventCalendar eventCalendar, System.Xml.XmlNode xmlNode)
		{
			// The fields are assigned one after another. If a helper throws on a malformed value,
			// the fields before it keep their new values and the fields after it keep their old
			// ones.
			eventCalendar._DefaultAutoSpan = XML.GetAttributeBool(xmlNode, "AutoSpan", eventCalendar._DefaultAutoSpan);
			eventCalendar._DefaultAutoSwitchMode = XML.GetAttributeBool(xmlNode, "AutoSwitchMode", eventCalendar._DefaultAutoSwitchMode);
			// Colours go through the dedicated colour reader. The fallback passed in is the
			// field's current Color value.
			eventCalendar._DefaultBorderColor = XML.GetAttributeColor(xmlNode, "BorderColor", eventCalendar._DefaultBorderColor);
			// CellPadding and CellSpacing are read as plain integers. No lower bound is applied to
			// them here.
			eventCalendar._DefaultCellPadding = XML.GetAttributeInt(xmlNode, "CellPadding", eventCalendar._DefaultCellPadding);
			eventCalendar._DefaultCellSpacing = XML.GetAttributeInt(xmlNode, "CellSpacing", eventCalendar._DefaultCellSpacing);
			// Culture is stored as a plain string, and no culture lookup happens in this method.
			// An unrecognised name is kept exactly as the helper returns it.
			eventCalendar._DefaultCulture = XML.GetAttributeString(xmlNode, "Culture", eventCalendar._DefaultCulture);
			eventCalendar._DefaultDoubleClickCellNew = XML.GetAttributeBool(xmlNode, "DoubleClickCellNew", eventCalendar._DefaultDoubleClickCellNew);
			eventCalendar._DefaultEnableCellNew = XML.GetAttributeBool(xmlNode, "EnableCellNew", eventCalendar._DefaultEnableCellNew);
			eventCalendar._DefaultEnableDataViewState = XML.GetAttributeBool(xmlNode, "EnableDataViewState", eventCalendar._DefaultEnableDataViewState);
			// The start and end work days are read independently of each other. No ordering
			// between them is enforced here.
			eventCalendar._DefaultEndWorkDay = XML.GetAttributeDayOfWeek(xmlNode, "EndWorkDay", eventCalendar._DefaultEndWorkDay);
			// Height and Width are read as Unit values at this level. Most size values in the
			// sub-view sections are plain integers instead.
			eventCalendar._DefaultHeight = XML.GetAttributeUnit(xmlNode, "Height", eventCalendar._DefaultHeight);
			eventCalendar._DefaultIndividualCellHeaderRow = XML.GetAttributeBool(xmlNode, "IndividualCellHeaderRow", eventCalendar._DefaultIndividualCellHeaderRow);
			// IsAdmin is read from the skin file like any other flag, with the field's current
			// value passed as the fallback.
			eventCalendar._DefaultIsAdmin = XML.GetAttributeBool(xmlNode, "IsAdmin", eventCalendar._DefaultIsAdmin);
			// Mode is parsed through the calendar-mode reader, the same one used for the MonthWeek
			// and Day default sub-modes.
			eventCalendar._DefaultMode = XML.GetAttributeCalendarMode(xmlNode, "Mode", eventCalendar._DefaultMode);
			eventCalendar._DefaultMoreText = XML.GetAttributeString(xmlNode, "MoreText", eventCalendar._DefaultMoreText);
			eventCalendar._DefaultNewLinkScript = XML.GetAttributeString(xmlNode, "NewLinkScript", eventCalendar._DefaultNewLinkScript);
			eventCalendar._DefaultNewLinkText = XML.GetAttributeString(xmlNode, "NewLinkText", eventCalendar._DefaultNewLinkText);
			// NextPrevFormat has its own enum reader. NextText and PrevText, read just after it,
			// are plain strings.
			eventCalendar._DefaultNextPrevFormat = XML.GetAttributeNextPrevFormat(xmlNode, "NextPrevFormat", eventCalendar._DefaultNextPrevFormat);
			eventCalendar._DefaultNextText = XML.GetAttributeString(xmlNode, "NextText", eventCalendar._DefaultNextText);
			eventCalendar._DefaultPrevText = XML.GetAttributeString(xmlNode, "PrevText", eventCalendar._DefaultPrevText);
			eventCalendar._DefaultScrollbarCssClass = XML.GetAttributeString(xmlNode, "ScrollbarCssClass", eventCalendar._DefaultScrollbarCssClass);
			eventCalendar._DefaultShowDayOfYear = XML.GetAttributeBool(xmlNode, "ShowDayOfYear", eventCalendar._DefaultShowDayOfYear);
			eventCalendar._DefaultShowGridLines = XML.GetAttributeBool(xmlNode, "ShowGridLines", eventCalendar._DefaultShowGridLines);
			eventCalendar._DefaultShowNewLink = XML.GetAttributeBool(xmlNode, "ShowNewLink", eventCalendar._DefaultShowNewLink);
			eventCalendar._DefaultShowNextPrev = XML.GetAttributeBool(xmlNode, "ShowNextPrev", eventCalendar._DefaultShowNextPrev);
			eventCalendar._DefaultShowStatisticsToolTipOnly = XML.GetAttributeBool(xmlNode, "ShowStatisticsToolTipOnly", eventCalendar._DefaultShowStatisticsToolTipOnly);
			eventCalendar._DefaultShowTitle = XML.GetAttributeBool(xmlNode, "ShowTitle", eventCalendar._DefaultShowTitle);
			// Because the reads follow alphabetical order, StartWorkDay is read here, far from
			// EndWorkDay. The order has no effect, since neither read depends on the other.
			eventCalendar._DefaultStartWorkDay = XML.GetAttributeDayOfWeek(xmlNode, "StartWorkDay", eventCalendar._DefaultStartWorkDay);
			eventCalendar._DefaultStatisticsToolTipFormat = XML.GetAttributeString(xmlNode, "StatisticsToolTipFormat", eventCalendar._DefaultStatisticsToolTipFormat);
			eventCalendar._DefaultWidth = XML.GetAttributeUnit(xmlNode, "Width", eventCalendar._DefaultWidth);
		}

		/// <summary>
		/// The attribute names in this section are a mix of lowercase and PascalCase, and they are
		/// passed to the helper exactly as written.
		/// </summary>
		private void GetEventCalendarFullYearProperties(EventCalendar eventCalendar, System.Xml.XmlNode xmlNode)
		{
			// If the helper looks up attributes by exact name, a skin must spell daylinkscript in
			// lowercase here. MonthWeek, by contrast, reads DayLinkScript in PascalCase.
			eventCalendar.FullYear._DefaultDayLinkScript = XML.GetAttributeString(xmlNode, "daylinkscript", eventCalendar.FullYear._DefaultDayLinkScript);
			eventCalendar.FullYear._DefaultDayNameFormat = XML.GetAttributeDayNameFormat(xmlNode, "daynameformat", eventCalendar.FullYear._DefaultDayNameFormat);
			eventCalendar.FullYear._DefaultMonthLinkScript = XML.GetAttributeString(xmlNode, "monthlinkscript", eventCalendar.FullYear._DefaultMonthLinkScript);
			// The three statistics flags in this section use PascalCase names, while
			// ShowWeekOfYear here is read as showweekofyear.
			eventCalendar.FullYear._DefaultShowDayStatistics = XML.GetAttributeBool(xmlNode, "ShowDayStatistics", eventCalendar.FullYear._DefaultShowDayStatistics);
			eventCalendar.FullYear._DefaultShowMonthStatistics = XML.GetAttributeBool(xmlNode, "ShowMonthStatistics", eventCalendar.FullYear._DefaultShowMonthStatistics);
			eventCalendar.FullYear._DefaultShowWeekOfYear = XML.GetAttributeBool(xmlNode, "showweekofyear", eventCalendar.FullYear._DefaultShowWeekOfYear);
			eventCalendar.FullYear._DefaultShowWeekStatistics = XML.GetAttributeBool(xmlNode, "ShowWeekStatistics", eventCalendar.FullYear._DefaultShowWeekStatistics);
			eventCalendar.FullYear._DefaultWeekLinkScript = XML.GetAttributeString(xmlNode, "weeklinkscript", eventCalendar.FullYear._DefaultWeekLinkScript);
		}

		/// <summary>
		/// ColumnWidth and HeaderHeight are read as plain integers, not as Unit values.
		/// </summary>
		private void GetEventCalendarResourceDayProperties(EventCalendar eventCalendar, System.Xml.XmlNode xmlNode)
		{
			// Both values are integers, so any unit suffix in the attribute text is left to the
			// helper to handle.
			eventCalendar.ResourceDay._DefaultColumnWidth = XML.GetAttributeInt(xmlNode, "ColumnWidth", eventCalendar.ResourceDay._DefaultColumnWidth);
			eventCalendar.ResourceDay._DefaultHeaderHeight = XML.GetAttributeInt(xmlNode, "HeaderHeight", eventCalendar.ResourceDay._DefaultHeaderHeight);
			// This NewLinkScript is a separate field from the calendar-wide NewLinkScript read in
			// General. Each is taken from its own section only.
			eventCalendar.ResourceDay._DefaultNewLinkScript = XML.GetAttributeString(xmlNode, "NewLinkScript", eventCalendar.ResourceDay._DefaultNewLinkScript);
			eventCalendar.ResourceDay._DefaultShowBottomHeader = XML.GetAttributeBool(xmlNode, "ShowBottomHeader", eventCalendar.ResourceDay._DefaultShowBottomHeader);
			eventCalendar.ResourceDay._DefaultShowCellScrollbars = XML.GetAttributeBool(xmlNode, "ShowCellScrollbars", eventCalendar.ResourceDay._DefaultShowCellScrollbars);
			eventCalendar.ResourceDay._DefaultShowTimeColumnForEachResource = XML.GetAttributeBool(xmlNode, "ShowTimeColumnForEachResource", eventCalendar.ResourceDay._DefaultShowTimeColumnForEachResource);
		}

		/// <summary>
		/// The timebar and progressbar settings each take a colour, a back colour, an image URL and
		/// an integer size. The ForTopItems flags are read separately from the main Show flags.
		/// </summary>
		private void GetEventCalendarEventbarProperties(EventCalendar eventCalendar, System.Xml.XmlNode xmlNode)
		{
			// Eventbar has its own BorderColor field, separate from the one read in General, even
			// though the attribute name is the same.
			eventCalendar.Eventbar._DefaultBorderColor = XML.GetAttributeColor(xmlNode, "BorderColor", eventCalendar.Eventbar._DefaultBorderColor);
			// BorderStyle has its own enum reader, the only use of that reader in this class.
			eventCalendar.Eventbar._DefaultBorderStyle = XML.GetAttributeBorderStyle(xmlNode, "BorderStyle", eventCalendar.Eventbar._DefaultBorderStyle);
			// TimebarDateFormat and DurationFormat are read as raw format strings, with no
			// validation in this method.
			eventCalendar.Eventbar._DefaultTimebarDateFormat = XML.GetAttributeString(xmlNode, "TimebarDateFormat", eventCalendar.Eventbar._DefaultTimebarDateFormat);
			eventCalendar.Eventbar._DefaultDurationFormat = XML.GetAttributeString(xmlNode, "DurationFormat", eventCalendar.Eventbar._DefaultDurationFormat);
			// Height here is an integer, while the General section reads an attribute of the same
			// name as a Unit.
			eventCalendar.Eventbar._DefaultHeight = XML.GetAttributeInt(xmlNode, "Height", eventCalendar.Eventbar._DefaultHeight);
			eventCalendar.Eventbar._DefaultMultiLine = XML.GetAttributeBool(xmlNode, "MultiLine", eventCalendar.Eventbar._DefaultMultiLine);
			eventCalendar.Eventbar._DefaultProgressbarBackColor = XML.GetAttributeColor(xmlNode, "ProgressbarBackColor", eventCalendar.Eventbar._DefaultProgressbarBackColor);
			eventCalendar.Eventbar._DefaultProgressbarColor = XML.GetAttributeColor(xmlNode, "ProgressbarColor", eventCalendar.Eventbar._DefaultProgressbarColor);
			eventCalendar.Eventbar._DefaultProgressbarImageUrl = XML.GetAttributeString(xmlNode, "ProgressbarImageUrl", eventCalendar.Eventbar._DefaultProgressbarImageUrl);
			// ProgressbarSize and TimebarSize are plain integers. Each bar also takes two colours
			// and an image URL, all read independently of one another.
			eventCalendar.Eventbar._DefaultProgressbarSize = XML.GetAttributeInt(xmlNode, "ProgressbarSize", eventCalendar.Eventbar._DefaultProgressbarSize);
			eventCalendar.Eventbar._DefaultShowClock = XML.GetAttributeBool(xmlNode, "ShowClock", eventCalendar.Eventbar._DefaultShowClock);
			eventCalendar.Eventbar._DefaultShowRecurrencePicture = XML.GetAttributeBool(xmlNode, "ShowRecurrencePicture", eventCalendar.Eventbar._DefaultShowRecurrencePicture);
			eventCalendar.Eventbar._DefaultShowProgressbar = XML.GetAttributeBool(xmlNode, "ShowProgressbar", eventCalendar.Eventbar._DefaultShowProgressbar);
			eventCalendar.Eventbar._DefaultShowProgressbarForTopItems = XML.GetAttributeBool(xmlNode, "ShowProgressbarForTopItems", eventCalendar.Eventbar._DefaultShowProgressbarForTopItems);
			eventCalendar.Eventbar._DefaultShowStartEndDate = XML.GetAttributeBool(xmlNode, "ShowStartEndDate", eventCalendar.Eventbar._DefaultShowStartEndDate);
			eventCalendar.Eventbar._DefaultShowTimebar = XML.GetAttributeBool(xmlNode, "ShowTimebar", eventCalendar.Eventbar._DefaultShowTimebar);
			eventCalendar.Eventbar._DefaultShowTimebarForTopItems = XML.GetAttributeBool(xmlNode, "ShowTimebarForTopItems", eventCalendar.Eventbar._DefaultShowTimebarForTopItems);
			// The span indicators are stored as raw strings, exactly as the helper returns them.
			eventCalendar.Eventbar._DefaultSpanFromIndicator = XML.GetAttributeString(xmlNode, "SpanFromIndicator", eventCalendar.Eventbar._DefaultSpanFromIndicator);
			eventCalendar.Eventbar._DefaultSpanToIndicator = XML.GetAttributeString(xmlNode, "SpanToIndicator", eventCalendar.Eventbar._DefaultSpanToIndicator);
			eventCalendar.Eventbar._DefaultTimebarBackColor = XML.GetAttributeColor(xmlNode, "TimebarBackColor", eventCalendar.Eventbar._DefaultTimebarBackColor);
			eventCalendar.Eventbar._DefaultTimebarColor = XML.GetAttributeColor(xmlNode, "TimebarColor", eventCalendar.Eventbar._DefaultTimebarColor);
			eventCalendar.Eventbar._DefaultTimebarImageUrl = XML.GetAttributeString(xmlNode, "TimebarImageUrl", eventCalendar.Eventbar._DefaultTimebarImageUrl);
			eventCalendar.Eventbar._DefaultTimebarSize = XML.GetAttributeInt(xmlNode, "TimebarSize", eventCalendar.Eventbar._DefaultTimebarSize);
		}

		/// <summary>
		/// DefaultWeekMode is read as a calendar mode, the same type as the top-level Mode.
		/// </summary>
		private void GetEventCalendarMonthWeekProperties(EventCalendar eventCalendar, System.Xml.XmlNode xmlNode)
		{
			eventCalendar.MonthWeek._DefaultAbbreviateFirstDay = XML.GetAttributeBool(xmlNode, "AbbreviateFirstDay", eventCalendar.MonthWeek._DefaultAbbreviateFirstDay);
			// CellHeight in MonthWeek is an integer, and so is the CellHeight read in Day,
			// OutlookWeek, Timeline, TimelinePro and Year, each into its own sub-view field.
			eventCalendar.MonthWeek._DefaultCellHeight = XML.GetAttributeInt(xmlNode, "CellHeight", eventCalendar.MonthWeek._DefaultCellHeight);
			eventCalendar.MonthWeek._DefaultDayLinkScript = XML.GetAttributeString(xmlNode, "DayLinkScript", eventCalendar.MonthWeek._DefaultDayLinkScript);
			eventCalendar.MonthWeek._DefaultDayNameFormat = XML.GetAttributeDayNameFormat(xmlNode, "DayNameFormat", eventCalendar.MonthWeek._DefaultDayNameFormat);
			eventCalendar.MonthWeek._DefaultDefaultWeekMode = XML.GetAttributeCalendarMode(xmlNode, "DefaultWeekMode", eventCalendar.MonthWeek._DefaultDefaultWeekMode);
			// MaxDisplayItems is an integer with no range check here. OutlookWeek and Year read
			// their own separate MaxDisplayItems fields.
			eventCalendar.MonthWeek._DefaultMaxDisplayItems = XML.GetAttributeInt(xmlNode, "MaxDisplayItems", eventCalendar.MonthWeek._DefaultMaxDisplayItems);
			eventCalendar.MonthWeek._DefaultMoreScript = XML.GetAttributeString(xmlNode, "MoreScript", eventCalendar.MonthWeek._DefaultMoreScript);
			eventCalendar.MonthWeek._DefaultShowCalendarHeader = XML.GetAttributeBool(xmlNode, "ShowCalendarHeader", eventCalendar.MonthWeek._DefaultShowCalendarHeader);
			eventCalendar.MonthWeek._DefaultShowCellScrollbars = XML.GetAttributeBool(xmlNode, "ShowCellScrollbars", eventCalendar.MonthWeek._DefaultShowCellScrollbars);
			eventCalendar.MonthWeek._DefaultShowCurrentMonthDaysOnly = XML.GetAttributeBool(xmlNode, "ShowCurrentMonthDaysOnly", eventCalendar.MonthWeek._DefaultShowCurrentMonthDaysOnly);
			eventCalendar.MonthWeek._DefaultShowDayNameAsLink = XML.GetAttributeBool(xmlNode, "ShowDayNameAsLink", eventCalendar.MonthWeek._DefaultShowDayNameAsLink);
			eventCalendar.MonthWeek._DefaultShowDayStatistics = XML.GetAttributeBool(xmlNode, "ShowDayStatistics", eventCalendar.MonthWeek._DefaultShowDayStatistics);
			eventCalendar.MonthWeek._DefaultShowWeekOfYear = XML.GetAttributeBool(xmlNode, "ShowWeekOfYear", eventCalendar.MonthWeek._DefaultShowWeekOfYear);
			eventCalendar.MonthWeek._DefaultShowWorkDaysOnly = XML.GetAttributeBool(xmlNode, "ShowWorkDaysOnly", eventCalendar.MonthWeek._DefaultShowWorkDaysOnly);
			// SpecialDaysByWeek is stored as a raw string and is not parsed in this method.
			eventCalendar.MonthWeek._DefaultSpecialDaysByWeek = XML.GetAttributeString(xmlNode, "SpecialDaysByWeek", eventCalendar.MonthWeek._DefaultSpecialDaysByWeek);
			eventCalendar.MonthWeek._DefaultStackWeekendDays = XML.GetAttributeBool(xmlNode, "StackWeekendDays", eventCalendar.MonthWeek._DefaultStackWeekendDays);
			// TitleFormat uses its own enum reader, which no other section in this class uses.
			eventCalendar.MonthWeek._DefaultTitleFormat = XML.GetAttributeTitleFormat(xmlNode, "TitleFormat", eventCalendar.MonthWeek._DefaultTitleFormat);
			eventCalendar.MonthWeek._DefaultWeekLinkScript = XML.GetAttributeString(xmlNode, "WeekLinkScript", eventCalendar.MonthWeek._DefaultWeekLinkScript);
		}

		/// <summary>
		/// Reads only DisplayWeeks, and any other attribute on a Week element is ignored.
		/// </summary>
		private void GetEventCalendarWeekProperties(EventCalendar eventCalendar, System.Xml.XmlNode xmlNode)
		{
			eventCalendar.Week._DefaultDisplayWeeks = XML.GetAttributeInt(xmlNode, "DisplayWeeks", eventCalendar.Week._DefaultDisplayWeeks);
		}

		/// <summary>
		/// Reads only DisplayMonths and HighlightMode from the MultiMonths element.
		/// </summary>
		private void GetEventCalendarMultiMonthsProperties(EventCalendar eventCalendar, System.Xml.XmlNode xmlNode)
		{
			// This DisplayMonths belongs to the MultiMonths view and is separate from
			// NavCalendar's DisplayMonths.
			eventCalendar.MultiMonths._DefaultDisplayMonths = XML.GetAttributeInt(xmlNode, "DisplayMonths", eventCalendar.MultiMonths._DefaultDisplayMonths);
			eventCalendar.MultiMonths._DefaultHighlightMode = XML.GetAttributeHighlightMode(xmlNode, "HighlightMode", eventCalendar.MultiMonths._DefaultHighlightMode);
		}

		/// <summary>
		/// StartHour, EndHour, StartWorkTime and EndWorkTime are read as doubles, so fractional
		/// hours can be supplied. No range or ordering check between them is made here.
		/// </summary>
		private void GetEventCalendarDayProperties(EventCalendar eventCalendar, System.Xml.XmlNode xmlNode)
		{
			// AvailableTime and UnavailableTime are stored as raw strings and are not parsed here.
			eventCalendar.Day._DefaultAvailableTime = XML.GetAttributeString(xmlNode, "AvailableTime", eventCalendar.Day._DefaultAvailableTime);
			eventCalendar.Day._DefaultCellBackColor = XML.GetAttributeColor(xmlNode, "CellBackColor", eventCalendar.Day._DefaultCellBackColor);
			eventCalendar.Day._DefaultCellBorderColor = XML.GetAttributeColor(xmlNode, "CellBorderColor", eventCalendar.Day._DefaultCellBorderColor);
			eventCalendar.Day._DefaultCellHeight = XML.GetAttributeInt(xmlNode, "CellHeight", eventCalendar.Day._DefaultCellHeight);
			eventCalendar.Day._DefaultCellsPerRow = XML.GetAttributeInt(xmlNode, "CellsPerRow", eventCalendar.Day._DefaultCellsPerRow);
			// DefaultDayMode goes through the calendar-mode reader, like the top-level Mode and
			// MonthWeek's DefaultWeekMode.
			eventCalendar.Day._DefaultDefaultDayMode = XML.GetAttributeCalendarMode(xmlNode, "DefaultDayMode", eventCalendar.Day._DefaultDefaultDayMode);
			// DetailAreaHeight and TopAreaHeight are read as Unit values, while the cell heights
			// in this section are plain integers.
			eventCalendar.Day._DefaultDetailAreaHeight = XML.GetAttributeUnit(xmlNode, "DetailAreaHeight", eventCalendar.Day._DefaultDetailAreaHeight);
			eventCalendar.Day._DefaultDisableHourLinkIfHasEvents = XML.GetAttributeBool(xmlNode, "DisableHourLinkIfHasEvents", eventCalendar.Day._DefaultDisableHourLinkIfHasEvents);
			eventCalendar.Day._DefaultDisableNewLinkIfHasEvents = XML.GetAttributeBool(xmlNode, "DisableNewLinkIfHasEvents", eventCalendar.Day._DefaultDisableNewLinkIfHasEvents);
			eventCalendar.Day._DefaultEndHour = XML.GetAttributeDouble(xmlNode, "EndHour", eventCalendar.Day._DefaultEndHour);
			eventCalendar.Day._DefaultEndWorkTime = XML.GetAttributeDouble(xmlNode, "EndWorkTime", eventCalendar.Day._DefaultEndWorkTime);
			eventCalendar.Day._DefaultEnlargeHour = XML.GetAttributeBool(xmlNode, "EnlargeHour", eventCalendar.Day._DefaultEnlargeHour);
			// GridDayCellHeight is an integer, read separately from CellHeight. The two values are
			// not related to each other here.
			eventCalendar.Day._DefaultGridDayCellHeight = XML.GetAttributeInt(xmlNode, "GridDayCellHeight", eventCalendar.Day._DefaultGridDayCellHeight);
			eventCalendar.Day._DefaultHourLinkScript = XML.GetAttributeString(xmlNode, "HourLinkScript", eventCalendar.Day._DefaultHourLinkScript);
			eventCalendar.Day._DefaultListEventsForEachCell = XML.GetAttributeBool(xmlNode, "ListEventsForEachCell", eventCalendar.Day._DefaultListEventsForEachCell);
			eventCalendar.Day._DefaultShowCellScrollbars = XML.GetAttributeBool(xmlNode, "ShowCellScrollbars", eventCalendar.Day._DefaultShowCellScrollbars);
			eventCalendar.Day._DefaultShowHourNameAsLink = XML.GetAttributeBool(xmlNode, "ShowHourNameAsLink", eventCalendar.Day._DefaultShowHourNameAsLink);
			eventCalendar.Day._DefaultShowStartTimeOnly = XML.GetAttributeBool(xmlNode, "ShowStartTimeOnly", eventCalendar.Day._DefaultShowStartTimeOnly);
			eventCalendar.Day._DefaultShowTimeColumn = XML.GetAttributeBool(xmlNode, "ShowTimeColumn", eventCalendar.Day._DefaultShowTimeColumn);
			eventCalendar.Day._DefaultStartHour = XML.GetAttributeDouble(xmlNode, "StartHour", eventCalendar.Day._DefaultStartHour);
			eventCalendar.Day._DefaultStartWorkTime = XML.GetAttributeDouble(xmlNode, "StartWorkTime", eventCalendar.Day._DefaultStartWorkTime);
			eventCalendar.Day._DefaultTimeFormat = XML.GetAttributeString(xmlNode, "TimeFormat", eventCalendar.Day._DefaultTimeFormat);
			// TimeInterval is an integer. No link between it and the start and end hours is
			// checked in this method.
			eventCalendar.Day._DefaultTimeInterval = XML.GetAttributeInt(xmlNode, "TimeInterval", eventCalendar.Day._DefaultTimeInterval);
			eventCalendar.Day._DefaultTopAreaBackColor = XML.GetAttributeColor(xmlNode, "TopAreaBackColor", eventCalendar.Day._DefaultTopAreaBackColor);
			eventCalendar.Day._DefaultTopAreaHeight = XML.GetAttributeUnit(xmlNode, "TopAreaHeight", eventCalendar.Day._DefaultTopAreaHeight);
			eventCalendar.Day._DefaultUnavailableTime = XML.GetAttributeString(xmlNode, "UnavailableTime", eventCalendar.Day._DefaultUnavailableTime);
			eventCalendar.Day._DefaultWorkTimeCellBackColor = XML.GetAttributeColor(xmlNode, "WorkTimeCellBackColor", eventCalendar.Day._DefaultWorkTimeCellBackColor);
		}

		/// <summary>
		/// Reads four attributes. ColumnWidth is a plain integer, as it is in ResourceDay.
		/// </summary>
		private void GetEventCalendarWorkWeekProperties(EventCalendar eventCalendar, System.Xml.XmlNode xmlNode)
		{
			eventCalendar.WorkWeek._DefaultColumnWidth = XML.GetAttributeInt(xmlNode, "ColumnWidth", eventCalendar.WorkWeek._DefaultColumnWidth);
			eventCalendar.WorkWeek._DefaultShowBottomHeader = XML.GetAttributeBool(xmlNode, "ShowBottomHeader", eventCalendar.WorkWeek._DefaultShowBottomHeader);
			eventCalendar.WorkWeek._DefaultShowCellScrollbars = XML.GetAttributeBool(xmlNode, "ShowCellScrollbars", eventCalendar.WorkWeek._DefaultShowCellScrollbars);
			eventCalendar.WorkWeek._DefaultShowTimeColumnForEachDay = XML.GetAttributeBool(xmlNode, "ShowTimeColumnForEachDay", eventCalendar.WorkWeek._DefaultShowTimeColumnForEachDay);
		}

		/// <summary>
		/// Reads four attributes from the OutlookWeek element. The three sizes are integers, and
		/// ShowCellScrollbars is a flag.
		/// </summary>
		private void GetEventCalendarOutlookWeekProperties(EventCalendar eventCalendar, System.Xml.XmlNode xmlNode)
		{
			eventCalendar.OutlookWeek._DefaultCellHeight = XML.GetAttributeInt(xmlNode, "CellHeight", eventCalendar.OutlookWeek._DefaultCellHeight);
			eventCalendar.OutlookWeek._DefaultDaysPerRow = XML.GetAttributeInt(xmlNode, "DaysPerRow", eventCalendar.OutlookWeek._DefaultDaysPerRow);
			eventCalendar.OutlookWeek._DefaultMaxDisplayItems = XML.GetAttributeInt(xmlNode, "MaxDisplayItems", eventCalendar.OutlookWeek._DefaultMaxDisplayItems);
			eventCalendar.OutlookWeek._DefaultShowCellScrollbars = XML.GetAttributeBool(xmlNode, "ShowCellScrollbars", eventCalendar.OutlookWeek._DefaultShowCellScrollbars);
		}

		/// <summary>
		/// DisplayDays and PageDays are read independently, and no relation between them is
		/// enforced here.
		/// </summary>
		private void GetEventCalendarTimelineProperties(EventCalendar eventCalendar, System.Xml.XmlNode xmlNode)
		{
			// BackwardText and ForwardText are stored as plain strings.
			eventCalendar.Timeline._DefaultBackwardText = XML.GetAttributeString(xmlNode, "BackwardText", eventCalendar.Timeline._DefaultBackwardText);
			eventCalendar.Timeline._DefaultCellHeight = XML.GetAttributeInt(xmlNode, "CellHeight", eventCalendar.Timeline._DefaultCellHeight);
			// DayFormat and MonthFormat are raw format strings. TimelinePro reads its own fields
			// of the same names.
			eventCalendar.Timeline._DefaultDayFormat = XML.GetAttributeString(xmlNode, "DayFormat", eventCalendar.Timeline._DefaultDayFormat);
			eventCalendar.Timeline._DefaultDisplayDays = XML.GetAttributeInt(xmlNode, "DisplayDays", eventCalendar.Timeline._DefaultDisplayDays);
			eventCalendar.Timeline._DefaultForwardText = XML.GetAttributeString(xmlNode, "ForwardText", eventCalendar.Timeline._DefaultForwardText);
			eventCalendar.Timeline._DefaultMonthFormat = XML.GetAttributeString(xmlNode, "MonthFormat", eventCalendar.Timeline._DefaultMonthFormat);
			eventCalendar.Timeline._DefaultNavigatorToolTip = XML.GetAttributeString(xmlNode, "NavigatorToolTip", eventCalendar.Timeline._DefaultNavigatorToolTip);
			eventCalendar.Timeline._DefaultPageDays = XML.GetAttributeInt(xmlNode, "PageDays", eventCalendar.Timeline._DefaultPageDays);
			eventCalendar.Timeline._DefaultShowNavigatorRow = XML.GetAttributeBool(xmlNode, "ShowNavigatorRow", eventCalendar.Timeline._DefaultShowNavigatorRow);
			eventCalendar.Timeline._DefaultShowSpanItemsOnly = XML.GetAttributeBool(xmlNode, "ShowSpanItemsOnly", eventCalendar.Timeline._DefaultShowSpanItemsOnly);
			eventCalendar.Timeline._DefaultShowWorkDaysOnly = XML.GetAttributeBool(xmlNode, "ShowWorkDaysOnly", eventCalendar.Timeline._DefaultShowWorkDaysOnly);
			eventCalendar.Timeline._DefaultSortItems = XML.GetAttributeBool(xmlNode, "SortItems", eventCalendar.Timeline._DefaultSortItems);
		}

		/// <summary>
		/// TimelinePro has a separate format string for each timescale unit, from year down to
		/// second, along with Timescale and TimeInterval.
		/// </summary>
		private void GetEventCalendarTimelineProProperties(EventCalendar eventCalendar, System.Xml.XmlNode xmlNode)
		{
			eventCalendar.TimelinePro._DefaultCellBorderColor = XML.GetAttributeColor(xmlNode, "CellBorderColor", eventCalendar.TimelinePro._DefaultCellBorderColor);
			eventCalendar.TimelinePro._DefaultCellHeight = XML.GetAttributeInt(xmlNode, "CellHeight", eventCalendar.TimelinePro._DefaultCellHeight);
			eventCalendar.TimelinePro._DefaultCellWidth = XML.GetAttributeInt(xmlNode, "CellWidth", eventCalendar.TimelinePro._DefaultCellWidth);
			eventCalendar.TimelinePro._DefaultDayFormat = XML.GetAttributeString(xmlNode, "DayFormat", eventCalendar.TimelinePro._DefaultDayFormat);
			eventCalendar.TimelinePro._DefaultDisplayCells = XML.GetAttributeInt(xmlNode, "DisplayCells", eventCalendar.TimelinePro._DefaultDisplayCells);
			eventCalendar.TimelinePro._DefaultDisplayHeaderRowsForEachGroup = XML.GetAttributeBool(xmlNode, "DisplayHeaderRowsForEachGroup", eventCalendar.TimelinePro._DefaultDisplayHeaderRowsForEachGroup);
			eventCalendar.TimelinePro._DefaultEmptyGroupDefaultText = XML.GetAttributeString(xmlNode, "EmptyGroupDefaultText", eventCalendar.TimelinePro._DefaultEmptyGroupDefaultText);
			eventCalendar.TimelinePro._DefaultHourFormat = XML.GetAttributeString(xmlNode, "HourFormat", eventCalendar.TimelinePro._DefaultHourFormat);
			// InitialExpandStatus uses its own enum reader, which appears only in this section.
			eventCalendar.TimelinePro._DefaultInitialExpandStatus = XML.GetAttributeExpandStatus(xmlNode, "InitialExpandStatus", eventCalendar.TimelinePro._DefaultInitialExpandStatus);
			eventCalendar.TimelinePro._DefaultMinuteFormat = XML.GetAttributeString(xmlNode, "MinuteFormat", eventCalendar.TimelinePro._DefaultMinuteFormat);
			eventCalendar.TimelinePro._DefaultMonthFormat = XML.GetAttributeString(xmlNode, "MonthFormat", eventCalendar.TimelinePro._DefaultMonthFormat);
			eventCalendar.TimelinePro._DefaultSecondFormat = XML.GetAttributeString(xmlNode, "SecondFormat", eventCalendar.TimelinePro._DefaultSecondFormat);
			// TimeInterval is an integer and Timescale is an enum. The two are read independently,
			// and their combination is not checked here.
			eventCalendar.TimelinePro._DefaultTimeInterval = XML.GetAttributeInt(xmlNode, "TimeInterval", eventCalendar.TimelinePro._DefaultTimeInterval);
			eventCalendar.TimelinePro._DefaultTimescale = XML.GetAttributeTimescale(xmlNode, "Timescale", eventCalendar.TimelinePro._DefaultTimescale);
			eventCalendar.TimelinePro._DefaultWeekFormat = XML.GetAttributeString(xmlNode, "WeekFormat", eventCalendar.TimelinePro._DefaultWeekFormat);
			eventCalendar.TimelinePro._DefaultYearFormat = XML.GetAttributeString(xmlNode, "YearFormat", eventCalendar.TimelinePro._DefaultYearFormat);
		}

		/// <summary>
		/// StartMonth and EndMonth are read as integers with no range check at this point.
		/// </summary>
		private void GetEventCalendarYearProperties(EventCalendar eventCalendar, System.Xml.XmlNode xmlNode)
		{
			// CellHeight, MaxDisplayItems and MonthPerRow are integers, and none of them is
			// range-checked in this method.
			eventCalendar.Year._DefaultCellHeight = XML.GetAttributeInt(xmlNode, "CellHeight", eventCalendar.Year._DefaultCellHeight);
			eventCalendar.Year._DefaultEndMonth = XML.GetAttributeInt(xmlNode, "EndMonth", eventCalendar.Year._DefaultEndMonth);
			eventCalendar.Year._DefaultMaxDisplayItems = XML.GetAttributeInt(xmlNode, "MaxDisplayItems", eventCalendar.Year._DefaultMaxDisplayItems);
			eventCalendar.Year._DefaultMonthLinkScript = XML.GetAttributeString(xmlNode, "MonthLinkScript", eventCalendar.Year._DefaultMonthLinkScript);
			eventCalendar.Year._DefaultMonthPerRow = XML.GetAttributeInt(xmlNode, "MonthPerRow", eventCalendar.Year._DefaultMonthPerRow);
			eventCalendar.Year._DefaultMoreScript = XML.GetAttributeString(xmlNode, "MoreScript", eventCalendar.Year._DefaultMoreScript);
			eventCalendar.Year._DefaultShowCellScrollbars = XML.GetAttributeBool(xmlNode, "ShowCellScrollbars", eventCalendar.Year._DefaultShowCellScrollbars);
			eventCalendar.Year._DefaultShowMonthNameAsLink = XML.GetAttributeBool(xmlNode, "ShowMonthNameAsLink", eventCalendar.Year._DefaultShowMonthNameAsLink);
			eventCalendar.Year._DefaultShowSpanItemsOnly = XML.GetAttributeBool(xmlNode, "ShowSpanItemsOnly", eventCalendar.Year._DefaultShowSpanItemsOnly);
			// SpecialMonths is stored as a raw string and is not parsed in this method.
			eventCalendar.Year._DefaultSpecialMonths = XML.GetAttributeString(xmlNode, "SpecialMonths", eventCalendar.Year._DefaultSpecialMonths);
			eventCalendar.Year._DefaultStartMonth = XML.GetAttributeInt(xmlNode, "StartMonth", eventCalendar.Year._DefaultStartMonth);
		}
		#endregion

		#region NavCalendar
		/// <summary>
		/// Only General children of NavCalendar/DefaultProperties are applied, and any other child
		/// element is ignored. Several General elements are all applied, in document order.
		/// </summary>
		public void GetNavCalendarDefaultProperties(NavCalendar navCalendar, string xmlPath)
		{
			// Only a top-level element named NavCalendar, in any letter case, is searched for this
			// control.
			System.Xml.XmlNode xmlNavCalendarDefaultPropertiesNode = GetDefaultPropertiesNode(xmlPath, "NavCalendar");
			if (xmlNavCalendarDefaultPropertiesNode != null)
			{
				foreach (System.Xml.XmlNode node in xmlNavCalendarDefaultPropertiesNode.ChildNodes)
				{
					// The match ignores case, so a <general> element is applied just like
					// <General>.
					if (string.Compare(node.Name, "General", true) == 0)
						GetNavCalendarGeneralProperties(navCalendar, node);
				}
			}
		}

		/// <summary>
		/// Writes only NavCalendar's own _Default* fields, each with its current value passed as
		/// the fallback.
		/// </summary>
		private void GetNavCalendarGeneralProperties(NavCalendar navCalendar, System.Xml.XmlNode xmlNode)
		{
			navCalendar._DefaultBorderColor = XML.GetAttributeColor(xmlNode, "BorderColor", navCalendar._DefaultBorderColor);
			navCalendar._DefaultCellPadding = XML.GetAttributeInt(xmlNode, "CellPadding", navCalendar._DefaultCellPadding);
			navCalendar._DefaultDayNameFormat = XML.GetAttributeDayNameFormat(xmlNode, "DayNameFormat", navCalendar._DefaultDayNameFormat);
			// Direction uses a reader specific to NavCalendar. DayNameFormat shares its reader
			// with FullYear and MonthWeek.
			navCalendar._DefaultDirection = XML.GetAttributeNavCalendarDirection(xmlNode, "Direction", navCalendar._DefaultDirection);
			navCalendar._DefaultDisplayDayPickerForMonth = XML.GetAttributeBool(xmlNode, "DisplayDayPickerForMonth", navCalendar._DefaultDisplayDayPickerForMonth);
			// DisplayMonths and MonthOffset are read as independent integers. No check on their
			// sign or range is made here.
			navCalendar._DefaultDisplayMonths = XML.GetAttributeInt(xmlNode, "DisplayMonths", navCalendar._DefaultDisplayMonths);
			navCalendar._DefaultMonthOffset = XML.GetAttributeInt(xmlNode, "MonthOffset", navCalendar._DefaultMonthOffset);
			navCalendar._DefaultNextText = XML.GetAttributeString(xmlNode, "NextText", navCalendar._DefaultNextText);
			navCalendar._DefaultPrevText = XML.GetAttributeString(xmlNode, "PrevText", navCalendar._DefaultPrevText);
			navCalendar._DefaultShowDayStatistics = XML.GetAttributeBool(xmlNode, "ShowDayStatistics", navCalendar._DefaultShowDayStatistics);
			navCalendar._DefaultShowGridLines = XML.GetAttributeBool(xmlNode, "ShowGridLines", navCalendar._DefaultShowGridLines);
			navCalendar._DefaultShowMonthStatistics = XML.GetAttributeBool(xmlNode, "ShowMonthStatistics", navCalendar._DefaultShowMonthStatistics);
			navCalendar._DefaultShowStatisticsToolTipOnly = XML.GetAttributeBool(xmlNode, "ShowStatisticsToolTipOnly", navCalendar._DefaultShowStatisticsToolTipOnly);
			navCalendar._DefaultStatisticsToolTipFormat = XML.GetAttributeString(xmlNode, "StatisticsToolTipFormat", navCalendar._DefaultStatisticsToolTipFormat);
			navCalendar._DefaultTodayTitle = XML.GetAttributeString(xmlNode, "TodayTitle", navCalendar._DefaultTodayTitle);
			// Width is a Unit, as in the EventCalendar General section.
			navCalendar._DefaultWidth = XML.GetAttributeUnit(xmlNode, "Width", navCalendar._DefaultWidth);
		}
		#endregion

		#region Toolbar
		/// <summary>
		/// Only General children of Toolbar/DefaultProperties are applied, and any other child
		/// element is ignored. Several General elements are all applied, in document order.
		/// </summary>
		public void GetToolbarDefaultProperties(Toolbar toolbar, string xmlPath)
		{
			// Only a top-level element named Toolbar, in any letter case, is searched for this
			// control.
			System.Xml.XmlNode xmlToolbarDefaultPropertiesNode = GetDefaultPropertiesNode(xmlPath, "Toolbar");
			if (xmlToolbarDefaultPropertiesNode != null)
			{
				foreach (System.Xml.XmlNode node in xmlToolbarDefaultPropertiesNode.ChildNodes)
				{
					// The match ignores case, so <general> and <GENERAL> are both applied.
					if (string.Compare(node.Name, "General", true) == 0)
						GetToolbarGeneralProperties(toolbar, node);
				}
			}
		}

		/// <summary>
		/// Every toolbar setting is read as a string, and this method parses none of them.
		/// </summary>
		private void GetToolbarGeneralProperties(Toolbar toolbar, System.Xml.XmlNode xmlNode)
		{
			toolbar._DefaultDayText = XML.GetAttributeString(xmlNode, "DayText", toolbar._DefaultDayText);
			// DisplayMode is read as a raw string, not parsed into an enum, so any text in the
			// attribute is passed through as it is.
			toolbar._DefaultDisplayMode = XML.GetAttributeString(xmlNode, "DisplayMode", toolbar._DefaultDisplayMode);
			// The remaining reads each give one text field, named after the view it labels.
			toolbar._DefaultFullYearText = XML.GetAttributeString(xmlNode, "FullYearText", toolbar._DefaultFullYearText);
			toolbar._DefaultGridDayText = XML.GetAttributeString(xmlNode, "GridDayText", toolbar._DefaultGridDayText);
			toolbar._DefaultMonthText = XML.GetAttributeString(xmlNode, "MonthText", toolbar._DefaultMonthText);
			toolbar._DefaultMultiMonthsText = XML.GetAttributeString(xmlNode, "MultiMonthsText", toolbar._DefaultMultiMonthsText);
			toolbar._DefaultNavCalendarText = XML.GetAttributeString(xmlNode, "NavCalendarText", toolbar._DefaultNavCalendarText);
			toolbar._DefaultOutlookWeekText = XML.GetAttributeString(xmlNode, "OutlookWeekText", toolbar._DefaultOutlookWeekText);
			toolbar._DefaultResourceDayText = XML.GetAttributeString(xmlNode, "ResourceDayText", toolbar._DefaultResourceDayText);
			toolbar._DefaultTimelineProText = XML.GetAttributeString(xmlNode, "TimelineProText", toolbar._DefaultTimelineProText);
			toolbar._DefaultTimelineText = XML.GetAttributeString(xmlNode, "TimelineText", toolbar._DefaultTimelineText);
			toolbar._DefaultWeekText = XML.GetAttributeString(xmlNode, "WeekText", toolbar._DefaultWeekText);
			toolbar._DefaultWorkWeekText = XML.GetAttributeString(xmlNode, "WorkWeekText", toolbar._DefaultWorkWeekText);
			toolbar._DefaultYearText = XML.GetAttributeString(xmlNode, "YearText", toolbar._DefaultYearText);
		}
		#endregion

		#endregion
	}
}
