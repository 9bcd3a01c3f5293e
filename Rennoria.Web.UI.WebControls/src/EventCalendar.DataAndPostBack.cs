/*
 * Turns bound data rows into calendar, holiday and resource items, builds the control tree for
 * them, and turns postback arguments and bubbled commands into control events.
 * CreateControlHierarchy drives the build: it creates resource items first, then calendar items
 * through FillBoundItems, GetDataForCalendarItem and recurrence expansion, then the cell bob, the
 * hidden fields and the holidays. With useDataSource false, items are rebuilt from the Inner*
 * collections instead of the data sources. ItemDataKeysArray is filled in the same order as
 * ItemIndex, so key i belongs to the item whose ItemIndex is i. RaisePostBackEvent parses
 * comma-separated strings whose first token picks the event.
 */
namespace Rennoria.Web.UI.WebControls
{
	using System;
	using System.Drawing;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	/// <summary>
	/// Represents a web australia event calendar server control that displays appointments, meetings or events in calendar format.
	/// </summary>
	public sealed partial class EventCalendar : BaseWebControl
    {

		#region Logic

		/// <summary>
		/// Gets a data from data item and assigns it to a dataKeyField variable.
		/// </summary>
		/// <param name="dataItem">The data from which data to extract to a dataKeyField variable.</param>
		/// <param name="itemDataField">The name of the field form which to get the daata.</param>
		/// <param name="defaultValue">The default value if itemDataField was emty.</param>
		private string GetDataItemField(object dataItem, string itemDataField, string defaultValue) {
			// An empty field name returns the default without touching dataItem, so an unmapped
			// field never raises a binding error.
			if(itemDataField.Length > 0) {
				// With a null format, DataBinder gives an empty string for a null or DBNull value,
				// which is why callers can test Length on the result.
				return DataBinder.GetPropertyValue(dataItem, itemDataField, null);
			}
			else {
				return defaultValue;
			}
		}


