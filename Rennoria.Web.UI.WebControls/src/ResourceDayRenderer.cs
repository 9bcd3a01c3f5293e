using System;
using System.Collections;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using static Rennoria.Web.UI.WebControls.Util;

namespace Rennoria.Web.UI.WebControls
{
	/// <summary>
	/// Renders a day view grouped by resources.
	/// </summary>
	internal class ResourceDayRenderer: BaseDayRenderer
	{
		/// <summary>
		/// ResourceDayRenderer constructor.
		/// </summary>
		/// <param name="parent"></param>
		public ResourceDayRenderer(EventCalendar parent): base(parent)
		{
		}

		/// <summary>
		/// Gets the resource day settings.
		/// </summary>
		protected ResourceDayProperties ResourceDay
		{ 
			get
			{
				return ParentEventCalendar.ResourceDay;
			}
		}

		private bool IsFreezingHeader
		{ 
			get
			{
				return false;
			}
		}

		private bool IsFreezingLeftColumn
		{ 
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Renders the resource day view. 
		/// </summary>
		/// <param name="writer"></param>
		public void RenderResourceDay(HtmlTextWriter writer)
		{
			int rows = RenderRows;
			// One virtual row per rendered time slot; every resource column appends its cells to
			// these same rows, so all columns line up row by row.
			VirtualTableRow[] VertRows = new VirtualTableRow[rows];
			bool[] enableCells = new bool [rows];
			
			bool bNewLinkAppended = false;


			for	(int i = 0; i < rows; i++)
			{
				VertRows[i] = new VirtualTableRow();
			}  

			// container tr
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);

			// container td
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ParentEventCalendar.ResourceDayContainerId);
			writer.RenderBeginTag(HtmlTextWriterTag.Td);

			// Inner PANEL for the div tag.
			Panel pScrollPanel = GetScrollPanel(Height, Width);	
			pScrollPanel.ID = ParentEventCalendar.ResourceDayDIVId;
			pScrollPanel.RenderBeginTag(writer);

			// Internal table
			Render.AddMainTableAttributes(writer, ParentEventCalendar);
			writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
			writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
			writer.RenderBeginTag(HtmlTextWriterTag.Table);

			
			// Row for resource columns:
			// HeaderRow
			//	Col res 1: items res 1
			//	Col res 2: items res 2
			//	Col res 3: items res 3
			// OneRowHour
			//	Col res 1: cells res 1
			//	Col res 2: cells res 2
			//	Col res 3: cells res 3

			// Always
			// One "hour" cell and hour links
			if (!ResourceDay.ShowTimeColumnForEachResource)
			{	//Only once
				// With an empty collection no cell is disabled by events, so the shared time
				// column gets links on every slot.
				GetEnableCells(ref enableCells, new CalendarItemCollection(), VisibleDate, false);			// Collection not used so this is equal to all cells enables
				GetVertHourCells(ref VertRows, VisibleDate, System.Web.UI.WebControls.Unit.Pixel(Day.CellHeight), enableCells, String.Empty, IsFreezingLeftColumn, ParentEventCalendar.ResourceDayDIVId);
			
			}

