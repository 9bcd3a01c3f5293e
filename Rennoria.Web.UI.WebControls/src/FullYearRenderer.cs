/*
 * Renders an event calendar's year view as an outer HTML table whose cells each hold one month's
 * small calendar. RenderFullYear first stores week and month event counts on the parent calendar.
 * It then fills a grid of months that starts at Year.StartMonth, rolls into the next year when
 * needed, and stops after the month of DisplayLastDay. RenderMonth writes a title row, a row of
 * day names, and week rows built from RenderWeekCell and RenderDayCell, styled by
 * GetStyleForDayCell. Title, week and day links are built as controls and handed to the parent's
 * OnControlCreated before they are rendered.
 */
using System.Web.UI.WebControls;
using System;
using System.Web.UI;
using System.Globalization;

namespace Rennoria.Web.UI.WebControls
{
	internal class FullYearRenderer : BaseEventCalendarRenderer
	{
        public FullYearRenderer(EventCalendar parent) : base(parent) { }

        protected YearProperties Year
        {
            get { return ParentEventCalendar.Year; }
        }
        protected FullYearProperties FullYear
        {
            get { return ParentEventCalendar.FullYear; }
        }
        /// <summary>
        /// Each read builds a new style: a default CSS class and centring come first, then the
        /// configured FullYear style is laid over them, so any property set there wins.
        /// </summary>
        private TableItemStyle DayNameStyle
        {
            get{
                TableItemStyle style = new TableItemStyle();
                style.CssClass = "qwsec_FY_DayName";
                style.HorizontalAlign = HorizontalAlign.Center;
                style.CopyFrom(FullYear.DayNameStyle);

                return style;
            }   
        }
        /// <summary>
        /// Layers three sources in order: centring, then everything from DayStyle, then the today
        /// class, which replaces any class DayStyle carried, then the configured TodayStyle.
        /// </summary>
        private TableItemStyle TodayStyle
        {
            get
            {
                TableItemStyle style = new TableItemStyle();
                style.HorizontalAlign = HorizontalAlign.Center;
                style.CopyFrom(DayStyle);
                style.CssClass = "qwsec_FY_Today";
                style.CopyFrom(FullYear.TodayStyle);

                return style;
            }
        }
        private TableItemStyle DayStyle
        {
            get
            {
                TableItemStyle style = new TableItemStyle();
                style.CssClass = "qwsec_FY_Day";
                style.HorizontalAlign = HorizontalAlign.Center;
                style.CopyFrom(FullYear.DayStyle);

                return style;
            }
        }
        /// <summary>
        /// Built the same way as TodayStyle, so a busy day keeps DayStyle's settings unless the
        /// busy class or the configured BusyDayStyle overrides them.
        /// </summary>
        private TableItemStyle BusyDayStyle
        {
            get
            {
                TableItemStyle style = new TableItemStyle();
                style.HorizontalAlign = HorizontalAlign.Center;
                style.CopyFrom(DayStyle);
                style.CssClass = "qwsec_FY_BusyDay";
                style.CopyFrom(FullYear.BusyDayStyle);

                return style;
            }
        }
        private TableItemStyle MonthHeaderStyle
        {
            get
            {
                TableItemStyle style = new TableItemStyle();
                style.CssClass = "qwsec_FY_MonthHeader";
                style.HorizontalAlign = HorizontalAlign.Center;
                style.CopyFrom(FullYear.MonthHeaderStyle);

                return style;
            }
        }
        /// <summary>
        /// Unlike the other cell styles, this one sets no alignment of its own, so centring comes
        /// only from DayStyle.
        /// </summary>
        private TableItemStyle OtherMonthDayStyle
        {
            get
            {
                TableItemStyle style = new TableItemStyle();
                style.CopyFrom(DayStyle);
                style.CssClass = "qwsec_FY_OtherMonthDay";
                style.CopyFrom(FullYear.OtherMonthDayStyle);

                return style;
            }
        }
        private TableItemStyle WeekHeaderStyle
        {
            get
            {
                TableItemStyle style = new TableItemStyle();
                style.CssClass = "qwsec_FY_WeekHeader";
                style.HorizontalAlign = HorizontalAlign.Center;
                style.CopyFrom(FullYear.WeekHeaderStyle);
                return style;
            }
        }

