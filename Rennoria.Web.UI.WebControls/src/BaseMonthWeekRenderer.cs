using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using System.Text;

namespace Rennoria.Web.UI.WebControls
{
  /// <summary>
  /// Renders calendar in Month, Week or WorkWeek.
  /// </summary>
  internal class BaseMonthWeekRenderer : BaseEventCalendarRenderer
  {
    private bool _HasCellBorder = false;

    private BorderDirection _BorderDirection = BorderDirection.Horizontal;

    /// <summary>
    /// _firstDisplayDayOfMonth is a cache.
    /// Cache the first display day of one.
    /// </summary>
    private Hashtable firstDisplayDayOfMonth = null;

    /// <summary>
    /// _dayStatistics is a cache.
    /// Cache the day statistics.
    /// </summary>
    private Hashtable DayStatistics = null;

    /// <summary>
    /// Constructor, set the parent EventCalendar
    /// </summary>
    /// <param name="parent"></param>
    public BaseMonthWeekRenderer(EventCalendar parent) : base(parent)
    {
      //init DayStatistics.
      if(this.MonthWeek.ShowDayStatistics)
      {
        DayStatistics = Util.GetDayStatistics(this.ParentEventCalendar.InnerItems, 
          this.DisplayFirstDay, this.DisplayLastDay, this.DateTimeFormat);
      }
    }

    #region public Properties

    /// <summary>
    /// Gets or sets if show border for a cell
    /// </summary>
    public bool HasCellBorder
    {
      get { return _HasCellBorder; }
      set { _HasCellBorder = value; }
    }

    #endregion

    #region protected Properties

    /// <summary>
    /// Gets or sets border direction
    /// </summary>
    public BorderDirection BorderDirection
    {
      get { return _BorderDirection; }
      set { _BorderDirection = value; }
    }

    /// <summary>
    /// Gets MonthWeek property of parent.
    /// </summary>
    protected MonthWeekProperties MonthWeek
    {
      get
      {
        return ParentEventCalendar.MonthWeek;
      }
    }

    /// <summary>
    /// Gets MultiMonths property of parent.
    /// </summary>
    protected MultiMonthsProperties MultiMonths
    {
      get
      {
        return ParentEventCalendar.MultiMonths;
      }
    }

    /// <summary>
    /// Gets OutlookWeek property of parent.
    /// </summary>
    protected OutlookWeekProperties OutlookWeek
    {
      get
      {
        return ParentEventCalendar.OutlookWeek;
      }
    }

    /// <summary>
    /// Whether show a week header cell in every row
    /// </summary>
    protected bool ShowWeekColumn
    {
      get{
          return (Mode == CalendarMode.Month || Mode == CalendarMode.MultiMonths || 
            (Mode == CalendarMode.Week && ParentEventCalendar.Week.DisplayWeeks > 1))
            && MonthWeek.ShowWeekOfYear;
      }
    }

    /// <summary>
    /// Shows scrllbars is day cells if true
    /// </summary>
    protected bool ShowCellScrollbars
    {
      get
      {
        switch (Mode)
        {
        case CalendarMode.Month:
        case CalendarMode.MultiMonths:
        case CalendarMode.Week:
          return MonthWeek.ShowCellScrollbars;
        default:
          return false;
        }
      }
    }

    /// <summary>
    /// Gets max items to be displayed.
    /// </summary>
    protected int MaxDisplayItems
    {
      get
      {
        switch (Mode)
        {
        case CalendarMode.Month:
        case CalendarMode.MultiMonths:
        case CalendarMode.Week:
          return MonthWeek.MaxDisplayItems;
        default:
          return -1;
        }
      }
    }

    /// <summary>
    /// Gets max items for a cell of Saturday or Sunday.
    /// </summary>
    protected int StackWeekendMaxDisplayItems
    {
      get
      {
        // The stacked weekend cell is split in half, so it gets half the item limit minus one row
        // for the header. The result is floored at 1. For example, a MaxDisplayItems of 6 gives
        // 6/2-1 = 2, and a MaxDisplayItems of 2 gives 0, which is raised to 1. The value is -1,
        // meaning no limit, whenever MaxDisplayItems is not positive.
        if(MaxDisplayItems > 0)
          return Util.GetSafeNumber(MaxDisplayItems / 2 - 1, 1);
        return -1;
      }
    }

    /// <summary>
    /// Stack the cells of weekdays and weekend
    /// </summary>
    protected bool StackWeekendDays
    {
      get{
        switch(Mode)
        {
          case CalendarMode.Month:
          case CalendarMode.MultiMonths:
          case CalendarMode.Week:
            return MonthWeek.StackWeekendDays;
          default:
            return false;
        }
      }
    }

    /// <summary>
    /// Whether render title
    /// </summary>
    protected bool RenderTitle
    {
      get
      {
        switch (Mode)
        {
        case CalendarMode.Month:
        case CalendarMode.MultiMonths:
        case CalendarMode.Week:
          return true;
        default:
          return false;
        }
      }
    }

    /// <summary>
    /// Gets the minimal rows of items which should be ensured in weekday.
    /// </summary>
    protected int MinimalRows
    {
      // Integer division. A CellHeight of 100 with an event bar height of 18 gives 5 rows.
      get { return MonthWeek.CellHeight / ParentEventCalendar.Eventbar.Height; }
    }

    /// <summary>
    /// Gets the minimal rows of items which should be ensured in weekend day.
    /// </summary>
    protected int StackWeekendMinimalRows
    {
      // Each stacked weekend half gets half the cell height. A CellHeight of 100 with a bar height
      // of 18 gives 100/36 = 2 rows.
      get { return MonthWeek.CellHeight / (2 * ParentEventCalendar.Eventbar.Height); } 
    }

    /// <summary>
    /// Gets hashtable of first display day of month. It's a cache.
    /// </summary>
    private Hashtable FirstDisplayDayOfMonth
    {
      get
      {
        if(firstDisplayDayOfMonth == null)
        {
          firstDisplayDayOfMonth = new Hashtable();
        }
        return firstDisplayDayOfMonth;
      }
    }

    /// <summary>
    /// Gets the cell spans to be fill with last month if ShowCurrentMonthDaysOnly
    /// is true.
    /// </summary>
    private int LastMonthCellSpan
    {
      get
      {
        if(!MonthWeek.ShowCurrentMonthDaysOnly)
          return 0;
        int num;
        // Whole days between the first display day and the first data day. For example, if the
        // display starts on the 28th and the first data day is the 1st of a 31-day month, this
        // gives 4.
        num = FirstDataDay.Date.Subtract(DisplayFirstDay.Date).Days;

        if(StackWeekendDays)
        {
          // With stacked weekends, display days 0–4 are single columns and days 5–6 share column
          // 5. So a gap that reaches past day 4 is capped at 5 columns.
          DateTime temp = Calendar.AddDays(DisplayFirstDay, 4);
          if(FirstDataDay.Date > temp.Date)
          {
            num = 5;
          }
        }
        return num;
      }
    }

    /// <summary>
    /// Gets the cell spans to be fill with next month if ShowCurrentMonthDaysOnly
    /// is true.
    /// </summary>
    private int NextMonthCellSpan
    {
      get
      {
        if(!MonthWeek.ShowCurrentMonthDaysOnly)
          return 0;
        int num;
        num = DisplayLastDay.Date.Subtract(LastDataDay.Date).Days;
        if(StackWeekendDays)
        {
          num --;
          // If the last data day falls on the stacked Saturday or Sunday, column 5 holds data and
          // no trailing filler is needed.
          DateTime temp = Calendar.AddDays(DisplayLastDay, -2);
          if(LastDataDay.Date > temp.Date)
          {
            num = 0;
          }
        }
        if(num < 0)
        {
          num = 0;
        }
        return num;
      }
    }

    /// <summary>
    /// Gets week header style.
    /// </summary>
    protected TableItemStyle WeekHeaderStyle
    {
      get
      {
        TableItemStyle style = new TableItemStyle();
        style.CssClass = "qwsec_MW_WeekHeader";
        style.HorizontalAlign = HorizontalAlign.Center;
        style.CopyFrom(MonthWeek.WeekHeaderStyle);
        return style;
      }
    }

    /// <summary>
    /// Gets the day header style.
    /// </summary>
    protected TableItemStyle DayHeaderStyle
    {
      get
      {
        TableItemStyle style = new TableItemStyle();
        style.CssClass = "qwsec_MW_DayHeader";
        style.CopyFrom(MonthWeek.DayHeaderStyle);
        return style;
      }
    }

    /// <summary>
    /// Gets the style for cell of selected date.
    /// </summary>
    private TableItemStyle SelectedDayStyle
    {
      get
      {
        // The style is built from DayStyle first, then the class name, then the user's
        // SelectedDayStyle. Each CopyFrom overwrites the values that were set before it, so later
        // sources win.
        TableItemStyle style = new TableItemStyle();
        style.CopyFrom(DayStyle);
        style.CssClass = "qwsec_MW_SelectedDay";
        style.CopyFrom(MonthWeek.SelectedDayStyle);
        return style;
      }  
    }

    /// <summary>
    /// Gets the style for header cell of selected date.
    /// </summary>
    private TableItemStyle SelectedDayHeaderStyle
    {
      get
      {
        TableItemStyle style = new TableItemStyle();
        style.CopyFrom(DayHeaderStyle);
        style.CssClass = "qwsec_MW_SelectedDayHeader";
        style.CopyFrom(MonthWeek.SelectedDayHeaderStyle);  
        return style;
      }  
    }

    /// <summary>
    /// Gets the style of cell.
    /// </summary>
    protected TableItemStyle DayStyle
    {
      get
      {
        TableItemStyle style = new TableItemStyle();
        style.CssClass = "qwsec_MW_Day";
        style.CopyFrom(MonthWeek.DayStyle);
        
        return style;
      }
    }

    /// <summary>
    /// Gets the style of today cell.
    /// </summary>
    protected TableItemStyle TodayStyle
    {
      get
      {
        TableItemStyle style = new TableItemStyle();
        style.CssClass = "qwsec_MW_Today";
        style.CopyFrom(MonthWeek.TodayStyle);
        return style;
      }
    }

    /// <summary>
    /// Gets today's header style.
    /// </summary>
    protected TableItemStyle TodayHeaderStyle
    {
      get
      {
        TableItemStyle style = new TableItemStyle();
        style.CssClass = "qwsec_MW_TodayHeader";
        style.CopyFrom(MonthWeek.TodayHeaderStyle);
        return style;
      }
    }

    /// <summary>
    /// Gets weekend's style.
    /// </summary>
    protected TableItemStyle WeekendStyle
    {
      get
      {
        TableItemStyle style = new TableItemStyle();
        style.CssClass = "qwsec_MW_Weekend";
        style.CopyFrom(MonthWeek.WeekendStyle);
        return style;
      }
    }

    /// <summary>
    /// Gets weekend's header style. 
    /// </summary>
    protected TableItemStyle WeekendHeaderStyle
    {
      get
      {
        TableItemStyle style = new TableItemStyle();
        style.CssClass = "qwsec_MW_WeekendHeader";
        style.CopyFrom(MonthWeek.WeekendHeaderStyle);
        return style;
      }
    }

