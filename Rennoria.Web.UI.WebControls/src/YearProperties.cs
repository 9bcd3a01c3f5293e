using System;
using System.ComponentModel;                    // DefaultValueAttribute, CategoryAttribute & DescriptionAttribute.
using System.ComponentModel.Design;		// NameValueCollectionEditor & UITypeEditor.
using System.Diagnostics;			// Conditional.
using System.Drawing;				// Color.
using System.Collections;                       // Hashtable && ArrayList.
using System.Globalization;                     // CompareInfo & CompareOptions.              
using System.Windows.Forms.Design;              // IWindowsFormsEditorService.
using System.Web;				// HttpContext
using System.Web.UI;				// HtmlTextWriter.
using System.Web.UI.WebControls;

namespace Rennoria.Web.UI.WebControls {
    using static Util;

    // 05 ******************************************
    #region [06 Public Property  - YearProperties]

    /// <summary>
    ///  Represents a year mode properties. 
    /// </summary>
    [
    PersistChildren(true),
    TypeConverter(typeof(ExpandableObjectConverter))
    ]
    public sealed class YearProperties : ModeProperties {

        #region [01 Year default variables]

        /// <summary>
        /// The DefaultValue attributes on the properties repeat these numbers. The designer leaves
        /// a property out of the markup when its value equals its DefaultValue, so a field and its
        /// attribute have to change together.
        /// </summary>
        internal int _DefaultCellHeight = 120;

        internal int _DefaultMaxDisplayItems = 0;

        internal int _DefaultStartMonth = 1;

        internal int _DefaultEndMonth = 12;

        internal int _DefaultMonthPerRow = 3;

        internal bool _DefaultShowSpanItemsOnly = false;

        internal bool _DefaultShowMonthNameAsLink = true;

        internal string _DefaultMoreScript = String.Empty;

        internal bool _DefaultShowMonthStatistics = false;

        internal string _DefaultSpecialMonths = String.Empty;

        internal string _DefaultMonthLinkScript = String.Empty;

        #endregion

        #region [02 Private variables]

        private TableItemStyle _CellStyle;

        private TableItemStyle _MonthHeaderStyle;

        private TableItemStyle _SpecialMonthCellStyle;

        private TableItemStyle _SpecialMonthHeaderStyle;

        #endregion

        #region [03 Public properties]

        /// <summary>
        /// Gets or sets the height in pixels of the events cell. 
        /// </summary>
        [
        ResDescription("ATT_Year_CellHeight"),
        NotifyParentProperty(true),
        DefaultValue(120)
        ]
        public int CellHeight {
            get {
                // A missing ViewState entry means the property was never assigned, so the getter
                // falls back to the default field. Every ViewState-backed property here follows
                // this pattern.
                object o = ViewState["CellHeight"];
                if (o != null)
                    return (int)o;
                return _DefaultCellHeight;
            }
            set {
                // Zero passes this check; only negative heights throw.
                if (value < 0) {
                    string s = AssemblyResourceManager.GetString("EX_ValueLessThanZero");
                    throw new ArgumentOutOfRangeException("Year.CellHeight", s);
                }

                ViewState["CellHeight"] = value;
                // Marking the item dirty makes the value persist in view state even when it was
                // set before view state tracking began.
                ViewState.SetItemDirty("CellHeight", true);
            }
        }

        /// <summary>
        /// Gets or sets start month.
        /// </summary>
        [
        ResDescription("ATT_Year_StartMonth"),
        NotifyParentProperty(true),
        DefaultValue(1)
        ]
        public int StartMonth {
            get {
                object o = ViewState["StartMonth"];
                if (o != null)
                    return (int)o;
                return _DefaultStartMonth;
            }
            set {
                // Each month bound is checked only against 1..12. Nothing here requires StartMonth
                // to be less than or equal to EndMonth.
                if (value < 1 || value > 12) {
                    string s = AssemblyResourceManager.GetString("EX_InvalidMonth");
                    throw new ArgumentOutOfRangeException("Year.StartMonth", s);
                }

                ViewState["StartMonth"] = value;
                ViewState.SetItemDirty("StartMonth", true);
            }
        }

        /// <summary>
        /// Gets or sets end month.
        /// </summary>
        [
        ResDescription("ATT_Year_EndMonth"),
        NotifyParentProperty(true),
        DefaultValue(12)
        ]
        public int EndMonth {
            get {
                object o = ViewState["EndMonth"];
                if (o != null)
                    return (int)o;
                return _DefaultEndMonth;
            }
            set {
                if (value < 1 || value > 12) {
                    string s = AssemblyResourceManager.GetString("EX_InvalidMonth");
                    throw new ArgumentOutOfRangeException("Year.EndMonth", s);
                }

                ViewState["EndMonth"] = value;
                ViewState.SetItemDirty("EndMonth", true);
            }
        }