		/// <summary>
		/// Builds one CalendarItem from a data row, or returns null to drop the row. Dropped rows
		/// add no data key and leave itemIndex unchanged, so keys and indexes stay in step.
		/// groupByCount is the group width that every item's GroupBys is padded to.
		/// </summary>
		private CalendarItem GetDataForCalendarItem(object dataItem, ItemDataProperties itemData, ref short itemIndex, int groupByCount)
		{
			string startDateStr = GetDataItemField(dataItem, itemData.StartDateField);
			string endDateStr = GetDataItemField(dataItem, itemData.EndDateField);
		
			// A row with no start or end value is dropped silently rather than failing the bind.
			if(startDateStr.Length == 0 || endDateStr.Length == 0)
				return null;

			DateTime startDate = DateTime.MinValue, endDate = DateTime.MinValue; ;
			
			// Only the two date conversions are guarded; an unparsable start or end drops the row
			// instead of throwing.
			try
			{
				startDate = Convert.ToDateTime(startDateStr);
				endDate = Convert.ToDateTime(endDateStr);
			}
			catch
			{
				return null;
			}

			// A zero-length event, where end equals start, is kept; only a reversed range is
			// dropped.
			if(endDate < startDate)
				return null;

			string name = GetDataItemField(dataItem, itemData.NameField);
			string description = GetDataItemField(dataItem, itemData.DescriptionField);
			string location = GetDataItemField(dataItem, itemData.LocationField);
			string foreColorStr = GetDataItemField(dataItem, itemData.ForeColorField);
			string backColorStr = GetDataItemField(dataItem, itemData.BackColorField);
			string navigateUrl = GetDataItemField(dataItem, itemData.NavigateUrlField);
			string resourceValue = GetDataItemField(dataItem, itemData.ResourceValueField);
			string progress = GetDataItemField(dataItem, itemData.ProgressField);
			string timebarBackColor = GetDataItemField(dataItem, itemData.TimebarBackColorField);
			string timebarColor = GetDataItemField(dataItem, itemData.TimebarColorField);
			string timebarImageUrl = GetDataItemField(dataItem, itemData.TimebarImageUrlField);
			string importance = GetDataItemField(dataItem, itemData.ImportanceField);
			string sensitivity = GetDataItemField(dataItem, itemData.SensitivityField);
			string isAllDayEvent = GetDataItemField(dataItem, itemData.IsAllDayEventField);
			string repeat =  GetDataItemField(dataItem, itemData.RepeatField);
			string repeatMode = GetDataItemField(dataItem, itemData.RepeatModeField);
			string repeatPeriodic = GetDataItemField(dataItem, itemData.RepeatPeriodicField);
			string repeatWeekday = GetDataItemField(dataItem, itemData.RepeatWeekdayField);
			string repeatEndDate = GetDataItemField(dataItem, itemData.RepeatEndDateField);
			string repeatEndOccurrences = GetDataItemField(dataItem, itemData.RepeatEndOccurrencesField);
			string spanning = GetDataItemField(dataItem, itemData.SpanningField);
			string cssClass = GetDataItemField(dataItem, itemData.CssClassField);
			string repeatDateAutoAdjust = GetDataItemField(dataItem, itemData.RepeatDateAutoAdjustField);
			string repeatWeekNumber = GetDataItemField(dataItem, itemData.RepeatWeekNumberField);
			string repeatDayOfMonth = GetDataItemField(dataItem, itemData.RepeatDayOfMonthField);
			string repeatExcludeDates = GetDataItemField(dataItem, itemData.RepeatExcludeDatesField);
			string repeatIncludeDates = GetDataItemField(dataItem, itemData.RepeatIncludeDatesField);
 
			// Color.Empty is kept when the field is missing. ColorTranslator.FromHtml accepts both
			// HTML hex strings and color names.
			Color foreColor = Color.Empty ,backColor = Color.Empty;
			
			if(foreColorStr != null && foreColorStr.Length > 0)
			{
				foreColor = System.Drawing.ColorTranslator.FromHtml(foreColorStr);
			}
			
			if(backColorStr != null && backColorStr.Length > 0)
			{	
				backColor = System.Drawing.ColorTranslator.FromHtml(backColorStr);
			}
			
			// Optional fields below overwrite the item's own defaults only when their value is
			// non-empty.
			CalendarItem item = new CalendarItem(dataItem, name, description, navigateUrl, startDate, endDate, foreColor, backColor);
			if(location.Length > 0)
				item.Location = location;
			// Unlike the dates above, these conversions are not caught, so a malformed boolean,
			// number, date or enum name makes the exception escape from data binding. Enum names
			// are matched case-insensitively.
			if(repeat.Length > 0)
				item.Repeat = Convert.ToBoolean(repeat);
			if(repeatMode.Length > 0)
				item.RepeatMode = (RepeatMode) Enum.Parse(typeof(RepeatMode), repeatMode, true);
			if(repeatPeriodic.Length > 0)
				item.RepeatPeriodic = Convert.ToInt32(repeatPeriodic);
			if(repeatEndDate.Length > 0)
				item.RepeatEndDate = Convert.ToDateTime(repeatEndDate);
			if(repeatExcludeDates.Length > 0)
				item.RepeatExcludeDates = repeatExcludeDates;
			if(repeatIncludeDates.Length > 0)
				item.RepeatIncludeDates = repeatIncludeDates;
			if(cssClass.Length > 0)
				item.CssClass = cssClass;
			if(spanning.Length > 0)
				item.Span = Convert.ToBoolean(spanning);
			if(resourceValue.Length > 0)
				item.ResourceValue = resourceValue;
			if(progress.Length > 0)
				item.Progress = Convert.ToDouble(progress);
			// Timebar colors are resolved with Color.FromName, a name lookup, unlike the fore and
			// back colors, which go through FromHtml.
			if(timebarBackColor.Length > 0)
				item.TimebarBackColor = Color.FromName(timebarBackColor);
			if(timebarColor.Length > 0)
				item.TimebarColor = Color.FromName(timebarColor);
			if(timebarImageUrl.Length > 0)
				item.TimebarImageUrl = timebarImageUrl;
			if(importance.Length > 0)
				item.Importance = (EventImportance) Enum.Parse(typeof(EventImportance), importance, true);
			if(sensitivity.Length > 0)
				item.Sensitivity = (EventSensitivity) Enum.Parse(typeof(EventSensitivity), sensitivity, true);
			if(isAllDayEvent.Length > 0)
				item.IsAllDayEvent = Convert.ToBoolean(isAllDayEvent);
			if(repeatWeekday.Length > 0)
				item.RepeatWeekday = repeatWeekday;
			if(repeatEndOccurrences.Length > 0)
				item.RepeatEndOccurrences = Convert.ToInt32(repeatEndOccurrences);
			if(repeatDateAutoAdjust.Length > 0)
				item.RepeatDateAutoAdjust = Convert.ToBoolean(repeatDateAutoAdjust);
			if(repeatWeekNumber.Length > 0)
				item.RepeatWeekNumber = Convert.ToInt32(repeatWeekNumber);
			if(repeatDayOfMonth.Length > 0)
				item.RepeatDayOfMonth = Convert.ToInt32(repeatDayOfMonth);
			
			// AdjustItem runs before the key is stored and before the index is assigned, so
			// all-day and span normalisation applies to bound items as it does to manual ones.
			this.AdjustItem(item);

			// save dataKey
			if(dataItem != null && this.ItemDataKeyField.Length > 0) {
				// Every accepted row adds exactly one entry, null when there is no key field, so
				// ItemDataKeysArray stays aligned with ItemIndex.
				this.ItemDataKeysArray.Add(
					DataBinder.GetPropertyValue(dataItem, this.ItemDataKeyField));
			}
			else {
				this.ItemDataKeysArray.Add(null);
			}

			// Group values are collected only in TimelinePro mode. Each non-empty field in
			// TimelinePro.GroupByFields adds one value in field order.
			if(dataItem != null && this.SupportGroupByChecked())
			{
				try
				{
					foreach(string field in this.TimelinePro.GroupByFields)
					{
						if(field.Length > 0)
						{
							item.GroupBys.Add(this.GetDataItemField(dataItem, field));
						}
					}


					// how many groups in this item?
					int count = item.GroupBys.Count;

					// if the item's groups is less than maximum groups, pad the items with empty strings
					if(count < groupByCount)
					{
						// For example, with groupByCount 3 and two non-empty group fields, one ""
						// is appended, so every item has the same number of group columns.
						for(int i = count;i<groupByCount;i++)
						{
							item.GroupBys.Add("");
						}
					}
				}
				catch
				{
					// Any failure while reading group fields is replaced by a plain Exception
					// carrying the resource text, so the original exception type is not passed on.
					string s = AssemblyResourceManager.GetString("EX_DS_FailedGroupBy");
					throw new Exception(s);
				}
			}

			if(dataItem != null)
			{
				try
				{
					// Order-by values are gathered in every mode, one per non-empty field in
					// ItemData.OrderByFields.
					foreach(string field in this.ItemData.OrderByFields)
					{
						if(field.Length > 0)
						{
							item.OrderBys.Add(this.GetDataItemField(dataItem, field));
						}
					}
				}
				catch
				{
					string s = AssemblyResourceManager.GetString("EX_DS_FailedOrderBy");
					throw new Exception(s);
				}
			}


			// The index is taken before the increment, so the first item gets the value passed in.
			// The shared counter then moves on for the next source.
			item.ItemIndex = itemIndex;

			
			itemIndex++;

			return item;
		}