    /// <summary>
    /// Gets other month's style.
    /// </summary>
    protected TableItemStyle OtherMonthDayStyle
    {
      get
      {
        TableItemStyle style = new TableItemStyle();
        style.CssClass = "qwsec_MW_OtherMonthDay";
        style.CopyFrom(MonthWeek.OtherMonthDayStyle);
        
        return style;
      }
    }

    /// <summary>
    /// Gets other month's header style.
    /// </summary>
    protected TableItemStyle OtherMonthDayHeaderStyle
    {
      get
      {
        TableItemStyle style = new TableItemStyle();
        style.CssClass = "qwsec_MW_OtherMonthDayHeader";
        style.CopyFrom(MonthWeek.OtherMonthDayHeaderStyle);
        return style;
      }
    }

    /// <summary>
    /// Gets special day's style.
    /// </summary>
    protected TableItemStyle SpecialDayStyle
    {
      get
      {
        TableItemStyle style = new TableItemStyle();
        style.CssClass = "qwsec_MW_SpecialDay";
        style.CopyFrom(MonthWeek.SpecialDayStyle);
        return style;
      }
    }

    /// <summary>
    /// Gets special day's header styple.
    /// </summary>
    protected TableItemStyle SpecialDayHeaderStyle
    {
      get
      {
        TableItemStyle style = new TableItemStyle();
        style.CssClass = "qwsec_MW_SpecialDayHeader";
        style.CopyFrom(MonthWeek.SpecialDayHeaderStyle);
        return style;
      }
    }

    /// <summary>
    /// Gets holiday's style.
    /// </summary>
    protected TableItemStyle HolidayStyle
    {
      get
      {
        TableItemStyle style = new TableItemStyle();
        style.CssClass = "qwsec_MW_Holiday";
        style.CopyFrom(MonthWeek.HolidayStyle);
        return style;
      }
    }

    /// <summary>
    /// Gets holiday's header style.
    /// </summary>
    protected TableItemStyle HolidayHeaderStyle
    {
      get
      {
        TableItemStyle style = new TableItemStyle();
        style.CssClass = "qwsec_MW_HolidayHeader";
        style.CopyFrom(MonthWeek.HolidayHeaderStyle);
        return style;
      }
    }

    /// <summary>
    /// Gets style of cell of highlight in 
    /// MultiMonths.HighlightMode
    /// </summary>
    protected TableItemStyle HighlightStyle
    {
      get
      {
        TableItemStyle style = new TableItemStyle();
        style.CopyFrom(DayStyle);
        style.CssClass = "qwsec_MW_Highlight";
        style.CopyFrom(MultiMonths.HighlightStyle);
        return style;
      }
    }

    /// <summary>
    /// Gets style of day cell of other months but OtherMonthDayStyle in
    /// MultiMoths mode.
    /// </summary>
    protected TableItemStyle OtherMonthDayAlterStyle
    {
      get
      {
        TableItemStyle style = new TableItemStyle();
        style.CopyFrom(DayStyle);
        style.CssClass = "qwsec_MW_OtherMonthDayAlter";
        style.CopyFrom(MultiMonths.OtherMonthDayAlterStyle);
        return style;
      }
    }

    /// <summary>
    /// Gets style of day header of other months but OtherMonthDayHeaderStyle in
    /// MultiMoths mode.
    /// </summary>
    protected TableItemStyle OtherMonthDayHeaderAlterStyle
    {
      get
      {
        TableItemStyle style = new TableItemStyle();
        style.CopyFrom(DayHeaderStyle);
        style.CssClass = "qwsec_MW_OtherMonthDayHeaderAlter";
        style.CopyFrom(MultiMonths.OtherMonthDayHeaderAlterStyle);
        return style;
      }
    }

    #endregion

    #region methods for day cell style

    /// <summary>
    /// Gets the style of a specified date.
    /// </summary>
    /// <returns>The style.</returns>
    protected TableItemStyle GetCellStyle(DateTime date)
    { 
      TableItemStyle style = new TableItemStyle();

      // MergeWith only fills values that are still unset. That makes the earliest merge win. The
      // priority order is: selected, today, highlight or other month, special day, holiday,
      // weekend, and finally the plain day style.
      if(date.Date == SelectedDate.Date)
      {
        style.MergeWith(SelectedDayStyle);
      }
      if(date == TodaysDate)
      {
        style.MergeWith(TodayStyle);
      }

      if(Mode == CalendarMode.Month || Mode == CalendarMode.MultiMonths || Mode == CalendarMode.Week)
      {
        bool alterColor = false;
        // Months are numbered on one linear scale (year*12 + month), so the distance between two
        // months can be measured across year boundaries. For example, Dec 2023 compared with Jan
        // 2024 gives a diff of 1.
        int monthIndex = Calendar.GetYear(date) * 12 + Calendar.GetMonth(date);
        int monthIndex2 = Calendar.GetYear(VisibleDate) * 12 + Calendar.GetMonth(VisibleDate);
        int diff = Math.Abs(monthIndex - monthIndex2);
        // An even, non-zero month distance selects the alternate other-month style. Months 2 or 4
        // away from the visible month alternate in colour with months 1 or 3 away.
        double mod = Math.IEEERemainder(diff, 2);
        if(diff > 0 && mod == 0)
        {
          alterColor = true;
        }

        if(Mode == CalendarMode.MultiMonths)
        {
          if((MultiMonths.HighlightMode == HighlightMode.Month 
            && Calendar.GetMonth(date) == Calendar.GetMonth(TodaysDate))
            || (MultiMonths.HighlightMode == HighlightMode.Week
            && Util.DateTimeUtil.IsSameWeek(TodaysDate, date, DateTimeFormat.FirstDayOfWeek, Calendar)))
          {
            style.MergeWith(HighlightStyle);
          }
          else if(diff > 0)
          {
            if(!alterColor)
              style.MergeWith(OtherMonthDayStyle);
            else
              style.MergeWith(OtherMonthDayAlterStyle);
          }
        }
        else if(diff > 0)
        {
          if(!alterColor)
            style.MergeWith(OtherMonthDayStyle);
          else
            style.MergeWith(OtherMonthDayAlterStyle);
        }
      }
      if(Util.DateTimeUtil.IsSpecialDay(date, MonthWeek.SpecialDaysByWeek, Calendar))
      {
        style.MergeWith(SpecialDayStyle);
      }
      if(Util.DateTimeUtil.IsHoliday(date, ParentEventCalendar.InnerHolidayItems, 
        DateTimeFormat))
      {
        style.MergeWith(HolidayStyle);
      }
      if(Calendar.GetDayOfWeek(date) == DayOfWeek.Sunday 
        || Calendar.GetDayOfWeek(date) == DayOfWeek.Saturday)
      {
        style.MergeWith(WeekendStyle);
      }
      style.MergeWith(DayStyle);
      return style;
    }

    /// <summary>
    /// Gets the style of cell header of specified date.
    /// </summary>
    /// <returns>style</returns>
    protected TableItemStyle GetCellHeaderStyle(DateTime date)
    { 
      TableItemStyle style = new TableItemStyle();
      // This follows the same merge priority as GetCellStyle, so header and cell styling stay
      // consistent.
      if(date.Date == SelectedDate.Date)
      {
        style.MergeWith(SelectedDayHeaderStyle);
      }
      if(date == TodaysDate)
      {
        style.MergeWith(TodayHeaderStyle);
      }

      if(Mode == CalendarMode.Month || Mode == CalendarMode.MultiMonths || Mode == CalendarMode.Week)
      {
        bool alterColor = false;
        int monthIndex = Calendar.GetYear(date) * 12 + Calendar.GetMonth(date);
        int monthIndex2 = Calendar.GetYear(VisibleDate) * 12 + Calendar.GetMonth(VisibleDate);
        int diff = Math.Abs(monthIndex - monthIndex2);
        double mod = Math.IEEERemainder(diff, 2);
        if(diff > 0 && mod == 0)
        {
          alterColor = true;
        }

        if(Mode == CalendarMode.MultiMonths)
        {
          if((MultiMonths.HighlightMode == HighlightMode.Month 
            && Calendar.GetMonth(date) == Calendar.GetMonth(TodaysDate))
            || (MultiMonths.HighlightMode == HighlightMode.Week
            && Util.DateTimeUtil.IsSameWeek(TodaysDate, date, DateTimeFormat.FirstDayOfWeek, Calendar)))
          {
            // Highlighted headers in MultiMonths get the plain day header style. This stops the
            // other-month header style from being applied to them.
            style.MergeWith(DayHeaderStyle);
          }
          else if(diff > 0)
          {
            if(!alterColor)
              style.MergeWith(OtherMonthDayHeaderStyle);
            else
              style.MergeWith(OtherMonthDayHeaderAlterStyle);
          }
        }
        else if(diff > 0)
        {
          if(!alterColor)
            style.MergeWith(OtherMonthDayHeaderStyle);
          else
            style.MergeWith(OtherMonthDayHeaderAlterStyle);
        }
      }
      if(Util.DateTimeUtil.IsSpecialDay(date, MonthWeek.SpecialDaysByWeek, Calendar))
      {
        style.MergeWith(SpecialDayHeaderStyle);
      }
      if(Util.DateTimeUtil.IsHoliday(date, ParentEventCalendar.InnerHolidayItems, 
        DateTimeFormat))
      {
        style.MergeWith(HolidayHeaderStyle);
      }
      if(Calendar.GetDayOfWeek(date) == DayOfWeek.Sunday 
        || Calendar.GetDayOfWeek(date) == DayOfWeek.Saturday)
      {
        style.MergeWith(WeekendHeaderStyle);
      }
      style.MergeWith(DayHeaderStyle);
      
      return style;
    }

    #endregion

    #region methods for stack weekend

    /// <summary>
    /// Split weekItems to sundayItems and weekItems.
    /// </summary>
    private void SplitWeekItems(ref ArrayList weekItems, ref ArrayList sundayItems,
      DateTime sunday)
    { 
      // Items that both start and end on the given Sunday are moved to sundayItems. Multi-day
      // items stay in weekItems. The weekItems list is rebuilt in place because the caller holds a
      // reference to it.
      ArrayList newWeekItems = new ArrayList();

      foreach(CalendarItem item in weekItems)
      {
        if(item.DisplayStartDate.Date == sunday.Date)
        {
          if(item.DisplayEndDate.Date == sunday.Date)
          {
            sundayItems.Add(item);
            continue;
          }
        }
        newWeekItems.Add(item);
      }
      weekItems.Clear();
      weekItems.AddRange(newWeekItems);
    }

    #endregion