        /// <summary>
        /// Gets or sets number of months per row.
        /// </summary>
        [
        ResDescription("ATT_Year_MonthsPerRow"),
        NotifyParentProperty(true),
        DefaultValue(3)
        ]
        public int MonthsPerRow {
            get {
                object o = ViewState["MonthsPerRow"];
                if (o != null)
                    return (int)o;
                return _DefaultMonthPerRow;
            }
            set {
                // The range is 1..12 months per row, and the error reuses the invalid-month
                // message.
                if (value < 1 || value > 12) {
                    string s = AssemblyResourceManager.GetString("EX_InvalidMonth");
                    throw new ArgumentOutOfRangeException("Year.MonthsPerRow", s);
                }

                ViewState["MonthsPerRow"] = value;
                ViewState.SetItemDirty("MonthsPerRow", true);
            }
        }

        /// <summary>
        /// Gets or sets maximum display items.
        /// </summary>
        [
        ResDescription("ATT_Year_MaxDisplayItems"),
        NotifyParentProperty(true),
        DefaultValue(0)
        ]
        public int MaxDisplayItems {
            get {
                object o = ViewState["MaxDisplayItems"];
                if (o != null)
                    return (int)o;
                return _DefaultMaxDisplayItems;
            }
            set {
                // Zero is accepted and is also the default.
                if (value < 0) {
                    string s = AssemblyResourceManager.GetString("EX_ValueLessThanZero");
                    throw new ArgumentOutOfRangeException("Year.MaxDisplayItems", s);
                }

                ViewState["MaxDisplayItems"] = value;
                ViewState.SetItemDirty("MaxDisplayItems", true);
            }
        }

        /// <summary>
        /// Gets or sets whether to display the span items only.
        /// </summary>
        [
        ResDescription("ATT_Year_ShowSpanItemsOnly"),
        NotifyParentProperty(true),
        DefaultValue(false)
        ]
        public bool ShowSpanItemsOnly {
            get {
                object o = ViewState["ShowSpanItemsOnly"];
                if (o != null)
                    return (bool)o;
                return _DefaultShowSpanItemsOnly;
            }
            set {
                ViewState["ShowSpanItemsOnly"] = value;
                ViewState.SetItemDirty("ShowSpanItemsOnly", true);
            }
        }

        /// <summary>
        /// Gets or sets whether to display the month name as a link.
        /// </summary>
        [
        ResDescription("ATT_Year_ShowMonthNameAsLink"),
        NotifyParentProperty(true),
        DefaultValue(true)
        ]
        public bool ShowMonthNameAsLink {
            get {
                object o = ViewState["ShowMonthNameAsLink"];
                if (o != null)
                    return (bool)o;
                return _DefaultShowMonthNameAsLink;
            }
            set {
                ViewState["ShowMonthNameAsLink"] = value;
                ViewState.SetItemDirty("ShowMonthNameAsLink", true);
            }
        }

        /// <summary>
        /// Gets or sets more script.
        /// </summary>
        [
        ResDescription("ATT_Year_MoreScript"),
        NotifyParentProperty(true),
        DefaultValue("")
        ]
        public string MoreScript {
            get {
                object o = ViewState["MoreScript"];
                if (o != null)
                    return (string)o;
                return _DefaultMoreScript;
            }
            set {
                // Assigning null stores no value, so the getter returns the empty default instead
                // of null. The other string properties work the same way.
                ViewState["MoreScript"] = value;
                ViewState.SetItemDirty("MoreScript", true);
            }
        }

        /// <summary>
        /// Gets or sets whether to display the month statistics.
        /// </summary>
        [
        ResDescription("ATT_Year_ShowMonthStatistics"),
        NotifyParentProperty(true),
        DefaultValue(false)
        ]
        public bool ShowMonthStatistics {
            get {
                object o = ViewState["ShowMonthStatistics"];
                if (o != null)
                    return (bool)o;
                return _DefaultShowMonthStatistics;
            }
            set {
                ViewState["ShowMonthStatistics"] = value;
                ViewState.SetItemDirty("ShowMonthStatistics", true);
            }
        }

