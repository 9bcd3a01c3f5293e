/*
 * Renders an EventCalendar year view as an HTML table in which each month has a header cell with a
 * body cell beneath it. RenderYear walks the grid row by row. It computes each month from the
 * start month, wraps into the following year and stops after the last displayed month. It first
 * fills MonthStatistics when statistics are enabled, and RenderCellHeader reads the event counts
 * from it. RenderCellHeader draws the month name as a link or a label, and RenderCell writes the
 * overlapping items into a nested table with an optional scroll panel and a "more" link; months
 * are identified throughout by the key year * 100 + month.
 */
using System;
using Rennoria.Web.UI;
using System.Collections;
using System.Globalization;
using System.ComponentModel.Design;
using System.Resources;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.Design;

namespace Rennoria.Web.UI.WebControls
{
    internal class YearRenderer : BaseEventCalendarRenderer
    {

        /// <summary>
        /// Event counts keyed by year * 100 + month; it is only assigned by RenderYear when
        /// ShowMonthStatistics is on, and RenderCellHeader skips counts while it is null or empty.
        /// </summary>
        private Hashtable MonthStatistics;

        public YearRenderer(EventCalendar parent)
            : base(parent)
        {

        }



        protected YearProperties Year
        {
            get
            {
                return ParentEventCalendar.Year;
            }
        }

        /// <summary>
        /// Builds a new style on each read: the default CSS class is set first, then the properties
        /// set on Year.MonthHeaderStyle are copied over it, so a user-supplied class replaces the
        /// default.
        /// </summary>
        protected TableItemStyle MonthHeaderStyle
        {
            get
            {
                TableItemStyle Result = new TableItemStyle();

                //set default value
                Result.CssClass = "qwsec_Y_MonthHeader";

                Result.CopyFrom(Year.MonthHeaderStyle);

                return Result;
            }
        }

        protected TableItemStyle CellStyle
        {

            get
            {
                TableItemStyle Result = new TableItemStyle();

                //set default value
                Result.CssClass = "qwsec_Y_Cell";

                Result.CopyFrom(Year.CellStyle);

                return Result;

            }
        }


        /// <summary>
        /// Starts from a full copy of the normal cell style, forces the special CSS class, then
        /// applies the user's special-month overrides, so any property not set on the special style
        /// keeps its normal cell value.
        /// </summary>
        protected TableItemStyle SpecialMonthCellStyle
        {

            get
            {
                TableItemStyle Result = new TableItemStyle();

                //set default value

                //we must inherit from normal cell style
                Result.CopyFrom(CellStyle);

                Result.CssClass = "qwsec_Y_SpecialMonthCell";


                Result.CopyFrom(Year.SpecialMonthCellStyle);

                return Result;

            }
        }

        /// <summary>
        /// Same layering as the special cell style, but built on the normal month header style.
        /// </summary>
        protected TableItemStyle SpecialMonthHeaderStyle
        {
            get
            {
                TableItemStyle Result = new TableItemStyle();

                //set default value

                //we must inherit from normal cell style
                Result.CopyFrom(MonthHeaderStyle);

                Result.CssClass = "qwsec_Y_SpecialMonthHeader";

                Result.CopyFrom(Year.SpecialMonthHeaderStyle);

                return Result;
            }
        }

        public void RenderYear(HtmlTextWriter writer)
        {

            // Grid size comes from the base renderer, while the month formula below advances by
            // Year.MonthsPerRow for each row.
            int RowNumber = RenderRows;
            int ColumnNumber = RenderColumns;

            // Month count of the first displayed day's year, used to detect when a grid position
            // runs into the next year.
            int MonthNumber = Calendar.GetMonthsInYear(Calendar.GetYear(this.DisplayFirstDay));

            int YearOfFirstDay = Calendar.GetYear(this.DisplayFirstDay);



            //Calculate the statistics for each month
            if (Year.ShowMonthStatistics)
            {
                MonthStatistics = Util.GetMonthStatistics(ParentEventCalendar.InnerItems, FirstDataDay, LastDataDay, DateTimeFormat);
            }

            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "100%");
            writer.RenderBeginTag(HtmlTextWriterTag.Table);