        /// <summary>
        /// Render full year events
        /// </summary>
        /// <param name="writer"></param>
        public void RenderFullYear(HtmlTextWriter writer)
        {
            int rows = RenderRows;	// Render per row
            int cols = RenderColumns;	// Render per column
            // The month count comes from the calendar in use rather than a fixed 12, so the
            // rollover test below follows that calendar's year length.
            int yearMonths = Calendar.GetMonthsInYear(Calendar.GetYear(DisplayFirstDay));
            int currentYear = Calendar.GetYear(DisplayFirstDay);

            // For example, 4 columns give 25% per cell and 3 columns give about 33.33% per cell.
            Unit cellWidth = Unit.Percentage(100d / cols);

            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "100%");

            writer.RenderBeginTag(HtmlTextWriterTag.Table);
            // If ShowWeekStatistics == true
            if (FullYear.ShowWeekStatistics)
            {
                // The counts are computed once, before any month is drawn. They are stored on the
                // parent because RenderWeekCell and RenderMonthTitle read them back from there.
                ParentEventCalendar.WeekStatistics = 
                    Util.GetWeekStatistics(ParentEventCalendar.InnerItems, FirstDataDay, LastDataDay, DateTimeFormat);
            }
            if (FullYear.ShowMonthStatistics)
            {
                ParentEventCalendar.MonthStatistics =
                    Util.GetMonthStatistics(ParentEventCalendar.InnerItems, FirstDataDay, LastDataDay, DateTimeFormat);
            }

