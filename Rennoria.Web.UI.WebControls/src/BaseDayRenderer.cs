/*
 * Renders the day-style views of EventCalendar (Day, WorkWeek and ResourceDay) as HTML, serving as
 * a shared base for renderers of those modes. Style getters build fresh TableItemStyle objects
 * that lay the user's Day settings over fixed CSS classes, and column helpers turn a rendered
 * column index into a date and, in ResourceDay, a resource. The Render methods write nested divs
 * and fixed-layout tables straight to the HtmlTextWriter, while the Get methods build Table,
 * TableCell and VirtualTableRow controls for callers to place and render. Per-slot enable flags
 * from GetEnableSlots or GetEnableCells are computed first, and they then decide which rows get
 * hour links, new-event scripts and which cell style applies. A day column's body either lists
 * events per slot or lays overlapping events out as vertical bars, with filler cells keeping every
 * row's column count in step.
 */
namespace Rennoria.Web.UI.WebControls
{
    using System;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Collections;
    using System.Drawing;
    using System.Globalization;

    /// <summary>
    /// Settings are read from the parent calendar each time a property is read, and every style
    /// getter returns a new object, so nothing is cached between renders and callers can change a
    /// returned style freely.
    /// </summary>
    internal class BaseDayRenderer : BaseEventCalendarRenderer
    {
        public BaseDayRenderer(EventCalendar parent) : base(parent) { }

        /// <summary>
        /// Most slot arithmetic below reads StartHour, EndHour and TimeInterval through this
        /// property, so a TimeInterval of 0 would make the integer slot divisions throw.
        /// </summary>
        protected DayProperties Day
        {
            get { return ParentEventCalendar.Day; }
        }

        protected GridDayProperties GridDay
        {
            get { return ParentEventCalendar.GridDay; }
        }

        /// <summary>
        /// The hour column is used only when EnlargeHour is on and the interval does not divide
        /// evenly into 60; an even interval keeps one cell per row.
        /// </summary>
        protected bool HasHourColumn
        {
            get
            {
                // Without EnlargeHour, each time row shows its whole formatted time in a single
                // cell.
                if (!Day.EnlargeHour)
                {
                    return false;
                }

                // IEEERemainder of an exact multiple is 0, so 30 or 60 minutes give false, while
                // 45 gives a non-zero remainder and true.
                if (Math.IEEERemainder(Day.TimeInterval, 60) == 0)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// The CSS class and centre alignment are set first, and CopyFrom then copies the values
        /// set in the user's HourHorizHeaderStyle over them, so those values win.
        /// </summary>
        protected TableItemStyle HourHorizHeaderStyle
        {
            get
            {
                TableItemStyle tis = new TableItemStyle();

                tis.CssClass = "qwsec_D_HourHorizHeader";
                tis.HorizontalAlign = HorizontalAlign.Center;
                tis.CopyFrom(Day.HourHorizHeaderStyle);

                return tis;
            }
        }

        /// <summary>
        /// Built with the same layering as HourHorizHeaderStyle; it styles the blank leading cells
        /// of the header strips and the minute cells of GetVertHourCells.
        /// </summary>
        protected TableItemStyle HourVertHeaderStyle
        {
            get
            {
                TableItemStyle tis = new TableItemStyle();

                tis.CssClass = "qwsec_D_HourVertHeader";
                tis.HorizontalAlign = HorizontalAlign.Center;
                tis.CopyFrom(Day.HourVertHeaderStyle);

                return tis;
            }
        }

        /// <summary>
        /// Used for the row-spanning hour cell when HasHourColumn is true; only the CSS class is
        /// fixed, and all other values come from Day.HourStyle.
        /// </summary>
        protected TableItemStyle HourStyle
        {
            get
            {
                TableItemStyle tis = new TableItemStyle();

                tis.CssClass = "qwsec_D_Hour";
                tis.CopyFrom(Day.HourStyle);

                return tis;
            }
        }

        /// <summary>
        /// Sets only a CSS class, with no user style copied in, so minute cells can be restyled
        /// only through that class or through HighlightStyle.
        /// </summary>
        protected TableItemStyle MinuteStyle
        {
            get
            {
                TableItemStyle tis = new TableItemStyle();

                tis.CssClass = "qwsec_D_Minute";

                return tis;
            }
        }

        /// <summary>
        /// The base class and minute style are applied first, and the user's HighlightStyle is
        /// copied last, so its set values take precedence.
        /// </summary>
        protected TableItemStyle HighlightStyle
        {
            get
            {
                TableItemStyle tis = new TableItemStyle();

                // Copying MinuteStyle brings only its CSS class, which the next line then
                // replaces.
                tis.CopyFrom(MinuteStyle);
                tis.CssClass = "qwsec_D_Highlight";
                tis.CopyFrom(Day.HighlightStyle);

                return tis;
            }
        }

        /// <summary>
        /// The explicit colours are set before CopyFrom, so values set in Day.CellStyle still
        /// override them.
        /// </summary>
        protected TableItemStyle CellStyle
        {
            get
            {
                TableItemStyle tis = new TableItemStyle();

                tis.CssClass = "qwsec_D_Cell";
                // Color.Empty stands for unset, so only a colour the user chose is written; an
                // explicit value in Day.CellStyle still replaces it on the CopyFrom below.
                if (Day.CellBackColor != Color.Empty)
                {
                    tis.BackColor = Day.CellBackColor;
                }
                if (Day.CellBorderColor != Color.Empty)
                {
                    tis.BorderColor = Day.CellBorderColor;
                }
                tis.CopyFrom(Day.CellStyle);

                return tis;
            }
        }

        /// <summary>
        /// Layered like CellStyle, but the back colour comes from WorkTimeCellBackColor; the border
        /// colour is the shared CellBorderColor.
        /// </summary>
        protected TableItemStyle WorkTimeCellStyle
        {
            get
            {
                TableItemStyle tis = new TableItemStyle();

                tis.CssClass = "qwsec_D_WorkingTimeCell";
                if (Day.WorkTimeCellBackColor != Color.Empty)
                {
                    tis.BackColor = Day.WorkTimeCellBackColor;
                }
                if (Day.CellBorderColor != Color.Empty)
                {
                    tis.BorderColor = Day.CellBorderColor;
                }
                tis.CopyFrom(Day.WorkTimeCellStyle);

                return tis;
            }
        }

        /// <summary>
        /// No back colour is set here, so the background of an unavailable slot comes only from the
        /// CSS class or from Day.UnavailableTimeCellStyle.
        /// </summary>
        protected TableItemStyle UnavailableTimeCellStyle
        {
            get
            {
                TableItemStyle tis = new TableItemStyle();

                tis.CssClass = "qwsec_D_UnavailableTimeCell";
                if (Day.CellBorderColor != Color.Empty)
                {
                    tis.BorderColor = Day.CellBorderColor;
                }
                tis.CopyFrom(Day.UnavailableTimeCellStyle);

                return tis;
            }
        }

        /// <summary>
        /// In ResourceDay, columns are grouped per resource, NextNDays wide. With 3 days, column 4
        /// is day 1 of the second resource.
        /// </summary>
        protected DateTime GetColumnDate(int columnIndex)
        {
            switch (Mode)
            {
                case CalendarMode.WorkWeek:
                case CalendarMode.Day:
                    // Day and WorkWeek columns are consecutive days, column 0 being
                    // DisplayFirstDay itself; Calendar.AddDays keeps the step in the calendar's
                    // own system.
                    return Calendar.AddDays(DisplayFirstDay, columnIndex);
                case CalendarMode.ResourceDay:
                    // The modulo restarts the day count for each resource block; a NextNDays of 0
                    // throws DivideByZeroException here.
                    int normalColumn = columnIndex % Day.NextNDays;

                    return Calendar.AddDays(DisplayFirstDay, normalColumn);
                default:
                    break;
            }

            // Any other mode gives VisibleDate for every column.
            return VisibleDate;
        }

        /// <summary>
        /// Integer division picks the resource block; column 4 with 3 days per resource gives
        /// resource index 1.
        /// </summary>
        protected ResourceItem GetColumnResource(int columnIndex)
        {
            // Outside ResourceDay the result is null, which GetSlotsForAColumn takes as a signal
            // to use all calendar items.
            if (Mode == CalendarMode.ResourceDay)
            {
                int index = columnIndex / Day.NextNDays;

                // The index must fall within InnerResourceItems, so RenderColumns must not exceed
                // the resource count times NextNDays.
                return ParentEventCalendar.InnerResourceItems[index];
            }

            return null;
        }

        /// <summary>
        /// Returns the configured pixel width of a column for the current mode, or 0 for any mode
        /// not listed.
        /// </summary>
        protected int GetColumnWidth()
        {
            switch (Mode)
            {
                case CalendarMode.WorkWeek:
                    return ParentEventCalendar.WorkWeek.ColumnWidth;
                case CalendarMode.ResourceDay:
                    return ParentEventCalendar.ResourceDay.ColumnWidth;
                case CalendarMode.Day:
                    return ParentEventCalendar.Day.ColumnWidth;
                default:
                    break;
            }

            return 0;
        }

        /// <summary>
        /// Writes two divs with ids ID_nl and ID_nr holding the left and right scroll images from
        /// the appearance path; both start hidden by display:none, so they appear only if their
        /// display is changed later.
        /// </summary>
        protected void RenderNavLeftRight(HtmlTextWriter writer)
        {
            // Element ids in this file are built from the control's ID, not its ClientID, so two
            // calendars with the same ID in different naming containers would produce the same
            // ids.
            string clientId = ParentEventCalendar.ID;

            writer.AddAttribute(HtmlTextWriterAttribute.Id, clientId + "_nl");
            writer.AddStyleAttribute("display", "none");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            Util.Render.RenderImage(writer, Util.Path.GetAppearancePath() + "scrl_left.gif", string.Empty, false);
            writer.RenderEndTag();

            writer.AddAttribute(HtmlTextWriterAttribute.Id, clientId + "_nr");
            writer.AddStyleAttribute("display", "none");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            Util.Render.RenderImage(writer, Util.Path.GetAppearancePath() + "scrl_right.gif", string.Empty, false);
            writer.RenderEndTag();
        }

        /// <summary>
        /// Writes the navigation strip: a fixed-layout table inside div ID_navdiv, with a blank
        /// cell in the vertical hour-header style, then a header cell holding the same hidden _nl
        /// and _nr divs as RenderNavLeftRight, but with images taken from embedded web resources.
        /// </summary>
        protected void RenderNavHeader(HtmlTextWriter writer)
        {
            string clientId = ParentEventCalendar.ID;

            writer.AddAttribute(HtmlTextWriterAttribute.Id, clientId + "_navdiv");
            writer.AddStyleAttribute("position", "relative");
            writer.AddStyleAttribute("overflow", "hidden");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "100%");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);

            writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
            writer.AddStyleAttribute("table-layout", "fixed");
            writer.AddAttribute(HtmlTextWriterAttribute.Height, "20");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "100%");
            writer.RenderBeginTag(HtmlTextWriterTag.Table);
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            HourVertHeaderStyle.AddAttributesToRender(writer);
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            writer.Write("&nbsp;");
            writer.RenderEndTag();
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "qwsec_D_Header");
            writer.RenderBeginTag(HtmlTextWriterTag.Td);