		/// <summary>
		/// Checks if this mode supports grouping. And returns true if the result is true and should group the calendar item own the data propert of "GroupBy"
		/// </summary>
		private bool SupportGroupByChecked()
		{
			// Only TimelinePro mode is treated as grouping.
			if(this.Mode == CalendarMode.TimelinePro)
				return true;
			else
				return false;
		}




		/// <summary>
		/// Normalises an item's times in place. Both manual and bound items pass through it before
		/// indexing.
		/// </summary>
		private void AdjustItem(CalendarItem item)
		{
            if (item.IsAllDayEvent)
            {
                // An all-day item is widened to cover whole days: its start drops to midnight and
                // its end moves to the end of its day under this.Calendar.
                item.StartDate = item.StartDate.Date;
                item.EndDate = Util.DateTimeUtil.GetEndOfDay(item.EndDate, this.Calendar);
            }
            
            if (item.DisplayStartDate < item.DisplayEndDate)
            {
                // A display end at exactly 00:00:00 is pulled back one millisecond, so an event
                // ending at midnight ends at 23:59:59.999 of the previous day and does not show on
                // the following day. This applies only when the display range is non-empty.
                if (item.DisplayEndDate.ToString("HHmmss") == "000000")
                {
                    item.DisplayEndDate = Calendar.AddMilliseconds(item.DisplayEndDate, -1);
                }
            }

			// With AutoSpan on, Span is overwritten from the dates alone: true when start and end
			// fall on different calendar dates, false otherwise. Any Span value read from data is
			// lost.
			if(AutoSpan)
			{
				DateTime s = item.StartDate;
				if(s.Date == item.EndDate.Date)
				{
					item.Span = false;
				}
				else
				{
					item.Span = true;
				}
			}
		}
		
		/// <summary>
		/// Merges manually added Items with three data sources into this.Items and gives every item
		/// an index. Manual items come first, so with three manual items the first bound row gets
		/// ItemIndex 3.
		/// </summary>
		private void FillBoundItems()
		{
			System.Collections.IEnumerable data = null;
			System.Collections.IEnumerator dataEnumerator = null;
			short itemIndex = 0;

			this.ItemDataKeysArray.Clear();
            
			// The pad width is the largest of the configured group field count and the group count
			// already present on any manual item.
			int groupByCount = this.TimelinePro.GroupByFields.Count;

			foreach(CalendarItem i in this.Items)
			{
				if(i.GroupBys.Count > groupByCount)
					groupByCount = i.GroupBys.Count;
			}

			// Manual items get a null data key each, keeping ItemDataKeysArray aligned with
			// ItemIndex before the bound rows are appended.
			foreach(CalendarItem item in this.Items)
			{
				this.AdjustItem(item);
				item.ItemIndex = itemIndex;

				// Manual items are padded only in TimelinePro mode and only when groupByCount is
				// positive.
				if(this.SupportGroupByChecked())
				{
					int count = item.GroupBys.Count;
					// pad item's groups to the maximum number
					if(groupByCount > 0 && count < groupByCount)
					{
						for(int i = count;i<groupByCount;i++)
						{
							item.GroupBys.Add("");
						}
					}
				}
				
				itemIndex++;
				this.ItemDataKeysArray.Add(null);
			}

			// The general source is read first, then the span source and then the non-span source,
			// all sharing itemIndex, so indexes keep rising across the three sources. Null rows
			// are skipped without using an index.
			data = this.InnerItemDataSource();
			if(data != null) {
				dataEnumerator = data.GetEnumerator();

				while(dataEnumerator.MoveNext()) {
					if(dataEnumerator.Current != null) {
						CalendarItem item = this.GetDataForCalendarItem(dataEnumerator.Current, ref itemIndex, groupByCount);

						if(item != null)
							this.Items.Add(item);
					}
				}
			}


			data = this.InnerSpanItemDataSource();
			if(data != null) {
				dataEnumerator = data.GetEnumerator();

				while(dataEnumerator.MoveNext()) {
					if(dataEnumerator.Current != null) {
						// The extra boolean passed for the span and non-span sources is the only
						// difference from the general source call.
						CalendarItem item = this.GetDataForCalendarItem(dataEnumerator.Current, ref itemIndex, true, groupByCount);
						if(item != null)
							this.Items.Add(item);
					}
				}
			}


			data = this.InnerNonspanItemDataSource();
			if(data != null) {
				dataEnumerator = data.GetEnumerator();

				while(dataEnumerator.MoveNext()) {
					if(dataEnumerator.Current != null) {
						CalendarItem item = this.GetDataForCalendarItem(dataEnumerator.Current, ref itemIndex, false, groupByCount);
						if(item != null)
							this.Items.Add(item);
					}
				}
			}
		}