            for (int r = 0; r < rows; r++)
            {
                writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                for (int c = 1; c <= cols; c++)
                {
                    // The month number runs on across rows. For example, with StartMonth 10 and 3
                    // columns, row 1 column 1 gives 10 + 3 + 1 - 1 = 13, which becomes month 1 of
                    // the next year.
                    int month = Year.StartMonth + r * cols + c - 1;
                    int year = currentYear;
                    if (month > yearMonths)
                    {
                        month = month - yearMonths;
                        year = currentYear + 1;
                    }
                    // Year and month are compared as a single yyyymm number, such as 202501. Once
                    // the grid passes DisplayLastDay's month, break leaves only this column loop,
                    // so the current row is still closed.
                    if (year*100+month> Calendar.GetYear(DisplayLastDay)*100 + Calendar.GetMonth(DisplayLastDay))
                        break;

                    writer.AddAttribute(HtmlTextWriterAttribute.Valign, VerticalAlign.Top.ToString());
                    writer.AddStyleAttribute("border-bottom", Util.Render.GetBorderHtml(BorderColor));
                    // Unit.ToString can format the percentage with a comma as the decimal sign.
                    // The replace puts a dot in its place in the width attribute.
                    writer.AddAttribute(HtmlTextWriterAttribute.Width, cellWidth.ToString().Replace(",", "."));
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);

                    RenderMonth(writer, year, month);

                    writer.RenderEndTag();
                }
                writer.RenderEndTag();
            }
            writer.RenderEndTag();
        }
        /// <summary>
        /// Render a month's calendar
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="year"></param>
        /// <param name="month"></param>
        private void RenderMonth(HtmlTextWriter writer, int year, int month)
        {
            // The year and month are read in the renderer's Calendar, so they match the numbers
            // produced by RenderFullYear.
            DateTime calendarFirstDay = new DateTime(year, month, 1, Calendar);
            // The first row starts on the first day of the week that contains the 1st, so it can
            // begin with days from the previous month.
            DateTime firstDayOnStart = Util.DateTimeUtil.GetFirstDayOfWeek(calendarFirstDay, DateTimeFormat.FirstDayOfWeek, Calendar);

            writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "2");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
            writer.AddAttribute(HtmlTextWriterAttribute.Width, Unit.Percentage(100).ToString());
            writer.AddStyleAttribute(HtmlTextWriterStyle.BorderCollapse,"collapse");
            writer.RenderBeginTag(HtmlTextWriterTag.Table);

            RenderMonthTitle(writer, year, month);
            RenderMonthHeader(writer);

			//************ Render month body ***************//
			// Render 5-6 rows of days
			DateTime start = firstDayOnStart;

			// Rows continue while a week's first day is in or before the target month, again
			// compared as yyyymm. For example, for January 2024, a row starting 31 Dec 2023 gives
			// 202312 ≤ 202401 and is drawn, and the loop stops once a row would start in February.
			while(Calendar.GetYear(start)*100 + Calendar.GetMonth(start) <= year*100 + month)
			{
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
				if (FullYear.ShowWeekOfYear)
					RenderWeekCell(writer, start);
				// Render days in a week
				for (int i = 0; i < 7; i++)
				{
					DateTime day = Calendar.AddDays(start, i); 
					// The month being drawn is passed in so that leading and trailing days from
					// neighbouring months get the other-month style.
					TableItemStyle dayStyle = GetStyleForDayCell(day, month);
					
					RenderDayCell(writer, day, dayStyle);
				}
				writer.RenderEndTag();
				start = Calendar.AddDays(start, 7);
			}
            writer.RenderEndTag();
        }
        /// <summary>
        /// Render a day cell
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="date"></param>
        /// <param name="style"></param>
        private void RenderDayCell(HtmlTextWriter writer, DateTime date, Style style)
        {
            // day cell
            TableCell dayCell = new TableCell();
            // The same style goes on both the cell and the link, so the link text looks like its
            // cell.
            dayCell.MergeStyle(style);

            // Hyperlink for day cell
            System.Web.UI.WebControls.HyperLink hyperLink = new HyperLink();
            hyperLink.MergeStyle(style);
            Util.Render.ClearUnsafeStyleWithBackground(hyperLink);	// clear unsafe style
            hyperLink.Text = Calendar.GetDayOfMonth(date).ToString();

            // The day count is shown only when day statistics are switched on, the parent has
            // them, and this exact date is a key.
            if (FullYear.ShowDayStatistics && ParentEventCalendar.DayStatistics!=null && ParentEventCalendar.DayStatistics.ContainsKey(date))
            {
                int eventNo = (int)ParentEventCalendar.DayStatistics[date];
                if (eventNo > 0)
                {
                    // For example, with 3 events the text "5" becomes "5(3)" unless only the
                    // tooltip is wanted. A tooltip format of "{eventnumber} events" becomes "3
                    // events", because the token is matched ignoring case.
                    if(!ShowStatisticsToolTipOnly)
                        hyperLink.Text += "(" + eventNo.ToString() + ")";
                    string s = StatisticsToolTipFormat;
                    s = Util.StringUtil.IgnoreCaseReplace(s, "{EventNumber}", eventNo.ToString());
                    hyperLink.ToolTip = s;
                }
            }

            string url = "";
            // JavaScript string
            // Set hyperlink property
            if (FullYear.DayLinkScript.Length > 0)
            {
                url = Util.StringUtil.GetScriptString(FullYear.DayLinkScript, date, DateTimeFormat);
            }
            else
            {
                url = GetPostBackString("DayClicked," + date.Date.ToString(DateTimeFormat));
            }

            hyperLink.NavigateUrl = url;

            dayCell.Controls.Add(hyperLink);

            ControlEventArgs e = new ControlEventArgs(
                WhichControl.FullYear_Day,
                hyperLink,
                dayCell,
                date.Date.ToString(DateTimeFormat)
                );
            // Handlers get the link and cell before rendering, so any changes they make appear in
            // the output.
            ParentEventCalendar.OnControlCreated(e);

            // Render day cell with its hyperlink inside it
            dayCell.RenderControl(writer);
        }
        /// <summary>
        /// Render a week cell
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="date"></param>
        private void RenderWeekCell(HtmlTextWriter writer, DateTime date)
        {
            // week no. cell
            TableCell weekCell = new TableCell();
            weekCell.MergeStyle(WeekHeaderStyle);

            // Hyperlink for week cell
            System.Web.UI.WebControls.HyperLink hyperLink = new HyperLink();
            hyperLink.ControlStyle.CopyFrom(WeekHeaderStyle);
            Util.Render.ClearUnsafeStyleWithBackground(hyperLink);	// clear unsafe style
            // The week number is taken from the row's first date, the same date the row loop
            // passes in.
            int weekNo = Util.DateTimeUtil.GetWeekOfYear(date, DateTimeFormat);

            hyperLink.Text = weekNo.ToString();

            if (ParentEventCalendar.WeekStatistics!=null && ParentEventCalendar.WeekStatistics.Count>0)
            {
                // Week counts are keyed as year * 100 + week. For example, week 5 of 2024 is
                // 202405. The year is the calendar year of the row's first date.
                int dWeek = Calendar.GetYear(date) * 100 + weekNo;
                if (ParentEventCalendar.WeekStatistics.Contains(dWeek))
                {
                    int eventNo = (int)ParentEventCalendar.WeekStatistics[dWeek];
                    if(!ShowStatisticsToolTipOnly)
                        hyperLink.Text += "(" + eventNo.ToString() + ")";
                    string s = StatisticsToolTipFormat;
                    s = Util.StringUtil.IgnoreCaseReplace(s, "{EventNumber}", eventNo.ToString());
                    hyperLink.ToolTip = s;
                }
            }

            string url = "";
            // JavaScript string
            // Set hyperlink property
            if (FullYear.WeekLinkScript.Length > 0)
            {
                url = Util.StringUtil.GetScriptString(FullYear.WeekLinkScript, date, DateTimeFormat);
                // {Week} is replaced after the script has been built from the date, so both kinds
                // of token can appear in one week script.
                url = Util.StringUtil.IgnoreCaseReplace(url, "{Week}", weekNo.ToString());
            }
            else
            {
                // The postback argument carries both the week number and the row's first date, for
                // example "WeekClicked,5," followed by the formatted date.
                url = GetPostBackString("WeekClicked," + weekNo.ToString() + "," + date.Date.ToString(DateTimeFormat));
            }

            hyperLink.NavigateUrl = url;

            weekCell.Controls.Add(hyperLink);

            ControlEventArgs e = new ControlEventArgs(
                WhichControl.FullYear_WeekHeader,
                hyperLink,
                weekCell,
                weekNo.ToString() + ";" + date.Date.ToString(DateTimeFormat)
                );
            ParentEventCalendar.OnControlCreated(e);

            // Render week cell with its hyperlink inside it
            weekCell.RenderControl(writer);
        }
        /// <summary>
        /// Render a month title
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="year"></param>
        /// <param name="month"></param>
        private void RenderMonthTitle(HtmlTextWriter writer, int year, int month)
        {
            string monthStr = DateTimeFormat.GetMonthName(month);
            // January is titled with the year-and-month pattern, so each new year in the grid is
            // labelled. Other months show only their name.
            if (month == 1)
            {
                DateTime d = new DateTime(year, 1, 1, Calendar);
                monthStr = d.ToString(DateTimeFormat.YearMonthPattern, DateTimeFormat);
            }
            // The title spans the seven day columns, plus one more when the week-number column is
            // shown.
            int colSpan = 7;
            if (FullYear.ShowWeekOfYear)
                colSpan += 1;

            TableCell monthCell = new TableCell();
            monthCell.MergeStyle(MonthHeaderStyle);
            monthCell.ColumnSpan = colSpan;

            System.Web.UI.WebControls.HyperLink hl = new HyperLink();
            hl.ControlStyle.CopyFrom(MonthHeaderStyle);
            Util.Render.ClearUnsafeStyleWithBackground(hl);
            hl.Text = monthStr;

            if (ParentEventCalendar.MonthStatistics != null && ParentEventCalendar.MonthStatistics.Count > 0)
            {
                int dMonth = year * 100 + month;
                if (ParentEventCalendar.MonthStatistics.ContainsKey(dMonth))
                {
                    int eventNo = (int)ParentEventCalendar.MonthStatistics[dMonth];
                    // A month whose stored count is zero or less gets no count and no tooltip.
                    if (eventNo>0)
                    {

                        if (!ShowStatisticsToolTipOnly)
                            hl.Text += "(" + eventNo.ToString() + ")";
                        string s = StatisticsToolTipFormat;
                        s = Util.StringUtil.IgnoreCaseReplace(s, "{EventNumber}", eventNo.ToString());
                        hl.ToolTip = s;
                    }
                }
            }

            string url = "";
            if (FullYear.MonthLinkScript.Length > 0)
            {
                //javascript
                url = "javascript:" + Util.StringUtil.IgnoreCaseReplace(FullYear.MonthLinkScript, "{Year}", year.ToString()) + ";";
                url = Util.StringUtil.IgnoreCaseReplace(url, "{Month}", month.ToString());
            }
            else
            {
                // The postback argument carries the month as yyyymm, for example
                // "MonthClicked,202403". The same number is the control-event argument below.
                url = GetPostBackString("MonthClicked," + (year * 100 + month).ToString());
            }
            hl.NavigateUrl = url;

            monthCell.Controls.Add(hl);

            ControlEventArgs e = new ControlEventArgs(
                WhichControl.FullYear_MonthHeader,
                hl,
                monthCell,
                (year * 100 + month).ToString()
                );
            ParentEventCalendar.OnControlCreated(e);

            monthCell.RenderControl(writer);
        }
        /// <summary>
        /// Render table head
        /// </summary>
        /// <param name="writer"></param>
        private void RenderMonthHeader(HtmlTextWriter writer)
        {
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            if (FullYear.ShowWeekOfYear)
            {
                // This blank corner cell sits above the week-number column so the day names line
                // up with the day cells.
                DayNameStyle.AddAttributesToRender(writer);
                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                Util.Render.RenderSpacer(writer, ParentEventCalendar, "1", "20");
                writer.RenderEndTag();
            }

            // DayOfWeek runs from 0 (Sunday) to 6 (Saturday). Any larger value is brought back
            // into that range.
            int iFirstDayOfWeek = (int)DateTimeFormat.FirstDayOfWeek;
            if (iFirstDayOfWeek > (int)System.DayOfWeek.Saturday)
                iFirstDayOfWeek -= 7;

            Unit cellWidth = Unit.Percentage(100d / 7);
            string cellText = "";
            for (int i = 0; i < 7; i++)
            {
                // AddAttributesToRender only applies to the next RenderBeginTag, so the style is
                // added again for every cell.
                DayNameStyle.AddAttributesToRender(writer);
                writer.AddAttribute(HtmlTextWriterAttribute.Width, cellWidth.ToString());
                writer.AddAttribute(HtmlTextWriterAttribute.Nowrap, "true");
                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                // The weekday wraps around. For example, with Monday (1) as the first day, i = 6
                // gives 7, which becomes 0, Sunday, the last column.
                int iDay = i + iFirstDayOfWeek;
                if (iDay > (int)System.DayOfWeek.Saturday)
                    iDay -= 7;

                    DayOfWeek dayOfWeek;
                        dayOfWeek = (DayOfWeek)iDay;
                cellText = Util.DateTimeUtil.GetDayName(FullYear.DayNameFormat, dayOfWeek, DateTimeFormat);
                writer.Write(cellText);
                writer.RenderEndTag();
            }
            writer.RenderEndTag();
        }
        /// <summary>
        /// Get Style for a day cell
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        private TableItemStyle GetStyleForDayCell(DateTime date, int currentMonth)
        {
            // Every style property returns a new instance, so the CopyFrom below changes only this
            // cell's style.
            TableItemStyle style = DayStyle;
            if (date.Date == TodaysDate.Date)
            {
                style = TodayStyle;
            }

            // set other month or busy day style
            if (Calendar.GetMonth(date) != currentMonth)
            {
                style = OtherMonthDayStyle;
            }
            else
            {
                try
                {

                    if (FullYear.ShowDayStatistics && ParentEventCalendar.DayStatistics!=null && ParentEventCalendar.DayStatistics.ContainsKey(date))
                    {
                        int eventNo = (int)ParentEventCalendar.DayStatistics[date];
                        if (eventNo > 0)
                        {
                            // The busy style is laid over either the today style or the plain day
                            // style, so today can also be marked as busy.
                            style.CopyFrom(BusyDayStyle);
                        }
                    }
                }
                catch
                {
                }
            }


            return style;
        }
    }
}
