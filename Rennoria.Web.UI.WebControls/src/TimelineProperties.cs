/*
 * Holds the settings for a timeline mode: sizes, day counts, date formats, navigator texts, six
 * table styles and a bar template. Each scalar property reads its entry from ViewState and, when
 * no entry is stored, falls back to a matching internal _Default field, so an instance's defaults
 * can change without touching stored values. Setters write the entry and mark it dirty so it is
 * saved with the view state, and numeric setters check their range first. The styles are created
 * lazily in plain fields, and the template is a plain field too.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace Rennoria.Web.UI.WebControls
{
        /// <summary>
        /// ExpandableObjectConverter lets a property grid show this object as an expandable node
        /// whose sub-properties are edited in place, rather than as a single value.
        /// </summary>
        [
        TypeConverter( typeof( ExpandableObjectConverter ) ),
        PersistChildren( true )
        ]
        public sealed class TimelineProperties : ModeProperties
        {
                /// <summary>
                /// Backing fields for the style properties below; each stays null until its getter
                /// first runs, and this class keeps none of them in ViewState.
                /// </summary>
                private TableItemStyle _CellStyle,
                        _MonthHeaderStyle,
                        _DayHeaderStyle,
                        _TodayHeaderStyle,
                        _NavigatorStyle,
                        _WeekendStyle;
                
                /// <summary>
                /// Fallbacks returned when ViewState has no entry for the matching property; they
                /// are instance fields, not constants, so code in the same assembly can change what
                /// an unset property reports. A designer compares values with each DefaultValue
                /// attribute below, not with these fields.
                /// </summary>
                internal int _DefaultCellHeight = 20;
                internal int _DefaultDisplayDays = 30;
                /// <summary>
                /// -1 means derive the value from DisplayDays; PageDays uses this field only when
                /// it is greater than zero, so 0 behaves the same as -1.
                /// </summary>
                internal int _DefaultPageDays = -1;
                /// <summary>
                /// Read as .NET custom date format patterns, "dd" gives a two-digit day such as 05
                /// and "MMMM" the full month name.
                /// </summary>
                internal string _DefaultDayFormat = "dd";
                internal string _DefaultMonthFormat = "MMMM";
                internal bool _DefaultShowSpanItemsOnly;
                internal bool _DefaultShowWorkDaysOnly;
                internal bool _DefaultSortItems;
                /// <summary>
                /// Written as HTML entities, so they appear as &lt; and &gt; only where the text is
                /// output without further encoding.
                /// </summary>
                internal string _DefaultBackwardText = "&lt;";
                internal string _DefaultForwardText = "&gt;";

                internal bool _DefaultShowNavigatorRow = true;
                /// <summary>
                /// The {Date} token is part of the stored text; this class does not substitute it.
                /// </summary>
                internal string _DefaultNavigatorToolTip = "Starts from {Date}";

                /// <summary>
                /// Not kept in ViewState; null until a template is assigned.
                /// </summary>
                private ITemplate _barTemplate;

                public TimelineProperties()
                {
                }

                // Properties
                [
                NotifyParentProperty( true ),
                ResDescription( "ATT_Timeline_CellHeight" ),
                DefaultValue( 20 )
                ]
                public int CellHeight
                {
                        // Returns the stored value when present, otherwise the current
                        // _DefaultCellHeight; the unboxing cast relies on the entry being an int,
                        // as the setter stores it.
                        get
                        {
                                object o = ViewState["CellHeight"];
                                if ( o != null )
                                        return (int)o;
                                return _DefaultCellHeight;
                        }
                        set
                        {
                                // Zero is accepted and only negatives are rejected, unlike the day
                                // counts below, which need at least 1. The check runs before
                                // anything is stored, so a rejected value leaves the previous one
                                // in place.
                                if ( value < 0 )
                                {
                                        string message = AssemblyResourceManager.GetString( "EX_ValueLessThanZero" );
                                        throw new ArgumentOutOfRangeException( "Timeline.CellHeight", message );
                                }

                                ViewState["CellHeight"] = value;
                                // Marking the entry dirty makes it part of the saved view state
                                // even when it was assigned before tracking began or equals the
                                // value already stored.
                                ViewState.SetItemDirty( "CellHeight", true );
                        }
                }
                
                [
                Category( "Timeline Mode" ),
                NotifyParentProperty( true ),
                ResDescription( "ATT_Timeline_DisplayDays" ),
                DefaultValue( 30 )
                ]
                public int DisplayDays
                {
                        get
                        {
                                object o = ViewState["DisplayDays"];
                                if ( o != null )
                                        return (int)o;
                                return _DefaultDisplayDays;
                        }

                        set
                        {
                                // A timeline needs at least one day, so 0 and negatives throw
                                // here.
                                if ( value < 1 )
                                {
                                        string message = AssemblyResourceManager.GetString( "EX_ValueLessThanOne" );
                                        throw new ArgumentOutOfRangeException( "Timeline.DisplayDays", message );
                                }

                                ViewState["DisplayDays"] = value;
                                ViewState.SetItemDirty( "DisplayDays", true );
                        }
                }
                
                [
                Category( "Timeline Mode" ),
                NotifyParentProperty( true ),
                ResDescription( "ATT_Timeline_PageDays" ),
                DefaultValue( -1 )
                ]
                public int PageDays
                {
                        get
                        {
                                object o = ViewState["PageDays"];
                                // With nothing stored, the page size is derived: a positive
                                // _DefaultPageDays wins, otherwise it is one less than
                                // DisplayDays. With the defaults -1 and 30 this gives 29; if
                                // DisplayDays is 1 the derived value is 0, which the setter would
                                // not accept as input.
                                if ( o == null )
                                {
                                        if ( _DefaultPageDays > 0 )
                                                return _DefaultPageDays;
                                        return DisplayDays - 1;
                                }
                                // A stored value always wins over both fallbacks and is not
                                // compared with DisplayDays, so it may exceed the number of
                                // displayed days.
                                return (int)o;
                        }
                        set
                        {
                                if ( value < 1 )
                                {
                                        string message = AssemblyResourceManager.GetString( "EX_ValueLessThanOne" );
                                        throw new ArgumentOutOfRangeException( "Timeline.PageDays", message );
                                }

                                ViewState["PageDays"] = value;
                                ViewState.SetItemDirty( "PageDays", true );
                        }
                }

                [
                NotifyParentProperty( true ),
                ResDescription( "ATT_Timeline_DayFormat" ),
                DefaultValue( "dd" )
                ]
                public string DayFormat
                {
                        get
                        {
                                object o = ViewState["DayFormat"];
                                if ( o != null )
                                        return (string)o;
                                return _DefaultDayFormat;
                        }
                        set
                        {
                                // No check is made on the pattern; any string is stored as given.
                                ViewState["DayFormat"] = value;
                                ViewState.SetItemDirty( "DayFormat", true );
                        }
                }

                [
                NotifyParentProperty( true ),
                ResDescription( "ATT_Timeline_MonthFormat" ),
                DefaultValue( "MMMM" )
                ]
                public string MonthFormat
                {
                        get
                        {
                                object o = ViewState["MonthFormat"];
                                if ( o != null )
                                        return (string)o;
                                return _DefaultMonthFormat;
                        }
                        set
                        {
                                ViewState["MonthFormat"] = value;
                                ViewState.SetItemDirty( "MonthFormat", true );
                        }
                }

                [
                NotifyParentProperty( true ),
                ResDescription( "ATT_Timeline_ShowSpanItemsOnly" ),
                DefaultValue( false )
                ]
                public bool ShowSpanItemsOnly
                {
                        get
                        {
                                // Booleans are boxed in ViewState, so a missing entry (null) is
                                // the only way to tell "unset" from false and fall back to
                                // _DefaultShowSpanItemsOnly.
                                object o = ViewState["ShowSpanItemsOnly"];
                                if ( o != null )
                                        return (bool)o;
                                return _DefaultShowSpanItemsOnly;
                        }
                        set
                        {
                                ViewState["ShowSpanItemsOnly"] = value;
                                ViewState.SetItemDirty( "ShowSpanItemsOnly", true );
                        }
                }

                [
                NotifyParentProperty( true ),
                ResDescription( "ATT_Timeline_ShowWorkDaysOnly" ),
                DefaultValue( false )
                ]
                public bool ShowWorkDaysOnly
                {
                        get
                        {
                                object o = ViewState["ShowWorkDaysOnly"];
                                if ( o != null )
                                        return (bool)o;
                                return _DefaultShowWorkDaysOnly;
                        }
                        set
                        {
                                ViewState["ShowWorkDaysOnly"] = value;
                                ViewState.SetItemDirty( "ShowWorkDaysOnly", true );
                        }
                }

                [
                NotifyParentProperty( true ),
                ResDescription( "ATT_Timeline_SortItems" ),
                DefaultValue( false )
                ]
                public bool SortItems
                {
                        get
                        {
                                object o = ViewState["SortItems"];
                                if ( o != null )
                                        return (bool)o;
                                return _DefaultSortItems;
                        }
                        set
                        {
                                ViewState["SortItems"] = value;
                                ViewState.SetItemDirty( "SortItems", true );
                        }
                }

                [
                NotifyParentProperty( true ),
                ResDescription( "ATT_Timeline_BackwardText" ),
                DefaultValue( "&lt;" )
                ]
                public string BackwardText
                {
                        get
                        {
                                // An empty string stored here counts as a value and is returned as
                                // is; only a missing entry falls back to the default text.
                                object o = ViewState["BackwardText"];
                                if ( o != null )
                                        return (string)o;
                                return _DefaultBackwardText;
                        }
                        set
                        {
                                ViewState["BackwardText"] = value;
                                ViewState.SetItemDirty( "BackwardText", true );
                        }
                }

                [
                NotifyParentProperty( true ),
                ResDescription( "ATT_Timeline_ForwardText" ),
                DefaultValue( "&gt;" )
                ]
                public string ForwardText
                {
                        get
                        {
                                object o = ViewState["ForwardText"];
                                if ( o != null )
                                        return (string)o;
                                return _DefaultForwardText;
                        }
                        set
                        {
                                ViewState["ForwardText"] = value;
                                ViewState.SetItemDirty( "ForwardText", true );
                        }
                }

                [
                NotifyParentProperty( true ),
                ResDescription( "ATT_Timeline_ShowNavigatorRow" ),
                DefaultValue( true )
                ]
                public bool ShowNavigatorRow
                {
                        get
                        {
                                // Unlike the other flags, this one defaults to true, so an unset
                                // entry reads as true.
                                object o = ViewState["ShowNavigatorRow"];
                                if ( o != null )
                                        return (bool)o;
                                return _DefaultShowNavigatorRow;
                        }
                        set
                        {
                                ViewState["ShowNavigatorRow"] = value;
                                ViewState.SetItemDirty( "ShowNavigatorRow", true );
                        }
                }

                [
                NotifyParentProperty( true ),
                ResDescription( "ATT_Timeline_NavigatorToolTip" ),
                DefaultValue( "Starts from {Date}" )
                ]
                public string NavigatorToolTip
                {
                        get
                        {
                                object o = ViewState["NavigatorToolTip"];
                                if ( o != null )
                                        return (string)o;
                                return _DefaultNavigatorToolTip;
                        }
                        set
                        {
                                // Stored as given, so text without a {Date} token is allowed.
                                ViewState["NavigatorToolTip"] = value;
                                ViewState.SetItemDirty( "NavigatorToolTip", true );
                        }
                }

                /// <summary>
                /// InnerProperty persistence writes the style as a nested element in the control
                /// markup, and Content visibility makes the designer serialize the style's own
                /// properties rather than replace the object. There is no setter, so callers change
                /// the returned instance in place.
                /// </summary>
                [
                NotifyParentProperty( true ),
                Category( "Styles" ),
                ResDescription( "ATT_Timeline_CellStyle" ),
                PersistenceMode( PersistenceMode.InnerProperty ),
                DesignerSerializationVisibility( DesignerSerializationVisibility.Content )
                ]
                public TableItemStyle CellStyle
                {
                        get
                        {
                                // Created on first read so the getter never returns null; merely
                                // reading the property allocates it.
                                if ( _CellStyle == null )
                                {
                                        _CellStyle = new TableItemStyle();
                                }
                                return _CellStyle;
                        }
                }

                [
                NotifyParentProperty( true ),
                Category( "Styles" ),
                ResDescription( "ATT_Timeline_MonthHeaderStyle" ),
                PersistenceMode( PersistenceMode.InnerProperty ),
                DesignerSerializationVisibility( DesignerSerializationVisibility.Content )
                ]
                public TableItemStyle MonthHeaderStyle
                {
                        get
                        {
                                // Same lazy pattern as CellStyle: one instance per
                                // TimelineProperties object, reused by every later read.
                                if ( _MonthHeaderStyle == null )
                                {
                                        _MonthHeaderStyle = new TableItemStyle();
                                }
                                return _MonthHeaderStyle;
                        }
                }

                [
                NotifyParentProperty( true ),
                Category( "Styles" ),
                ResDescription( "ATT_Timeline_DayHeaderStyle" ),
                PersistenceMode( PersistenceMode.InnerProperty ),
                DesignerSerializationVisibility( DesignerSerializationVisibility.Content )
                ]
                public TableItemStyle DayHeaderStyle
                {
                        get
                        {
                                if ( _DayHeaderStyle == null )
                                {
                                        _DayHeaderStyle = new TableItemStyle();
                                }
                                return _DayHeaderStyle;
                        }
                }

                [
                NotifyParentProperty( true ),
                Category( "Styles" ),
                ResDescription( "ATT_Timeline_TodayHeaderStyle" ),
                PersistenceMode( PersistenceMode.InnerProperty ),
                DesignerSerializationVisibility( DesignerSerializationVisibility.Content )
                ]
                public TableItemStyle TodayHeaderStyle
                {
                        get
                        {
                                // Created only when first read, so an untouched style costs no
                                // allocation.
                                if ( _TodayHeaderStyle == null )
                                {
                                        _TodayHeaderStyle = new TableItemStyle();
                                }
                                return _TodayHeaderStyle;
                        }
                }

                [
                NotifyParentProperty( true ),
                Category( "Styles" ),
                ResDescription( "ATT_Timeline_NavigatorStyle" ),
                PersistenceMode( PersistenceMode.InnerProperty ),
                DesignerSerializationVisibility( DesignerSerializationVisibility.Content )
                ]
                public TableItemStyle NavigatorStyle
                {
                        get
                        {
                                if ( _NavigatorStyle == null )
                                {
                                        _NavigatorStyle = new TableItemStyle();
                                }
                                return _NavigatorStyle;
                        }
                }

                [
                NotifyParentProperty( true ),
                Category( "Styles" ),
                ResDescription( "ATT_Timeline_WeekendStyle" ),
                PersistenceMode( PersistenceMode.InnerProperty ),
                DesignerSerializationVisibility( DesignerSerializationVisibility.Content )
                ]
                public TableItemStyle WeekendStyle
                {
                        get
                        {
                                // The last of the six styles; like the others its state lives only
                                // in this field, not in a ViewState entry.
                                if ( _WeekendStyle == null )
                                {
                                        _WeekendStyle = new TableItemStyle();
                                }
                                return _WeekendStyle;
                        }
                }

                /// <summary>
                /// Browsable(false) hides the template from the property grid, and
                /// TemplateContainer tells the page parser that binding expressions inside it run
                /// against a CalendarItem container.
                /// </summary>
                [
                NotifyParentProperty( true ),
                ResDescription( "ATT_Timeline_BarTemplate" ),
                Browsable( false ),
                PersistenceMode( PersistenceMode.InnerProperty ),
                DesignerSerializationVisibility( DesignerSerializationVisibility.Content ),
                TemplateContainer( typeof( CalendarItem ) )
                ]
                public ITemplate BarTemplate
                {
                        get
                        { 
                                // Returns null when no template was declared or assigned; unlike
                                // the styles, nothing is created on demand.
                                return _barTemplate;
                        }
                        set
                        {
                                // Accepts null, which clears a previously set template.
                                _barTemplate = value;
                        }
                }
        }
}