		/// <summary>
		/// Creates the item controls. On a data-bound pass it rebuilds the item lists, expands
		/// recurrences and computes statistics. Otherwise it recreates controls from InnerItems and
		/// ItemBobs.
		/// </summary>
		private void CreateCalendarItems(bool useDataSource)
		{
			// The group index and name maps are cleared on every build, so later lookups such as
			// those in OnBubbleEvent see only this build's groups.
			this.timelineproGroupIndexNames.Clear();
			this.timelineproGroupNameIndexes.Clear();
			
			if(useDataSource)
			{	
				this.InnerItems.Clear();
				this.ItemBobs.Clear();
				this.FillBoundItems();

				// Statistics are taken from recurrences over the statistics range before Items is
				// cut down to the display range, so they can count occurrences outside the visible
				// days.
				if(EnableDayStatistics || EnableWeekStatistics || EnableMonthStatistics)
				{
					CalendarItemRecurrenceHelper h = new CalendarItemRecurrenceHelper(this);
					System.Collections.ArrayList statisticsItems = h.GetRecurrenceItems(this.Items, StatisticsFirstDay, StatisticsLastDay);
					
					if(EnableDayStatistics)
						DayStatistics = Util.GetDayStatistics(statisticsItems, StatisticsFirstDay, StatisticsLastDay, this.DateTimeFormat);
					if(EnableMonthStatistics)
						MonthStatistics = Util.GetMonthStatistics(statisticsItems, StatisticsFirstDay, StatisticsLastDay, this.DateTimeFormat);
					if(EnableWeekStatistics)
						WeekStatistics = Util.GetWeekStatistics(statisticsItems, StatisticsFirstDay, StatisticsLastDay, this.DateTimeFormat);
				}

				// Recurring items are expanded into concrete occurrences that fall between
				// DisplayFirstDay and DisplayLastDay.
				CalendarItemRecurrenceHelper helper = new CalendarItemRecurrenceHelper(this);
				System.Collections.ArrayList currentItems = helper.GetRecurrenceItems(this.Items, this.DisplayFirstDay, this.DisplayLastDay);

				// Items is replaced with the expanded occurrences, so after this call it no longer
				// holds the original recurring definitions.
				this.Items.Clear();
				foreach(CalendarItem item in currentItems)
				{
					this.Items.Add(item);
				}

				// Only the items that the current mode shows get controls. Timeline mode can sort
				// them by the items' own comparison and then reorders them with
				// ReorderTimelineData.
				System.Collections.ArrayList items = GetItemsForCurrentMode(currentItems);
				if(Mode == CalendarMode.Timeline)
				{
					if(this.Timeline.SortItems)
						items.Sort();
					items = Util.ItemData.ReorderTimelineData(items);
				}

				int innerIndex = 0;
				
				// controlledItem is shared by reference across all CreateCalendarItem calls, so
				// each call can see and replace what earlier calls left in it.
				CalendarItem controlledItem =  new CalendarItem();
				
				foreach(CalendarItem item in items) {
					item.InnerIndex = innerIndex;
					// CreateCalendarItem returns the next inner index. Each item gets the value
					// current before its own call, and GetItemByInnerIndex later uses that value
					// to find the item.
					innerIndex = this.CreateCalendarItem(item, useDataSource, ref controlledItem);
				}

				// Bobs are created in a second pass, after every item control exists.
				if(ShowEventBob)
				{
					foreach(CalendarItem item in items) 
					{
						this.CreateCalendarItemBob(item, useDataSource);
					}
				}
			
				this.InnerItems.SetViewStateDirty();
			}
			else
			{
				// On a pass without data binding, no data sources are read and no recurrence
				// expansion runs; the stored items are re-created as they are.
				CalendarItem controlledItem =  new CalendarItem();

				foreach(CalendarItem item in this.InnerItems)
				{
					this.CreateCalendarItem(item, useDataSource, ref controlledItem);
				}

				if(ShowEventBob)
				{
					foreach(CalendarItem item in this.ItemBobs)
					{
						this.CreateCalendarItemBob(item, useDataSource);
					}
				}
			}

		}

		