    #region methods for normal render
    /// <summary>
    /// Gets all rows elements for a week row.
    /// </summary>
    /// <param name="weekItems">week items.</param>
    /// <param name="weekStartDate">first date of this week.</param>
    /// <param name="weekEndDate">last date of this week.</param>
    /// <param name="dayColumnSpans">cell column spans of every day</param>
    /// <returns>rows collection</returns>
    public ArrayList GetWeekRows(ArrayList weekItems, DateTime weekStartDate, 
      DateTime weekEndDate, int[] dayColumnSpans)
    {
      ArrayList rows = new ArrayList();
      int renderColumns = RenderColumns;
      
      //Render header row if need
      if(RenderTitle && IndividualCellHeaderRow)
      {
        // When IndividualCellHeaderRow is set, the day headers get their own row ahead of the
        // event rows. Otherwise each header is placed inside its day cell below.
        rows.Add(GetCellHeaderRow(weekStartDate));
      }

      VirtualTableRow tr = new VirtualTableRow();
      rows.Add(tr);


      //Render week header control if need
      TableCell weekTd = null;
      if(ShowWeekColumn)
      {
        weekTd = GetWeekHeaderControl(weekStartDate);
        Util.Render.AddBorderToCell(ParentEventCalendar, weekTd, this.BorderColor, BorderDirection);
        tr.Controls.Add(weekTd);
      }

      TableItemStyle[] cellStyles = new TableItemStyle[renderColumns];
      TableCell[] dayCells = new TableCell[renderColumns];

      for(int i = 0; i < renderColumns; i ++)
      {
        dayCells[i] = new TableCell();
        Util.Render.AddBorderToCell(ParentEventCalendar, dayCells[i], BorderColor, BorderDirection.Vertical);
        tr.Controls.Add(dayCells[i]);
        //in other month, should not display item
        dayCells[i].ColumnSpan = dayColumnSpans[i];
        dayCells[i].RowSpan = 1;
        DateTime cellDate = Calendar.AddDays(weekStartDate, i);
        // Leading days before FirstDataDay are merged into the first cell, and the loop skips over
        // the columns it covers. With a span of 0 the index does not advance past the next column.
        if(cellDate.Date < FirstDataDay.Date)
        {
          int span = LastMonthCellSpan;
          dayCells[0].ColumnSpan = span;
          i += span - 1;
          continue;
        }
        else if(cellDate.Date > LastDataDay.Date)
        {
          // Trailing days after LastDataDay are collapsed into one cell, and the loop ends here.
          int span = NextMonthCellSpan;
          dayCells[i].ColumnSpan = span;
          i = renderColumns;
          continue;
        }
        else
        { 
          cellStyles[i] = GetCellStyle(cellDate);
          dayCells[i].ControlStyle.CopyFrom(cellStyles[i]);
          dayCells[i].VerticalAlign = VerticalAlign.Top;
        }

        if(RenderTitle && !IndividualCellHeaderRow)
        {
          if(cellDate.Date >= FirstDataDay.Date && cellDate.Date <= LastDataDay.Date)
            dayCells[i].Controls.Add(GetCellHeaderControl(cellDate, false, ShowNewLink));
        }
      }

      //Add all event rows.
      if(ShowCellScrollbars)
      {
        rows.AddRange(GetWeekEventRowsWithScrollbars(weekItems, dayCells, cellStyles, dayColumnSpans, weekTd,
          weekStartDate));
      }
      else
      {
        rows.AddRange(GetWeekEventRows(weekItems, ref dayCells, cellStyles, dayColumnSpans, weekTd,
          weekStartDate, weekEndDate));
      }

      return rows;
    }

    /// <summary>
    /// Gets event table in every day cell.
    /// </summary>
    /// <param name="weekItems">week item</param>
    /// <param name="dayCells">day cell of this row</param>
    /// <param name="cellStyles">styles of day cells</param>
    /// <param name="dayColumnSpans">column spans</param>
    /// <param name="weekTd">Cell of week header</param>
    /// <param name="weekStartDate">start date of this week</param>
    /// <returns>rows collection</returns>
    private ArrayList GetWeekEventRowsWithScrollbars(ArrayList weekItems, TableCell[] dayCells,
      TableItemStyle[] cellStyles, int[] dayColumnSpans, TableCell weekTd, DateTime weekStartDate)
    { 
      int renderColumns = RenderColumns;
      // With stacked weekends, "sunday" actually holds display day 5, which is Saturday, and
      // "monday" holds day 6, which is Sunday. Each flag records whether that day falls within the
      // data range.
      DateTime sunday = Calendar.AddDays(weekStartDate, 5).Date;
      DateTime monday = Calendar.AddDays(weekStartDate, 6).Date;
      bool lastSaturdayNeedRender
        = (sunday >= FirstDataDay.Date && sunday <= LastDataDay.Date);
      bool lastSundayNeedRender
        = (monday >= FirstDataDay.Date && monday <= LastDataDay.Date);

      if(StackWeekendDays)
      {
        // Only the five weekday columns are filled in the loop. Stacked column 5 is handled
        // separately below.
        if(lastSundayNeedRender)
          renderColumns = 5;
      }

      ArrayList rows = new ArrayList();
      for(int i = 0; i < renderColumns; i ++)
      {
        DateTime columnDate = Calendar.AddDays(weekStartDate, i).Date;
        if(columnDate >= FirstDataDay.Date)
        {
          if(columnDate <= LastDataDay.Date)
          {
            if(dayCells[i] != null)
            {
              ArrayList columnItems = Util.ItemData.GetItemsByDateScope(weekItems, 
                columnDate, columnDate, true);
              FillItemsToSingleCell(dayCells[i], columnItems, columnDate,
                Unit.Pixel(MonthWeek.CellHeight), true);
              if(MaxDisplayItems > 0 && columnItems.Count > MaxDisplayItems)
              {
                dayCells[i].Controls.Add(GetMoreLinkControlForDay(columnDate));
              }
            }
          }
        }
        if(dayCells[i] != null)
          Util.Render.AddBorderToCell(ParentEventCalendar, dayCells[i], BorderColor, BorderDirection);
      }

      if(StackWeekendDays)
      {
        // Only the Sunday half is in range, for example on the first week of a month that begins
        // on Sunday. In that case Sunday takes the full height of column 5 instead of sharing it.
        if(!lastSaturdayNeedRender && lastSundayNeedRender)
        {
          if(dayCells[5] != null)
          {
            dayCells[5].MergeStyle(GetCellStyle(monday));
            dayCells[5].Controls.Add(GetCellHeaderControl(monday, false, ShowNewLink));
            ArrayList columnItems = Util.ItemData.GetItemsByDateScope(weekItems, 
              monday, monday, true);
            FillItemsToSingleCell(dayCells[5], columnItems, monday,
              Unit.Pixel(MonthWeek.CellHeight), true);
            if(MaxDisplayItems > 0 && columnItems.Count > MaxDisplayItems)
            {
              dayCells[5].Controls.Add(GetMoreLinkControlForDay(monday));
            }
            Util.Render.AddBorderToCell(ParentEventCalendar, dayCells[5], BorderColor, BorderDirection);
          }
        }
        else if(lastSaturdayNeedRender)
        {
          if(lastSundayNeedRender)
          {
            // Each stacked half gets half the cell height less 9 px, with a floor of 10 px. For
            // example, a CellHeight of 100 gives 41 px.
            Unit stackCellHeight = Unit.Pixel(Util.GetSafeNumber((MonthWeek.CellHeight / 2) - 9, 10));
            if(dayCells[5] != null)
            {
              ArrayList columnItems = Util.ItemData.GetItemsByDateScope(weekItems, 
                sunday, sunday, true);
              FillItemsToSingleCell(dayCells[5], columnItems, sunday,
                stackCellHeight, true);
              if(MaxDisplayItems > 0 && columnItems.Count > StackWeekendMaxDisplayItems)
              {
                dayCells[5].Controls.Add(GetMoreLinkControlForDay(sunday));
              }
              Util.Render.AddBorderToCell(ParentEventCalendar, dayCells[5], BorderColor, BorderDirection);
            }

            // Sunday goes on a second row under Saturday. The week header and the five weekday
            // cells are stretched to span both rows. The week header's span is then set to exactly
            // 2.
            VirtualTableRow newRow = new VirtualTableRow();
            rows.Add(newRow);
            IncreaseRowSpan(weekTd);
            if(weekTd != null)
            {
              weekTd.RowSpan = 2;
            }
            for(int i = 0; i < 5; i ++)
            {
              IncreaseRowSpan(dayCells[i]);
            }
            TableCell cell = new TableCell();
            cell.MergeStyle(GetCellStyle(monday));
            Util.Render.AddBorderToCell(ParentEventCalendar, cell, BorderColor, BorderDirection);
            newRow.Controls.Add(cell);
            cell.Controls.Add(GetCellHeaderControl(monday, false, ShowNewLink));
            ArrayList nextWeekItems = Util.ItemData.GetItemsByDateScope(weekItems, 
              monday, monday, true);
            FillItemsToSingleCell(cell, nextWeekItems, monday,
              stackCellHeight, true);
            if(MaxDisplayItems > 0 && nextWeekItems.Count > StackWeekendMaxDisplayItems)
            {
              cell.Controls.Add(GetMoreLinkControlForDay(monday));
            }
          }
        }
      }
      return rows;
    }

    /// <summary>
    /// Fill event items to one cell, if hasScrollbars is true, a scroll panel
    /// will be added
    /// </summary>
    /// <param name="container">cell</param>
    /// <param name="cellItems">items to be filled in this cell</param>
    /// <param name="cellDate">date of this cell</param>
    /// <param name="cellHeight">height of this cell</param>
    /// <param name="hasScrollbars">if add scroll panel</param>
    private void FillItemsToSingleCell(TableCell container, ArrayList cellItems, DateTime cellDate, Unit cellHeight,
      bool hasScrollbars)
    { 
      // Items are sorted first, so truncating to MaxDisplayItems keeps the earliest rows in sort
      // order.
      IComparer itemComparer = new HorizontalCalendarItemComparer();
      Util.ItemData.GetSortedHorizontalItems(ref cellItems, itemComparer);

      //Get the right items according to the max display item number
      int itemCount = cellItems.Count;
      if(MaxDisplayItems > 0)
      {
        if(itemCount > MaxDisplayItems)
        {
          cellItems.RemoveRange(MaxDisplayItems, itemCount - MaxDisplayItems);
        }
      }

      VirtualTable standardEventTable = new VirtualTable();
      standardEventTable.Width = Unit.Percentage(100);
      
      foreach(CalendarItem row in cellItems)
      {
        VirtualTableRow rows = new VirtualTableRow();
        // The control that is added is the shared instance from InnerItems, looked up by
        // InnerIndex, rather than the row copy taken from the filtered list.
        CalendarItem item = ParentEventCalendar.InnerItems[row.InnerIndex];
        rows.Controls.Add(item);
        standardEventTable.Controls.Add(rows);
      }

      //For fill rest space
      VirtualTableRow fillSpaceRow = new VirtualTableRow();
      TableCell fillSpaceTd = new TableCell();
      fillSpaceTd.Height = Unit.Percentage(100);
      fillSpaceRow.Controls.Add(fillSpaceTd);
      standardEventTable.Controls.Add(fillSpaceRow);

      if(hasScrollbars)
      {
        Panel routinePanel = GetScrollPanel(cellHeight, Unit.Percentage(100));
        routinePanel.Controls.Add(standardEventTable);
        container.Controls.Add(routinePanel);
      }
      else
        container.Controls.Add(standardEventTable);

      if(cellDate >= FirstDataDay && cellDate <= LastDataDay)
      {
        ControlEventArgs args = new ControlEventArgs(WhichControl.MonthWeek_Cell,
          fillSpaceTd, null, cellDate.ToString(DateTimeFormat));
        ParentEventCalendar.OnControlCreated(args);
      }
    }