        /// <summary>
        /// Gets or sets special months.
        /// </summary>
        [
        ResDescription("ATT_Year_SpecialMonths"),
        NotifyParentProperty(true),
        DefaultValue("")
        ]
        public string SpecialMonths {
            get {
                object o = ViewState["SpecialMonths"];
                if (o != null)
                    return (string)o;
                return _DefaultSpecialMonths;
            }
            set {
                ViewState["SpecialMonths"] = value;
                ViewState.SetItemDirty("SpecialMonths", true);
            }
        }

        /// <summary>
        /// Gets or sets month link script.
        /// </summary>
        [
        ResDescription("ATT_Year_MonthLinkScript"),
        NotifyParentProperty(true),
        DefaultValue("")
        ]
        public string MonthLinkScript {
            get {
                object o = ViewState["MonthLinkScript"];
                if (o != null)
                    return (string)o;
                return _DefaultMonthLinkScript;
            }
            set {
                ViewState["MonthLinkScript"] = value;
                ViewState.SetItemDirty("MonthLinkScript", true);
            }
        }

        /// <summary>
        /// Gets the style information for cell. 
        /// </summary>
        [
        ResDescription("ATT_Year_CellStyle"),
        PersistenceMode(PersistenceMode.InnerProperty),
        Category("Styles"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        NotifyParentProperty(true)
        ]
        public TableItemStyle CellStyle {
            get {
                // The style is created on first access, so callers never get null and can set
                // members on it directly.
                if (_CellStyle == null)
                    _CellStyle = new TableItemStyle();
                return _CellStyle;
            }
        }

        /// <summary>
        /// Gets the style information for month header.
        /// </summary>
        [
        ResDescription("ATT_Year_MonthHeaderStyle"),
        PersistenceMode(PersistenceMode.InnerProperty),
        Category("Styles"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        NotifyParentProperty(true)
        ]
        public TableItemStyle MonthHeaderStyle {
            get {
                if (_MonthHeaderStyle == null)
                    _MonthHeaderStyle = new TableItemStyle();
                return _MonthHeaderStyle;
            }
        }

        /// <summary>
        /// Gets the style information for all special month cell.
        /// </summary>
        [
        ResDescription("ATT_Year_SpecialMonthCellStyle"),
        PersistenceMode(PersistenceMode.InnerProperty),
        Category("Styles"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        NotifyParentProperty(true)
        ]
        public TableItemStyle SpecialMonthCellStyle {
            get {
                if (_SpecialMonthCellStyle == null)
                    _SpecialMonthCellStyle = new TableItemStyle();
                return _SpecialMonthCellStyle;
            }
        }

        /// <summary>
        /// Gets the style information for all special month header.
        /// </summary>
        [
        ResDescription("ATT_Year_SpecialMonthHeaderStyle"),
        PersistenceMode(PersistenceMode.InnerProperty),
        Category("Styles"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        NotifyParentProperty(true)
        ]
        public TableItemStyle SpecialMonthHeaderStyle {
            get {
                if (_SpecialMonthHeaderStyle == null)
                    _SpecialMonthHeaderStyle = new TableItemStyle();
                return _SpecialMonthHeaderStyle;
            }
        }

        /// <summary>
        /// Gets or sets whether to show cell scroll bar.
        /// </summary>
        [
        ResDescription("ATT_Mode_ShowCellScrollbars"),
        NotifyParentProperty(true),
        DefaultValue(false)
        ]
        public bool ShowCellScrollbars {
            get {
                object o = ViewState["ShowCellScrollbars"];
                if (o != null)
                    return (bool)o;
                return _DefaultShowCellScrollbars;
            }
            set {
                ViewState["ShowCellScrollbars"] = value;
                ViewState.SetItemDirty("ShowCellScrollbars", true);
            }
        }

        #endregion

    } // YearProperties

    #endregion // [06 Public Property  - YearProperties]
    // 05d ******************************************

    // 16b ******************************************
    #region [23]  Class HorizontalCalendarItemComparer 

    /// <summary>
    ///  Comparer.
    /// </summary>
    internal class HorizontalCalendarItemComparer : IComparer {

        #region [01 Comparer]

        /// <summary>
        /// Orders items for the horizontal display. Null entries go last. Items are compared by
        /// span status on the same day, start, end, display start, display end, OrderBys, then
        /// Title.
        /// </summary>
        int IComparer.Compare(Object x, Object y) {

            // Two nulls throw here. The group and list comparers return 0 for the same input.
            if ((x == null) && (y == null)) {
                // Neither argument was passed to us. That's bad.
                throw new ArgumentNullException("x,y");
            }

            // A non-CalendarItem paired with null throws here. Paired with a CalendarItem, it
            // reaches the cast below and fails with InvalidCastException.
            if (!(x is CalendarItem) && !(y is CalendarItem)) {
                // Neither argument is a Calendar item. That's bad.
                throw new ArgumentOutOfRangeException("x and y must be CalendarItem.");
            }

            // at least one of them is a CalendarItem
            if (x == null) {
                // x is null, y isn't. y "comes before" a null entry
                return 1;
            }

            if (y == null) {
                // x is a calendar item and y is null. x "comes before" a null entry
                return -1;
            }

            CalendarItem cx = (CalendarItem)x;
            CalendarItem cy = (CalendarItem)y;

            int rc;

            // b1) same start day - a span item comes before a non-span item
            if (cx.StartDate.Date == cy.StartDate.Date) {
                // This rule looks only at the calendar day and runs before the full start times
                // are compared. A span item starting at 14:00 sorts ahead of a non-span item
                // starting at 09:00 on the same day. When both or neither are span items, the code
                // falls through to the timestamps.
                if (!cx.Span && cy.Span)
                    // Current one is no span, then come afterward
                    return 1;
                if (cx.Span && !cy.Span)
                    // Next one is no span, then current one comes first
                    return -1;
            }

            // c1) start date the very first date to start -
            if (cx.StartDate > cy.StartDate)
                return 1;
            // The full timestamps are compared, so same-day items with equal span status are
            // ordered by time of day.
            if (cx.StartDate < cy.StartDate)
                return -1;

            // d1) end date - the later end date comes first
            if (cx.EndDate < cy.EndDate)
                return 1;
            // Of two items starting at the same moment, the one ending later sorts first, so
            // longer items lead. The group and list comparers order end dates the other way.
            if (cx.EndDate > cy.EndDate)
                return -1;

            // e1) display start date 
            if (cx.DisplayStartDate > cy.DisplayStartDate)
                // cx comes later
                return 1;
            if (cx.DisplayStartDate < cy.DisplayStartDate)
                // cx comes earlier
                return -1;

            // f1) display end date
            if (cx.DisplayEndDate < cy.DisplayEndDate)
                // cx comes later
                return 1;
            // A later display end sorts first. The group and list comparers keep this direction as
            // well.
            if (cx.DisplayEndDate > cy.DisplayEndDate)
                // cx comes first
                return -1;

            // 2. check order bys arrayList
            rc = ItemData.ArrayListCompare(
                cx.OrderBys,
                cy.OrderBys
                );
            // OrderBys break ties only after all four dates are equal.
            if (rc != 0) {
                return rc;
            }

            // Title is the last tie-breaker. A null Title on x throws NullReferenceException. A
            // null Title on y alone sorts x after it, because CompareTo(null) returns 1.
            return cx.Title.CompareTo(cy.Title);

        } // Compare

        #endregion

    } // HorizontalCalendarItemComparer.

    #endregion [23 HorizontalCalendarItemComparer ] 
    // 16d ******************************************

    // 16b ******************************************
    #region [24 CalendarItemTitleComparer] 

    /// <summary>
    ///  Comparer.
    /// </summary>
    internal class CalendarItemTitleComparer : IComparer {

        #region [01 Comparer]

        /// <summary>
        /// Orders items by Title only, for the title-only display. Its null handling matches the
        /// horizontal comparer: two nulls throw, and a single null sorts last.
        /// </summary>
        int IComparer.Compare(Object x, Object y) {

            if ((x == null) && (y == null)) {
                // Neither argument was passed to us. That's bad.
                throw new ArgumentNullException("x,y");
            }

            if (!(x is CalendarItem) && !(y is CalendarItem)) {
                // Neither argument is a Calendar item. That's bad.
                throw new ArgumentOutOfRangeException("x and y must be CalendarItem.");
            }

            // at least one of them is a CalendarItem
            if (x == null) {
                // x is null, y isn't. y "comes before" a null entry
                return 1;
            }

            if (y == null) {
                // x is a calendar item and y is null. x "comes before" a null entry
                return -1;
            }

            CalendarItem cx = (CalendarItem)x;
            CalendarItem cy = (CalendarItem)y;

            // The string comparison is culture-sensitive, using the current culture.
            return cx.Title.CompareTo(cy.Title);

        } // Compare

        #endregion

    } // CalendarItemTitleComparer 

    #endregion [24 CalendarItemTitleComparer] 
    // 16d ******************************************

    // 25b ******************************************
    #region [25]  Calss GroupCalendarItemComparer

    /// <summary>
    /// Comparer.
    /// </summary>
    internal class GroupCalendarItemComparer : IComparer {

        #region [01 Comparer]

        /// <summary>
        /// Orders items for the grouped display. Unlike the horizontal comparer, nulls sort first
        /// and two nulls compare equal, so no exception is thrown for them.
        /// </summary>
        int IComparer.Compare(Object x, Object y) {

            if ((x == null) && (y != null)) {
                return -1;
            }

            if ((x != null) && (y == null)) {
                return 1;
            }

            if ((x == null) && (y == null)) {
                return 0;
            }

            CalendarItem cx = (CalendarItem)x;
            CalendarItem cy = (CalendarItem)y;

            // GroupBys come before any date, so each group stays contiguous and dates only order
            // items inside a group.
            int rc = ItemData.ArrayListCompare(
                cx.GroupBys,
                cy.GroupBys
                );
            if (rc != 0) {
                return rc;
            }

            // start date
            if (cx.StartDate > cy.StartDate)
                // cx comes later
                return 1;
            if (cx.StartDate < cy.StartDate)
                // cx comes earlier
                return -1;

            // end date
            if (cx.EndDate < cy.EndDate)
                // cx comes first
                return -1;
            // Together with the line above, an earlier end sorts first here. The shorter of two
            // items with equal starts therefore leads, which is the opposite of the horizontal
            // comparer.
            if (cx.EndDate > cy.EndDate)
                // cx comes later
                return 1;

            // e1) display start date 
            if (cx.DisplayStartDate > cy.DisplayStartDate)
                // cx comes later
                return 1;
            if (cx.DisplayStartDate < cy.DisplayStartDate)
                // cx comes earlier
                return -1;

            // f1) display end date
            if (cx.DisplayEndDate < cy.DisplayEndDate)
                // cx comes later
                return 1;
            // Display end dates still put the later one first, even though real end dates put the
            // earlier one first.
            if (cx.DisplayEndDate > cy.DisplayEndDate)
                // cx comes first
                return -1;

            // Title breaks the final tie. OrderBys take no part in the grouped ordering.
            return cx.Title.CompareTo(cy.Title);

        } // Compare

        #endregion

    } // GroupCalendarItemComparer 

    #endregion [25 GroupCalendarItemComparer]
    // 25d ******************************************

    // 26b ******************************************
    #region [26]  Calss ListCalendarItemComparer

    /// <summary>
    /// Comparer.
    /// </summary>
    internal class ListCalendarItemComparer : IComparer {

        #region [01 Comparer]

        /// <summary>
        /// Orders items for the list display. The display dates are the primary keys here, so the
        /// visible range decides position before the real start and end. Nulls sort first and two
        /// nulls compare equal.
        /// </summary>
        int IComparer.Compare(Object x, Object y) {

            if ((x == null) && (y != null)) {
                return -1;
            }

            if ((x != null) && (y == null)) {
                return 1;
            }

            if ((x == null) && (y == null)) {
                return 0;
            }

            CalendarItem cx = (CalendarItem)x;
            CalendarItem cy = (CalendarItem)y;

            // e1) display start date 
            if (cx.DisplayStartDate > cy.DisplayStartDate)
                // cx comes later
                return 1;
            // Example: an item displayed from the 3rd but starting on the 1st sorts after an item
            // displayed from the 2nd.
            if (cx.DisplayStartDate < cy.DisplayStartDate)
                // cx comes earlier
                return -1;

            // f1) display end date
            if (cx.DisplayEndDate < cy.DisplayEndDate)
                // cx comes later
                return 1;
            if (cx.DisplayEndDate > cy.DisplayEndDate)
                // cx comes first
                return -1;

            // start date
            if (cx.StartDate > cy.StartDate)
                // cx comes later
                return 1;
            if (cx.StartDate < cy.StartDate)
                // cx comes earlier
                return -1;

            // end date
            if (cx.EndDate < cy.EndDate)
                // cx comes first
                return -1;
            // As in the grouped comparer, an earlier real end sorts first.
            if (cx.EndDate > cy.EndDate)
                // cx comes later
                return 1;

            // OrderBys apply only when all four dates tie, and Title only after that.
            int rc = ItemData.ArrayListCompare(
                cx.OrderBys,
                cy.OrderBys
                );
            if (rc != 0) {
                return rc;
            }

            return cx.Title.CompareTo(cy.Title);

        } // Compare

        #endregion

    } // ListCalendarItemComparer 

    #endregion [26 ListCalendarItemComparer]
    // 26d ******************************************
}