            // Each grid row writes two table rows, first the month headers and then the month
            // bodies, with the same month arithmetic repeated in both loops.
            for (int RowIndex = 0; RowIndex < RowNumber; RowIndex++)
            {
                writer.RenderBeginTag(HtmlTextWriterTag.Tr);

                for (int ColumnIndex = 1; ColumnIndex <= ColumnNumber; ColumnIndex++)
                {
                    // Example: StartMonth 11, MonthsPerRow 3, RowIndex 1 and ColumnIndex 2 give 11
                    // + 3 + 2 - 1 = 15, which the next step turns into month 3 of the following
                    // year.
                    int Month = Year.StartMonth + RowIndex * Year.MonthsPerRow + ColumnIndex - 1;

                    int CellYear = YearOfFirstDay;

                    if (Month > MonthNumber)
                    {
                        Month -= MonthNumber;
                        CellYear = YearOfFirstDay + 1;
                    }

                    // The keys compare correctly because months stay below 100, and they grow with
                    // the column index, so once a month lies after the last displayed day the rest
                    // of this row would too and the row ends early.
                    if (CellYear * 100 + Month > Calendar.GetYear(this.DisplayLastDay) * 100 + Calendar.GetMonth(this.DisplayLastDay))
                    {
                        break;
                    }



                    RenderCellHeader(writer, CellYear, Month);

                }
                writer.RenderEndTag();

                writer.RenderBeginTag(HtmlTextWriterTag.Tr);

                for (int ColumnIndex = 1; ColumnIndex <= ColumnNumber; ColumnIndex++)
                {
                    int Month = Year.StartMonth + RowIndex * Year.MonthsPerRow + ColumnIndex - 1;

                    int CellYear = YearOfFirstDay;

                    if (Month > MonthNumber)
                    {
                        Month -= MonthNumber;
                        CellYear = YearOfFirstDay + 1;
                    }

                    // Same cut-off as the header row, so each body cell stays under its header.
                    if (CellYear * 100 + Month > Calendar.GetYear(this.DisplayLastDay) * 100 + Calendar.GetMonth(this.DisplayLastDay))
                    {
                        break;
                    }

                    RenderCell(writer, CellYear, Month);
                }

                writer.RenderEndTag();
            }

            writer.RenderEndTag();
        }