    /// <summary>
    /// Gets event tables in every day cell.
    /// </summary>
    /// <param name="weekItems">items of this week</param>
    /// <param name="dayCells">dayCells array of this week</param>
    /// <param name="cellStyles">styles for day cells</param>
    /// <param name="dayColumnSpans">column spans</param>
    /// <param name="weekTd">Cell of the header of this week</param>
    /// <param name="weekStartDate">start date of this week</param>
    /// <param name="weekEndDate">end date of this week</param>
    /// <returns>rows</returns>
    private ArrayList GetWeekEventRows(ArrayList weekItems, ref TableCell[] dayCells,
      TableItemStyle[] cellStyles, int[] dayColumnSpans, TableCell weekTd,
      DateTime weekStartDate, DateTime weekEndDate)
    { 
      ArrayList rows = new ArrayList();

      VirtualTableRow tr = null;

      int columns = RenderColumns;//the max column number
      int fillColumns = columns;//the current column number to be filled

      int lastRow = 0;
      int lastSundayLastRow = 0;

      //if stack weekend days
      bool stackWeekend = StackWeekendDays;
      
      DateTime sunday = weekEndDate.Date;
      DateTime fivedayDate = Calendar.AddDays(sunday, -1);
      // If the week ends before the stacked weekend holds any data, stacking is turned off for
      // this row.
      if(MonthWeek.ShowCurrentMonthDaysOnly)
      {
        if(fivedayDate >= LastDataDay.Date)
          stackWeekend = false;
      }

      ArrayList sundayItems = new ArrayList();

      //need show more link for every cell?
      bool[] showMoreLink = new bool[columns];
      for(int i = 0; i < columns; i ++)
      {
        showMoreLink[i] = false;
      }

      if(stackWeekend)
      { 
        ///Sunday's items should not be show in line with another item in the 
        ///same row, which column should be deducted one.
        weekEndDate = Calendar.AddDays(weekEndDate, -1);
        SplitWeekItems(ref weekItems, ref sundayItems, sunday);
      }
      
      IComparer itemComparer = new HorizontalCalendarItemComparer();
      Util.ItemData.GetSortedHorizontalItems(ref weekItems, itemComparer);
      
      // Multi-day bars that end on Saturday beyond the Saturday half's limit are shortened by one
      // day. They are marked as continuing, and Saturday gets a "more" link.
      if(stackWeekend && MaxDisplayItems > 0)
      {
        foreach(CalendarItem item in weekItems)
        {
          if(item.DisplayStartDate.Date < fivedayDate)
          {
            if(item.DisplayEndDate.Date == fivedayDate)
            {
              if(item.RowCol > StackWeekendMaxDisplayItems)
              {
                item.DisplayEndDate = Calendar.AddDays(item.DisplayEndDate, -1);
                item.SpanTo = true;
                showMoreLink[5] = true;
              }
            }
          }
        }
      }
      foreach(CalendarItem item in weekItems)
      {
        //Caculate the colum span
        int colspan = item.DisplayEndDate.Date.Subtract(item.DisplayStartDate.Date).Days + 1;
        int startCell = item.DisplayStartDate.Date.Subtract(weekStartDate).Days;
        int endCell = startCell + colspan - 1;
        if(MaxDisplayItems > 0)
        {
          if(stackWeekend)
          {
            // Items that start on the weekend use the smaller stacked limit. Items past that limit
            // are not rendered and only set the "more" flags.
            if(Calendar.GetDayOfWeek(item.DisplayStartDate) == DayOfWeek.Saturday
              || Calendar.GetDayOfWeek(item.DisplayStartDate) == System.DayOfWeek.Sunday)
            {
              if(item.RowCol > StackWeekendMaxDisplayItems)
              {
                for(int i = startCell; i <= endCell; i ++)
                {
                  showMoreLink[i] = true;
                }
                continue;
              }
            }
          }
        }
        // Items are grouped by RowCol, so a new virtual row starts whenever the row index changes.
        // The previous row's trailing gap is filled first so that every row covers all the
        // columns.
        if(item.RowCol != lastRow)
        {
          if(MaxDisplayItems > 0)
          {
            if(item.RowCol > MaxDisplayItems)
            {
              for(int i = startCell; i <= endCell; i ++)
              {
                showMoreLink[i] = true;
              }
              continue;
            }
          }
          if(fillColumns < columns)
          {
            FillGapCells(tr, weekStartDate, dayColumnSpans, fillColumns, columns, dayCells, cellStyles);
          }
          tr = new VirtualTableRow();
          rows.Add(tr);
          fillColumns = 0;
          lastRow = item.RowCol;
          IncreaseRowSpan(weekTd);
        }

        //fill cells for this item
        FillGapCells(tr, weekStartDate, dayColumnSpans, fillColumns, startCell, dayCells, cellStyles);
        //add item
        CalendarItem newItem = ParentEventCalendar.InnerItems[item.InnerIndex];
        // The item takes the style of the cell it starts in, so bars pick up holiday and today
        // colours.
        newItem.ParentStyle.MergeWith(cellStyles[startCell]);
        newItem.RowCol = item.RowCol;
        newItem.Rowspan = item.Rowspan;
        newItem.DisplayEndDate = item.DisplayEndDate;
        newItem.Colspan = GetItemColumnSpan(newItem, dayColumnSpans, startCell);
        newItem.SpanTo = item.SpanTo;
        newItem.HasCellBorder = HasCellBorder;
        newItem.BorderDirection = BorderDirection;
        tr.Controls.Add(newItem);
        //remove dayCells
        for(int i = startCell; i <= endCell; i ++)
        {
          // A null in dayCells marks a column that an item occupies in the current row.
          // FillGapCells and AppendLastRow create fresh filler cells for those columns.
          if(dayCells[i] != null) dayCells[i] = null;
          if(MonthWeek.StackWeekendDays)
          {
            if(i == 5)
              lastSundayLastRow = lastRow;
          }
        }
        fillColumns = endCell + 1;
      }
      if(fillColumns < columns)
      {
        //fill the gap as cells
        FillGapCells(tr, weekStartDate, dayColumnSpans, fillColumns, columns, dayCells, cellStyles);
      }
      // A bottom row is appended to fill any column that items used, which keeps each column's
      // cell stretching to the bottom.
      IncreaseRowSpan(weekTd);
      tr = AppendLastRow(weekStartDate, dayCells, cellStyles, dayColumnSpans);
      if(tr != null)
      {
        rows.Add(tr);
        IncreaseRowSpan(weekTd);
      }
      bool weekendMoreLink = false;
      if(stackWeekend)
      {
        weekendMoreLink = GetStackSundayRows(rows, sundayItems, dayCells, cellStyles,
          showMoreLink, weekStartDate, dayCells[5], lastRow, weekTd, lastSundayLastRow);
        // The stacked Sunday was placed by GetStackSundayRows, so the loops that follow skip the
        // last column.
        columns --;
      }
      {
        tr = AppendMoreLinkRow(weekStartDate, dayCells,
          cellStyles, showMoreLink, weekendMoreLink, stackWeekend);
        if(tr != null)
        {
          rows.Add(tr);
          IncreaseRowSpan(weekTd);
        }
      }
      // Short weeks are padded. A cell with fewer than MinimalRows item rows is given the missing
      // bar heights, less 15 px, as its height.
      AdjustDayCellHeight(dayCells, lastRow, StackWeekendDays);

      for(int i = 0; i < columns; i ++)
      {
        if(dayCells[i] != null)
        {
          DateTime cellDate = Calendar.AddDays(weekStartDate, i);
          if(cellDate >= FirstDataDay && cellDate <= LastDataDay)
          {
            ControlEventArgs args = new ControlEventArgs(WhichControl.MonthWeek_Cell,
              dayCells[i], null, cellDate.ToString(DateTimeFormat));
            ParentEventCalendar.OnControlCreated(args);
          }
        }
      }

      Util.Render.AddBorderToCell(ParentEventCalendar, weekTd, BorderColor, BorderDirection);
      return rows;
    }

    #endregion methods for normal render

    #region methods for render stack weekend

    /// <summary>
    /// Gets all rows element about stack Saturday.
    /// </summary>
    /// <param name="rows">current rows collection</param>
    /// <param name="dayCells">current day cells array</param>
    /// <param name="saturdayStyle">style of Saturday's cells</param>
    /// <param name="saturdayCell">saturday cell</param>
    /// <param name="weekTd">weekTd</param>
    /// <param name="saturday">Saturday's date</param>
    /// <param name="showMoreLink">if show more link in the saturday cell</param>
    /// <param name="saturdayItemCount">item numbers of saturday cell</param>
    /// <param name="lastRow">The last row index of saturday cell</param>
    /// <returns>The next row index after Saturday rows</returns>
    private int HandleStackSaturdayCell(ArrayList rows, TableCell[] dayCells,
      TableItemStyle saturdayStyle, TableCell saturdayCell, TableCell weekTd, DateTime saturday,
      bool showMoreLink, int saturdayItemCount, int lastRow)
    { 
     // A Saturday before the data range is not rendered, so Sunday starts at row 1, just below the
     // header or item row.
     if(saturday < FirstDataDay.Date)
     {//if saturday is not shown, return the next line directly
       return 1;
     }

      saturdayCell.RowSpan = 1;

      TableCell lastSaturdayCell = saturdayCell;

      // Filler rows are added until the Saturday half reaches StackWeekendMinimalRows. Beyond the
      // existing rows, this also stretches the weekday cells and the week header.
      for(int i = saturdayItemCount; i < StackWeekendMinimalRows; i ++)
      {
        VirtualTableRow newRow = null;
        if(i > lastRow || rows.Count == 0)
        {
          newRow = new VirtualTableRow();
          rows.Add(newRow);
          for(int j = 0; j < 5; j ++)
          {
            IncreaseRowSpan(dayCells[j]);
          }
          IncreaseRowSpan(weekTd);
        }
        else
        {
          newRow = (VirtualTableRow)rows[i];
        }
        if(i == saturdayItemCount && saturdayItemCount != 0)
        {
          lastSaturdayCell = saturdayCell;
        }
        else
        {
          lastSaturdayCell = GetNewDayCell(saturdayStyle, 0);
          newRow.Controls.Add(lastSaturdayCell);
        }
      }

      if(showMoreLink)
      {
        string moreLinkScript = "";
        if(MonthWeek.MoreScript.Length > 0)
        {
          moreLinkScript = Util.StringUtil.GetScriptString(MonthWeek.MoreScript,
            saturday, DateTimeFormat);
        }
        else
        {
          moreLinkScript = GetPostBackString("DayClicked," + saturday.Date.ToString(DateTimeFormat));
        }
        lastSaturdayCell.Controls.Add(GetMoreLinkControl(moreLinkScript));
      }
      Util.Render.AddBorderToCell(ParentEventCalendar, lastSaturdayCell, BorderColor, BorderDirection);

      // Sunday starts on the row after Saturday's items, and never earlier than the Saturday
      // half's minimum height.
      int nextRow = saturdayItemCount + 1;
      
      nextRow = nextRow > StackWeekendMinimalRows ? nextRow : StackWeekendMinimalRows;

      return nextRow;
    }

