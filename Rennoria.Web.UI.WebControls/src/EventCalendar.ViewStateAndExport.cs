/*
 * Keeps the calendar's item collections and per-view property groups in a 17-slot view state
 * array. It also exports the rendered calendar or its items as downloads, and holds the event
 * keys, default templates and a week-column check used when rendering. Each slot index belongs to
 * one object, and LoadViewState reads the slots SaveViewState wrote. Saving is selective: data
 * collections are saved only when EnableDataViewState is on and the mode is not Year, and most
 * property groups only when they exist and fit the current Mode. The Excel and HTML exports render
 * into a string and end the response, while the iCalendar exports collect items and pass them to
 * Util.ExportToICalendar with the calendar's DateTimeFormat.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Drawing.Design;
using System.Globalization;

namespace Rennoria.Web.UI.WebControls
{
    public sealed partial class EventCalendar : BaseWebControl
    {
        #region ViewState

        protected override void LoadViewState(object savedState)
        {
            // A null state means nothing was stored on the previous request, since SaveViewState
            // returns null when every slot is empty.
            if (savedState != null)
            {
                object[] myState = (object[])savedState;

                // Each slot is optional, and a null slot leaves that object as it is. Slot 16
                // holds ItemBobs, which is saved together with slots 1 to 3.
                if (myState[0] != null)
                {
                    base.LoadViewState(myState[0]);
                }

                if (myState[1] != null)
                {
                    ((IStateManager)InnerItems).LoadViewState(myState[1]);
                }

                if (myState[2] != null)
                {
                    ((IStateManager)InnerHolidayItems).LoadViewState(myState[2]);
                }

                if (myState[3] != null)
                {
                    ((IStateManager)InnerResourceItems).LoadViewState(myState[3]);
                }
                
                if (myState[4] != null)
                {
                    ((IStateManager)Year).LoadViewState(myState[4]);
                }

                if (myState[5] != null)
                {
                    ((IStateManager)MultiMonths).LoadViewState(myState[5]);
                }

                if (myState[6] != null)
                {
                    ((IStateManager)MonthWeek).LoadViewState(myState[6]);
                }

                if (myState[7] != null)
                {
                    ((IStateManager)OutlookWeek).LoadViewState(myState[7]);
                }

                if (myState[8] != null)
                {
                    ((IStateManager)Day).LoadViewState(myState[8]);
                }

                if (myState[9] != null)
                {
                    ((IStateManager)Timeline).LoadViewState(myState[9]);
                }

                if (myState[10] != null)
                {
                    ((IStateManager)Eventbar).LoadViewState(myState[10]);
                }

                if (myState[11] != null)
                {
                    ((IStateManager)TimelinePro).LoadViewState(myState[11]);
                }

                if (myState[12] != null)
                {
                    ((IStateManager)ItemData).LoadViewState(myState[12]);
                }

                if (myState[13] != null)
                {
                    ((IStateManager)SpanItemData).LoadViewState(myState[13]);
                }

                if (myState[14] != null)
                {
                    ((IStateManager)NonspanItemData).LoadViewState(myState[14]);
                }

                if (myState[15] != null)
                {
                    ((IStateManager)HolidayData).LoadViewState(myState[15]);
                }

                if (myState[16] != null)
                {
                    ((IStateManager)ItemBobs).LoadViewState(myState[16]);
                }
            }
        }

        protected override object SaveViewState()
        {
            // Slot layout: 0 is the base state; 1 to 3 are the inner item, holiday and resource
            // collections; 4 to 11 are the per-view property groups; 12 to 15 are the item and
            // holiday data groups; 16 is ItemBobs.
            object[] myState = new object[17];

            myState[0] = base.SaveViewState();

            // Data collections are persisted only when EnableDataViewState is true, and never in
            // Year mode. For example, Mode Week with the flag on fills slots 1, 2, 3 and 16.
            if (this.EnableDataViewState == true && this.Mode != CalendarMode.Year)
            {
                myState[1] = ((IStateManager)InnerItems).SaveViewState();
                myState[2] = ((IStateManager)InnerHolidayItems).SaveViewState();
                myState[3] = ((IStateManager)InnerResourceItems).SaveViewState();
                myState[16] = ((IStateManager)ItemBobs).SaveViewState();
            }

            // Checking the backing field means a property group that was never created leaves its
            // slot null. The mode tests keep groups for other views out of the payload: MonthWeek
            // is saved for MultiMonths, Month, Week and WorkWeek, and Day is saved for Day,
            // WorkWeek, ResourceDay and GridDay.
            if (this._yearProperties != null && this.Mode == CalendarMode.Year)
            {
                myState[4] = ((IStateManager)Year).SaveViewState();
            }

            if (this._multiMonthsProperties != null && this.Mode == CalendarMode.MultiMonths)
            {
                myState[5] = ((IStateManager)MultiMonths).SaveViewState();
            }

            if (this._monthWeekProperties != null && (this.Mode == CalendarMode.MultiMonths || this.Mode == CalendarMode.Month || this.Mode == CalendarMode.Week || this.Mode == CalendarMode.WorkWeek))
            {
                myState[6] = ((IStateManager)MonthWeek).SaveViewState();
            }

            if (this._outlookweekProperties != null && this.Mode == CalendarMode.OutlookWeek)
            {
                myState[7] = ((IStateManager)OutlookWeek).SaveViewState();
            }

            if (this._dayProperties != null && (this.Mode == CalendarMode.Day || this.Mode == CalendarMode.WorkWeek || this.Mode == CalendarMode.ResourceDay || this.Mode == CalendarMode.GridDay))
            {
                myState[8] = ((IStateManager)Day).SaveViewState();
            }

            if (this._timelineProperties != null && this.Mode == CalendarMode.Timeline)
            {
                myState[9] = ((IStateManager)Timeline).SaveViewState();
            }

            // The remaining groups are saved whenever they exist, whatever the mode.
            if (this._eventbarProperties != null)
            {
                myState[10] = ((IStateManager)Eventbar).SaveViewState();
            }

            if (this._timelineproProperties != null)
            {
                myState[11] = ((IStateManager)TimelinePro).SaveViewState();
            }

            if (this._itemDataProperties != null)
            {
                myState[12] = ((IStateManager)ItemData).SaveViewState();
            }

            if (this._spanItemDataProperties != null)
            {
                myState[13] = ((IStateManager)SpanItemData).SaveViewState();
            }

            if (this._nonspanItemDataProperties != null)
            {
                myState[14] = ((IStateManager)NonspanItemData).SaveViewState();
            }

            if (this._holidayDataProperties != null)
            {
                myState[15] = ((IStateManager)HolidayData).SaveViewState();
            }

            // Returning null when every slot is null lets the page store nothing for this control.
            foreach (object state in myState)
            {
                if (state != null)
                {
                    return myState;
                }
            }

            return null;
        }

        protected override void TrackViewState()
        {
            // The data collections are tracked only when EnableDataViewState is on, the same
            // condition under which SaveViewState writes them. The property groups are always
            // tracked, so their changes from this point on are recorded.
            base.TrackViewState();

            if (this.EnableDataViewState == true)
            {
                ((IStateManager)InnerItems).TrackViewState();
                ((IStateManager)InnerHolidayItems).TrackViewState();
                ((IStateManager)InnerResourceItems).TrackViewState();
                ((IStateManager)ItemBobs).TrackViewState();
            }

            ((IStateManager)FullYear).TrackViewState();
            ((IStateManager)Year).TrackViewState();
            ((IStateManager)MultiMonths).TrackViewState();
            ((IStateManager)MultiMonths).TrackViewState();
            ((IStateManager)MonthWeek).TrackViewState();
            ((IStateManager)Week).TrackViewState();
            ((IStateManager)OutlookWeek).TrackViewState();
            ((IStateManager)WorkWeek).TrackViewState();
            ((IStateManager)MonthWeek).TrackViewState();
            ((IStateManager)Day).TrackViewState();
            ((IStateManager)Eventbar).TrackViewState();
        }

        #endregion

        #region Export methods

        public void ExportToExcel()
        {
            // The default name joins "EventCalendar", the mode name and today's date as yyyyMMdd
            // in the calendar's DateTimeFormat, for example EventCalendarWeek followed by eight
            // digits and .xls.
            ExportToExcel("EventCalendar" + this.Mode + DateTime.Now.ToString("yyyyMMdd", this.DateTimeFormat) + ".xls");
        }

        public void ExportToExcel(string filename)
        {
            // A null name throws, and an empty name returns without exporting anything. The
            // extension test lowercases only a copy, so "Report" becomes "Report.xls" and
            // "Report.XLS" is kept as it is.
            if (filename == null)
            {
                throw new ArgumentNullException("filename");
            }

            if (filename.Length > 0)
            {
                if (!filename.ToLower().EndsWith(".xls"))
                {
                    filename += ".xls";
                }

                this.ExportTo("application/vnd.ms-excel", filename);
            }
        }

        public void ExportToHtml()
        {
            ExportToHtml("EventCalendar" + this.Mode + DateTime.Now.ToString("yyyyMMdd", this.DateTimeFormat) + ".html");
        }

        public void ExportToHtml(string filename)
        {
            // The whole name is lowercased and stays so. "Report.HTM" is sent as "report.htm", and
            // "Report" as "report.html".
            filename = filename.ToLower();
            if (!filename.EndsWith(".htm") && !filename.EndsWith(".html"))
            {
                filename += ".html";
            }
            this.ExportTo("application/plain", filename);
        }

        // html or excel
        public void ExportTo(string contentType, string filename)
        {
            // The attachment disposition makes the browser treat the output as a file download
            // under the given name.
            this.Context.Response.AddHeader("Content-Disposition", "attachment;filename=" + filename);
            this.Context.Response.ContentType = contentType;
            this.EnableViewState = false;
            this.Context.Response.Charset = string.Empty;

            // The calendar is rendered into a string and written in one call. Response.End then
            // stops the request, so nothing else from the page is sent and code after the call to
            // ExportTo does not run.
            System.IO.StringWriter stringWrite = new System.IO.StringWriter();
            HtmlTextWriter htmlWrite = new HtmlTextWriter(stringWrite);
            RenderCalendar(htmlWrite);
            this.Context.Response.Write(stringWrite.ToString());
            this.Context.Response.End();
        }

        //ical
        public void ExportBoundItemsToICalendar()
        {
            // Uses the same default naming as the other exports, with the .ics extension.
            ExportBoundItemsToICalendar("EventCalendar" + this.Mode + DateTime.Now.ToString("yyyyMMdd", this.DateTimeFormat) + ".ics");
        }

        public void ExportBoundItemsToICalendar(string filename)
        {
            // The shorter overloads pass defaults: isLocalTime true, useTimeZone false and an
            // empty time zone offset.
            ExportBoundItemsToICalendar(filename, true, false, string.Empty);
        }

        public void ExportBoundItemsToICalendar(string filename, bool isLocalTime)
        {
            ExportBoundItemsToICalendar(filename, isLocalTime, false, string.Empty);
        }

        public void ExportBoundItemsToICalendar(string filename, bool isLocalTime, bool useTimeZone)
        {
            ExportBoundItemsToICalendar(filename, isLocalTime, useTimeZone, string.Empty);
        }

        public void ExportBoundItemsToICalendar(string filename, bool isLocalTime, bool useTimeZone, string timeZoneOffset)
        {
            // InnerItems can hold several entries with the same ItemIndex. Only the first of each
            // is exported, as a clone.
            CalendarItemCollection items = GetOriginalItemsFromInnerItems();
            Util.ExportToICalendar(items, filename, this.DateTimeFormat, isLocalTime, useTimeZone, timeZoneOffset);
        }

        private CalendarItemCollection GetOriginalItemsFromInnerItems()
        {
            // itemIndex collects each index already seen, wrapped in brackets, and the brackets
            // keep "[1]" from matching inside "[11]". For ItemIndex values 3, 3, 5 the string ends
            // as "[3][5]" and two clones are returned.
            CalendarItemCollection items = new CalendarItemCollection();
            string itemIndex = string.Empty;
            string itemIdx;

            foreach (CalendarItem item in this.InnerItems)
            {
                itemIdx = "[" + item.ItemIndex.ToString() + "]";
                if (itemIndex.IndexOf(itemIdx) < 0)
                {
                    items.Add((CalendarItem)item.Clone());
                    itemIndex += itemIdx;
                }
            }
            return items;
        }

        public void ExportCellItemsToICalendar(DateTime date)
        {
            // The cell date uses hh, the 12-hour clock, so 14:30 appears as 0230 in the name.
            ExportCellItemsToICalendar(date, "EventCalendar" + this.Mode + date.ToString("yyyyMMddhhmm", this.DateTimeFormat) + "_" + DateTime.Now.ToString("yyyyMMdd", this.DateTimeFormat) + ".ics");
        }

        public void ExportCellItemsToICalendar(DateTime date, string filename)
        {
            ExportCellItemsToICalendar(date, filename, true, false, string.Empty);
        }

        public void ExportCellItemsToICalendar(DateTime date, string filename, bool isLocalTime)
        {
            ExportCellItemsToICalendar(date, filename, isLocalTime, false, string.Empty);
        }

        public void ExportCellItemsToICalendar(DateTime date, string filename, bool isLocalTime, bool useTimeZone)
        {
            ExportCellItemsToICalendar(date, filename, isLocalTime, useTimeZone, string.Empty);
        }

        public void ExportCellItemsToICalendar(DateTime date, string filename, bool isLocalTime, bool useTimeZone, string timeZoneOffset)
        {
            // Items come from GetCellItems for the given date, not from the bound collection.
            CalendarItemCollection items = this.GetCellItems(date);
            Util.ExportToICalendar(items, filename, this.DateTimeFormat, isLocalTime, useTimeZone, timeZoneOffset);
        }

        public void ExportCurrentItemsToICalendar(DateTime startDate, DateTime endDate)
        {
            ExportCurrentItemsToICalendar(startDate, endDate, "EventCalendar" + this.Mode + startDate.ToString("yyyyMMddhhmm", this.DateTimeFormat) + "-" + endDate.ToString("yyyyMMddhhmm", this.DateTimeFormat) + "_" + DateTime.Now.ToString("yyyyMMdd", this.DateTimeFormat) + ".ics");
        }

        public void ExportCurrentItemsToICalendar(DateTime startDate, DateTime endDate, string filename)
        {
            ExportCurrentItemsToICalendar(startDate, endDate, filename, true, false, string.Empty);
        }

        public void ExportCurrentItemsToICalendar(DateTime startDate, DateTime endDate, string filename, bool isLocalTime)
        {
            ExportCurrentItemsToICalendar(startDate, endDate, filename, isLocalTime, false, string.Empty);
        }

        public void ExportCurrentItemsToICalendar(DateTime startDate, DateTime endDate, string filename, bool isLocalTime, bool useTimeZone)
        {
            ExportCurrentItemsToICalendar(startDate, endDate, filename, isLocalTime, useTimeZone, string.Empty);
        }

        public void ExportCurrentItemsToICalendar(DateTime startDate, DateTime endDate, string filename, bool isLocalTime, bool useTimeZone, string timeZoneOffset)
        {
            // Items come from GetCurrentItems for the range from startDate to endDate.
            CalendarItemCollection items = this.GetCurrentItems(startDate, endDate);
            Util.ExportToICalendar(items, filename, this.DateTimeFormat, isLocalTime, useTimeZone, timeZoneOffset);
        }

        public void ExportToICalendar(CalendarItem item, string filename)
        {
            ExportToICalendar(item, filename, true, false, string.Empty);
        }

        public void ExportToICalendar(CalendarItem item, string filename, bool isLocalTime)
        {
            ExportToICalendar(item, filename, isLocalTime, false, string.Empty);
        }

        public void ExportToICalendar(CalendarItem item, string filename, bool isLocalTime, bool useTimeZone)
        {
            ExportToICalendar(item, filename, isLocalTime, useTimeZone, string.Empty);
        }

        public void ExportToICalendar(CalendarItem item, string filename, bool isLocalTime, bool useTimeZone, string timeZoneOffset)
        {
            // Exports the given item or collection directly without reading the calendar's items.
            // Only DateTimeFormat is taken from the calendar.
            Util.ExportToICalendar(item, filename, this.DateTimeFormat, isLocalTime, useTimeZone, timeZoneOffset);
        }

        public void ExportToICalendar(CalendarItemCollection items, string filename)
        {
            ExportToICalendar(items, filename, true, false, string.Empty);
        }

        public void ExportToICalendar(CalendarItemCollection items, string filename, bool isLocalTime)
        {
            ExportToICalendar(items, filename, isLocalTime, false, string.Empty);
        }

        public void ExportToICalendar(CalendarItemCollection items, string filename, bool isLocalTime, bool useTimeZone)
        {
            ExportToICalendar(items, filename, isLocalTime, useTimeZone, string.Empty);
        }

        public void ExportToICalendar(CalendarItemCollection items, string filename, bool isLocalTime, bool useTimeZone, string timeZoneOffset)
        {
            Util.ExportToICalendar(items, filename, this.DateTimeFormat, isLocalTime, useTimeZone, timeZoneOffset);
        }

        #endregion

        #region Calendar Events

        /// <summary>
        /// Each key is a distinct object compared by reference in the Events list, so handlers must
        /// be added and raised with the same key. These keys are separate from BaseChildControl's
        /// key of the same name.
        /// </summary>
        private static readonly object EventMonthClicked = new object();
        private static readonly object EventWeekClicked = new object();
        private static readonly object EventDayClicked = new object();
        private static readonly object EventNewLinkClicked = new object();
        private static readonly object EventResourceNewLinkClicked = new object();
        private static readonly object EventResourceHourClicked = new object();
        private static readonly object EventHourClicked = new object();
        private static readonly object EventModeChanged = new object();
        private static readonly object EventPrevNextClicked = new object();
        private static readonly object EventTimelineStartDateClicked = new object();
        private static readonly object EventNavCalendarClicked = new object();
        private static readonly object EventNeedRebind = new object();
        private static readonly object EventControlCreated = new object();
        private static readonly object EventItemCreated = new object();
        private static readonly object EventItemDataBound = new object();
        private static readonly object EventItemCommand = new object();
        private static readonly object EventResourceItemCreated = new object();
        private static readonly object EventResourceItemDataBound = new object();
        private static readonly object EventResourceItemCommand = new object();
        private static readonly object EventCellBobCommand = new object();
        private static readonly object EventEventChangedCommand = new object();

        #endregion

        #region Default Templates

        private sealed class InnerDefaultItemTemplate : System.Web.UI.ITemplate
        {
            /// <summary>
            /// Runs when the link is data-bound and reads its values from the CalendarItem naming
            /// container. The template therefore works only inside a CalendarItem, and the link
            /// stays empty until DataBind reaches it.
            /// </summary>
            private static void Link_DataBinding(object sender, EventArgs e)
            {
                HyperLink link = (HyperLink)sender;
                CalendarItem item = (CalendarItem)link.NamingContainer;

                link.Text = item.Title;
                link.ForeColor = item.ForeColor;
                link.NavigateUrl = item.NavigateUrl;
                link.ToolTip = item.Description;
            }

            void ITemplate.InstantiateIn(Control container)
            {
                // Only an empty link and its handler are created here. Its text, color, URL and
                // tooltip are filled in at data binding.
                HyperLink hyper = new HyperLink();
                hyper.DataBinding += new EventHandler(Link_DataBinding);
                container.Controls.Add(hyper);
            }
        }

        private sealed class InnerDefaultResourceTemplate : System.Web.UI.ITemplate
        {
            /// <summary>
            /// The label takes the name and description of its ResourceItem naming container when
            /// it is bound.
            /// </summary>
            private static void Label_DataBinding(object sender, EventArgs e)
            {
                Label label = (Label)sender;
                ResourceItem item = (ResourceItem)label.NamingContainer;

                label.Text = item.ResourceName;
                label.ToolTip = item.Description;
            }

            void ITemplate.InstantiateIn(Control container)
            {
                Label label = new Label();
                label.DataBinding += new EventHandler(Label_DataBinding);
                container.Controls.Add(label);
            }
        }
        #endregion

        #region Calendar contained Controls

        #region WeekControl

        /// <summary>
        /// The week-of-year column is shown only when ShowWeekOfYear is on and the mode is Month or
        /// MultiMonths. In other modes the setting has no effect here.
        /// </summary>
        private bool MonthWeek_ShowWeekColumn()
        {
            if (this.MonthWeek.ShowWeekOfYear == true)
            {
                if (this.Mode == CalendarMode.Month || this.Mode == CalendarMode.MultiMonths)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #endregion
    }
}