        #region HolidayItem
        /// <summary>
        /// Builds one holiday from a data row. Unlike calendar items, nothing is skipped: a bad
        /// date or a malformed optional field throws, except Repeat.
        /// </summary>
        private HolidayItem GetDataForHolidayItem(object dataItem)
		{
			string name = this.GetDataItemField(dataItem, this.HolidayData.NameField);
			string description = this.GetDataItemField(dataItem, this.HolidayData.DescriptionField);
			string date = this.GetDataItemField(dataItem, this.HolidayData.DateField);
			string cssClass = this.GetDataItemField(dataItem, this.HolidayData.CssClassField);
			string repeat = this.GetDataItemField(dataItem, this.HolidayData.RepeatField);
			string repeatDayOfMonth = this.GetDataItemField(dataItem, this.HolidayData.RepeatDayOfMonthField);
			string repeatEndDate = this.GetDataItemField(dataItem, this.HolidayData.RepeatEndDateField);
			string repeatMode = this.GetDataItemField(dataItem, this.HolidayData.RepeatModeField);
			string repeatPeriodic = this.GetDataItemField(dataItem, this.HolidayData.RepeatPeriodicField);
			string repeatWeekNumber = this.GetDataItemField(dataItem, this.HolidayData.RepeatWeekNumberField);
			string repeatWeekday = this.GetDataItemField(dataItem, this.HolidayData.RepeatWeekdayField);

			// An empty or unparsable date throws here, since this conversion is not guarded.
			DateTime holidayDate = Convert.ToDateTime(date);
			
			HolidayItem item = new HolidayItem(name, description, holidayDate, false);
			
			if(cssClass.Length > 0)
				item.CssClass = cssClass;
			if(repeatDayOfMonth.Length > 0)
				item.RepeatDayOfMonth = Convert.ToInt32(repeatDayOfMonth);
			if(repeatEndDate.Length > 0)
				item.RepeatEndDate = Convert.ToDateTime(repeatEndDate);
			// Repeat is set from its field, with a fallback to false.
			if(repeat.Length > 0)
			{
				// A Repeat value that can't be read as a boolean turns off repetition instead of
				// failing the row.
				try
				{
					item.Repeat = Convert.ToBoolean(repeat);
				}
				catch
				{
					item.Repeat = false;
				}
			}
			if(repeatMode.Length > 0)
				item.RepeatMode = (HolidayRepeatMode) Enum.Parse(typeof(HolidayRepeatMode), repeatMode, true);
			if(repeatWeekday.Length > 0)
				item.RepeatWeekday = repeatWeekday;
			if(repeatWeekNumber.Length > 0)
				item.RepeatWeekNumber = Convert.ToInt32(repeatWeekNumber);
			if(repeatPeriodic.Length > 0)
				item.RepeatPeriodic = Convert.ToInt32(repeatPeriodic);


			return item;
		}


		/// <summary>
		/// Expands holiday recurrences over the display range and adds a clone of each occurrence
		/// to InnerHolidayItems. Nothing is added when the source collection is empty.
		/// </summary>
		private void FillHolidayItemsForCurrentMode(HolidayItemCollection items)
		{
			if(items.Count > 0)
			{
				HolidayItemRecurrenceHelper helper = new HolidayItemRecurrenceHelper(this);
				System.Collections.ArrayList recurItems = helper.GetRecurrenceItems(items, this.DisplayFirstDay, this.DisplayLastDay);

				foreach(HolidayItem _item in recurItems)
				{					
					// Clones are stored, so later changes to InnerHolidayItems do not touch the
					// occurrences returned by the helper.
					HolidayItem item = (HolidayItem)_item.Clone();
					this.InnerHolidayItems.Add(item);
				}
			}
		}





		/// <summary>
		/// Holidays from the data source are appended to HolidayItems, which is not cleared here,
		/// so holidays added beforehand are expanded along with them.
		/// </summary>
		private void FillHolidayItems()
		{
			System.Collections.IEnumerable data = null;
			System.Collections.IEnumerator dataEnumerator = null;

			this.InnerHolidayItems.Clear();
			

			data = this.InnerHolidayDataSource();

			if(data != null) {
				dataEnumerator = data.GetEnumerator();
				while(dataEnumerator.MoveNext()) {
					if(dataEnumerator.Current != null) {
						HolidayItem item = this.GetDataForHolidayItem(dataEnumerator.Current);
						if(item != null)
							this.HolidayItems.Add(item);
					}
				}
			}
			
			// Recurrence expansion runs over HolidayItems as a whole, so manually added holidays
			// are expanded too.
			this.FillHolidayItemsForCurrentMode(this.HolidayItems);

			
			this.InnerHolidayItems.SetViewStateDirty();

		}
		#endregion


		#region Resource
		/// <summary>
		/// Falls back to the built-in default template when ResourceDay has no ResourceTemplate, so
		/// a template always exists to instantiate.
		/// </summary>
		private System.Web.UI.ITemplate GetTemplateForResource(ResourceItem item)
		{
			System.Web.UI.ITemplate template = this.ResourceDay.ResourceTemplate;
			
			if(template == null)
			{
				template = new InnerDefaultResourceTemplate();
			}

			return template;
		}

		/// <summary>
		/// Any previous child controls are cleared before the template is instantiated, so calling
		/// this again on the same item does not stack copies.
		/// </summary>
		private ResourceItem CreateResourceItem(ResourceItem item, bool useDataSource)
		{
			ResourceItemEventArgs args = new ResourceItemEventArgs(item);

			item.Controls.Clear();

			System.Web.UI.ITemplate template = this.GetTemplateForResource(item);
			
			template.InstantiateIn(item);
			
			this.Controls.Add(item);

			// ResourceItemCreated fires before data binding and ResourceItemDataBound after it,
			// and both get the same args object.
			this.OnResourceItemCreated(args);

			if(useDataSource) {
				item.DataBind();
				this.OnResourceItemDataBound(args);
			}

			// The item is stored in InnerResourceItems only on a data-bound pass. The other pass
			// loops over that collection and leaves it unchanged.
			if(useDataSource)
				this.InnerResourceItems.Add(item);
			
			return item;
		}