    /// <summary>
    /// Gets all rows element about stack Sunday.
    /// </summary>
    /// <param name="rows">current rows collection.</param>
    /// <param name="sundayItems">items in this sunday.</param>
    /// <param name="dayCells">current day cells array</param>
    /// <param name="cellStyles">styles array of day cells.</param>
    /// <param name="showMoreLink">if show more link.</param>
    /// <param name="weekStartDate">start date of this week.</param>
    /// <param name="saturdayCell">saturday cell.</param>
    /// <param name="lastRow">last row of items to be show in saturday cell.</param>
    /// <param name="weekTd">weekTd</param>
    /// <param name="saturdayItemCount">item count of saturday cell</param>
    /// <returns>true if a new row of more link should be appended.</returns>
    private bool GetStackSundayRows(ArrayList rows, ArrayList sundayItems, TableCell[] dayCells,
      TableItemStyle[] cellStyles, bool[] showMoreLink, DateTime weekStartDate, TableCell saturdayCell,
      int lastRow, TableCell weekTd, int saturdayItemCount)
    { 
      int maxItems = StackWeekendMaxDisplayItems;
      DateTime saturday = Calendar.AddDays(weekStartDate, 5).Date;
      DateTime sunday = Calendar.AddDays(weekStartDate, 6).Date;
      if(MonthWeek.ShowCurrentMonthDaysOnly)
      {
        // When Sunday is the first data day, Saturday is hidden and Sunday gets the full-cell item
        // limit.
        if(sunday == FirstDataDay.Date)
        {
          maxItems = MaxDisplayItems;
        }
      }
      bool showSundayMoreLink = false;
      int nextRow = 1;
      if(saturdayCell != null)
      {
        nextRow = HandleStackSaturdayCell(rows, dayCells, cellStyles[5], saturdayCell, 
         weekTd, saturday, showMoreLink[5], saturdayItemCount, lastRow);
      }
     
      //Here we add a new row if the data of the new row is just in this month.
      if(NeedAddStackSundayCell(sunday))
      {
        TableCell lastSundayCell = null;

        TableItemStyle cellSundayStyle = GetCellStyle(sunday);

        int restRows = 0;
        VirtualTableRow firstNewRow = GetStackSundayRow(rows, ref nextRow, ref restRows, 
          dayCells, weekTd);
        if(firstNewRow != null)
        {
          lastSundayCell = new TableCell();
          lastSundayCell.MergeStyle(cellSundayStyle);
          lastSundayCell.VerticalAlign = VerticalAlign.Top;
          lastSundayCell.Controls.Add(GetCellHeaderControl(sunday, false, ShowNewLink));
          if(ParentEventCalendar.IndividualCellHeaderRow)
          {
            Util.Render.AddBorderToCell(ParentEventCalendar, lastSundayCell, BorderColor,
              BorderDirection.Horizontal);
          }
          firstNewRow.Controls.Add(lastSundayCell);
        }
        //get items for sunday
        IComparer itemComparer = new HorizontalCalendarItemComparer();
        Util.ItemData.GetSortedHorizontalItems(ref sundayItems, itemComparer);
        int counter = 0;
        foreach(CalendarItem item in sundayItems)
        {
          if(maxItems > 0)
          {
            // Sunday items stop at the limit, and a Sunday "more" link is requested in their
            // place.
            if(counter == maxItems)
            {
              showSundayMoreLink = true;
              break;
            }
          }
          VirtualTableRow sundayRow = GetStackSundayRow(rows, ref nextRow, ref restRows,
            dayCells, weekTd);
          if(sundayRow != null)
          {
            CalendarItem newItem = ParentEventCalendar.InnerItems[item.InnerIndex];
            newItem.ParentStyle.MergeWith(cellSundayStyle);
            sundayRow.Controls.Add(newItem);
            counter ++;
          }
        }
        bool hasMoreLinkRow = false;
        for(int i = 0; i < 5; i ++)
        {
          if(showMoreLink[i])
          {
            hasMoreLinkRow = true;
            break;
          }
        }
        AddSpaceRowsToStackSunday(rows, dayCells, sunday,
          cellSundayStyle, weekTd, hasMoreLinkRow, showSundayMoreLink,
          restRows, counter);
      }
      return showSundayMoreLink;
    }

    /// <summary>
    /// Fill space rows to stack sunday cell.
    /// </summary>
    /// <param name="rows">current rows.</param>
    /// <param name="dayCells">current day cellss array. </param>
    /// <param name="sunday">sunday date. </param>
    /// <param name="sundayStyle">style of sunday cell. </param>
    /// <param name="weekTd">week header cell.</param>
    /// <param name="hasMoreLinkRow">if has more link rows.</param>
    /// <param name="showSundayMoreLink">if show sunday more link.</param>
    /// <param name="sundayRestRows">rest rows for sunday.</param>
    /// <param name="sundayItemCount">item count in sunday.</param>
    private void AddSpaceRowsToStackSunday(ArrayList rows, TableCell[] dayCells,
      DateTime sunday, TableItemStyle sundayStyle, TableCell weekTd,
      bool hasMoreLinkRow, bool showSundayMoreLink, int sundayRestRows,
      int sundayItemCount)
    { 
      TableCell lastSundayCell = null;

      if(sundayRestRows > 0)
      {
        int count = rows.Count;
        // Rows that are already laid out under Sunday's last item get filler cells, counted back
        // from the last row.
        for(int i = 0; i < sundayRestRows; i ++)
        {
          VirtualTableRow row = (VirtualTableRow)rows[count - i - 1];
          lastSundayCell = GetNewDayCell(sundayStyle, 0);
          row.Controls.Add(lastSundayCell);
        }
      }
      int rowsCount = sundayItemCount + sundayRestRows;

      int minRows = StackWeekendMinimalRows;
      // A Sunday that opens the data range fills the whole column, so it uses the full minimum row
      // count.
      if(sunday.Date == FirstDataDay.Date)
      {
        minRows = MinimalRows;
      }

      if(rowsCount < minRows)
      {
        for(int i = rowsCount; i < minRows; i ++)
        {
          VirtualTableRow newRow = new VirtualTableRow();
          rows.Add(newRow);
          for(int j = 0; j < 5; j ++)
          {
            IncreaseRowSpan(dayCells[j]);
          }
          IncreaseRowSpan(weekTd);
          lastSundayCell = GetNewDayCell(sundayStyle, 0);
          newRow.Controls.Add(lastSundayCell);
        }
      }
      // Sunday always ends with at least one filler cell, so there is a cell to hold the border.
      if(lastSundayCell == null)
      {
        VirtualTableRow newRow = new VirtualTableRow();
        rows.Add(newRow);
        for(int i = 0; i < 5; i ++)
        {
          IncreaseRowSpan(dayCells[i]);
        }
        IncreaseRowSpan(weekTd);
        lastSundayCell = GetNewDayCell(sundayStyle, 0);
        newRow.Controls.Add(lastSundayCell);
      }
      //If show more link, the border of sunday cell is add later.
      if(!showSundayMoreLink && !hasMoreLinkRow)
      {
        Util.Render.AddBorderToCell(ParentEventCalendar, lastSundayCell, BorderColor, BorderDirection);
      }
    }

    /// <summary>
    /// Get a new row and increase span if needed.
    /// </summary>
    /// <param name="rows">current rows.</param>
    /// <param name="nextRow">row index that should be return.</param>
    /// <param name="restRows">restrows after this row. </param>
    /// <param name="dayCells">current day cells array.</param>
    /// <param name="weekTd">week header cell.</param>
    /// <returns>the virtual row. </returns>
    private VirtualTableRow GetStackSundayRow(ArrayList rows, ref int nextRow, ref int restRows,
      TableCell[] dayCells, TableCell weekTd )
    { 
      VirtualTableRow tableRow = null;
      // Existing rows are reused before new ones are added. restRows reports how many rows come
      // after the one returned. A new row also stretches the weekday cells and the week header.
      if(rows.Count > nextRow)
      {
        tableRow = (VirtualTableRow)rows[nextRow];
        restRows = rows.Count - nextRow - 1;
      }
      else
      {
        restRows = 0;
        tableRow = new VirtualTableRow();
        rows.Add(tableRow);
        for(int i = 0; i < 5; i ++)
        {
          IncreaseRowSpan(dayCells[i]);
        }
        IncreaseRowSpan(weekTd);
      }
      nextRow = nextRow + 1;
      return tableRow;
    }

    /// <summary>
    /// Set the height of cell becaused of the varient rows to be show.
    /// </summary>
    /// <param name="dayCells">day cells array</param>
    /// <param name="lastRow">lastRow</param>
    /// <param name="isStackWeekend">if is stack weekend</param>
    private void AdjustDayCellHeight(TableCell[] dayCells, int lastRow, bool isStackWeekend)
    {
      int renderColumns = RenderColumns;
      if(isStackWeekend) renderColumns --;
      int height = 0;
      if(lastRow < MinimalRows)
      {
        height = Util.GetSafeNumber((MinimalRows - lastRow) * 
          ParentEventCalendar.Eventbar.Height - 15, 0);
      }
      for(int i = 0; i < renderColumns; i ++)
      {
        if(dayCells[i] != null)
          dayCells[i].Height = Unit.Pixel(height);
      }
    }

    /// <summary>
    /// Cell will be removed if showCurrentMonthDaysOnly and we'll append a cell to
    /// show "more" link.
    /// </summary>
    /// <param name="weekStartDate">start date</param>
    /// <param name="dayCells">day cells currently being rendering. </param>
    /// <param name="cellStyles">cell styles array</param>
    /// <param name="showMoreLink">if show more link</param>
    /// <param name="showSundayMoreLink">if show sunday more link</param>
    /// <param name="isStackWeekendDays">if is stack weekend days</param>
    /// <returns>new row we have appended</returns>
    private VirtualTableRow AppendMoreLinkRow(DateTime weekStartDate, TableCell[] dayCells, 
      TableItemStyle[] cellStyles, bool[] showMoreLink, bool showSundayMoreLink, bool isStackWeekendDays)
    { 
      VirtualTableRow tr = null;
      bool hasMoreLink = false;

      int renderColumns = RenderColumns;
      if(isStackWeekendDays) renderColumns --;

      //Check showmoreLink, if false for all, it's not necessary to add new tr.
      for(int i = 0; i < renderColumns; i ++)
      {
        if(showMoreLink[i])
        { 
          hasMoreLink = true;
          break;
        }
      }

      for(int i = 0; i < renderColumns; i ++)
      {
        // A null entry means the column ended in an item row, so it has no cell here to stretch or
        // to give a border.
        if(dayCells[i] == null) continue;

        if(hasMoreLink)
        {
          if(showMoreLink[i])
          {
            if(tr == null)
            {
              tr = new VirtualTableRow();
            }
            DateTime cellDate = Calendar.AddDays(weekStartDate, i);
            TableCell cell = GetMoreLinkCellForDay(cellDate, cellStyles[i]);
            tr.Controls.Add(cell);
            Util.Render.AddBorderToCell(ParentEventCalendar, cell, BorderColor, BorderDirection);
          }
          else
          {
            // In a row that has "more" links, cells without a link stretch down into that row
            // instead of leaving a hole.
            IncreaseRowSpan(dayCells[i]);
            Util.Render.AddBorderToCell(ParentEventCalendar, dayCells[i], BorderColor, BorderDirection);
          }
        }
        else
        {
          Util.Render.AddBorderToCell(ParentEventCalendar, dayCells[i], BorderColor, BorderDirection);
        }
      }
      if(isStackWeekendDays)
      {
        if(showSundayMoreLink)
        {
          // When only Sunday needs a link, the row is created here and the weekday cells are
          // stretched over it.
          if(tr == null)
          {
            tr = new VirtualTableRow();
            for(int i = 0; i < 5; i ++)
            {
              IncreaseRowSpan(dayCells[i]);
            }
          }
          DateTime cellDate = Calendar.AddDays(weekStartDate, 6);
          TableCell cell = GetMoreLinkCellForDay(cellDate, GetCellStyle(cellDate));
          tr.Controls.Add(cell);
          Util.Render.AddBorderToCell(ParentEventCalendar, cell, BorderColor, BorderDirection);
        }
      }
      return tr;
    }