			// Every column
			int[] nColumnSpan = new int[RenderColumns];
			for (int i = 0 ; i < RenderColumns ; i++)
			{
				ResourceItem oResource = ParentEventCalendar.InnerResourceItems[i];

				// Cells and hours
				for (int j = 0 ; j < rows ; j++) {
					// Reset per resource, because the previous column's pass left its own disabled
					// cells in this array.
					enableCells[j] = true;			// All cells enabled
				}

				if (ResourceDay.ShowTimeColumnForEachResource)
				{
					// Hour links use the hour-link rule for events, while the new-item links below
					// recompute the array with their own rule.
					GetResourceEnableCells(ref enableCells, oResource, Day.DisableHourLinkIfHasEvents);
					GetVertHourCells(ref VertRows, VisibleDate, System.Web.UI.WebControls.Unit.Pixel(Day.CellHeight), enableCells, i.ToString(), IsFreezingLeftColumn, ParentEventCalendar.ResourceDayDIVId);
				}

				GetResourceEnableCells(ref enableCells, oResource, Day.DisableNewLinkIfHasEvents);
				if (ShowNewLink)
				{	
					// Overwritten for every resource, so it only reflects whether this column
					// appended a new-item link.
					bNewLinkAppended = GetVertNewLink(ref VertRows, VisibleDate, enableCells, oResource);
				}
			
				// nColums will be higher for the header to be as wide as the content
				nColumnSpan[i] = GetVertCellsForResource(oResource, ref VertRows, enableCells);	
				if (ResourceDay.ShowTimeColumnForEachResource)
				{
					// One extra cell for this resource's own time column, plus one more when the
					// hour column is shown.
					nColumnSpan[i]++;
					if (HasHourColumn)
					{
						nColumnSpan[i] += 1;
					}
				}

				if (bNewLinkAppended) 
				{
					nColumnSpan[i] += 1;
				}
			}

			// Resource titles
			RenderHeader(writer, ParentEventCalendar.ResourceDayDIVId, nColumnSpan, IsFreezingHeader);
			// Top row items
			RenderResourceTopItems(writer, ParentEventCalendar.ResourceDayDIVId, nColumnSpan);


			// --------------------
			// Rest rows: hours and cells and links
			foreach(VirtualTableRow row in VertRows)
			{
				// Must come after the header and all-day row, because the header spans depend on
				// the cells gathered above.
				row.RenderControl(writer);
			}

			// --------------------
			// flag for showing resource header again.
			if (ResourceDay.ShowBottomHeader)
			{
				// The bottom header is never frozen, even when the top one is.
				RenderHeader(writer, ParentEventCalendar.ResourceDayDIVId, nColumnSpan, false);
			}		
		
			writer.RenderEndTag();//table

			pScrollPanel.RenderEndTag(writer);
			// container td
			writer.RenderEndTag();
			// container tr
			writer.RenderEndTag();
		}

		private void GetResourceEnableCells(ref bool[] enableCells, ResourceItem resourceItem, bool checkEvents)
		{
			// An empty resource setting falls back to the day-level setting; a non-empty one
			// replaces it rather than combining with it.
			string availableTime = resourceItem.AvailableTime.Length > 0 ? resourceItem.AvailableTime : Day.AvailableTime;
			string unavailableTime = resourceItem.UnavailableTime.Length > 0 ? resourceItem.UnavailableTime : Day.UnavailableTime;
			ArrayList oItemsForThisResource = GetItemsForResource(resourceItem.ResourceValue);
			// The final true allows overlapping events, since one resource's items may overlap.
			GetEnableCells(ref enableCells, oItemsForThisResource, VisibleDate, availableTime, unavailableTime, checkEvents, true);	// resource collection has overlapped events the way they are implemented
		}