		private ResourceItem GetDataForResourceItem(object dataItem)
		{
			string value = this.GetDataItemField(dataItem, this.ResourceData.ValueField);
			string name = this.GetDataItemField(dataItem, this.ResourceData.NameField);
			string description = this.GetDataItemField(dataItem, this.ResourceData.DescriptionField);
			string unavailabletime = this.GetDataItemField(dataItem, this.ResourceData.UnavailableTimeField);
			// The same default string is used when the available-time field is unmapped and when
			// its value is empty.
			string availabletime = this.GetDataItemField(dataItem, this.ResourceData.AvailableTimeField, "[0;24]");

			if(availabletime.Length == 0 || availabletime == null)
				availabletime = "[0;24]";

			ResourceItem item = new ResourceItem(dataItem, value, name, description);
			item.UnavailableTime = unavailabletime;
			item.AvailableTime = availabletime;
			return item;
		}


 
		/// <summary>
		/// Creates resource items.
		/// </summary>
		private void CreateResourceItems(bool useDataSource)
		{
			System.Collections.IEnumerable data = null;
			System.Collections.IEnumerator dataEnumerator = null;

			// On a data-bound pass, data-source rows are appended to ResourceItems and then every
			// entry gets a control, manual entries included.
			if(useDataSource) {

				this.InnerResourceItems.Clear();

				data = this.InnerResourceDataSource();
				if(data != null) {
					dataEnumerator = data.GetEnumerator();
					while(dataEnumerator.MoveNext()) {
						if(dataEnumerator.Current != null) {
							ResourceItem item = this.GetDataForResourceItem(dataEnumerator.Current);

							if(item != null)
								this.ResourceItems.Add(item);
						}
					}
				}

				foreach(ResourceItem item in this.ResourceItems)
				{
					this.CreateResourceItem(item, useDataSource);
				}
				
				this.InnerResourceItems.SetViewStateDirty();
			}
			else
			{
				// Without data binding, controls are recreated only from InnerResourceItems as
				// stored.
				foreach(ResourceItem item in this.InnerResourceItems) {
					this.CreateResourceItem(item, false);
				}
			}
		}
		#endregion


		/// <summary>
		/// Loads the control and creates controls.
		/// </summary>
		private void CreateControlHierarchy(bool useDataSource, bool isDesignMode) {

			// If the edition does not include the current mode, the method returns and no child
			// controls are created at all.
			if(!this.EditionContainThisModeCheck(Mode))
				return;
			
			// Check some property that maybe out of limit
			CheckProperties();

            if (PropertySkin.Length > 0)
			{

                //to load from Predefine style
				SkinFileHelper helper = new SkinFileHelper();
				// Skin properties are applied before the FullYear settings and before item
				// creation, so values loaded from the skin file affect everything below.
				helper.GetEventCalendarDefaultProperties(this, helper.GetPropertySkinFile(this, this.PropertySkin));
			}

			AdjustFirstDayOfWeek();

			// In FullYear mode the statistics switches come from the FullYear settings, and the
			// statistics range is widened to include FirstDay through LastDay. It is never
			// narrowed.
			if(this.Mode == CalendarMode.FullYear)
			{
				this.EnableDayStatistics = this.FullYear.ShowDayStatistics;
				this.EnableWeekStatistics = this.FullYear.ShowWeekStatistics;
				this.EnableMonthStatistics = this.FullYear.ShowMonthStatistics;

				bool showAnyStatistics = this.EnableDayStatistics || this.EnableWeekStatistics || this.EnableMonthStatistics;
				
				if(showAnyStatistics)
				{				

					if(this.FirstDay < this.StatisticsFirstDay)
						StatisticsFirstDay = FirstDay;
					if(this.LastDay > this.StatisticsLastDay)
						StatisticsLastDay = LastDay;

				}
			}

				// In ResourceDay mode resource controls are created first, so they come before the
				// calendar item controls in Controls.
				if(this.Mode == CalendarMode.ResourceDay)
				{
					this.CreateResourceItems(useDataSource);
				}
				this.CreateCalendarItems(useDataSource);
				
				// The cell bob control is created only when a template is available.
				ITemplate template = GetBobTemplateForCell();

				
				if(template != null)
				{
					cellBob = new CellBob();
					cellBob.Controls.Clear();
					template.InstantiateIn(cellBob);
					this.Controls.Add(cellBob);


				}
				

				// Hidden fields
				_SelectedStartDate = new System.Web.UI.HtmlControls.HtmlInputHidden();
				_SelectedEndDate = new System.Web.UI.HtmlControls.HtmlInputHidden();
				_SelectedResourceValue = new System.Web.UI.HtmlControls.HtmlInputHidden();
				_SelectedGroupIndexes = new System.Web.UI.HtmlControls.HtmlInputHidden();

				// The four hidden inputs are created again on every call and are appended after
				// the item, resource and cell-bob controls.
				this.Controls.Add(_SelectedStartDate);
				this.Controls.Add(_SelectedEndDate);
				this.Controls.Add(_SelectedResourceValue);
				this.Controls.Add(_SelectedGroupIndexes);

				// Holidays are loaded only on a data-bound pass.
				if(useDataSource)
					this.FillHolidayItems();

		}



		/// <summary>
		/// Returns the items whose range covers VisibleDate, with the same date used as both ends
		/// of the scope.
		/// </summary>
		private System.Collections.ArrayList GetVisibleDateItems(System.Collections.IList itemsTodo)
		{
			return Util.ItemData.GetItemsByDateScope(itemsTodo, VisibleDate, VisibleDate, false);
		}



		#endregion