    /// <summary>
    /// Creates more link control for one specified date.
    /// </summary>
    /// <param name="date">date</param>
    /// <returns>control</returns>
    private System.Web.UI.Control GetMoreLinkControlForDay(DateTime date)
    { 
      string moreLinkScript = "";

      if(MonthWeek.MoreScript.Length > 0)
      {
        moreLinkScript = Util.StringUtil.GetScriptString(MonthWeek.MoreScript, date,
          DateTimeFormat);
      }
      else
      {
        moreLinkScript = GetPostBackString("DayClicked," + date.Date.ToString(DateTimeFormat));
      }

      return GetMoreLinkControl(moreLinkScript);
    }

    /// <summary>
    /// Create more link cell by the input date.
    /// </summary>
    /// <param name="date">date</param>
    /// <param name="style">style of cell</param>
    /// <returns>cell</returns>
    private TableCell GetMoreLinkCellForDay(DateTime date, TableItemStyle style)
    {
      TableCell moreLinkCell = GetNewDayCell(style, 1);
      // A height of 1% keeps the "more" row as short as possible, so the event rows above take up
      // the space.
      moreLinkCell.Height = Unit.Percentage(1);
      moreLinkCell.HorizontalAlign = HorizontalAlign.Right;
      moreLinkCell.Controls.Add(GetMoreLinkControlForDay(date));
      return moreLinkCell;
    }

    /// <summary>
    /// Append one row for fill cells the day cells that not fill with
    /// item.
    /// </summary>
    /// <param name="weekStartDate">start date</param>
    /// <param name="dayCells">day cell to be fill</param>
    /// <param name="cellStyles">cell style for fill cells.</param>
    /// <param name="dayColumnSpans">day column spans</param>
    /// <returns></returns>
    private VirtualTableRow AppendLastRow(DateTime weekStartDate, TableCell[] dayCells,
      TableItemStyle[] cellStyles, int[] dayColumnSpans)
    { 
      bool needAppend = false;
      VirtualTableRow tr = null;
      int renderColumns = RenderColumns;

      for(int i = 0; i < renderColumns; i ++)
      {
        if(dayCells[i] == null)
        {
          needAppend = true;
          break;
        }
      }
      if(needAppend)
      {
        tr = new VirtualTableRow();
        FillGapCells(tr, weekStartDate, dayColumnSpans, 0,
          renderColumns, dayCells, cellStyles);
      }
      return tr;
    }

    /// <summary>
    /// Get new cell for day.
    /// </summary>
    /// <param name="style">style for the cell.</param>
    /// <param name="columnSpan">column span.</param>
    /// <returns>cell.</returns>
    private TableCell GetNewDayCell(TableItemStyle style, int columnSpan)
    {
      TableCell newCell = new TableCell(); newCell.MergeStyle(style); 
      newCell.RowSpan = 1; newCell.Text = "&nbsp;"; newCell.ColumnSpan = columnSpan;
      Util.Render.AddBorderToCell(ParentEventCalendar, newCell, BorderColor, BorderDirection.Vertical);
      return newCell;
    }

    /// <summary>
    /// Fill the gap as cell that no event item to fill in.
    /// </summary>
    /// <param name="tr">virtual table row of current week row. </param>
    /// <param name="weekStartDate">start date of this week.</param>
    /// <param name="dayColumnSpans">dayColumnSpan array.</param>
    /// <param name="start">start index have been filled.</param>
    /// <param name="end">end index that will be filled.</param>
    /// <param name="dayCells">day cell array current rendering.</param>
    /// <param name="cellStyles">styles array for day cell.</param>
    private void FillGapCells(VirtualTableRow tr, DateTime weekStartDate, int[] dayColumnSpans,
      int start, int end, TableCell[] dayCells, TableItemStyle[] cellStyles)
    { 
      // Columns from start up to, but not including, end are visited. Columns that are occupied
      // get a new filler cell, but only inside the data range. Columns that already have a cell
      // are extended by one row instead.
      if(start > end) return;
      for(int i = start; i < end; i ++)
      {
        if(dayCells[i] == null)
        {
          if(NeedNewCell(weekStartDate, i))
          {
            dayCells[i] = GetNewDayCell(cellStyles[i], dayColumnSpans[i]);
            tr.Controls.Add(dayCells[i]);
          }
        }
        else
        { 
          ///date is not belong to month data, for it would not show items, the RowSpan
          ///is not to change, so we check it for current month.
          dayCells[i].RowSpan ++;
        }
      }
    }

