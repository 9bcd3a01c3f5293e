/*
 * Renders a work-week calendar view as HTML table rows. For each displayed day it fills one shared
 * array of virtual rows with hour cells, optional new-item links and item cells, and records how
 * many columns that day uses. Top items are laid out separately into week rows by a month/week
 * helper, using those column counts. The output order is: header, week rows, hour rows, then an
 * optional bottom header. When freezing applies, the output is wrapped in a row, a cell, a scroll
 * panel and a table, and these are closed in reverse at the end. Both freezing properties return
 * false, so that wrapper branch is not reached as shown.
 */
namespace Rennoria.Web.UI.WebControls
{
	using System;
	using System.Collections;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	internal class WorkWeekRenderer : BaseDayRenderer
	{
		#region Members

		/// <summary>
		/// Groups top items into week rows and builds the day header controls; the constructor sets
		/// it to use vertical cell borders.
		/// </summary>
		private BaseMonthWeekRenderer monthweekRenderer;

		#endregion

		#region Constructors

		public WorkWeekRenderer(EventCalendar parent): base(parent)
		{
			monthweekRenderer = new BaseMonthWeekRenderer(parent);
			monthweekRenderer.BorderDirection = BorderDirection.Vertical;
			monthweekRenderer.HasCellBorder = true;
		}

		#endregion

		#region Properties

		protected WorkWeekProperties WorkWeek
		{
			get { return ParentEventCalendar.WorkWeek; }
		}


		private bool IsFreezingHeader
		{
			get { return false; }
		}


		private bool IsFreezingLeftColumn
		{
			get { return false; }
		}


		#endregion

		#region Methods

		public void RenderWorkWeek(HtmlTextWriter writer)
		{
			int rowCount = RenderRows;
			bool isFreezing = this.IsFreezingHeader || this.IsFreezingLeftColumn;

			VirtualTableRow[] rows = new VirtualTableRow[rowCount];
			// Holds one flag per hour row. It is recomputed for each day, and again for the
			// new-link column, before being passed to the cell builders.
			bool[] enableCells = new bool[rowCount];
			int[] columnSpans = new int[RenderColumns];

			Panel panel = null;
			bool hasNewLink = false;

			for (int i = 0; i < rowCount; i++)
				rows[i] = new VirtualTableRow();

			if (isFreezing)
			{
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);

				writer.AddAttribute(HtmlTextWriterAttribute.Id, ParentEventCalendar.WorkWeekContainerId);
				writer.RenderBeginTag(HtmlTextWriterTag.Td);

				panel = GetScrollPanel(Height, Width);
				panel.ID = ParentEventCalendar.WorkWeekDIVId;
				panel.RenderBeginTag(writer);

				Util.Render.AddMainTableAttributes(writer, ParentEventCalendar);
				writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
				writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
				writer.RenderBeginTag(HtmlTextWriterTag.Table);
			}

			// With a single shared time column, hour cells are built once from an empty item
			// collection, so no hour is disabled because of events.
			if (!WorkWeek.ShowTimeColumnForEachDay)
			{
				GetEnableCells(ref enableCells, new CalendarItemCollection(), this.VisibleDate, false);
				GetVertHourCells(ref rows, VisibleDate, Unit.Pixel(this.Day.CellHeight), enableCells, string.Empty, this.IsFreezingLeftColumn, ParentEventCalendar.WorkWeekDIVId);
			}

			for (int i = 0; i < RenderColumns; i++)
			{
				DateTime date = Calendar.AddDays(DisplayFirstDay, i);
				GetEnableCells(ref enableCells, ParentEventCalendar.InnerItems, date, Day.DisableHourLinkIfHasEvents);

				if (WorkWeek.ShowTimeColumnForEachDay)
					GetVertHourCells(ref rows, date, Unit.Pixel(this.Day.CellHeight), enableCells, string.Empty, this.IsFreezingLeftColumn, ParentEventCalendar.WorkWeekDIVId);

				if (ShowNewLink)
				{
					GetEnableCells(ref enableCells, ParentEventCalendar.InnerItems, date, Day.DisableNewLinkIfHasEvents);
					hasNewLink = GetVertNewLink(ref rows, date, enableCells, null);
				}

				ArrayList items;

				items = this.GetDayItems(ParentEventCalendar.InnerItems, date);

				// The span starts as the column count returned for the day's items. For example, 2
				// item columns, a per-day time column and an hour column give 2+1+1=4, and a new
				// link makes it 5.
				columnSpans[i] = GetDayVertCells(items, date, ref rows, enableCells);

				if (WorkWeek.ShowTimeColumnForEachDay)
				{
					columnSpans[i]++;
					if (this.HasHourColumn)
						columnSpans[i] += 1;
				}

				if (hasNewLink)
					columnSpans[i] += 1;
			}

			ArrayList displayTopItems = GetTopItems(ParentEventCalendar.InnerItems);
			// The spans are passed so that the week rows line up with the day columns of the hour
			// rows below.
			ArrayList weeks = monthweekRenderer.GetWeekRows(displayTopItems, this.DisplayFirstDay, this.DisplayLastDay, columnSpans);

			RenderHeader(writer, ParentEventCalendar.WorkWeekDIVId, columnSpans, this.IsFreezingHeader);

			if (weeks.Count > 0)
			{
				// The shared time column needs one blank cell spanning every week row. It is
				// inserted first in the first week row and is 2 columns wide with an hour column,
				// matching the header's leading cell.
				if (!WorkWeek.ShowTimeColumnForEachDay)
				{
					VirtualTableRow weekRow = (VirtualTableRow)weeks[0];

					TableCell weekCell = new TableCell();
					Util.Render.AddBorderToCell(ParentEventCalendar, weekCell, BorderColor, BorderDirection.Vertical);
					weekCell.RowSpan = weeks.Count;
					weekCell.Controls.Add(GetSpaceControl());
					if (this.HasHourColumn)
						weekCell.ColumnSpan = 2;

					if (this.IsFreezingLeftColumn)
						this.AddFreezingStyleToCell(weekCell, ParentEventCalendar.WorkWeekDIVId);

					weekRow.Controls.Insert(0, weekCell);
				}

				foreach (VirtualTableRow weekRow in weeks)
					weekRow.RenderControl(writer);
			}

			foreach (VirtualTableRow row in rows)
				row.RenderControl(writer);

			if (WorkWeek.ShowBottomHeader)
				RenderHeader(writer, ParentEventCalendar.WorkWeekDIVId, columnSpans, false);

			// Closes the table, panel, cell and row in the reverse order of opening.
			if (isFreezing)
			{
				writer.RenderEndTag();
				panel.RenderEndTag(writer);

				writer.RenderEndTag();
				writer.RenderEndTag();
			}
		}




