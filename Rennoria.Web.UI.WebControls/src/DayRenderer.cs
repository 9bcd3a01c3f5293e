/*
 * Renders the day-style calendar views and passes their data to client script. RenderDays splits
 * the parent calendar's items into top-area items and timed items. It then writes the headers, the
 * top area, a splitter and the slot grid through base-class helpers. RegisterDayView then turns
 * both lists into a JavaScript array through GetDayViewClientData and passes it to a qws_DayView
 * constructor in a startup script. GetDayItems and GetResourceTopItems choose the items for each
 * column or resource, and EscapeScriptString quotes the resource values placed inside that array.
 */
namespace Rennoria.Web.UI.WebControls
{
using System;
	using System.Collections;
	using System.Drawing.Design;
	using System.Resources;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using System.Text;
	using System.Web.Util;

	internal class DayRenderer : BaseDayRenderer
	{
		public DayRenderer(EventCalendar parent) : base(parent)          
		{            
		}

        public void RenderDays(HtmlTextWriter writer)
        {
            // Index 0 collects items flagged IsTopItem and index 1 every other item;
            // RegisterDayView later receives this same pair.
            ArrayList[] items = new ArrayList[2];
            items[0] = new ArrayList();
            items[1] = new ArrayList();

            foreach(CalendarItem ci in ParentEventCalendar.InnerItems)
            {
                if (ci.IsTopItem)
                {
                    items[0].Add(ci);
                }
                else
                {
                    items[1].Add(ci);
                }
            }

            // A navigation header is written only when more than one column is rendered.
            if (RenderColumns > 1)
            {
                RenderNavHeader(writer);
            }

            if(Mode == CalendarMode.ResourceDay)
            {
                RenderResourceHeader(writer);
            }
            
            // headers        
            RenderColumnHeader(writer);

            // render top area
            RenderColumnTopArea(writer, items[0]);

            // render horizsplitter
            GetHorizSplitter().RenderControl(writer);

			// render scrollable area
			RenderSlots(writer, items[1]);

            // Registered after all markup is written; the client data refers to element ids built
            // from the calendar ID and the column index.
            RegisterDayView(items);
        }
        
        /// <summary>
        /// Writes a one-row, fixed-layout table with id ID_rtbl. Its first cell is blank and styled
        /// like the hour header. Then comes one cell per resource with ids ID_r0, ID_r1 and so on,
        /// and a trailing cell ID_ra. Every resource cell and the trailing cell are written with
        /// display none, and nothing here makes them visible.
        /// </summary>
        private void RenderResourceHeader(HtmlTextWriter writer)
        {
            string identifier = ParentEventCalendar.ID;
            
            // table
            writer.AddAttribute(HtmlTextWriterAttribute.Id, identifier + "_rtbl");
            writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
            writer.AddStyleAttribute("table-layout", "fixed");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "100%");
            writer.RenderBeginTag(HtmlTextWriterTag.Table);
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);

            // house
            HourVertHeaderStyle.AddAttributesToRender(writer);
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            writer.Write("&nbsp;");
            writer.RenderEndTag();