    /// <summary>
    /// Check if need to add a new cell for cell date.
    /// </summary>
    /// <param name="weekStartDate">week start date.</param>
    /// <param name="column">cell column index</param>
    /// <returns>true if current cell date is between first data day
    /// and last data day..</returns>
    protected bool NeedNewCell(DateTime weekStartDate, int column)
    {
      DateTime date = Calendar.AddDays(weekStartDate, column).Date;
      if(date >= FirstDataDay.Date)
      {
        if(date <= LastDataDay.Date)
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Need add sunday cell in stack mode
    /// </summary>
    /// <param name="sunday">sunday date.</param>
    /// <returns>if should add new cell.</returns>
    private bool NeedAddStackSundayCell(DateTime sunday)
    {
      if(!MonthWeek.ShowCurrentMonthDaysOnly)
        return true;
      if(sunday >= FirstDataDay && sunday <= LastDataDay)
        return true;
      return false;
    }
    #endregion methods for render stack weekend

    #region methods for render cell header

    /// <summary>
    /// Gets first display day.
    /// </summary>
    /// <param name="year">year</param>
    /// <param name="month">month</param>
    /// <returns></returns>
    private DateTime GetFirstDisplayDayOfMonth(int year, int month)
    { 
      DateTime firstDisplayDay;
      // The cache key is year*100+month, for example 202403. It is computed once per month.
      int dayInTable = year * 100 + month;
      if(FirstDisplayDayOfMonth[dayInTable] != null)
      {
        firstDisplayDay = (DateTime)firstDisplayDayOfMonth[dayInTable];
      }
      else
      { 
        firstDisplayDay = new DateTime(year, month, 1, Calendar);
        if(MonthWeek.ShowWorkDaysOnly)
        {
          DayOfWeek weekday = Calendar.GetDayOfWeek(firstDisplayDay);
          // With ShowWorkDaysOnly, the start moves forward to the first day within
          // StartWorkDay..EndWorkDay. This relies on the DayOfWeek ordering, where Sunday is 0.
          while((int)weekday < (int)StartWorkDay || (int)weekday > (int)EndWorkDay)
          {
            firstDisplayDay = Calendar.AddDays(firstDisplayDay, 1);
            weekday = Calendar.GetDayOfWeek(firstDisplayDay);
          }
        }
        FirstDisplayDayOfMonth.Add(dayInTable, firstDisplayDay);
      }

      return firstDisplayDay;
    }

    /// <summary>
    /// Check if date is the first displaydate in that month.
    /// </summary>
    /// <param name="date">date</param>
    /// <returns>True if the input date is the first display date in it's month.</returns>
    private bool IsFirstDisplayDayOfMonth(DateTime date)
    {
      if(GetFirstDisplayDayOfMonth(Calendar.GetYear(date), Calendar.GetMonth(date))
        == date.Date)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Returns cell header control for date.
    /// </summary>
    /// <param name="date">date</param>
    /// <param name="showDayOfWeek">weekdays</param>
    /// <param name="showNewLink">show new link</param>
    /// <returns>control</returns>
    public WebControl GetCellHeaderControl(DateTime date, bool showDayOfWeek,
      bool showNewLink)
    { 
      return GetCellHeaderControl(date, showDayOfWeek, showNewLink, null);
    }

    /// <summary>
    /// Returns cell header control for date.
    /// </summary>
    /// <param name="date">date</param>
    /// <param name="showDayOfWeek">weekdays</param>
    /// <param name="showNewLink">show new link</param>
    /// <param name="style">style</param>
    /// <returns>control</returns>
    public WebControl GetCellHeaderControl(DateTime date, bool showDayOfWeek,
      bool showNewLink, TableItemStyle style)
    {
      if(style == null)
      {
        style = GetCellHeaderStyle(date);
      }
      
      string text = String.Empty;
      string toolTip = String.Empty;

      bool hasStatistics = MonthWeek.ShowDayStatistics && DayStatistics != null;
      int eventNumber = 0;
      if(hasStatistics && DayStatistics.ContainsKey(date.Date))
      {
        eventNumber = (int)DayStatistics[date.Date];
        toolTip = this.StatisticsToolTipFormat;
        toolTip = Util.StringUtil.IgnoreCaseReplace(toolTip, "{EventNumber}", eventNumber.ToString());
      }
      
      if(showDayOfWeek)
      {
        #region day name string
        switch(MonthWeek.DayNameFormat)
        {
        case DayNameFormat.FirstLetter:
          text = DateTimeFormat.GetDayName(Calendar.GetDayOfWeek(date)).Substring(0,1);
          break;
        case DayNameFormat.FirstTwoLetters:
          text = DateTimeFormat.GetDayName(Calendar.GetDayOfWeek(date)).Substring(0,2);
          break;
        case DayNameFormat.Full:
          text = DateTimeFormat.GetDayName(Calendar.GetDayOfWeek(date));
          break;
        case DayNameFormat.Short:
          text = DateTimeFormat.GetAbbreviatedDayName(Calendar.GetDayOfWeek(date));
          break;
        default:
          break;
        }
        #endregion
        text += " ";
      }
      // The first shown day of a month is labelled with the month name, such as "Mar 1", so that
      // month boundaries stand out. January also shows the year.
      if(!MonthWeek.AbbreviateFirstDay && IsFirstDisplayDayOfMonth(date))
      {
        #region text
        if(Calendar.GetMonth( date ) == 1)//January
        {
          text += date.ToString("MMM d,yyyy", DateTimeFormat);
        }else
        {
          text += date.ToString("MMM d", DateTimeFormat);
        }
        #endregion
      }
      else
      {
        text += Calendar.GetDayOfMonth(date).ToString();
      }
      if(ShowDayOfYear)
      {
        text += " (" + Calendar.GetDayOfYear(date).ToString() + ")";
      }
      if(hasStatistics && !ShowStatisticsToolTipOnly)
      {
        if(eventNumber > 0)
        {
          text += " (" + eventNumber.ToString() + ")";
        }
      }
      WhichControl which = WhichControl.Empty;
      switch (Mode)
      {
      case CalendarMode.MultiMonths:
      case CalendarMode.Month:
      case CalendarMode.WorkWeek:
      case CalendarMode.Week:
        which = WhichControl.MonthWeek_CellHeader;
        break;
      case CalendarMode.OutlookWeek:
        which = WhichControl.OutlookWeek_CellHeader;
        break;
      }

      TableCell td = new TableCell();
      td.MergeStyle(style);
      td.Wrap = false;
    
      if(MonthWeek.ShowDayNameAsLink)
      {
        HyperLink headerLink = new HyperLink();
        headerLink.ControlStyle.CopyFrom(style);
        Util.Render.ClearUnsafeStyleWithBackground(headerLink);
        headerLink.Text = text;
        string script = "";
        if(this.MonthWeek.DayLinkScript.Length > 0)
        {
          script = Util.StringUtil.GetScriptString(this.MonthWeek.DayLinkScript, date,
            DateTimeFormat);
        }
        else
        {
          script = GetPostBackString("DayClicked," + date.Date.ToString(DateTimeFormat));
        }
        headerLink.NavigateUrl = script;
        headerLink.ToolTip = toolTip;
        td.Controls.Add(headerLink);
        if(which != WhichControl.Empty)
        {
          ControlEventArgs arg = new ControlEventArgs(which,
            headerLink, td, date.Date.ToString(DateTimeFormat));
          ParentEventCalendar.OnControlCreated(arg);
        }
      }
      else
      {
        Label headLabel = new Label();
        headLabel.ControlStyle.CopyFrom(style);
        Util.Render.ClearUnsafeStyleWithBackground(headLabel);
        headLabel.Text = text;
        headLabel.ToolTip = toolTip;
        td.Controls.Add(headLabel);
        if(which != WhichControl.Empty)
        {
          ControlEventArgs arg = new ControlEventArgs(which,
            headLabel, td, date.Date.ToString(DateTimeFormat));
          ParentEventCalendar.OnControlCreated(arg);
        }
      }

      if(showNewLink)
      { 
        td.Controls.Add(GetSpaceControl());
        td.Controls.Add(GetNewLinkControl(td, date.Date, style));
      }

      System.Web.UI.WebControls.TableCell nextCell = null;
      if(ParentEventCalendar.EnableCellNew)
      {
        nextCell = new TableCell();
        nextCell.MergeStyle(style);
        nextCell.Width = Unit.Percentage(100);
        EnableCellNewScript(nextCell, date);
      }
      System.Web.UI.WebControls.TableCell lastCell = null;
      if (Util.DateTimeUtil.IsHoliday(date, ParentEventCalendar.InnerHolidayItems, DateTimeFormat))
      {
        TableItemStyle holidayStyle = new TableItemStyle();
        // Holiday text combines the header style with the holiday header style, and the holiday
        // style wins where both set a value.
        if (style != null)
        {
          holidayStyle.CopyFrom(style);
        }
        if (HolidayHeaderStyle != null)
        {
          holidayStyle.CopyFrom(HolidayHeaderStyle);
        }
        lastCell = new TableCell();
        lastCell.ControlStyle.CopyFrom(holidayStyle);
        lastCell.Controls.Add(GetHolidayControl(lastCell, date, holidayStyle));
      }

      Table table = new Table();
      table.CellPadding = 0; table.CellSpacing = 0;
      table.BorderWidth = 0; table.Width = Unit.Percentage(100);
      TableRow row = new TableRow();
      row.Controls.Add(td); if(nextCell != null) row.Controls.Add(nextCell);
      if(lastCell != null) row.Controls.Add(lastCell);
      table.Controls.Add(row);
      return table;
    }

    /// <summary>
    /// Gets cell header row for taking as first row.
    /// </summary>
    /// <param name="weekStartDate">week start date.</param>
    /// <returns>header row</returns>
    public VirtualTableRow GetCellHeaderRow(DateTime weekStartDate)
    { 
      VirtualTableRow tableRow = new VirtualTableRow();
      TableCell td = null;
      
      if(ShowWeekColumn)
      {
        TableCell weekTd = new TableCell();
        weekTd.ControlStyle.CopyFrom(WeekHeaderStyle);
        tableRow.Controls.Add(weekTd);
      }

      for(int i = 0; i < RenderColumns; i ++)
      { 
        DateTime date = Calendar.AddDays(weekStartDate, i);

        if(date.Date >= FirstDataDay.Date)
        {
          if(date.Date <= LastDataDay.Date)
          {
            td = new TableCell();
            td.Controls.Add(GetCellHeaderControl(date, false, ShowNewLink));
            td.ControlStyle.CopyFrom(GetCellHeaderStyle(date));
            Util.Render.AddBorderToCell(ParentEventCalendar, td, BorderColor, BorderDirection.Horizontal);
            tableRow.Controls.Add(td);
          }
        }
        // Leading days outside the range share one placeholder cell, which gets wider by one
        // column for each day. This relies on td still being null up to the first data day.
        if(date.Date < FirstDataDay)
        {
          if(td == null)
          {
            td = new TableCell();
            td.ColumnSpan = 1;
            tableRow.Controls.Add(td);
          }
          else
          {
            td.ColumnSpan ++;
          }
        }
      }
      return tableRow;
    }

    #endregion

    #region Caculate Columns and Width methods

    /// <summary>
    /// The colspan of a item.
    /// </summary>
    /// <param name="item">item</param>
    /// <param name="dayColumnSpans">day column spans</param>
    /// <param name="startCell">first cell's index</param>
    /// <returns>Column spans</returns>
    private int GetItemColumnSpan(CalendarItem item, int[] dayColumnSpans, int startCell)
    { 
      int colspan = 0;
      // The span is the sum of the per-day column spans across the item's days, starting at
      // startCell. Days that are wider than one column therefore stretch the bar.
      for(int i = 0, j = item.DisplayEndDate.Date.Subtract(item.DisplayStartDate.Date).Days + 1; i < j; i ++)
      {
        colspan += dayColumnSpans[startCell + i];
      }
      return colspan;
    }

    /// <summary>
    /// Gets width of every day column.
    /// </summary>
    /// <returns>width</returns>
    protected Unit GetColumnWidth()
    { 
      Unit width = Unit.Empty;

      //no-Percentage type width should use absolute width for table.
      Unit totalWidth = ParentEventCalendar.Width;
      if(totalWidth != Unit.Empty && totalWidth.Type != UnitType.Percentage )
      {
        // Fixed-width calendars give each column an exact size. The week column's width, or 10 if
        // none is set, is taken off first. For example, 710 px over 7 columns with a spacing of 0
        // gives 710-10=700, and 700/7-0-1 = 99 px.
        int totalSize = (int)totalWidth.Value;
        ///Desuct boarder widths
        if(ShowWeekColumn)
        {
          //if the WeekHeaderStyle is empty, use border width to be deducting.
          if(WeekHeaderStyle.Width != Unit.Empty)
          {
            totalSize = Util.GetSafeNumber(totalSize - (int)WeekHeaderStyle.Width.Value, 10);
          }
          else
          {
            totalSize = Util.GetSafeNumber(totalSize - 10, 10);
          }
        }

        switch(totalWidth.Type)
        {
        case UnitType.Pixel:
          width = Unit.Pixel(Util.GetSafeNumber(totalSize / RenderColumns 
            - ParentEventCalendar.CellSpacing - 1, 10));
          break;
        case UnitType.Point:
          width = Unit.Point(Util.GetSafeNumber(totalSize / RenderColumns 
            - ParentEventCalendar.CellSpacing - 1, 10));
          break;
        default://not supported
          width = Unit.Percentage(100 / (double)RenderColumns);
          break;
        }
      }
      else//use percentage automaticly for Percentage type width of table
      {
        width = Unit.Percentage(100 / (double)RenderColumns);
      }
      return width;
    }

    #endregion

    #region render week header control
    
    /// <summary>
    /// Gets cell control for a header control.
    /// </summary>
    /// <param name="weekStartDate">first date of a week.</param>
    /// <returns>week header td</returns>
    protected TableCell GetWeekHeaderControl(DateTime weekStartDate)
    { 
      int weekOfYear;
      string script = "";

      weekOfYear = Calendar.GetWeekOfYear(weekStartDate, DateTimeFormat.CalendarWeekRule,
        DateTimeFormat.FirstDayOfWeek);

      if(MonthWeek.WeekLinkScript.Length > 0)
      {
        script = Util.StringUtil.GetScriptString(this.MonthWeek.WeekLinkScript, weekStartDate,
          DateTimeFormat);
        script = Util.StringUtil.IgnoreCaseReplace(script, "{Week}", weekOfYear.ToString());
      }
      else
      {
        script = GetPostBackString("WeekClicked," + weekOfYear.ToString() + "," +
          weekStartDate.Date.ToString(DateTimeFormat));
      }

      TableCell weekTd = new TableCell();
      HyperLink head = new HyperLink();

      weekTd.MergeStyle(WeekHeaderStyle);
      weekTd.Height = Util.GetSafeNumber(MonthWeek.CellHeight, 10);
      head.MergeStyle(WeekHeaderStyle);
      Util.Render.ClearUnsafeStyleWithBackground(head);

      head.Text = weekOfYear.ToString();
      head.NavigateUrl = script;
      ControlEventArgs e = new ControlEventArgs(WhichControl.MonthWeek_WeekHeader, head,
        weekTd, weekOfYear.ToString() + ";" + weekStartDate.ToString(DateTimeFormat));
      ParentEventCalendar.OnControlCreated(e);

      weekTd.Controls.Add(head);
      return weekTd;

    }

    private void RenderWeekHeader(HtmlTextWriter writer)
    {
    }

    #endregion

    #region RenderRow for ClientSide rendering.

    /// <summary>
    /// Renders html for a common row in ClientSide scripts
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="row"></param>
    /// <param name="rowDates"></param>
    /// <param name="rowItems"></param>
    /// <param name="showWeekColumn"></param>
    public void RenderRow(HtmlTextWriter writer, int row, DateTime[] rowDates,
      ArrayList rowItems, bool showWeekColumn)
    { 
      string realId = this.ParentEventCalendar.ID;

      //Render the div
      writer.AddAttribute(HtmlTextWriterAttribute.Id, realId + "_mw_rdiv" + row.ToString());
      writer.AddStyleAttribute("position", "relative");
      writer.AddStyleAttribute("overflow", "hidden");
      writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "100%");
      writer.RenderBeginTag(HtmlTextWriterTag.Div);

      //Render the table.
      writer.AddAttribute(HtmlTextWriterAttribute.Id, realId + "_mw_rtbl" + row.ToString());
      writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
      writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
      writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
      writer.AddStyleAttribute("table-layout", "fixed");
      writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "100%");
      writer.RenderBeginTag(HtmlTextWriterTag.Table);

      //Render the first row for holding columns.
      writer.RenderBeginTag(HtmlTextWriterTag.Tr);

      //Render the Weekheader cell.
      if(showWeekColumn)
      {
        TableCell weekTd = GetWeekHeaderControl(rowDates[0]);
        // This has to match the number of rows rendered for the week: header and cells make two,
        // and stacked weekends double that to four.
        weekTd.RowSpan = this.StackWeekendDays ? 4 : 2;
        weekTd.RenderControl(writer);
      }

      //Render header for week days.
      bool renderEmptyLastCell = false;
      bool renderEmptyNextCell = false;
      if(MonthWeek.ShowCurrentMonthDaysOnly)
      {
        if(Mode == CalendarMode.Month || Mode == CalendarMode.MultiMonths)
        {
          if(this.LastMonthCellSpan > 0)
            renderEmptyLastCell = true;
          if(this.NextMonthCellSpan > 0) 
            renderEmptyNextCell = true;
        }
      }
      for(int i = 0; i < RenderColumns; i ++)
      {
        #region Render height header cells
        if(renderEmptyLastCell && row == 0 && i == 0)
        {//Render the last empty cell.
          writer.AddAttribute(HtmlTextWriterAttribute.Id, realId + "_mw_row" + row.ToString() + "colempty");
          writer.AddAttribute(HtmlTextWriterAttribute.Colspan, this.LastMonthCellSpan.ToString());
          writer.AddAttribute(HtmlTextWriterAttribute.Rowspan, "2");
          writer.RenderBeginTag(HtmlTextWriterTag.Td);
          writer.Write("&nbsp");
          writer.RenderEndTag();
          // The loop skips the columns that the leading empty cell covers.
          i += (LastMonthCellSpan - 1);
        }
        else if(renderEmptyNextCell && row == (this.RenderRows - 1) 
          && i == (RenderColumns - NextMonthCellSpan))
        {//Render the next empty cell.
          writer.AddAttribute(HtmlTextWriterAttribute.Id, realId + "_mw_row" + row.ToString() + "colempty");
          writer.AddAttribute(HtmlTextWriterAttribute.Colspan, this.NextMonthCellSpan.ToString());
          writer.AddAttribute(HtmlTextWriterAttribute.Rowspan, "2");
          writer.RenderBeginTag(HtmlTextWriterTag.Td);
          writer.Write("&nbsp");
          writer.RenderEndTag();
          break;
        }
        else
        {
          writer.AddAttribute(HtmlTextWriterAttribute.Id, realId + "_mw_row" + row.ToString() + "colhead" + i.ToString());
          writer.AddAttribute(HtmlTextWriterAttribute.Class, "qwsec_MW_DayHeader");
          writer.RenderBeginTag(HtmlTextWriterTag.Td);
          GetCellHeaderControl(rowDates[i], false, this.ShowNewLink).RenderControl(writer);
          writer.RenderEndTag();
        }
        #endregion
      }
      writer.RenderEndTag();

      //Render cells for week days.
      writer.RenderBeginTag(HtmlTextWriterTag.Tr);
      for(int i = 0; i < this.RenderColumns; i ++)
      {
        if(renderEmptyLastCell || renderEmptyNextCell)
        {
          //check if overflows
          int start = Calendar.GetYear(this.ParentEventCalendar.FirstDataDay) * 100 +
            Calendar.GetMonth(this.ParentEventCalendar.FirstDataDay);
          int end = Calendar.GetYear(this.ParentEventCalendar.LastDataDay) * 100 +
            Calendar.GetMonth(this.ParentEventCalendar.LastDataDay);
          int value = Calendar.GetYear(rowDates[i]) * 100 + Calendar.GetMonth(rowDates[i]);
          if(value < start || value > end) continue;//no data day, must not be rendered.
        }
        writer.AddAttribute(HtmlTextWriterAttribute.Id, realId + "_mw_row" + row.ToString() + "col" + i.ToString());
        GetCellStyle(rowDates[i]).AddAttributesToRender(writer);
        writer.AddAttribute(HtmlTextWriterAttribute.Valign, VerticalAlign.Top.ToString());
        writer.RenderBeginTag(HtmlTextWriterTag.Td);
        writer.Write("&nbsp;");
        writer.RenderEndTag();
      }
      writer.RenderEndTag();
      writer.RenderEndTag();

      //Render the session for items.
      writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ParentEventCalendar.ID +
        "_mw_dr" + row.ToString());
      writer.RenderBeginTag(HtmlTextWriterTag.Span);
      RenderItems(writer, rowItems);
      writer.RenderEndTag();

      writer.RenderEndTag();
    }