            writer.AddAttribute(HtmlTextWriterAttribute.Id, clientId + "_nl");
            writer.AddStyleAttribute("display", "none");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            // With no Page, the image URL is empty and GetWebResourceUrl is never called on a null
            // Page.
            Util.Render.RenderImage(writer, ParentEventCalendar.Page == null ? string.Empty : ParentEventCalendar.Page.ClientScript.GetWebResourceUrl(ParentEventCalendar.GetType(), "R.A.scrl_left.gif"), string.Empty, false);
            writer.RenderEndTag();

            writer.AddAttribute(HtmlTextWriterAttribute.Id, clientId + "_nr");
            writer.AddStyleAttribute("display", "none");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            Util.Render.RenderImage(writer, ParentEventCalendar.Page == null ? string.Empty : ParentEventCalendar.Page.ClientScript.GetWebResourceUrl(ParentEventCalendar.GetType(), "R.A.scrl_right.gif"), string.Empty, false);
            writer.RenderEndTag();
            // The four end tags close, in order, the header td, the tr, the table and the
            // ID_navdiv div.
            writer.RenderEndTag();
            writer.RenderEndTag();
            writer.RenderEndTag();
            writer.RenderEndTag();
        }

        /// <summary>
        /// Writes the column header strip inside div ID_hdiv: a blank leading cell, one hidden
        /// header cell per rendered column with its day name and short date, then a hidden trailing
        /// cell ID_ha.
        /// </summary>
        protected void RenderColumnHeader(HtmlTextWriter writer)
        {
            string clientId = ParentEventCalendar.ID;

            writer.AddAttribute(HtmlTextWriterAttribute.Id, clientId + "_hdiv");
            writer.AddStyleAttribute("position", "relative");
            writer.AddStyleAttribute("overflow", "hidden");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "100%");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);

            writer.AddAttribute(HtmlTextWriterAttribute.Id, clientId + "_htbl");
            writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
            writer.AddStyleAttribute("table-layout", "fixed");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "100%");
            writer.RenderBeginTag(HtmlTextWriterTag.Table);
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            // The leading blank cell takes the vertical hour-header style, so it lines up over the
            // time column of the body.
            HourVertHeaderStyle.AddAttributesToRender(writer);
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            writer.Write("&nbsp;");
            writer.RenderEndTag();

            DateTime columnDate;

            // Header cell i uses the same column index as GetColumnDate, so in ResourceDay the
            // dates repeat once for each resource block.
            for (int i = 0; i < RenderColumns; i++)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Id, clientId + "colhead" + i.ToString());
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "qwsec_D_Header");
                writer.AddStyleAttribute("display", "none");
                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                columnDate = GetColumnDate(i);
                // The day name uses MonthWeek.DayNameFormat, not a Day setting, and it is joined
                // by a comma to the date in MMM dd form, both in the calendar's DateTimeFormat.
                writer.Write(Util.DateTimeUtil.GetDayName(ParentEventCalendar.MonthWeek.DayNameFormat, columnDate.DayOfWeek, DateTimeFormat) + "," + columnDate.ToString("MMM dd", DateTimeFormat));
                writer.RenderEndTag();
            }

            // The trailing cell after the columns also starts hidden and shares the hour-header
            // style with the leading cell.
            writer.AddAttribute(HtmlTextWriterAttribute.Id, clientId + "_ha");
            HourVertHeaderStyle.AddAttributesToRender(writer);
            writer.AddStyleAttribute("display", "none");
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            writer.RenderEndTag();
            writer.RenderEndTag();
            writer.RenderEndTag();
            writer.RenderEndTag();
        }

        /// <summary>
        /// Writes the top area inside div ID_tdiv: a placeholder table ID_ttbl with one hidden
        /// coltop cell per rendered column, then span ID_D_TE with topItems rendered through
        /// RenderItems.
        /// </summary>
        protected void RenderColumnTopArea(HtmlTextWriter writer, ArrayList topItems)
        {
            string clientId = ParentEventCalendar.ID;

            writer.AddAttribute(HtmlTextWriterAttribute.Id, clientId + "_tdiv");
            writer.AddStyleAttribute("position", "relative");
            writer.AddStyleAttribute("overflow", "hidden");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "100%");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);

            writer.AddAttribute(HtmlTextWriterAttribute.Id, clientId + "_ttbl");
            writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
            writer.AddStyleAttribute("table-layout", "fixed");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "100%");
            writer.RenderBeginTag(HtmlTextWriterTag.Table);
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            HourVertHeaderStyle.AddAttributesToRender(writer);
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            writer.Write("&nbsp;");
            writer.RenderEndTag();

            // Placeholder ids ID + coltop + i follow the same indexes as the colhead cells of
            // RenderColumnHeader.
            for (int i = 0; i < RenderColumns; i++)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Id, clientId + "coltop" + i.ToString());
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "qwsec_D_Top");
                writer.AddStyleAttribute("display", "none");
                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                writer.Write("&nbsp;");
                writer.RenderEndTag();
            }

            writer.AddAttribute(HtmlTextWriterAttribute.Id, clientId + "_ta");
            HourVertHeaderStyle.AddAttributesToRender(writer);
            writer.AddStyleAttribute("display", "none");
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            writer.Write("&nbsp;");
            writer.RenderEndTag();
            writer.RenderEndTag();
            writer.RenderEndTag();

            // The items are written in a span after the placeholder table, not inside its cells,
            // and the span stays within the ID_tdiv div.
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ParentEventCalendar.ID + "_D_TE");
            writer.RenderBeginTag(HtmlTextWriterTag.Span);
            RenderItems(writer, topItems);
            writer.RenderEndTag();

            writer.RenderEndTag();
        }

        /// <summary>
        /// Writes the scrolling body: div ID_sdiv with overflow auto holds table ID_stbl, whose
        /// first cell is the vertical time header, followed per rendered column by a gap cell and a
        /// cell of slot rows; the span ID_D_SE with slotItems follows the table inside the same
        /// div.
        /// </summary>
        protected void RenderSlots(HtmlTextWriter writer, ArrayList slotItems)
        {
            string clientId = ParentEventCalendar.ID;

            writer.AddStyleAttribute("position", "relative");
            writer.AddStyleAttribute("overflow", "auto");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Height, "100%");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "100%");
            writer.AddAttribute(HtmlTextWriterAttribute.Id, clientId + "_sdiv");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);

            // The body table is built from server controls and rendered in one call, unlike the
            // header strips, which are written tag by tag.
            Table tbl = new Table();

            tbl.Attributes.Add("id", clientId + "_stbl");
            tbl.GridLines = GridLines.None;
            tbl.CellPadding = 0;
            tbl.CellSpacing = 0;
            tbl.Width = Unit.Percentage(100);
            tbl.Style.Add("table-layout", "fixed");
            tbl.Style.Add("top", "0");

            TableRow tr = new TableRow();
            tbl.Controls.Add(tr);

            TableCell td = new TableCell();
            td.Attributes.Add("id", clientId + "_stl");
            td.CssClass = "qwsec_D_HourVertHeader";
            tr.Controls.Add(td);

            // The time header checks all calendar items with no resource, defaults every slot to
            // disabled and blocks slots under events only when DisableHourLinkIfHasEvents is set,
            // so hour links show only in available ranges.
            bool[] enableSlots = GetEnableSlots(ParentEventCalendar.InnerItems, VisibleDate, null, Day.DisableHourLinkIfHasEvents, false);

            // An empty resourceKey makes the header's links post HourClicked, never
            // ResourceHourClicked.
            td.Controls.Add(GetVertHeaders(VisibleDate, Day.CellHeight, enableSlots, string.Empty));

            for (int i = 0; i < RenderColumns; i++)
            {
                // Each column is preceded by its gap cell, so column i produces cells gap i and
                // col i, in that order.
                td = new TableCell();
                tr.Controls.Add(td);
                td.Attributes.Add("id", clientId + "gap" + i.ToString());
                td.Width = Unit.Pixel(Day.ColumnGapWidth);

                // A splitter marks the first column of each resource after the first.
                if (Mode == CalendarMode.ResourceDay && i % Day.NextNDays == 0 && i > 0)
                {
                    // The splitter class falls on the gap before columns NextNDays, 2 * NextNDays
                    // and so on; with 3 days per resource, the gaps before columns 3 and 6.
                    td.CssClass = "qwsec_D_ResourceSplitter";
                }
                else
                {
                    td.CssClass = "qwsec_D_gap";
                }
                td.Controls.Add(GetSpaceControl());

                td = new TableCell();
                tr.Controls.Add(td);

                // Slot cell ids become ID + col + i + slot + row, the suffix being added in
                // GetSlotsForAColumn.
                string idPrefix = clientId + "col" + i.ToString();

                td.Attributes.Add("id", idPrefix);
                td.Controls.Add(GetSlotsForAColumn(idPrefix, i, Unit.Pixel(Day.CellHeight)));
            }

            // The table is rendered before the span opens, so the scheduled items follow the table
            // rather than sitting inside any slot cell.
            tbl.RenderControl(writer);

            // render scheduled events
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ParentEventCalendar.ID + "_D_SE");
            writer.RenderBeginTag(HtmlTextWriterTag.Span);
            RenderItems(writer, slotItems);
            writer.RenderEndTag();

            writer.RenderEndTag();
        }

        /// <summary>
        /// Builds the vertical time header as a table of RenderRows rows. With HasHourColumn, each
        /// new hour opens an hour cell that grows by RowSpan over the following rows of that hour,
        /// and every row gets a minute cell; otherwise each row gets one cell with the full
        /// formatted time. enableCells decides per row whether the label is a link, and a non-empty
        /// resourceKey selects the resource-specific script.
        /// </summary>
        protected Table GetVertHeaders(DateTime date, Unit cellHeight, bool[] enableCells, string resourceKey)
        {
            Table tbl = new Table();

            tbl.GridLines = GridLines.None;
            tbl.CellSpacing = 0;
            tbl.CellPadding = 0;
            tbl.Style.Add("top", "0");
            tbl.Width = Unit.Percentage(100);
            TableRow tr;
            TableCell td = null;
            TableCell td1 = null;
            // tempHour holds the hour of the open hour cell; -1 matches no real hour, so row 0
            // always opens one.
            int tempHour = -1;
            int rows = RenderRows;
            // bDisplay lets only one plain minute label appear per hour: the first non-link row
            // after an hour cell opens. Later non-link rows in that hour get no label.
            bool bDisplay = false;
            bool bHighlight = false;
            string ampm = "";
            // lastHourTime is the time of the row that opened the current hour cell; it drives the
            // AM/PM switch and is the text shown when an hour cell collapses.
            DateTime lastHourTime = DateTime.MinValue;

            for (int i = 0; i < rows; i++)
            {
                tr = new TableRow();
                tbl.Controls.Add(tr);

                // The row time is the day's start hour plus i intervals. With 15-minute slots from
                // 8, row 5 is 09:15.
                DateTime time = Calendar.AddMinutes(Util.DateTimeUtil.GetDayStartTime(date, Day.StartHour), i * Day.TimeInterval);
                // timeEnd is the slot's last minute; with 15-minute slots, 09:15 gives 09:29.
                DateTime timeEnd = Calendar.AddMinutes(time, Day.TimeInterval - 1);

                // Highlights the current slot. The end is one minute before the next slot and the
                // test excludes it, so the last minute of each slot is not highlighted.
                if (DateTime.Now >= time && DateTime.Now < timeEnd)
                {
                    bHighlight = true;
                }
                else
                {
                    bHighlight = false;
                }

                // Comparing this row's hour with tempHour detects the first row of a new hour.
                int nextHour = time.Hour;
                string sTime = time.ToString(Day.TimeFormat, DateTimeFormat);
                string script = "";

                // A non-empty HourLinkScript takes precedence over postbacks; GetScriptString
                // builds the script from that template and the row time.
                if (Day.HourLinkScript.Length > 0)
                {
                    script = Util.StringUtil.GetScriptString(Day.HourLinkScript, time, DateTimeFormat);

                    if (resourceKey.Length > 0)
                    {
                        // resourceKey is parsed as an index into InnerResourceItems, so it must be
                        // numeric and in range.
                        ResourceItem ri = ParentEventCalendar.InnerResourceItems[Convert.ToInt32(resourceKey)];

                        // The {RNAME} and {RID} placeholders are replaced through
                        // IgnoreCaseReplace with the resource's name and value.
                        script = Util.StringUtil.IgnoreCaseReplace(script, "{RNAME}", ri.ResourceName);
                        script = Util.StringUtil.IgnoreCaseReplace(script, "{RID}", ri.ResourceValue);
                    }
                }
                else if (resourceKey.Length > 0)
                {
                    // Without a custom script, the postback argument is ResourceHourClicked, the
                    // key and the row time, comma-separated, with the time formatted by the
                    // calendar's DateTimeFormat.
                    script = GetPostBackString("ResourceHourClicked," + resourceKey + "," + time.ToString(DateTimeFormat));
                }
                else
                {
                    // The plain form is HourClicked and the row time, with no resource part.
                    script = GetPostBackString("HourClicked," + time.ToString(DateTimeFormat));
                }

                // With EnlargeHour and an interval that does not divide 60, each hour gets a
                // row-spanning hour cell plus per-slot minute cells. Otherwise each row holds one
                // cell showing the full time.
                if (HasHourColumn)
                {
                    // Splits the formatted time at the culture's time separator to get the hour
                    // part. TimeFormat must contain that separator, because IndexOf returns -1
                    // otherwise.
                    int splitIndex = sTime.IndexOf(DateTimeFormat.TimeSeparator);
                    // The hour text is the formatted time up to the separator, padded by a leading
                    // &nbsp;; with TimeFormat h:mm, the 09:15 row gives 9.
                    string hour = "&nbsp;" + sTime.Substring(0, splitIndex);
                    // The minute cell always shows the two-digit minute, whatever TimeFormat says.
                    string minute = time.ToString("mm", DateTimeFormat);

                    // The AM/PM designator is shown on the first row's hour cell, and again on the
                    // first row at hour 12 after a morning row.
                    if (i == 0)
                    {
                        if (time.Hour < 12)
                        {
                            ampm = DateTimeFormat.AMDesignator;
                        }
                        else
                        {
                            ampm = DateTimeFormat.PMDesignator;
                        }
                    }
                    else if (time.Hour == 12 && lastHourTime.Hour < 12)
                    {
                        ampm = DateTimeFormat.PMDesignator;
                    }

                    // With 45-minute slots from 8, the 08:00 row opens an hour cell, 08:45 extends
                    // it to RowSpan 2, and 09:30 opens the next; 09:30's cell keeps RowSpan 1 and
                    // is collapsed when 10:15 opens hour 10.
                    if (nextHour != tempHour)
                    {
                        // The time have been changed
                        if (td != null && td1 != null && td.RowSpan == 1)
                        {
                            // td and td1 here are still the previous hour cell and the previous
                            // row's minute cell. An hour with a single row needs no separate hour
                            // cell, so that cell is hidden, the minute cell spans both columns and
                            // shows the full time of that hour. If the minute cell got no label,
                            // its first child is the anchor literal and its text stays unchanged.
                            td.Visible = false;
                            td1.ColumnSpan = 2;

                            string lastTime = lastHourTime.ToString(Day.TimeFormat, DateTimeFormat);

                            if (td1.Controls[0] is HyperLink)
                            {
                                ((HyperLink)td1.Controls[0]).Text = lastTime;
                            }
                            else if (td1.Controls[0] is Label)
                            {
                                ((Label)td1.Controls[0]).Text = lastTime;
                            }
                        }

                        // Recorded as the new hour opens, so a later collapse of this hour shows
                        // this row's full time.
                        lastHourTime = time;

                        td = new TableCell();
                        // MergeStyle fills only values not already set on the cell, so anything
                        // set on td before this line would stay.
                        td.MergeStyle(HourStyle);
                        tr.Controls.Add(td);

                        td.RowSpan = 1;
                        td.Text = hour;
                        tempHour = nextHour;
                        bDisplay = true;

                        // The designator goes on a new line under the hour and is cleared, so it
                        // appears once until the next switch sets it again.
                        if (ampm.Length > 0)
                        {
                            td.Text = td.Text + "<br>" + ampm;
                            ampm = string.Empty;
                        }
                    }
                    else if (td != null)
                    {
                        // Rows within the same hour extend the open hour cell downward instead of
                        // adding a cell.
                        td.RowSpan += 1;
                    }

                    // Every row gets its own minute cell, whether or not an hour cell opened on
                    // that row.
                    td1 = new TableCell();
                    td1.MergeStyle(MinuteStyle);

                    if (bHighlight)
                    {
                        // HighlightStyle is copied onto the ControlStyle after the merge, so its
                        // set values replace the minute style.
                        td1.ControlStyle.CopyFrom(HighlightStyle);
                    }

                    td1.Wrap = false;
                    td1.Height = cellHeight;
                    tr.Controls.Add(td1);

                    // A link needs both ShowHourNameAsLink and the row's enable flag, so
                    // enableCells must hold at least RenderRows entries.
                    if (LinkIsHyperLink(i, enableCells))
                    {
                        HyperLink label2 = new HyperLink();

                        label2.MergeStyle(MinuteStyle);
                        Util.Render.ClearUnsafeStyleWithBackground(label2);
                        label2.Text = minute;
                        // The script or postback string becomes the link's NavigateUrl.
                        label2.NavigateUrl = script;
                        td1.Controls.Add(label2);

                        // OnControlCreated is raised for each hour link with the link, its cell
                        // and the row time, so page code can adjust them before rendering.
                        ControlEventArgs args2 = new ControlEventArgs(WhichControl.Day_HourLink, label2, td1, time.ToString(DateTimeFormat));

                        ParentEventCalendar.OnControlCreated(args2);
                    }
                    else if (bDisplay)
                    {
                        Label label1 = new Label();

                        label1.Text = minute;
                        td1.Controls.Add(label1);
                        bDisplay = false;
                    }
                }
                else
                {
                    // Without the hour column, each row's single cell shows the full formatted
                    // time, and every non-link row gets a label.
                    td1 = new TableCell();
                    td1.MergeStyle(MinuteStyle);

                    if (bHighlight)
                    {
                        td1.ControlStyle.CopyFrom(HighlightStyle);
                    }

                    td1.Wrap = false;
                    td1.Height = cellHeight;
                    tr.Controls.Add(td1);

                    if (LinkIsHyperLink(i, enableCells))
                    {
                        HyperLink label2 = new HyperLink();

                        label2.MergeStyle(MinuteStyle);
                        Util.Render.ClearUnsafeStyleWithBackground(label2);
                        label2.Text = sTime;
                        label2.NavigateUrl = script;
                        td1.Controls.Add(label2);

                        ControlEventArgs args2 = new ControlEventArgs(WhichControl.Day_HourLink, label2, td1, time.ToString(DateTimeFormat));

                        ParentEventCalendar.OnControlCreated(args2);
                    }
                    else
                    {
                        Label label1 = new Label();

                        label1.Text = sTime;
                        td1.Controls.Add(label1);
                    }
                }

                if (td1 != null)
                {
                    // A named anchor per row of ID plus HHmm gives a scroll target for a given
                    // time.
                    td1.Controls.Add(new LiteralControl("<a name=\"" + ParentEventCalendar.ID + time.ToString("HHmm", DateTimeFormat) + "\" />"));
                }
            }

            // The loop leaves the last hour open, so the same one-row collapse is checked here;
            // without an hour column, td stays null and nothing changes.
            if (Day.EnlargeHour && td != null && td1 != null && td.RowSpan == 1)
            {
                td.Visible = false;
                td1.ColumnSpan = 2;

                string lastTime = lastHourTime.ToString(Day.TimeFormat, DateTimeFormat);

                if (td1.Controls[0] is HyperLink)
                {
                    ((HyperLink)td1.Controls[0]).Text = lastTime;
                }
                else if (td1.Controls[0] is Label)
                {
                    ((Label)td1.Controls[0]).Text = lastTime;
                }
            }

            return tbl;
        }

        /// <summary>
        /// Builds the slot rows of one body column with ids idPrefix + slot + row. In ResourceDay
        /// only that resource's items, cloned, decide which slots are blocked; in other modes all
        /// calendar items do.
        /// </summary>
        protected Table GetSlotsForAColumn(string idPrefix, int columnIndex, Unit cellHeight)
        {
            DateTime date = GetColumnDate(columnIndex);
            ResourceItem resource = GetColumnResource(columnIndex);
            Table tbl = new Table();

            tbl.GridLines = GridLines.None;
            tbl.CellSpacing = 0;
            tbl.CellPadding = 0;
            tbl.Style.Add("top", "0");
            tbl.Width = Unit.Percentage(100);

            TableRow tr;
            TableCell td;

            IList items = null;

            // A resource column gets cloned copies of its own items, so the blocking check cannot
            // change the calendar's items.
            if (resource != null)
            {
                items = GetResourceItems(resource.ResourceValue);
            }
            else
            {
                items = ParentEventCalendar.InnerItems;
            }

            // Slots default to disabled; available ranges enable them, unavailable ranges disable
            // them, and DisableNewLinkIfHasEvents then blocks slots under events.
            bool[] enableSlots = GetEnableSlots(items, date, resource, Day.DisableNewLinkIfHasEvents, false);

            for (int i = 0; i < RenderRows; i++)
            {
                tr = new TableRow();
                tbl.Controls.Add(tr);
                td = new TableCell();
                // Row i's id ends in slot plus i, numbered from 0 at StartHour.
                td.Attributes.Add("id", idPrefix + "slot" + i.ToString());
                tr.Controls.Add(td);

                // enableSlots must have at least RenderRows entries; it comes from GetEnableSlots,
                // which sizes it that way.
                ApplyAttributesToSlotCell(td, date, i, enableSlots[i], resource);
            }

            return tbl;
        }

        /// <summary>
        /// Prepares one slot cell: its time is the date's midnight plus StartHour plus row
        /// intervals, the new-event script is added only when EnableCellNew is set and the slot is
        /// enabled, and its style comes from GetCellStyle. The cell-created event is then raised,
        /// with the resource in its argument in ResourceDay.
        /// </summary>
        protected void ApplyAttributesToSlotCell(TableCell td, DateTime date, int row, bool enableCell, ResourceItem resourceItem)
        {
            DateTime time = Calendar.AddMinutes(date.Date.AddHours(Day.StartHour), row * Day.TimeInterval);

            // With EnableCellNew off, no cell gets a new-event script, whatever its enable flag.
            if (ParentEventCalendar.EnableCellNew)
            {
                if (enableCell)
                {
                    EnableCellNewScript(td, time, resourceItem);
                }
            }

            // The style is copied onto the cell's ControlStyle, so the slot's class and colours
            // replace any set before this call.
            td.ControlStyle.CopyFrom(GetCellStyle(row, enableCell));
            td.Height = Day.CellHeight;
            td.Controls.Add(GetSpaceControl());

            ControlEventArgs args = null;

            if (resourceItem != null)
            {
                // In ResourceDay the argument joins the resource value and the slot time with a
                // semicolon, and the event kind is ResourceDay_Cell.
                args = new ControlEventArgs(WhichControl.ResourceDay_Cell, td, null, resourceItem.ResourceValue + ";" + time.ToString(DateTimeFormat));
            }
            else
            {
                args = new ControlEventArgs(WhichControl.Day_Cell, td, null, time.ToString(DateTimeFormat));
            }

            ParentEventCalendar.OnControlCreated(args);
        }

        /// <summary>
        /// Writes one top-area cell spanning columnSpan columns, wrapped in its own row only when
        /// isNewRow is set. The items are stacked one per inner table row, inside a scroll panel
        /// when showScrollPanel is set and TopAreaHeight is not empty.
        /// </summary>
        protected void RenderTopItems(HtmlTextWriter writer, ArrayList items, int columnSpan, bool isNewRow, bool showScrollPanel)
        {
            int iCount = items.Count;
            Panel panel = null;

            if (isNewRow)
            {
                // When isNewRow is false, the caller must already have an open tr for this cell to
                // go into.
                writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            }

            writer.AddAttribute(HtmlTextWriterAttribute.Colspan, columnSpan.ToString());
            writer.AddAttribute(HtmlTextWriterAttribute.Valign, VerticalAlign.Top.ToString());

            Util.Render.AddBorderToCell(ParentEventCalendar, writer, BorderColor, BorderDirection.Vertical);
            // The cell's back colour is TopAreaBackColor, the same colour given to each item's
            // ParentStyle below.
            writer.AddAttribute(HtmlTextWriterAttribute.Bgcolor, ColorTranslator.ToHtml(Day.TopAreaBackColor));
            writer.RenderBeginTag(HtmlTextWriterTag.Td);

            if (showScrollPanel && Day.TopAreaHeight != Unit.Empty)
            {
                panel = GetScrollPanel(Day.TopAreaHeight, Unit.Percentage(100));
                // Only the panel's begin and end tags are written around the inner table, so the
                // table is streamed inside the panel without being added to it as a child.
                panel.RenderBeginTag(writer);
            }

            writer.AddAttribute(HtmlTextWriterAttribute.Width, Unit.Percentage(100).ToString());
            writer.RenderBeginTag(HtmlTextWriterTag.Table);

            for (int i = 0; i < iCount; i++)
            {
                writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                // Renders the calendar's own item at InnerIndex instead of the list entry, so the
                // list may hold clones.
                CalendarItem item = ParentEventCalendar.InnerItems[((CalendarItem)items[i]).InnerIndex];

                // This assignment changes the calendar's own item, so its ParentStyle keeps
                // TopAreaBackColor after this call.
                item.ParentStyle.BackColor = Day.TopAreaBackColor;
                item.Render(writer);
                writer.RenderEndTag();
            }

            writer.RenderEndTag();

            if (showScrollPanel && Day.TopAreaHeight != Unit.Empty && panel != null)
            {
                panel.RenderEndTag(writer);
            }

            writer.RenderEndTag();

            if (isNewRow)
            {
                writer.RenderEndTag();
            }
        }

        /// <summary>
        /// Builds one horizontal header row: column i stands for StartHour plus i intervals, and
        /// GetHorizHourCell returns null for columns past the day's end, which then get no cell.
        /// </summary>
        protected VirtualTableRow GetHorizHourCells(DateTime date, int row, bool[] enableCells)
        {
            DateTime rowStartTime = Util.DateTimeUtil.GetDayStartTime(date, Day.StartHour);
            // GetDayEndTime also takes the Calendar; the end it returns bounds which columns get a
            // cell and clamps each slot's end.
            DateTime rowEndTime = Util.DateTimeUtil.GetDayEndTime(date, Day.EndHour, Calendar);

            Unit cellWidth = Unit.Percentage(100.0 / RenderColumns);
            VirtualTableRow vtr = new VirtualTableRow();

            for (int i = 0; i < RenderColumns; i++)
            {
                TableCell td = GetHorizHourCell(row, i, rowStartTime, rowEndTime);

                if (td != null)
                {
                    vtr.Controls.Add(td);
                }
            }

            return vtr;
        }

        /// <summary>
        /// Returns null once a slot starts after the visible day's end, so the row can hold fewer
        /// cells than RenderColumns. The slot end is clamped to the day end for highlighting.
        /// </summary>
        protected TableCell GetHorizHourCell(int row, int col, DateTime rowStartTime, DateTime rowEndTime)
        {
            bool bHighlight = false;
            int columns = RenderColumns;
            // Column col's time: with 30-minute slots from 8, column 3 is 09:30.
            DateTime time = Calendar.AddMinutes(rowStartTime, Day.TimeInterval * col);
            DateTime timeEnd = Calendar.AddMinutes(time, Day.TimeInterval - 1);

            // A slot starting exactly at the day's end is still rendered; only later starts are
            // dropped.
            if (time > rowEndTime)
            {
                return null;
            }

            if (timeEnd > rowEndTime)
            {
                timeEnd = rowEndTime;
            }

            string sTime = time.ToString(Day.TimeFormat, DateTimeFormat);

            if (DateTime.Now >= time && DateTime.Now < timeEnd)
            {
                bHighlight = true;
            }
            else
            {
                bHighlight = false;
            }

            TableCell td = new TableCell();

            td.MergeStyle(HourHorizHeaderStyle);

            if (bHighlight)
            {
                td.ControlStyle.CopyFrom(HighlightStyle);
            }

            td.HorizontalAlign = HorizontalAlign.Left;
            td.Wrap = false;

            // Unlike the vertical headers, no per-slot enable flag is checked here;
            // ShowHourNameAsLink alone decides whether the label is a link.
            if (Day.ShowHourNameAsLink)
            {
                string script = "";

                if (Day.HourLinkScript.Length > 0)
                {
                    script = Util.StringUtil.GetScriptString(Day.HourLinkScript, time, DateTimeFormat);
                }
                else
                {
                    script = GetPostBackString("HourClicked," + time.ToString(DateTimeFormat));
                }

                HyperLink label = new HyperLink();

                label.MergeStyle(HourHorizHeaderStyle);
                Util.Render.ClearUnsafeStyleWithBackground(label);
                label.Text = sTime;
                label.NavigateUrl = script;
                td.Controls.Add(label);

                ControlEventArgs args = new ControlEventArgs(WhichControl.Day_HourLink, label, td, time.ToString(DateTimeFormat));

                ParentEventCalendar.OnControlCreated(args);
            }
            else
            {
                Label label = new Label();

                label.MergeStyle(HourHorizHeaderStyle);
                Util.Render.ClearUnsafeStyleWithBackground(label);
                label.Text = sTime;
                td.Controls.Add(label);
            }

            // With ShowNewLink, a space and a new-event link for this time follow the label,
            // styled with the horizontal header style.
            if (ShowNewLink)
            {
                td.Controls.Add(GetSpaceControl());
                td.Controls.Add(GetNewLinkControl(td, time, HourHorizHeaderStyle));
            }

            return td;
        }

        /// <summary>
        /// Both conditions must hold: the Day setting turns links on, and the row's flag keeps
        /// disabled rows as plain text.
        /// </summary>
        private bool LinkIsHyperLink(int row, bool[] enableCells)
        {
            return Day.ShowHourNameAsLink && enableCells[row];
        }

        /// <summary>
        /// Same hour and minute cell logic as GetVertHeaders, but the cells are written into
        /// caller-provided rows, which must number at least RenderRows. It also adds borders, right
        /// alignment and freeze styling, and sets the last cells to 1% width.
        /// </summary>
        protected void GetVertHourCells(ref VirtualTableRow[] rows, DateTime date, Unit cellHeight, bool[] enableCells, string resourceKey, bool isFreezing, string parentPanelID)
        {
            TableCell td = null;
            TableCell td1 = null;
            int tempHour = -1;
            // The loop runs over rows.Length, while enableCells is indexed by the same row number,
            // so both must be at least that long.
            int rowsLen = rows.Length;
            bool bDisplay = false;
            bool bHighlight = false;
            string ampm = "";
            DateTime lastHourTime = DateTime.MinValue;

            for (int i = 0; i < rowsLen; i++)
            {
                DateTime time = Calendar.AddMinutes(Util.DateTimeUtil.GetDayStartTime(date, Day.StartHour), i * Day.TimeInterval);
                DateTime timeEnd = Calendar.AddMinutes(time, Day.TimeInterval - 1);

                if (DateTime.Now >= time && DateTime.Now < timeEnd)
                {
                    bHighlight = true;
                }
                else
                {
                    bHighlight = false;
                }

                int nextHour = time.Hour;
                string sTime = time.ToString(Day.TimeFormat, DateTimeFormat);
                string script = "";

                if (Day.HourLinkScript.Length > 0)
                {
                    script = Util.StringUtil.GetScriptString(Day.HourLinkScript, time, DateTimeFormat);

                    if (resourceKey.Length > 0)
                    {
                        ResourceItem ri = ParentEventCalendar.InnerResourceItems[Convert.ToInt32(resourceKey)];

                        script = Util.StringUtil.IgnoreCaseReplace(script, "{RNAME}", ri.ResourceName);
                        script = Util.StringUtil.IgnoreCaseReplace(script, "{RID}", ri.ResourceValue);
                    }
                }
                else if (resourceKey.Length > 0)
                {
                    script = GetPostBackString("ResourceHourClicked," + resourceKey + "," + time.ToString(DateTimeFormat));
                }
                else
                {
                    script = GetPostBackString("HourClicked," + time.ToString(DateTimeFormat));
                }

                // Same hour and minute split as GetVertHeaders, with the same separator
                // requirement on TimeFormat and the same AM/PM placement.
                if (HasHourColumn)
                {
                    int splitIndex = sTime.IndexOf(DateTimeFormat.TimeSeparator);
                    string hour = "&nbsp;" + sTime.Substring(0, splitIndex);
                    string minute = time.ToString("mm", DateTimeFormat);

                    if (i == 0)
                    {
                        if (time.Hour < 12)
                        {
                            ampm = DateTimeFormat.AMDesignator;
                        }
                        else
                        {
                            ampm = DateTimeFormat.PMDesignator;
                        }
                    }
                    else if (time.Hour == 12 && lastHourTime.Hour < 12)
                    {
                        ampm = DateTimeFormat.PMDesignator;
                    }

                    // A changed hour first collapses the previous hour if it held one row, then
                    // opens a new hour cell in row i.
                    if (nextHour != tempHour)
                    {
                        // The time have been changed
                        if (td != null && td1 != null && td.RowSpan == 1)
                        {
                            // As in GetVertHeaders, td and td1 still belong to the previous hour
                            // and row when this collapse runs.
                            td.Visible = false;
                            td1.ColumnSpan = 2;

                            string lastTime = lastHourTime.ToString(Day.TimeFormat, DateTimeFormat);

                            if (td1.Controls[0] is HyperLink)
                            {
                                ((HyperLink)td1.Controls[0]).Text = lastTime;
                            }
                            else if (td1.Controls[0] is Label)
                            {
                                ((Label)td1.Controls[0]).Text = lastTime;
                            }
                        }

                        lastHourTime = time;

                        td = new TableCell();
                        td.MergeStyle(HourStyle);

                        // Freeze styling takes parentPanelID and is applied to both the hour cells
                        // and the minute cells when isFreezing is set.
                        if (isFreezing)
                        {
                            AddFreezingStyleToCell(td, parentPanelID);
                        }

                        td.HorizontalAlign = HorizontalAlign.Right;
                        // Cells are appended to the caller's row i, so each entry of rows must
                        // already be a row, not null.
                        rows[i].Controls.Add(td);

                        td.RowSpan = 1;
                        td.Text = hour;
                        tempHour = nextHour;
                        bDisplay = true;

                        if (ampm.Length > 0)
                        {
                            td.Text = td.Text + "<br>" + ampm;
                            ampm = string.Empty;
                        }
                    }
                    else if (td != null)
                    {
                        td.RowSpan += 1;
                    }

                    td1 = new TableCell();
                    // Minute cells here take HourVertHeaderStyle, not the MinuteStyle that
                    // GetVertHeaders uses.
                    td1.MergeStyle(HourVertHeaderStyle);

                    if (bHighlight)
                    {
                        td1.ControlStyle.CopyFrom(HighlightStyle);
                    }

                    // Each minute cell gets a vertical border in the renderer's BorderColor,
                    // before freeze styling is added.
                    Util.Render.AddBorderToCell(ParentEventCalendar, td1, BorderColor, BorderDirection.Vertical);

                    if (isFreezing)
                    {
                        AddFreezingStyleToCell(td1, parentPanelID);
                    }

                    td1.Wrap = false;
                    td1.Height = cellHeight;
                    // Each minute cell is set to 1% width and right-aligned, so the time column
                    // stays narrow and its text sits against the body.
                    td1.Width = Unit.Percentage(1);
                    td1.HorizontalAlign = HorizontalAlign.Right;
                    rows[i].Controls.Add(td1);

                    // Link rows get HyperLinks styled with HourVertHeaderStyle and raise
                    // OnControlCreated, just as in GetVertHeaders.
                    if (LinkIsHyperLink(i, enableCells))
                    {
                        HyperLink label2 = new HyperLink();

                        label2.MergeStyle(HourVertHeaderStyle);
                        Util.Render.ClearUnsafeStyleWithBackground(label2);
                        label2.Text = minute;
                        label2.NavigateUrl = script;
                        td1.Controls.Add(label2);

                        ControlEventArgs args2 = new ControlEventArgs(WhichControl.Day_HourLink, label2, td1, time.ToString(DateTimeFormat));

                        ParentEventCalendar.OnControlCreated(args2);
                    }
                    else if (bDisplay)
                    {
                        Label label1 = new Label();

                        label1.Text = minute;
                        td1.Controls.Add(label1);
                        bDisplay = false;
                    }
                }
                else
                {
                    // Without the hour column each row gets one cell with the full time, styled
                    // and bordered like the minute cells above.
                    td1 = new TableCell();
                    td1.MergeStyle(HourVertHeaderStyle);

                    if (bHighlight)
                    {
                        td1.ControlStyle.CopyFrom(HighlightStyle);
                    }

                    Util.Render.AddBorderToCell(ParentEventCalendar, td1, BorderColor, BorderDirection.Vertical);

                    if (isFreezing)
                    {
                        AddFreezingStyleToCell(td1, parentPanelID);
                    }

                    td1.Wrap = false;
                    td1.Height = cellHeight;
                    td1.Width = Unit.Percentage(1);
                    td1.HorizontalAlign = HorizontalAlign.Right;
                    rows[i].Controls.Add(td1);

                    if (LinkIsHyperLink(i, enableCells))
                    {
                        HyperLink label2 = new HyperLink();

                        label2.MergeStyle(HourVertHeaderStyle);
                        Util.Render.ClearUnsafeStyleWithBackground(label2);
                        label2.Text = sTime;
                        label2.NavigateUrl = script;
                        td1.Controls.Add(label2);

                        ControlEventArgs args2 = new ControlEventArgs(WhichControl.Day_HourLink, label2, td1, time.ToString(DateTimeFormat));

                        ParentEventCalendar.OnControlCreated(args2);
                    }
                    else
                    {
                        Label label1 = new Label();

                        label1.Text = sTime;
                        td1.Controls.Add(label1);
                    }
                }

                if (td1 != null)
                {
                    td1.Controls.Add(new LiteralControl("<a name=\"" + ParentEventCalendar.ID + time.ToString("HHmm", DateTimeFormat) + "\" />"));
                }
            }

            // The last hour is checked for the one-row collapse after the loop, as in
            // GetVertHeaders.
            if (Day.EnlargeHour && td != null && td1 != null && td.RowSpan == 1)
            {
                td.Visible = false;
                td1.ColumnSpan = 2;

                string lastTime = lastHourTime.ToString(Day.TimeFormat, DateTimeFormat);

                if (td1.Controls[0] is HyperLink)
                {
                    ((HyperLink)td1.Controls[0]).Text = lastTime;
                }
                else if (td1.Controls[0] is Label)
                {
                    ((Label)td1.Controls[0]).Text = lastTime;
                }
            }

            // Only the last hour and minute cells get the 1% width.
            if (td != null)
            {
                td.Width = Unit.Percentage(1);
            }

            if (td1 != null)
            {
                td1.Width = Unit.Percentage(1);
            }
        }

        /// <summary>
        /// Builds the per-row body cells for one day column and returns how many table columns that
        /// body occupies: 1 for an empty day or for list mode, otherwise whatever the vertical-bar
        /// layout returns.
        /// </summary>
        protected int GetVertCells(ref VirtualTableRow[] rows, ArrayList items, DateTime date, bool[] enableCells, double parentWidth, UnitType widthType, bool showCellScrollbars, ResourceItem resourceItem)
        {
            // columnSpan stays 0 only until one of the three branches below sets it.
            int columnSpan = 0;
            int rowsLen = RenderRows;
            Unit width = Unit.Empty;

            // parentWidth is a percentage or a pixel count depending on widthType; a pixel width
            // is truncated to an int.
            if (widthType == UnitType.Percentage)
            {
                width = Unit.Percentage(parentWidth);
            }
            else
            {
                width = Unit.Pixel((int)parentWidth);
            }

            // With no items, every row gets one plain slot cell and the body is one column wide.
            if (items.Count == 0)
            {
                // render empty day

                for (int i = 0; i < rowsLen; i++)
                {
                    TableCell cell = new TableCell();
                    int minimalWidth = -1;

                    // Only the first row carries the minimum-width spacer and the explicit width;
                    // the table column takes its width from that row.
                    if (i == 0)
                    {
                        // Day mode also takes WorkWeek.ColumnWidth here, since only ResourceDay
                        // has its own branch.
                        if (Mode == CalendarMode.ResourceDay)
                        {
                            minimalWidth = ParentEventCalendar.ResourceDay.ColumnWidth;
                        }
                        else
                        {
                            minimalWidth = ParentEventCalendar.WorkWeek.ColumnWidth;
                        }
                    }

                    ApplyAttributeToNewCell(cell, date, i, enableCells, resourceItem, minimalWidth);
                    Util.Render.AddBorderToCell(ParentEventCalendar, cell, BorderColor, BorderDirection.Vertical);

                    if (i == 0)
                    {
                        // The explicit width is set after ApplyAttributeToNewCell, whose style
                        // copy would otherwise be applied over it.
                        cell.Width = width;
                    }

                    rows[i].Controls.Add(cell);
                }

                columnSpan = 1;
            }
            else if (Day.ListEventsForEachCell)
            {
                // In list mode all events of a slot share one cell, so the body still spans one
                // column.
                GetListEventCells(ref rows, items, date, enableCells, width, showCellScrollbars, resourceItem);
                columnSpan = 1;
            }
            else
            {
                // In bar mode the span is the sub-column count plus 2, as returned by
                // GetVertSpanEventCells.
                columnSpan = GetVertSpanEventCells(ref rows, items, date, enableCells, parentWidth, widthType, resourceItem);
            }

            return columnSpan;
        }

        /// <summary>
        /// List layout: each slot that has events gets one cell holding a stacked table of those
        /// events. Items are sorted first so events in the same slot are adjacent. Empty rows
        /// before, between and after are filled with plain cells, so each row gets exactly one
        /// cell.
        /// </summary>
        private void GetListEventCells(ref VirtualTableRow[] rows, ArrayList items, DateTime date, bool[] enableCells, Unit parentWidth, bool showCellScrollbars, ResourceItem resourceItem)
        {
            int rowsLen = RenderRows;
            int nextRow = -1;
            VirtualTable vt = null;
            Panel pnlcell = null;
            TableCell td = null;
            ListCalendarItemComparer lc = new ListCalendarItemComparer();

            // The sort happens in place, so the caller's ArrayList is reordered.
            items.Sort(lc);

            foreach (CalendarItem item in items)
            {
                DateTime displayStartDate = item.DisplayStartDate;
                // The row is minutes since the start hour divided by the interval: 10:20 with
                // 30-minute slots from 8 is row 4 (140 / 30). The cast applies to TotalMinutes
                // before the division, so this is integer division.
                int newRow = (int)displayStartDate.Subtract(date.Date.AddHours(Day.StartHour)).TotalMinutes / Day.TimeInterval;

                // A new slot is detected only by a change from the previous item's row, so the
                // sort order is what keeps same-slot items in one cell.
                if (newRow != nextRow)
                {
                    int i;

                    // Rows skipped since the last event row get plain cells set to the column
                    // width.
                    for (i = nextRow + 1; i < newRow; i++)
                    {
                        td = new TableCell();
                        td.Width = parentWidth;
                        ApplyAttributeToNewCell(td, date, i, enableCells, resourceItem);
                        Util.Render.AddBorderToCell(ParentEventCalendar, td, BorderColor, BorderDirection.Vertical);
                        rows[i].Controls.Add(td);
                    }

                    td = new TableCell();
                    Util.Render.AddBorderToCell(ParentEventCalendar, td, BorderColor, BorderDirection.Vertical);
                    // The event cell gets the slot's style and script but no space control,
                    // because it will hold the event table.
                    ApplyAttributeToNewCell(td, date, newRow, enableCells, resourceItem, -1, false);
                    rows[newRow].Controls.Add(td);

                    // vt stays the current slot's table; later items with the same row are
                    // appended to it.
                    vt = new VirtualTable();

                    // With cell scrollbars, the event table goes inside a scroll panel in the cell
                    // rather than straight into the cell.
                    if (showCellScrollbars)
                    {
                        // The scroll panel is 2 px shorter than the cell, so the cell's border
                        // does not grow the row.
                        pnlcell = GetScrollPanel(Unit.Pixel(Util.GetSafeNumber(Day.CellHeight - 2, 10)), Unit.Percentage(100));
                        td.Controls.Add(pnlcell);
                        pnlcell.Controls.Add(vt);
                    }
                    else
                    {
                        td.Controls.Add(vt);
                    }

                    // Only ResourceDay and WorkWeek add a spacer built from the column width,
                    // passed through GetSafeNumber with 10; in Day mode the cell has no spacer.
                    if (Mode == CalendarMode.ResourceDay || Mode == CalendarMode.WorkWeek)
                    {
                        int columnWidth = -1;

                        if (Mode == CalendarMode.ResourceDay)
                        {
                            columnWidth = Util.GetSafeNumber(ParentEventCalendar.ResourceDay.ColumnWidth, 10);
                        }
                        else
                        {
                            columnWidth = Util.GetSafeNumber(ParentEventCalendar.WorkWeek.ColumnWidth, 10);
                        }

                        td.Controls.Add(Util.Render.GetSpacer(ParentEventCalendar, 1, columnWidth));
                    }
                }

                // The calendar's own item at InnerIndex is what gets rendered, and its spans and
                // render style are overwritten here, so this layout replaces values from any
                // earlier layout pass.
                CalendarItem itemtobind = ParentEventCalendar.InnerItems[item.InnerIndex];

                itemtobind.Colspan = 1;
                itemtobind.Rowspan = 1;
                itemtobind.RenderStyle = CalendarItemRenderStyle.TextWithBorder;

                // Each event gets its own row in the slot's table, so events of one slot stack top
                // to bottom in sorted order.
                VirtualTableRow vtr = new VirtualTableRow();

                vtr.Controls.Add(itemtobind);
                vt.Controls.Add(vtr);

                nextRow = newRow;
            }

            // Fills the rows after the last event down to the bottom. With no items, nextRow stays
            // -1 and every row is filled.
            if (nextRow < rowsLen)
            {
                int i;

                for (i = nextRow + 1; i < rowsLen; i++)
                {
                    td = new TableCell();
                    td.Width = parentWidth;
                    ApplyAttributeToNewCell(td, date, i, enableCells, resourceItem);
                    Util.Render.AddBorderToCell(ParentEventCalendar, td, BorderColor, BorderDirection.Vertical);
                    rows[i].Controls.Add(td);
                }
            }
        }

        /// <summary>
        /// Lays out overlapping events as side-by-side vertical bars. GetSortedVerticalItems
        /// returns the number of sub-columns and assigns each item a RowCol. Items are walked
        /// column by column, and each row keeps a filler cell that absorbs the unused width. The
        /// returned span is the sub-columns plus 2, for the hour and minute cells.
        /// </summary>
        private int GetVertSpanEventCells(ref VirtualTableRow[] rows, ArrayList items, DateTime date, bool[] enableCells, double parentWidth, UnitType widthType, ResourceItem resourceItem)
        {
            // The returned count is the number of side-by-side sub-columns; items come back
            // grouped by RowCol, as the change test below requires.
            int columnSpan = Util.ItemData.GetSortedVerticalItems(ref items);

            // nextRow is the first row not yet handled in the current sub-column, and nextRowCol
            // is that sub-column.
            int nextRow = 0;
            int nextRowCol = 0;

            int rowsLen = RenderRows;
            Unit cellWidth = Unit.Empty;
            int totalSpan = 0;

            // maxRowCols[r] is the sub-column where row r's pending filler cell starts.
            // rowSpans[r] is the first sub-column after the rightmost event covering row r.
            int[] maxRowCols = new int[rowsLen];

            int[] rowSpans = new int[rowsLen];
            TableCell[] emptyCells = new TableCell[rowsLen];
            int itemsCount = 0;

            foreach (CalendarItem item in items)
            {
                itemsCount++;

                // A non-positive Colspan is treated as 1, so widths and filler spans derived from
                // it stay positive.
                if (item.Colspan <= 0)
                {
                    item.Colspan = 1;
                }

                // Share of the width: with parentWidth 90, 3 sub-columns and Colspan 2, the bar
                // gets 60.
                double pWidth = parentWidth / columnSpan * item.Colspan;

                if (widthType == UnitType.Percentage)
                {
                    cellWidth = Unit.Percentage(pWidth);
                }
                else
                {
                    cellWidth = Unit.Pixel((int)pWidth);
                }

                // totalSpan depends only on columnSpan, so setting it for each item gives the same
                // value; with no items it stays 0.
                totalSpan = columnSpan + 2;
                // Rowspan is the item's display length in whole slots, rounded up by
                // GetSpanByItem.
                item.Rowspan = GetSpanByItem(item);

                // When the walk moves to the next sub-column, rows from the last event's end to
                // the bottom get a filler if they have none and nothing reaches past the previous
                // column. This keeps every row's cell count consistent before items in the new
                // column are placed.
                if (item.RowCol != nextRowCol)
                {
                    // The item column index changed.

                    if (nextRow < rowsLen)
                    {
                        int i;

                        for (i = nextRow; i < rowsLen; i++)
                        {
                            if (emptyCells[i] == null && rowSpans[i] <= nextRowCol)
                            {
                                maxRowCols[i] = nextRowCol;
                                emptyCells[i] = new TableCell();
                                ApplyAttributeToNewCell(emptyCells[i], date, i, enableCells, resourceItem);
                                rows[i].Controls.Add(emptyCells[i]);
                            }
                        }
                    }

                    nextRowCol = item.RowCol;
                    // Row scanning restarts at the top because items within a sub-column are
                    // placed top to bottom.
                    nextRow = 0;
                }

                DateTime displayStartTime = item.DisplayStartDate;

                // Same slot mapping as elsewhere. An item starting before the visible start gives
                // a negative row, so items must already be clamped to the day window.
                int rowFrom = (int)displayStartTime.Subtract(date.Date.AddHours(Day.StartHour)).TotalMinutes / Day.TimeInterval;
                // rowTo is the last row the event covers; a Rowspan of 0 puts rowTo one before
                // rowFrom, so the event marks no rows and nextRow becomes rowFrom.
                int rowTo = rowFrom + item.Rowspan - 1;
                int idx;

                for (idx = nextRow; idx < rowFrom; idx++)
                {
                    // A gap row above this event gets a filler only when the row still has room in
                    // the grid and no earlier event extends past the current sub-column.
                    if (emptyCells[idx] == null && rowSpans[idx] < columnSpan && rowSpans[idx] <= nextRowCol)
                    {
                        maxRowCols[idx] = nextRowCol;
                        emptyCells[idx] = new TableCell();
                        ApplyAttributeToNewCell(emptyCells[idx], date, idx, enableCells, resourceItem);
                        // A gap filler first spans the item's Colspan; an event placed in that row
                        // later resizes it.
                        emptyCells[idx].ColumnSpan = item.Colspan;
                        rows[idx].Controls.Add(emptyCells[idx]);
                    }
                }

                // Layout values go onto the calendar's own item, which is the control added to the
                // row.
                CalendarItem itemtobind = ParentEventCalendar.InnerItems[item.InnerIndex];

                itemtobind.Colspan = item.Colspan;
                itemtobind.Rowspan = item.Rowspan;
                itemtobind.RowCol = item.RowCol;

                if (Mode == CalendarMode.ResourceDay || Mode == CalendarMode.WorkWeek)
                {
                    int thumbColumnWidth = -1;
                    int columnWidth = -1;

                    if (Mode == CalendarMode.ResourceDay)
                    {
                        thumbColumnWidth = Util.GetSafeNumber(ParentEventCalendar.ResourceDay.ColumnWidth - 12, 10);
                    }
                    else
                    {
                        thumbColumnWidth = Util.GetSafeNumber(ParentEventCalendar.WorkWeek.ColumnWidth - 12, 10);
                    }

                    // Minimum pixel width for a bar: 12 px is taken off the column for the hour
                    // cells, the rest is shared out by Colspan, and 3 px is removed per sub-column
                    // the item does not cover. For example, (188 / 3 * 1) - 3*2 = 56 px.
                    // GetSafeNumber is used with 10 as its second argument.
                    columnWidth = Util.GetSafeNumber((thumbColumnWidth / columnSpan * item.Colspan) - (3 * (columnSpan - item.Colspan)), 10);

                    itemtobind.MinimalWidth = Unit.Pixel(columnWidth);
                }

                itemtobind.Width = cellWidth;
                itemtobind.RenderStyle = CalendarItemRenderStyle.VerticalBar;
                itemtobind.CellBorderColor = Day.CellBorderColor;

                // The event cell is added only to its start row; rowSpans below records that the
                // rows under it are taken up to its right edge.
                rows[rowFrom].Controls.Add(itemtobind);

                // Each filler in the event's rows is cut to end where the event begins. The row's
                // reach is raised to the event's right edge, and the filler is cleared so the next
                // gap in that row opens a fresh one.
                for (int i = rowFrom; i <= rowTo; i++)
                {
                    if (emptyCells[i] != null)
                    {
                        emptyCells[i].ColumnSpan = item.RowCol - maxRowCols[i];
                        emptyCells[i].Width = Unit.Percentage(0.1);
                    }

                    // cols is the first sub-column to the right of this event; with RowCol 1 and
                    // Colspan 2 it is 3.
                    int cols = item.RowCol + item.Colspan;

                    if (rowSpans[i] < cols)
                    {
                        rowSpans[i] = cols;
                    }

                    emptyCells[i] = null;
                }

                // The next item in this sub-column is placed from the row after this event.
                nextRow = rowTo + 1;
            }

            // After the last item, trailing rows with no pending filler and not yet reaching the
            // full width get a filler spanning all sub-columns.
            if (nextRow < rowsLen)
            {
                int i;

                for (i = nextRow; i < rowsLen; i++)
                {
                    if (emptyCells[i] == null && rowSpans[i] < columnSpan)
                    {
                        emptyCells[i] = new TableCell();
                        ApplyAttributeToNewCell(emptyCells[i], date, i, enableCells, resourceItem);
                        emptyCells[i].ColumnSpan = columnSpan;
                        rows[i].Controls.Add(emptyCells[i]);
                    }
                }
            }

            // Final pass: every row gets a closing filler if it lacks one. The filler is sized to
            // span from its start column to the end of the grid; the +2 matches the two extra
            // columns in totalSpan.
            for (int j = 0; j < rowsLen; j++)
            {
                if (emptyCells[j] == null)
                {
                    emptyCells[j] = new TableCell();
                    emptyCells[j].Width = Unit.Percentage(0.1);
                    ApplyAttributeToNewCell(emptyCells[j], date, j, enableCells, resourceItem);
                    rows[j].Controls.Add(emptyCells[j]);
                    // A new closing filler starts where the row's rightmost event ends.
                    maxRowCols[j] = rowSpans[j];
                }

                Util.Render.AddBorderToCell(ParentEventCalendar, emptyCells[j], BorderColor, BorderDirection.Vertical);
                // The closing span runs from the filler's start to the end of the grid: with 3
                // sub-columns and a start of 1, it is 3 - 1 + 2 = 4.
                emptyCells[j].ColumnSpan = columnSpan - maxRowCols[j] + 2;
            }

            // Callers use this to size the column's header span.
            return totalSpan;
        }

        /// <summary>
        /// Adds a narrow new-link column only if at least one slot is enabled, and returns whether
        /// it did, so the caller can size columns accordingly.
        /// </summary>
        protected bool GetVertNewLink(ref VirtualTableRow[] rows, DateTime date, bool[] enableCells, ResourceItem resourceItem)
        {
            int rowsLen = RenderRows;
            bool isHyper = false;

            // Scanning uses RenderRows, so enableCells must have that many entries.
            for (int i = 0; i < rowsLen; i++)
            {
                if (enableCells[i])
                {
                    isHyper = true;
                    break;
                }
            }

            if (isHyper)
            {
                // Every row gets a link-column cell once any slot is enabled, so all rows keep the
                // same column count.
                for (int i = 0; i < RenderRows; i++)
                {
                    TableCell weektd = new TableCell();

                    weektd.Width = Unit.Percentage(1);
                    rows[i].Controls.Add(weektd);

                    // The link cell takes the same slot style as the body cells, so work-time and
                    // unavailable colours run across it.
                    TableItemStyle cs = GetCellStyle(i, enableCells[i]);

                    weektd.ControlStyle.CopyFrom(cs);

                    if (enableCells[i])
                    {
                        // Unlike other slot times, this adds hours to date directly, so date is
                        // expected to be at midnight.
                        DateTime time = date.AddHours(Day.StartHour).AddMinutes(i * Day.TimeInterval);

                        weektd.Controls.Add(GetNewLinkControl(weektd, time, cs, resourceItem));
                    }
                    else
                    {
                        weektd.Controls.Add(GetSpaceControl());
                    }
                }
            }

            // False means no column was added, so the caller must not reserve width for it.
            return isHyper;
        }

        /// <summary>
        /// A disabled slot is always unavailable. Otherwise the slot's fractional hour is tested
        /// against the working hours: start inclusive, end exclusive. For example, row 3 of
        /// 30-minute slots from 8 is 9.5.
        /// </summary>
        private TableItemStyle GetCellStyle(int cellIndex, bool enableCell)
        {
            TableItemStyle cs;
            // cellIndex * TimeInterval is integer math before the division by 60.0, so 45-minute
            // slots from 8 give row 3 as 8 + 135 / 60.0 = 10.25.
            double hour = Day.StartHour + cellIndex * Day.TimeInterval / 60.0;

            if (!enableCell)
            {
                cs = UnavailableTimeCellStyle;
            }
            else if (hour < Day.StartWorkTime || hour >= Day.EndWorkTime)
            {
                cs = CellStyle;
            }
            else
            {
                cs = WorkTimeCellStyle;
            }

            return cs;
        }

        /// <summary>
        /// Default form: no minimum width and a space control in the cell.
        /// </summary>
        protected void ApplyAttributeToNewCell(TableCell td, DateTime date, int i, bool[] enableCells, ResourceItem resourceItem)
        {
            ApplyAttributeToNewCell(td, date, i, enableCells, resourceItem, -1);
        }

        /// <summary>
        /// Keeps the space control and passes the minimum width on.
        /// </summary>
        protected void ApplyAttributeToNewCell(TableCell td, DateTime date, int i, bool[] enableCells, ResourceItem resourceItem, int minimalWidth)
        {
            ApplyAttributeToNewCell(td, date, i, enableCells, resourceItem, minimalWidth, true);
        }

        /// <summary>
        /// Styles an empty body cell for slot i, attaches the new-event script when enabled, and
        /// raises the cell-created event. A positive minimalWidth adds a spacer in place of the
        /// space control.
        /// </summary>
        protected void ApplyAttributeToNewCell(TableCell td, DateTime date, int i, bool[] enableCells, ResourceItem resourceItem, int minimalWidth, bool addSpace)
        {
            // The slot time is taken from the date's midnight, so any time part of date is
            // ignored.
            DateTime time = Calendar.AddMinutes(date.Date.AddHours(Day.StartHour), i * Day.TimeInterval);

            if (ParentEventCalendar.EnableCellNew)
            {
                if (enableCells[i])
                {
                    EnableCellNewScript(td, time, resourceItem);
                }
            }

            td.ControlStyle.CopyFrom(GetCellStyle(i, enableCells[i]));

            if (minimalWidth > 0)
            {
                // A positive minimalWidth puts a spacer in the cell instead of the space control,
                // whatever addSpace says.
                td.Controls.Add(Util.Render.GetSpacer(ParentEventCalendar, 1, minimalWidth));
            }
            else if (addSpace)
            {
                td.Controls.Add(GetSpaceControl());
            }

            // ColumnSpan is reset to 1 here, so layout code that needs a wider filler sets
            // ColumnSpan after this call.
            td.ColumnSpan = 1;
            td.VerticalAlign = VerticalAlign.Top;

            // The event is always raised as Day_Cell with the plain time, even when a resource is
            // given, unlike ApplyAttributesToSlotCell.
            ControlEventArgs args = new ControlEventArgs(WhichControl.Day_Cell, td, null, time.ToString(DateTimeFormat));

            ParentEventCalendar.OnControlCreated(args);
        }

        /// <summary>
        /// Splits items into top-area items (index 0, sorted) and timed detail items (index 1);
        /// items matching neither are dropped.
        /// </summary>
        protected ArrayList[] SplitItems(IList itemsToSplit, DateTime date)
        {
            ArrayList[] splittedItems = new ArrayList[2];

            splittedItems[0] = new ArrayList();
            splittedItems[1] = new ArrayList();

            // Both bounds come from the same helpers GetEnableSlots uses, so the split and the
            // slot blocking agree on the visible window.
            DateTime RowStartTime = Util.DateTimeUtil.GetDayStartTime(date, Day.StartHour);
            DateTime RowEndTime = Util.DateTimeUtil.GetDayEndTime(date, Day.EndHour, Calendar);

            foreach (CalendarItem item in itemsToSplit)
            {
                // The checks are chained with else-if, so an item that counts as a top item never
                // also lands in the detail list.
                if (Util.ItemData.IsDayTopItem(item, date, RowStartTime, RowEndTime))
                {
                    splittedItems[0].Add(item);
                }
                else if (Util.ItemData.IsDayDetailItem(item, RowStartTime, RowEndTime))
                {
                    splittedItems[1].Add(item);
                }
            }

            // Only the top list is sorted, by the items' own comparison; detail items keep their
            // input order.
            splittedItems[0].Sort();

            return splittedItems;
        }

        /// <summary>
        /// Used for both layout spans and slot blocking; the blocking code turns a result of 0 into
        /// 1.
        /// </summary>
        private int GetSpanByItem(CalendarItem item)
        {
            // Rows covered, rounded up: 50 minutes at a 30-minute interval is 2 rows. A
            // zero-length item gives 0.
            return (int)Math.Ceiling(item.DisplayEndDate.Subtract(item.DisplayStartDate).TotalMinutes / Day.TimeInterval);
        }

        /// <summary>
        /// Clones the items, so the layout code can change spans and dates without touching the
        /// calendar's own items.
        /// </summary>
        private ArrayList GetResourceItems(string resourceValue)
        {
            ArrayList items = new ArrayList();

            foreach (CalendarItem item in ParentEventCalendar.InnerItems)
            {
                // Matching is exact string equality on ResourceValue.
                if (item.ResourceValue == resourceValue)
                {
                    // Clones are returned, so layout changes to these items do not reach
                    // InnerItems until copied back by InnerIndex.
                    items.Add(item.Clone());
                }
            }

            return items;
        }

        /// <summary>
        /// Builds one flag per rendered row: true means a slot can take a new event or an hour
        /// link. Precedence: the default, then available ranges set true, then unavailable ranges
        /// set false, then (if checkEvents) slots under events set false. A resource's own time
        /// strings replace the day-wide ones only when they are non-empty.
        /// </summary>
        protected bool[] GetEnableSlots(IList items, DateTime date, ResourceItem resourceItem, bool checkEvents, bool defaultValue)
        {
            // Sized by RenderRows: one flag per slot row.
            int columns = RenderRows;
            bool[] tempEnableCells = new bool[columns];
            int i;

            for (i = 0; i < columns; i++)
            {
                tempEnableCells[i] = defaultValue;
            }

            // The day-wide strings are the starting point; a resource's own strings replace them
            // only when non-empty.
            string availableTime = Day.AvailableTime;
            string unavailableTime = Day.UnavailableTime;

            if (resourceItem != null)
            {
                if (resourceItem.AvailableTime.Length > 0)
                {
                    availableTime = resourceItem.AvailableTime;
                }

                if (resourceItem.UnavailableTime.Length > 0)
                {
                    unavailableTime = resourceItem.UnavailableTime;
                }
            }

            // Each entry's [0] and [1] are start and end minutes from midnight, as the subtraction
            // of StartHour * 60 below shows.
            ArrayList cellTimes = Util.DateTimeUtil.GetCellTimeFromString(availableTime, Day.StartHour, Day.EndHour, Day.TimeInterval);

            foreach (int[] ats in cellTimes)
            {
                int colspan, fromIndex, toIndex;

                // Rounds the range up to whole slots: 09:00 to 10:10 with a 30-minute interval is
                // 70 minutes, which gives 3 slots. A zero-length range still marks one slot.
                colspan = (int)Math.Ceiling((ats[1] - ats[0]) / (double)Day.TimeInterval);

                if (colspan == 0)
                {
                    colspan = 1;
                }

                // The start minute is measured from StartHour and then truncated to a slot, so a
                // range starting mid-slot claims the slot it starts in.
                fromIndex = (int)(ats[0] - Day.StartHour * 60.0) / Day.TimeInterval;
                // toIndex covers colspan slots from fromIndex; the available and unavailable loops
                // have no bounds check, so their ranges must map inside the rendered rows.
                toIndex = fromIndex + colspan - 1;

                for (i = fromIndex; i <= toIndex; i++)
                {
                    tempEnableCells[i] = true;
                }
            }

            {
                // Unavailable ranges are applied after available ones, so where the two overlap
                // the slot ends up disabled. Event blocking runs last and also wins.
                ArrayList unCellTimes = Util.DateTimeUtil.GetCellTimeFromString(unavailableTime, Day.StartHour, Day.EndHour, Day.TimeInterval);

                foreach (int[] ats in unCellTimes)
                {
                    int colspan, fromIndex, toIndex;

                    colspan = (int)Math.Ceiling((ats[1] - ats[0]) / (double)Day.TimeInterval);

                    if (colspan == 0)
                    {
                        colspan = 1;
                    }

                    fromIndex = (int)(ats[0] - Day.StartHour * 60.0) / Day.TimeInterval;
                    toIndex = fromIndex + colspan - 1;

                    for (i = fromIndex; i <= toIndex; i++)
                    {
                        tempEnableCells[i] = false;
                    }
                }
            }

            if (checkEvents)
            {
                DateTime RowStartTime = Util.DateTimeUtil.GetDayStartTime(date, Day.StartHour);
                DateTime RowEndTime = Util.DateTimeUtil.GetDayEndTime(date, Day.EndHour, Calendar);

                foreach (CalendarItem item in items)
                {
                    // A clone is clamped, so the caller's items keep their display dates.
                    CalendarItem newItem = (CalendarItem)item.Clone();

                    // Skips items that end at or before the visible start or begin after the
                    // visible end; the display range is then clamped to the visible window so a
                    // multi-day event only blocks the slots it covers today.
                    if (newItem.StartDate <= RowEndTime && newItem.EndDate > RowStartTime)
                    {
                        if (newItem.DisplayStartDate < RowStartTime)
                        {
                            newItem.DisplayStartDate = RowStartTime;
                        }

                        if (newItem.DisplayEndDate > RowEndTime)
                        {
                            newItem.DisplayEndDate = RowEndTime;
                        }

                        int span = GetSpanByItem(newItem);

                        // A zero-length event still blocks the one slot it starts in.
                        if (span == 0)
                        {
                            span = 1;
                        }

                        // Slot index comes from minutes since the visible start, integer-divided
                        // by the interval; with a 30-minute interval, an event at 09:45 on a day
                        // starting at 8 lands in slot 3 (105 / 30).
                        int fromIndex = (int)newItem.DisplayStartDate.Subtract(RowStartTime).TotalMinutes / Day.TimeInterval;
                        int toindex = fromIndex + span - 1;

                        // Clamps the end index to the last slot, because an event running past the
                        // visible end would otherwise index beyond the array. The start index is
                        // not clamped.
                        toindex = (toindex > columns - 1) ? (columns - 1) : toindex;

                        for (int j = fromIndex; j <= toindex; j++)
                        {
                            // An index outside the array throws inside this try, and the empty
                            // catch moves on to the next slot.
                            try
                            {
                                tempEnableCells[j] = false;
                            }
                            catch { }
                        }
                    }
                }
            }

            // Index i is slot i counted from StartHour, matching row i of the time header and slot
            // columns.
            return tempEnableCells;
        }

        /// <summary>
        /// Fills a caller's array using the day-wide time strings, with every slot disabled by
        /// default.
        /// </summary>
        protected void GetEnableCells(ref bool[] enableCells, IList items, DateTime date, bool checkEvents)
        {
            GetEnableCells(ref enableCells, items, date, Day.AvailableTime, Day.UnavailableTime, checkEvents, false);
        }

        /// <summary>
        /// Same rules as GetEnableSlots, but fills a caller-sized array in place and always uses
        /// the time strings passed in rather than per-resource overrides.
        /// </summary>
        protected void GetEnableCells(ref bool[] enableCells, IList items, DateTime date, string availableTime, string unavailableTime, bool checkEvents, bool defaultValue)
        {
            // Unlike GetEnableSlots, the slot count comes from the array's length, not RenderRows.
            int columns = enableCells.Length;

            for (int i = 0; i < columns; i++)
            {
                enableCells[i] = defaultValue;
            }

            // The available and unavailable loops follow the same rules and order as in
            // GetEnableSlots, so unavailable ranges win where they overlap.
            ArrayList cellTimes = Util.DateTimeUtil.GetCellTimeFromString(availableTime, Day.StartHour, Day.EndHour, Day.TimeInterval);

            foreach (int[] ats in cellTimes)
            {
                int colspan, fromIndex, toIndex;

                colspan = (int)Math.Ceiling((ats[1] - ats[0]) / (double)Day.TimeInterval);

                if (colspan == 0)
                {
                    colspan = 1;
                }

                fromIndex = (int)(ats[0] - Day.StartHour * 60.0) / Day.TimeInterval;
                toIndex = fromIndex + colspan - 1;

                for (int i = fromIndex; i <= toIndex; i++)
                {
                    enableCells[i] = true;
                }
            }

            {
                ArrayList unCellTimes = Util.DateTimeUtil.GetCellTimeFromString(unavailableTime, Day.StartHour, Day.EndHour, Day.TimeInterval);

                foreach (int[] ats in unCellTimes)
                {
                    int colspan, fromIndex, toIndex;

                    colspan = (int)Math.Ceiling((ats[1] - ats[0]) / (double)Day.TimeInterval);

                    if (colspan == 0)
                    {
                        colspan = 1;
                    }

                    fromIndex = (int)(ats[0] - Day.StartHour * 60.0) / Day.TimeInterval;
                    toIndex = fromIndex + colspan - 1;

                    for (int i = fromIndex; i <= toIndex; i++)
                    {
                        enableCells[i] = false;
                    }
                }
            }

            if (checkEvents)
            {
                DateTime RowStartTime = Util.DateTimeUtil.GetDayStartTime(date, Day.StartHour);
                DateTime RowEndTime = Util.DateTimeUtil.GetDayEndTime(date, Day.EndHour, Calendar);

                foreach (CalendarItem item in items)
                {
                    // Items are cloned before clamping here too, so the caller's items keep their
                    // dates.
                    CalendarItem newItem = (CalendarItem)item.Clone();

                    if (newItem.StartDate <= RowEndTime && newItem.EndDate > RowStartTime)
                    {
                        if (newItem.DisplayStartDate < RowStartTime)
                        {
                            newItem.DisplayStartDate = RowStartTime;
                        }

                        if (newItem.DisplayEndDate > RowEndTime)
                        {
                            newItem.DisplayEndDate = RowEndTime;
                        }

                        int span = GetSpanByItem(newItem);

                        if (span == 0)
                        {
                            span = 1;
                        }

                        int fromIndex = (int)newItem.DisplayStartDate.Subtract(RowStartTime).TotalMinutes / Day.TimeInterval;
                        int toindex = fromIndex + span - 1;

                        // The clamp uses the caller's array length, so the array must be as long
                        // as the rendered rows for indexes to line up with slots.
                        toindex = (toindex > columns - 1) ? (columns - 1) : toindex;

                        for (int i = fromIndex; i <= toindex; i++)
                        {
                            try
                            {
                                enableCells[i] = false;
                            }
                            catch { }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each column takes its share of 100% after reserving 2% per column for a time column and
        /// 1% for a new-link column. For example, with 5 columns and both on, (100 - 10 - 5) / 5 =
        /// 17%.
        /// </summary>
        protected double GetColumnWidthPercent(bool hasTimeColumn, bool hasNewLink)
        {
            // The result is a share of 100 percent, not pixels.
            double width = 100;

            if (hasTimeColumn)
            {
                width = width - 2 * RenderColumns;
            }

            if (hasNewLink)
            {
                width = width - 1 * RenderColumns;
            }

            // A RenderColumns of 0 divides a double by zero, which gives Infinity instead of
            // throwing.
            return width / RenderColumns;
        }
    }
}