            // resource columns
            for (int i = 0; i < ParentEventCalendar.InnerResourceItems.Count; i++)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Id, identifier + "_r" + i.ToString());
                writer.AddAttribute(HtmlTextWriterAttribute.Align, HorizontalAlign.Center.ToString());
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "qwsec_D_Header");
                // Each resource spans one column per shown day; with NextNDays 3, a resource cell
                // spans 3 columns.
                writer.AddAttribute(HtmlTextWriterAttribute.Colspan, Day.NextNDays.ToString());
                writer.AddStyleAttribute("display", "none");
                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                ParentEventCalendar.InnerResourceItems[i].Render(writer);
                writer.RenderEndTag();
            }

            // extra resource column
            writer.AddAttribute(HtmlTextWriterAttribute.Id, identifier + "_ra");
            HourVertHeaderStyle.AddAttributesToRender(writer);
            writer.AddStyleAttribute("display", "none");
            writer.RenderBeginTag(HtmlTextWriterTag.Td);            
            writer.RenderEndTag();
            
            // Closes the row, then the table.
            writer.RenderEndTag();
            writer.RenderEndTag();
        }
		/// <summary>
		/// Returns the constructor argument as a JavaScript array literal: [ID, ClientID, UniqueID,
		/// [columns, top column count, top items, resources, column width, gap width plus one, time
		/// interval, rows, start hour, end hour, cell bob flag, event bob flag, drag-drop flag,
		/// 'false', top item height, max selected days]]. Each scalar is written as a quoted
		/// string, so the client receives '3' rather than 3.
		/// </summary>
		public string GetDayViewClientData(ArrayList[] items)
		{
            ArrayList InnerListTop = new ArrayList();
            int includeDobuleHeightInResourceDayMode = 0;

            // In resource-day mode, top items are grouped and sorted per resource and joined in
            // ResourceItems order. The count kept is the largest returned for any one resource:
            // counts 1, 3 and 2 give 3. In every other mode, all top items are sorted together and
            // that single count is kept.
            if (Mode == CalendarMode.ResourceDay)
            {
                foreach (ResourceItem resource in ParentEventCalendar.ResourceItems)
                {
                    ArrayList InnerListTopSorted = GetResourceTopItems(items[0], resource);
                    int colCountTop = Util.ItemData.GetSortedHorizontalItems(ref InnerListTopSorted);
                    includeDobuleHeightInResourceDayMode = Math.Max(includeDobuleHeightInResourceDayMode, colCountTop);
                    InnerListTop.AddRange(InnerListTopSorted);
                }
            }
            else
            {
                InnerListTop = items[0];
                includeDobuleHeightInResourceDayMode = Util.ItemData.GetSortedHorizontalItems(ref InnerListTop);
            }

            ArrayList InnerList = items[1];
            
            StringBuilder sb = new StringBuilder();
			sb.Append("['");
			sb.Append(ParentEventCalendar.ID);
			sb.Append("','");
			sb.Append(ParentEventCalendar.ClientID);
			sb.Append("','");
			sb.Append(ParentEventCalendar.UniqueID);
            sb.Append("',[[");
            // BASE DATA
            //------------------------------------    
            // columns
            for(int i = 0; i < RenderColumns; i++)
            {
                DateTime d = GetColumnDate(i);
                if (i > 0)
                {
                    sb.Append(",");
                }
                
                sb.Append("['");
                // The month is written without padding and the day with two digits, so month 3 and
                // day 5 come out as -3-05.
                sb.Append(d.ToString("yyyy-M-dd"));
                sb.Append("'");
                sb.Append(",'");                
                
                // Outside resource-day mode, or when GetColumnResource returns null, the resource
                // slot is an empty string and GetDayItems does not filter by resource.
                ResourceItem r = null;
                if (Mode == CalendarMode.ResourceDay)
                {
                    r = GetColumnResource(i);
                    if (r != null)
                    {
                        sb.Append(EscapeScriptString(r.ResourceValue));
                    }
                }
                sb.Append("'");

                ArrayList InnerListDay = GetDayItems(InnerList, d, r);

                // The value returned by GetSortedVerticalItems for this column's list is written
                // as the column's count.
                int colCount = Util.ItemData.GetSortedVerticalItems(ref InnerListDay);

                sb.Append(",'" + colCount.ToString() + "'");
                sb.Append(",[");
                bool first = true;                
                foreach(CalendarItem ci in InnerListDay)
                {                    
                    if(!first)
                    {                        
                        sb.Append(",");
                    }
                    // A comma is written before each item from the second onward, so a day with no
                    // items yields [].
                    sb.Append(RegisterEvent(ci, DisplayFirstDay, DisplayLastDay));   
                    first = false;
                }
                
                sb.Append("]");

                // register elements
                sb.Append(",'"); sb.Append(ParentEventCalendar.ID); sb.Append("col"); sb.Append(i.ToString()); sb.Append("'");
                sb.Append(",'"); sb.Append(ParentEventCalendar.ID); sb.Append("colhead"); sb.Append(i.ToString()); sb.Append("'");
                sb.Append(",'"); sb.Append(ParentEventCalendar.ID); sb.Append("coltop"); sb.Append(i.ToString()); sb.Append("'");
                sb.Append(",'"); sb.Append(ParentEventCalendar.ID); sb.Append("topgap"); sb.Append(i.ToString()); sb.Append("'");
                sb.Append(",'"); sb.Append(ParentEventCalendar.ID); sb.Append("gap"); sb.Append(i.ToString()); sb.Append("']");

            }
            sb.Append("]");
            sb.Append(",'" + includeDobuleHeightInResourceDayMode.ToString() + "'");

            
            // top items         
			sb.Append(",[");
			// Each top item is followed by a comma and the last comma is then removed; the guard
			// keeps an empty list from losing its opening bracket.
			if(InnerListTop.Count > 0)
			{
                foreach (CalendarItem ci in InnerListTop)
				{ 
                    sb.Append(RegisterEvent(ci, DisplayFirstDay, DisplayLastDay));   
					sb.Append(",");
				}
				sb.Remove(sb.Length - 1, 1);
			}
            sb.Append("]");

            // resources
            sb.Append(",[");
            // With no resources, the list still holds one empty string, so the client receives
            // [''] rather than [].
            if (Mode == CalendarMode.ResourceDay && ParentEventCalendar.InnerResourceItems.Count > 0)
            {
                foreach (ResourceItem ri in ParentEventCalendar.InnerResourceItems)
                {
                    sb.Append("'" + EscapeScriptString(ri.ResourceValue) + "',");
                }
                sb.Remove(sb.Length - 1, 1);
            }
            else
            {
                sb.Append("''");
            }
            sb.Append("]");


            sb.Append(",'" + GetColumnWidth() + "'");
            sb.Append(",'" + (Day.ColumnGapWidth + 1).ToString() + "'");
            sb.Append(",'" + Day.TimeInterval.ToString() + "'");
            sb.Append(",'" + RenderRows.ToString() + "'");
            sb.Append(",'" + Day.StartHour.ToString() + "'");
            sb.Append(",'" + Day.EndHour.ToString() + "'");
            
            // Each bob flag is true only when it is switched on and a template for it exists.
            bool showBob = (ParentEventCalendar.ShowCellBob && (ParentEventCalendar.GetBobTemplateForCell() != null));
            sb.Append(",'" + (showBob ? "true" :"false") + "'");

            bool showEventBob = (ParentEventCalendar.ShowEventBob &&  (ParentEventCalendar.GetBobTemplateForItem(false) != null));
            sb.Append(",'" + (showEventBob ? "true" :"false") + "'");

            sb.Append(",'" + ParentEventCalendar.EnableDragDrop.ToString().ToLower() + "'");
            sb.Append(",'" + "false'");
            
            
            // Height sent for a top item is the event bar height, plus the timebar and progressbar
            // sizes when each is shown for top items, plus 4. For example, height 20 with a
            // 5-pixel timebar and no progressbar gives 29.
            int AdditionalHeight = ParentEventCalendar.Eventbar.Height;
            if(ParentEventCalendar.Eventbar.ShowTimebarForTopItems)
            {
                AdditionalHeight += ParentEventCalendar.Eventbar.TimebarSize;
            }
            if(ParentEventCalendar.Eventbar.ShowProgressbarForTopItems)
            {
                AdditionalHeight += ParentEventCalendar.Eventbar.ProgressbarSize;
            }
            AdditionalHeight = AdditionalHeight + 4;
            sb.Append(",'" + AdditionalHeight.ToString() + "'");
            sb.Append(",'" + GetMaxSelectedDays().ToString() + "'");
            sb.Append("]]");
            
            return sb.ToString();
		}
        private static string EscapeScriptString(object value)
        {
            string s = (value == null) ? string.Empty : value.ToString();
            StringBuilder sb = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '\'': sb.Append("\\'"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '<': sb.Append("\\u003c"); break;
                    case '>': sb.Append("\\u003e"); break;
                    case '&': sb.Append("\\u0026"); break;
                    default:
                        if (c < ' ' || c == '\u2028' || c == '\u2029')
                        {
                            sb.Append("\\u" + ((int)c).ToString("x4"));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Keeps, in source order, the items whose ResourceValue equals the given resource's.
        /// </summary>
        private ArrayList GetResourceTopItems(IList sourceItems, ResourceItem resource)
        {
            ArrayList resourceTopItems = new ArrayList();
            foreach(CalendarItem ci in sourceItems)
            {
                if (ci.ResourceValue == resource.ResourceValue)
                {
                    resourceTopItems.Add(ci);
                }
            }
            return resourceTopItems;
        }

        /// <summary>
        /// Only the calendar date of StartDate is compared, so an item that starts on an earlier
        /// day is not placed in this column. With no resource, every item starting on that date is
        /// taken.
        /// </summary>
        private ArrayList GetDayItems(IList sourceItems, DateTime date, ResourceItem resource)
        {
            ArrayList dayItems = new ArrayList();
            foreach(CalendarItem ci in sourceItems)
            {
                bool chosen = false;
                if(ci.StartDate.Date == date.Date)
                {
                    if (resource == null)
                    {
                        chosen = true;
                    }
                    else
                    {
                        chosen = (resource.ResourceValue == ci.ResourceValue);
                    }
                }
                if (chosen)
                {
                    dayItems.Add(ci);
                }
            }
            return dayItems;
        }



		/// <summary>
		/// Wraps the client data in a script that assigns new qws_DayView(...) to a global named
		/// after the calendar ID followed by V.
		/// </summary>
		public void RegisterDayView(ArrayList[] items)
		{            
			StringBuilder sb = new StringBuilder();
			
			sb.Append("<script type='text/javascript'>\r\n");
			sb.Append("var " + ParentEventCalendar.ID + "V=new qws_DayView(");
            sb.Append(GetDayViewClientData(items));
			sb.Append(");");
			sb.Append("\r\n</script>");
			
			
			// The key contains the calendar ID, so each calendar's script is registered once per
			// page; when the calendar has no Page, nothing is registered.
			string tag = "qwsec_" + ParentEventCalendar.ID + "_dayViewObject";
			if(ParentEventCalendar.Page != null && !ParentEventCalendar.Page.IsStartupScriptRegistered(tag))
			{
				ParentEventCalendar.Page.RegisterStartupScript(tag, sb.ToString());
			}			
		}

        /// <summary>
        /// Day and resource-day modes allow Day.NextNDays days, and work week allows one per
        /// rendered column. Week, Outlook week and any other mode allow 1.
        /// </summary>
        private int GetMaxSelectedDays()
        {
            switch (Mode)
            {
                case CalendarMode.Day:
                case CalendarMode.ResourceDay:
                    return Day.NextNDays;

                case CalendarMode.WorkWeek:
                    return RenderColumns;

                case CalendarMode.Week:
                case CalendarMode.OutlookWeek:
                default:
                    return 1;
            }
        }
    }
}