    #endregion

    #region Client Script for updating dragging etc.
    /// <summary>
    /// Registers Client Script for updating the display for Events' dragging.
    /// </summary>
    public void RegisterMonthWeekView()
    {
      StringBuilder builder = new StringBuilder();
      builder.Append("<script type='text/javascript'>\r\n");
      builder.Append("var " + this.ParentEventCalendar.ID + "V=new qws_MonthWeekView(");
      builder.Append(this.GetMonthWeekViewClientData());
      builder.Append(");");
      builder.Append("\r\n</script>");

      string key = "qwsec_" + this.ParentEventCalendar.ID + "_monthweekViewObject";
      // The startup script is registered only once for each calendar ID. Further calls for the
      // same control do nothing.
      if(this.ParentEventCalendar.Page != null && !this.ParentEventCalendar.Page.IsStartupScriptRegistered(key))
      {
        this.ParentEventCalendar.Page.RegisterStartupScript(key, builder.ToString());
      }
    }

    public string GetMonthWeekViewClientData()
    { 
      StringBuilder builder = new StringBuilder();
      builder.Append("[");

      builder.Append("'");
      builder.Append(this.ParentEventCalendar.ID);
      builder.Append("',");
      builder.Append("'");
      builder.Append(this.ParentEventCalendar.ClientID);
      builder.Append("',");
      builder.Append("'");
      builder.Append(this.ParentEventCalendar.UniqueID);
      builder.Append("',");
      builder.Append("[");

      builder.Append("[");
      for(int i = 0; i < this.RenderRows; i ++)
      {
        if(i > 0)
        {
          builder.Append(",");
        }
        DateTime[] dates = new DateTime[this.RenderColumns];
        builder.Append("[");//row datas
        builder.Append("[");//row dates
        for(int j = 0; j < this.RenderColumns; j ++)
        {
          if(j > 0)
          {
            builder.Append(",");
          }
          builder.Append("'");
          // OutlookWeek dates run down the columns: column j, row i is day j*RenderRows+i. Other
          // modes fill rows of 7.
          if(Mode == CalendarMode.OutlookWeek)
          {
            dates[j] = Calendar.AddDays(this.DisplayFirstDay, j * RenderRows + i);
          }
          else
          {
           dates[j] = Calendar.AddDays(this.DisplayFirstDay, i * 7 + j);
          }
          // The client parses this fixed yyyy-M-dd form, whatever the culture format.
          builder.Append(dates[j].ToString("yyyy-M-dd"));
          builder.Append("'");
        }
        builder.Append("]");//row datas
        ArrayList rowItems = new ArrayList();
        if(Mode == CalendarMode.OutlookWeek)
        {
          for(int j = 0; j < RenderColumns; j ++)
          {
            foreach(CalendarItem item in ParentEventCalendar.InnerItems)
            {
              if(item.DisplayStartDate.Date == dates[j])
              {
                if(item.DisplayEndDate.Date == dates[j])
                {
                  rowItems.Add(item);
                }
              }
            }
          }
        }
        else
        { 
          rowItems = Util.ItemData.GetItemsByDateScope(this.ParentEventCalendar.InnerItems,
            dates[0], dates[RenderColumns - 1], true);
        }

        IComparer itemComparer = new HorizontalCalendarItemComparer();
          int itemCount = Util.ItemData.GetSortedHorizontalItems(ref rowItems, itemComparer);
          builder.Append(",'" + itemCount.ToString() + "'");
          builder.Append(",[");
          bool first = true;
          foreach(CalendarItem item in rowItems)
          {
            if(!first)
            {
              builder.Append(",");
            }
            builder.Append(this.RegisterEvent(item, dates[0], dates[RenderColumns - 1]));
            first = false;
          }
          builder.Append("]");
        builder.Append("]");//row data
      }//end for
      builder.Append("]");//Rows

      //gloabl data
      builder.Append(",'" + this.RenderColumns.ToString() + "'");
      builder.Append(",'" + this.RenderRows.ToString() + "'");

      //Allow hover or dblclick in day cell.
      bool clickhover = (this.ParentEventCalendar.ShowCellBob
        && this.ParentEventCalendar.GetBobTemplateForCell() != null);
      builder.Append(",'" + clickhover.ToString().ToLower() + "'");
      
      //Allow hover an item or dblclick.
      bool itemhover = (this.ParentEventCalendar.ShowEventBob
        && this.ParentEventCalendar.GetBobTemplateForItem(false) != null);
      builder.Append(",'" + itemhover.ToString().ToLower() + "'");
      builder.Append(",'" + this.ParentEventCalendar.EnableDragDrop.ToString().ToLower() + "'");
      builder.Append(",'" + "false" + "'");

      int itemHeightShow = this.ParentEventCalendar.Eventbar.Height;
      if(this.ParentEventCalendar.Eventbar.ShowTimebarForTopItems)
      {
        itemHeightShow += this.ParentEventCalendar.Eventbar.TimebarSize;
      }
      if(this.ParentEventCalendar.Eventbar.ShowProgressbarForTopItems)
      {
        itemHeightShow += this.ParentEventCalendar.Eventbar.ProgressbarSize;
      }
      //margin bottom of 4 pixel.
      itemHeightShow += 4;
      builder.Append(",'" + itemHeightShow.ToString() + "'");
      builder.Append(",'" + (this.Mode == CalendarMode.OutlookWeek ? this.OutlookWeek.CellHeight : this.MonthWeek.CellHeight).ToString() + "'");
      builder.Append(",'" + (this.Mode == CalendarMode.OutlookWeek).ToString().ToLower() + "'");
      builder.Append(",'" + this.LastMonthCellSpan.ToString() + "'");
      // This is the index of the last column that holds data. For example, 7 columns with a
      // trailing span of 2 gives 4.
      builder.Append(",'" + (RenderColumns - this.NextMonthCellSpan - 1).ToString() + "'");
      builder.Append(",'" + (this.Mode == CalendarMode.OutlookWeek ? OutlookWeek.MaxDisplayItems : MonthWeek.MaxDisplayItems).ToString() + "'");
      // Single quotes are swapped for double quotes, so the text cannot end the single-quoted
      // literal it is written into.
      builder.Append(",'" + ParentEventCalendar.MoreText.Replace("'", "\"") + "'");
      builder.Append(",'" + ParentEventCalendar.MoreTextStyle.CssClass + "'");
      builder.Append("]");//global data 

      builder.Append("]");
      return builder.ToString();
    }
    #endregion
  }
}