        private void RenderCellHeader(HtmlTextWriter writer, int year, int month)
        {
            string MonthName = DateTimeFormat.GetMonthName(month);
            string ToolTip = String.Empty;

            // January shows the year-month pattern instead of the bare month name, so the grid
            // marks where each year begins.
            if (month == 1)
            {
                DateTime d = new DateTime(year, 1, 1, Calendar);
                MonthName = d.ToString(DateTimeFormat.YearMonthPattern, DateTimeFormat);
            }
            if (MonthStatistics != null && MonthStatistics.Count > 0)
            {
                //prepare key
                int Key = year * 100 + month;

                if (MonthStatistics.ContainsKey(Key))
                {
                    int EventNumber = (int)MonthStatistics[Key];

                    if (EventNumber > 0)
                    {
                        // With the tooltip-only option the count is left out of the visible text
                        // and appears only in the tooltip.
                        if (!ShowStatisticsToolTipOnly)
                        {
                            MonthName += "(" + EventNumber.ToString() + ")";
                        }

                        ToolTip = StatisticsToolTipFormat;

                        //replace the following string
                        ToolTip = Util.StringUtil.IgnoreCaseReplace(ToolTip, "{EventNumber}", EventNumber.ToString());
                    }
                }
            }


            TableItemStyle Style = MonthHeaderStyle;

            if (Util.DateTimeUtil.IsSpecialMonth(month, Year.SpecialMonths))
            {
                Style = SpecialMonthHeaderStyle;
            }

            System.Web.UI.WebControls.TableCell Cell = new TableCell();
            Cell.MergeStyle(Style);

            // A horizontal border is added only when headers sit in their own row.
            if (IndividualCellHeaderRow)
            {
                Util.Render.AddBorderToCell(ParentEventCalendar, Cell, BorderColor, BorderDirection.Horizontal);
            }






            if (Year.ShowMonthNameAsLink)
            {
                HyperLink MonthLinkButton = new HyperLink();
                MonthLinkButton.MergeStyle(Style);
                Util.Render.ClearUnsafeStyleWithBackground(MonthLinkButton);


                MonthLinkButton.Text = MonthName;
                MonthLinkButton.ToolTip = ToolTip;

                String LinkString = "";
                // A custom script has {Year} and {Month} replaced case-insensitively and becomes a
                // javascript: URL; otherwise the link posts back "MonthClicked," plus the month
                // key, e.g. "MonthClicked,703".
                if (Year.MonthLinkScript.Length > 0)
                {
                    LinkString = "javascript:"
                        + Util.StringUtil.IgnoreCaseReplace(Year.MonthLinkScript, "{Year}", year.ToString())
                        + ";";

                    LinkString = Util.StringUtil.IgnoreCaseReplace(LinkString, "{Month}", month.ToString());

                }
                else
                {
                    LinkString = GetPostBackString("MonthClicked," + (year * 100 + month).ToString());
                }

                MonthLinkButton.NavigateUrl = LinkString;

                Cell.Controls.Add(MonthLinkButton);

                // Raised after the control is placed in the cell and before rendering, so handlers
                // can still change the link or the cell.
                ControlEventArgs e = new ControlEventArgs(WhichControl.Year_CellHeader, MonthLinkButton, Cell, (year * 100 + month).ToString());
                ParentEventCalendar.OnControlCreated(e);

            }
            else
            {
                Label Lable = new Label();

                Lable.MergeStyle(Style);
                Util.Render.ClearUnsafeStyleWithBackground(Lable);



                Lable.Text = MonthName;
                Lable.ToolTip = ToolTip;

                Cell.Controls.Add(Lable);

                ControlEventArgs e = new ControlEventArgs(WhichControl.Year_CellHeader, Lable, Cell, (year * 100 + month).ToString());
                ParentEventCalendar.OnControlCreated(e);

            }

            // The whole cell, with its child control, is written only here, after the handlers
            // have run.
            Cell.RenderControl(writer);
        }

        private void RenderCell(HtmlTextWriter writer, int year, int month)
        {

            bool NeedMore = false;

            //this value records how many items have been displayed
            int EventCounter = 0;

            // Each body cell gets an equal share of the width, e.g. 3 columns give about 33.33%.
            Unit Width = Unit.Percentage(100.0 / RenderColumns);

            TableItemStyle Style = CellStyle;


            if (Util.DateTimeUtil.IsSpecialMonth(month, Year.SpecialMonths))
            {
                Style = SpecialMonthCellStyle;
            }
            System.Web.UI.WebControls.TableCell Cell = new TableCell();
            Cell.MergeStyle(Style);


            Cell.VerticalAlign = VerticalAlign.Top;
            //create a scroll panel
            Panel ScrollPanel = null;

            // The optional scroll panel is sized from CellHeight minus 8 pixels, passed through
            // Util.GetSafeNumber with 10.
            if (Year.ShowCellScrollbars)
            {
                int ScrollPanelHeight = Util.GetSafeNumber(Year.CellHeight - 8, 10);
                ScrollPanel = GetScrollPanel(Unit.Pixel(ScrollPanelHeight), Unit.Percentage(100));
            }







            // The Cell never receives child controls; only its begin and end tags are written
            // below, so whatever handlers change on it styles the wrapper around the items.
            ControlEventArgs e = new ControlEventArgs(WhichControl.Year_Cell, Cell, null, (year * 100 + month).ToString());
            ParentEventCalendar.OnControlCreated(e);


            // These queued attributes apply to the outer td; the markup is outer td, then a
            // full-size table and row, then Cell, then the optional scroll panel, then the items.
            writer.AddAttribute(HtmlTextWriterAttribute.Height, Year.CellHeight.ToString() + "px");

            // Unit.ToString follows the current culture, so a comma decimal separator is turned
            // into a dot to keep the HTML width valid.
            writer.AddAttribute(HtmlTextWriterAttribute.Width, Width.ToString().Replace(",", "."));
            writer.AddAttribute(HtmlTextWriterAttribute.Valign, VerticalAlign.Top.ToString());

            Util.Render.AddBorderToCell(ParentEventCalendar, writer, BorderColor, BorderDirection.Horizontal);
            writer.RenderBeginTag(HtmlTextWriterTag.Td);

            writer.AddAttribute(HtmlTextWriterAttribute.Width, Unit.Percentage(100).ToString());
            writer.AddAttribute(HtmlTextWriterAttribute.Height, Unit.Percentage(100).ToString());
            writer.RenderBeginTag(HtmlTextWriterTag.Table);
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);