		#region postback
		/// <summary>
		/// Each argument is a name prefix followed by comma-separated values. The prefix is tested
		/// with StartsWith, and the first branch that matches handles it.
		/// </summary>
		protected override void RaisePostBackEvent(string eventArgument)
		{

			if(eventArgument != null)
			{
				if(eventArgument.StartsWith("WeekClicked"))
				{// WeekClicked, 13, 28-08-1980
					// For "WeekClicked,13,d", the text after the first comma is "13,d"; the part
					// before its comma becomes week 13 and the rest is parsed as the date with
					// DateTimeFormat.
					string str = eventArgument.Substring(eventArgument.IndexOf(",")+1);
					int week = Convert.ToInt32(str.Substring(0,str.IndexOf(",")));
					string dateStr = str.Substring(str.IndexOf(",")+1);
					WeekClickedEventArgs args = new WeekClickedEventArgs(week, Convert.ToDateTime(dateStr, this.DateTimeFormat));
					
					this.OnWeekClicked(args);
				}
				else if(eventArgument.StartsWith("DayClicked"))
				{// DayClicked, 28-08-1980
					string str = eventArgument.Substring(eventArgument.IndexOf(",")+1);
					DateEventArgs args = new DateEventArgs(Convert.ToDateTime(str, this.DateTimeFormat));
				
					this.OnDayClicked(args);
				}
				else if(eventArgument.StartsWith("NewLinkClicked"))
				{// NewLinkClicked, 28-08-1980
					string str = eventArgument.Substring(eventArgument.IndexOf(",")+1);
					DateEventArgs args = new DateEventArgs(Convert.ToDateTime(str, this.DateTimeFormat));
					
					this.OnNewLinkClicked(args);
				}
				else if(eventArgument.StartsWith("ResourceNewLinkClicked"))
				{// ResourceNewLinkClicked, 1, 28-08-1980
					string str = eventArgument.Substring(eventArgument.IndexOf(",")+1);
					int index = str.IndexOf(",");
					int indexOfResource = Convert.ToInt32(str.Substring(0, index));
					string dateStr = str.Substring(index+1);
					// The number is a position in InnerResourceItems, so the resource is found by
					// list order, not by value.
					ResourceDateEventArgs args = new ResourceDateEventArgs(Convert.ToDateTime(dateStr, this.DateTimeFormat), this.InnerResourceItems[indexOfResource]);
					this.OnResourceNewLinkClicked(args);
				}
				else if(eventArgument.StartsWith("ResourceHourClicked"))
				{// ResourceHourClicked, 1, 28-08-1980 8
					string str = eventArgument.Substring(eventArgument.IndexOf(",")+1);
					int index = str.IndexOf(",");
					int indexOfResource = Convert.ToInt32(str.Substring(0, index));
					string dateStr = str.Substring(index+1);
					ResourceDateEventArgs args = new ResourceDateEventArgs(Convert.ToDateTime(dateStr, this.DateTimeFormat), this.InnerResourceItems[indexOfResource]);
					this.OnResourceHourClicked(args);
				}
				else if(eventArgument.StartsWith("HourClicked"))
				{// HourClicked, 28-08-1980 8
					string str = eventArgument.Substring(eventArgument.IndexOf(",")+1);
					DateEventArgs args = new DateEventArgs(Convert.ToDateTime(str, this.DateTimeFormat));
					this.OnHourClicked(args);
				}
				else if(eventArgument.StartsWith("PrevNext"))
				{
					string str = eventArgument.Substring(eventArgument.IndexOf(",")+1);
					PrevNextClickedEventArgs args = new PrevNextClickedEventArgs(Convert.ToDateTime(str, this.DateTimeFormat), this.VisibleDate);

					this.OnPrevNextClicked(args);
				}
					// Mode, FullYear
				else if(eventArgument.StartsWith("Mode"))
				{
					// The text after the four-letter prefix is compared with the mode names, so
					// "ModeWeek" gives "Week". The event carries the requested mode and the
					// current one.
					string str = eventArgument.Substring(4);
					ModeChangedEventArgs args = null;
					switch(str)
					{
						case "FullYear":
							args = new ModeChangedEventArgs(CalendarMode.FullYear, this.Mode);
							break;
						case "Year":
							args = new ModeChangedEventArgs(CalendarMode.Year, this.Mode);
							break;
						case "MultiMonths":
							args = new ModeChangedEventArgs(CalendarMode.MultiMonths, this.Mode);
							break;
						case "Month":
							args = new ModeChangedEventArgs(CalendarMode.Month, this.Mode);
							break;
						case "Week":
							args = new ModeChangedEventArgs(CalendarMode.Week, this.Mode);
							break;
						case "WorkWeek":
							args = new ModeChangedEventArgs(CalendarMode.WorkWeek, this.Mode);
							break;
						case "OutlookWeek":
							args = new ModeChangedEventArgs(CalendarMode.OutlookWeek, this.Mode);
							break;
						case "ResourceDay":
							args = new ModeChangedEventArgs(CalendarMode.ResourceDay, this.Mode);
							break;
						case "Day":
							args = new ModeChangedEventArgs(CalendarMode.Day, this.Mode);
							break;
						case "GridDay":
							args = new ModeChangedEventArgs(CalendarMode.GridDay, this.Mode);
							break;
						case "Timeline":					
							args = new ModeChangedEventArgs(CalendarMode.Timeline, this.Mode);
							break;
						case "TimelinePro":					
							args = new ModeChangedEventArgs(CalendarMode.TimelinePro, this.Mode);
							break;
					}

					this.OnModeChanged(args);
		

				}
					// MonthClicked, 200810
				else if(eventArgument.StartsWith("MonthClicked"))
				{
					// The month argument is the yyyymm key that the Year and FullYear views post, a
					// fixed four-digit year followed by the month, as in "MonthClicked,200810".
					string year = eventArgument.Substring(eventArgument.IndexOf(",")+1, 4);
					// For "MonthClicked,yyyymm", the comma is at index 12: the year is the four
					// characters starting at 13, and the month is everything from index 17 on.
					string month = eventArgument.Substring(eventArgument.IndexOf(",")+5);
					
					MonthClickedEventArgs args = new MonthClickedEventArgs(Convert.ToInt32(year), Convert.ToInt32(month));
					this.OnMonthClicked(args);
				}
					// NavCalendarClicked, 28-8-1980
				else if(eventArgument.StartsWith("NavCalendarClicked"))
				{
					string s = eventArgument.Substring(eventArgument.IndexOf(",")+1);
					DateEventArgs args = new DateEventArgs(Convert.ToDateTime(s, this.DateTimeFormat));

					this.OnNavCalendarClicked(args);
				}
					// TimelineStartDateClicked, 28-8-1980
					
				else if(eventArgument.StartsWith("TimelineStartDateClicked"))
				{
					string s = eventArgument.Substring(eventArgument.IndexOf(",")+1);
					DateEventArgs args = new DateEventArgs(Convert.ToDateTime(s, this.DateTimeFormat));

					this.OnTimelineStartDateClicked(args);
				}


					// EventChanged, CalendarItem.InnerIndex, ResoceItem.ResourceValue(could be empty), StartDate, EndDate
				else if(eventArgument.StartsWith("EventChanged"))
				{
					// The argument is split on every comma: field 1 is the inner index, 2 the
					// resource value, and 3 and 4 are the client start and end dates.
					string[] tmp = eventArgument.Split(',');

					// initialize parameters to be passed and raise event
					CalendarItem cal = null;
					ResourceItem resource = null;
					DateTime startDate;
					DateTime endDate;

					// Either lookup returns null when nothing matches, and the event is still
					// raised with that null.
					cal = this.GetItemByInnerIndex(Convert.ToInt32(tmp[1]));
					resource = this.GetResourceByResourceValue(tmp[2]);
					// The client dates use '-' as their separator and are read through
					// GetClientDate with this.Calendar.
					startDate = Util.DateTimeUtil.GetClientDate(tmp[3], new char[] {'-'}, this.Calendar);
					endDate = Util.DateTimeUtil.GetClientDate(tmp[4], new char[] {'-'}, this.Calendar);
					
					EventChangedEventArgs args = new EventChangedEventArgs(cal, startDate, endDate, resource);

					this.OnEventChanged(args);
				}
		}
	}