		private void RenderHeader(HtmlTextWriter writer, string panelID, int[] columnSpan, bool isFreezingHeader)
		{

			int numberOfColumns = RenderColumns ;
			
			if (isFreezingHeader) AddFreezingStyleToRow(writer);
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			
			if (!ResourceDay.ShowTimeColumnForEachResource)
			{
				// The blank corner cell stands over the shared time column, two cells wide when
				// the hour column is shown, so the resource headers start at the same offset as
				// their cells.
				if (HasHourColumn) writer.AddAttribute(HtmlTextWriterAttribute.Colspan, "2");
				HourVertHeaderStyle.AddAttributesToRender(writer);
				Render.AddBorderToCell(ParentEventCalendar, writer, BorderColor , BorderDirection.Both);
			
				if (IsFreezingLeftColumn) AddFreezingStyleToCell(writer, panelID);
				
				writer.RenderBeginTag(HtmlTextWriterTag.Td);
				GetSpaceControl().RenderControl(writer);
				writer.RenderEndTag();
			} 

			// Column headers for each item
			for (int i = 0; i < numberOfColumns; i++)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Align, HorizontalAlign.Center.ToString());
				writer.AddStyleAttribute("border", Render.GetBorderHtml(BorderColor));
				writer.AddAttribute(HtmlTextWriterAttribute.Border, "1");
				writer.AddAttribute(HtmlTextWriterAttribute.Colspan, columnSpan[i].ToString());		
				writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor, System.Drawing.ColorTranslator.ToHtml(System.Drawing.Color.White));
				// The id uses the column index, so header cells are distinct only while the
				// calendar ID is unique on the page.
				writer.AddAttribute(HtmlTextWriterAttribute.Id, ParentEventCalendar.ID + "_rstd_" + i.ToString());
				writer.RenderBeginTag(HtmlTextWriterTag.Td);
				// Header 
				ParentEventCalendar.InnerResourceItems[i].Render(writer);

				writer.Write("<br />");
				// The spacer keeps the column at least the configured width even when the header
				// text is narrower.
				Render.RenderSpacer(writer, ParentEventCalendar, "1", ParentEventCalendar.ResourceDay.ColumnWidth.ToString());
				writer.RenderEndTag();//cell
			}

			writer.RenderEndTag();
		}

		private void RenderResourceTopItems(HtmlTextWriter writer, string panelID, int[] columnSpan)
		{
			// if there's no items, don't show the row at all.
			bool showRow = false;
			ArrayList[] items = new ArrayList[RenderColumns];
			for (int i = 0 ; i < RenderColumns ; i++)
			{
				ResourceItem resourceItem = ParentEventCalendar.InnerResourceItems[i];
				ArrayList itemsForThisResource = GetItemsForResource(resourceItem.ResourceValue);

				// Index 0 of the split is the all-day group; GetVertCellsForResource takes index 1
				// for timed items.
				items[i] = SplitItems(itemsForThisResource, VisibleDate)[0];
				if (items[i].Count > 0)
				{
					showRow = true;
				}
			}
			
			// The row is rendered only when at least one resource has all-day items, so an empty
			// day adds no blank row.
			if (showRow)
			{
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
				if (!ResourceDay.ShowTimeColumnForEachResource)
				{
					HourVertHeaderStyle.AddAttributesToRender(writer);
					if (HasHourColumn) writer.AddAttribute(HtmlTextWriterAttribute.Colspan, "2");
					Render.AddBorderToCell(ParentEventCalendar, writer, BorderColor , BorderDirection.Vertical);
				
					if (IsFreezingLeftColumn) AddFreezingStyleToCell(writer, panelID);
					writer.RenderBeginTag(HtmlTextWriterTag.Td);
					GetSpaceControl().RenderControl(writer);
					writer.RenderEndTag();
				} 

				for (int i = 0 ; i < RenderColumns ; i++)
				{
					RenderTopItems(writer, items[i], columnSpan[i], false, false);
					
				}
			
				writer.RenderEndTag();//row
			}
		}

		private int GetVertCellsForResource(ResourceItem resourceItem, ref VirtualTableRow[] rows, bool[] enableCells)
		{
			ArrayList itemsForThisResource = GetItemsForResource(resourceItem.ResourceValue);
			ArrayList[] itemsSplit = SplitItems(itemsForThisResource, VisibleDate);	
			return GetVertCells(ref rows, itemsSplit[1], VisibleDate, enableCells, GetColumnWidthPercent(ResourceDay.ShowTimeColumnForEachResource, ShowNewLink), UnitType.Percentage, Day.ShowCellScrollbars, resourceItem);
		}
	
		private ArrayList GetItemsForResource(string resourceValue)
		{
			ArrayList items = new ArrayList();
			
			foreach (CalendarItem item in ParentEventCalendar.InnerItems)
			{
				if (item.ResourceValue == resourceValue)
				{
					// Clones are returned so later layout work on this list leaves the calendar's
					// items unchanged.
					items.Add(item.Clone());
				}
			}

			return items;
		}
	}
}