            Cell.RenderBeginTag(writer);

            if (ScrollPanel != null)
            {
                ScrollPanel.RenderBeginTag(writer);
            }

            foreach (CalendarItem Item in ParentEventCalendar.InnerItems)
            {
                // An item belongs to this month when its display range overlaps the month by key,
                // so an item spanning several months is rendered in each of them.
                if (Calendar.GetYear(Item.DisplayStartDate) * 100 + Calendar.GetMonth(Item.DisplayStartDate) <= year * 100 + month
                    && Calendar.GetYear(Item.DisplayEndDate) * 100 + Calendar.GetMonth(Item.DisplayEndDate) >= year * 100 + month
                    )
                {
                    if (!Year.ShowSpanItemsOnly || Item.Span)
                    {
                        // A MaxDisplayItems of 0 or less means no limit. The "more" link is needed
                        // only when one more item of this month is met after the limit.
                        if (Year.MaxDisplayItems > 0 && EventCounter == Year.MaxDisplayItems)
                        {
                            NeedMore = true;
                            break;
                        }

                        // Items are marked inline before rendering, so they are written as part of
                        // the cell's content.
                        Item.IsInline = true;
                        (Item).Render(writer);
                        EventCounter++;
                    }
                }

            }

            if (ScrollPanel != null)
            {
                ScrollPanel.RenderEndTag(writer);
            }

            Cell.RenderEndTag(writer);

            // Closes the row that holds the item cell; when needed, the more link goes in its own
            // short row underneath.
            writer.RenderEndTag();

            //renderMore control
            if (NeedMore)
            {
                writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                // Queued after the tr is opened so the 1% height lands on the td, which keeps the
                // more row as small as possible.
                writer.AddStyleAttribute(HtmlTextWriterStyle.Height, Unit.Percentage(1).ToString());
                writer.RenderBeginTag(HtmlTextWriterTag.Td);


                String LinkString = string.Empty;
                // The placeholders are replaced after the javascript: prefix is added; with no
                // script, the same MonthClicked postback as the header link is used.
                if (Year.MoreScript.Length > 0)
                {
                    LinkString = "javascript:" + Year.MoreScript + ";";
                    LinkString = Util.StringUtil.IgnoreCaseReplace(LinkString, "{Year}", year.ToString());
                    LinkString = Util.StringUtil.IgnoreCaseReplace(LinkString, "{Month}", month.ToString());
                }
                else
                {
                    LinkString = GetPostBackString("MonthClicked," + (year * 100 + month).ToString());
                }

                GetMoreLinkControl(LinkString).RenderControl(writer);

                writer.RenderEndTag();
                writer.RenderEndTag();
            }

            // Closes the inner table and then the outer td, in that order.
            writer.RenderEndTag();
            writer.RenderEndTag();
        }
    }
}