		/// <summary>
		/// Gets item by the inner index, which is rendered to a hidden field everytime an event is clicked.
		/// </summary>
		private CalendarItem GetItemByInnerIndex(int innerIndex)
		{
			// Linear search over InnerItems; the first item with a matching InnerIndex wins, and
			// null means none matched.
			foreach(CalendarItem item in this.InnerItems)
			{
				if(item.InnerIndex == innerIndex)
					return item;
			}
			return null;
		}

		private ResourceItem GetResourceByResourceValue(string resourceValue)
		{
			// The resource value is compared with ordinal string equality. The first match is
			// returned, or null if none matches.
			foreach(ResourceItem item in this.InnerResourceItems)
			{
				if(item.ResourceValue == resourceValue)
					return item;
			}
			return null;
		}
		#endregion



		internal void CreateDesignControls()
		{
			// Builds the design-time view without data binding, so the Inner* collections are used
			// and holidays are not loaded.
			CreateControlHierarchy(false, true);
		}

		#region Bubble Event
		/// <summary>
		/// New custom method to bubble up events
		/// </summary>
		protected override bool OnBubbleEvent(object source, EventArgs e)
		{	
			// Each of the three command types raises its own event and returns true, which stops
			// bubbling. Any other event returns false and keeps rising.
			bool bCatch = false;

			

			if(e is CalendarCommandEventArgs)
			{
				CalendarCommandEventArgs args = (CalendarCommandEventArgs)e;
				this.OnItemCommand(args);
				bCatch = true;
			}
			
			else if(e is ResourceCommandEventArgs)
			{
				ResourceCommandEventArgs args = (ResourceCommandEventArgs) e;
				this.OnResourceItemCommand(args);
				bCatch = true;
			}
			
			else if(e is CellBobCommandEventArgs) {
				CellBobCommandEventArgs args = (CellBobCommandEventArgs) e;
				// A cell bob command is filled with the current selection before it is raised.
				args.SelectedStartDate = this.SelectedStartDate;
				args.SelectedEndDate = this.SelectedEndDate;
				args.Resource = this.SelectedResourceItem;
				if(this.SelectedGroupIndexes.Length > 0)
				{
					foreach(string i in this.SelectedGroupIndexes)
					{
						// Each selected group index is a key into timelineproGroupIndexNames,
						// which CreateCalendarItems clears at the start of each build.
						args.GroupNames.Add(timelineproGroupIndexNames[i]);
					}
				}

				this.OnCellBobCommand(args);
				bCatch = true;
			}

			return bCatch;
		}
		#endregion
	}
}