		/// <summary>
		/// Attributes are added before each RenderBeginTag because HtmlTextWriter applies pending
		/// attributes to the next tag it begins. The leading blank cell is written only with a
		/// shared time column, mirroring the week-row cell.
		/// </summary>
		private void RenderHeader(HtmlTextWriter writer, string panelID, int[] columnSpans, bool isFreezingHeader)
		{
			if (isFreezingHeader)
				AddFreezingStyleToRow(writer);

			writer.RenderBeginTag(HtmlTextWriterTag.Tr);

			if (!WorkWeek.ShowTimeColumnForEachDay)
			{
				if (this.HasHourColumn)
					writer.AddAttribute(HtmlTextWriterAttribute.Colspan, "2");

				if (this.IsFreezingLeftColumn)
				{
					AddFreezingStyleToCell(writer, panelID);
				}

				Util.Render.AddBorderToCell(ParentEventCalendar, writer, BorderColor, BorderDirection.Vertical);

				writer.AddAttribute(HtmlTextWriterAttribute.Bgcolor, "white");
				writer.RenderBeginTag(HtmlTextWriterTag.Td);
				GetSpaceControl().RenderControl(writer);
				writer.RenderEndTag();
			}


			for (int i = 0; i < RenderColumns; i++)
			{
				DateTime date = Calendar.AddDays(DisplayFirstDay, i);

				// Uses the same spans as the body so that each day header covers all of that day's
				// columns.
				writer.AddAttribute(HtmlTextWriterAttribute.Colspan, columnSpans[i].ToString());

				Util.Render.AddBorderToCell(ParentEventCalendar, writer, BorderColor, BorderDirection.Vertical);

				writer.RenderBeginTag(HtmlTextWriterTag.Td);

				WebControl header = this.monthweekRenderer.GetCellHeaderControl(date, true, false, this.CalendarHeaderStyle);
				header.RenderControl(writer);

				writer.RenderEndTag();

			}

			writer.RenderEndTag();

		}


		/// <summary>
		/// Column width comes from GetColumnWidthPercent, based on the per-day time column and
		/// new-link settings. The method returns the number of columns used by the day's items.
		/// </summary>
		private int GetDayVertCells(ArrayList items, DateTime date, ref VirtualTableRow[] rows, bool[] enableCells)
		{
			return GetVertCells(ref rows,
				items,
				date,
				enableCells,
				GetColumnWidthPercent(WorkWeek.ShowTimeColumnForEachDay, ShowNewLink),
				UnitType.Percentage,
				Day.ShowCellScrollbars,
				null);
		}


		/// <summary>
		/// Collects the items shown on the date, excluding top items, which are rendered in the
		/// week rows via GetTopItems.
		/// </summary>
		protected ArrayList GetDayItems(IList itemsToSplit, DateTime date)
		{
			ArrayList arrays = new ArrayList();

			foreach (CalendarItem item in itemsToSplit)
			{
				if (Util.ItemData.IsDisplayDayItem(item, date)
						&& !item.IsTopItem)
					arrays.Add(item);
			}
			return arrays;
		}


		protected ArrayList GetTopItems(IList itemsToSplit)
		{
			ArrayList arrays = new ArrayList();

			foreach (CalendarItem item in itemsToSplit)
			{
				if (item.IsTopItem)
					arrays.Add(item);
			}
			return arrays;
		}


		#endregion

	}
}
