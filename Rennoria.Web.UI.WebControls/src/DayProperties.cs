using System;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Drawing;
using System.ComponentModel;
using System.Security.Permissions;
using System.Resources;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.Design;

namespace Rennoria.Web.UI.WebControls
{
	/// <summary>
	/// Empty holder type. It has no members, so nothing depends on its layout.
	/// </summary>
	internal class EventCalendarUtil
	{
		internal class Render
		{
		}

	}

	#region DayProperties

	/// <summary>
	/// 控制日周期显示。它包含所有<see cref="CalendarMode.Day"/>、
	/// <see cref="CalendarMode.GridDay"/>和<see cref="CalendarMode.ResourceDay"/>日视图方式下的共有属性。
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public sealed class DayProperties : ModeProperties
	{
		#region Attributes

		/// <summary>
		/// Left at 0, so the shown range starts at midnight unless StartHour is set.
		/// </summary>
		internal double _DefaultStartHour;
        internal System.Drawing.Color _DefaultCellBorderColor = System.Drawing.Color.Empty;
		internal System.Drawing.Color _DefaultCellBackColor = System.Drawing.Color.Empty;
		internal System.Drawing.Color _DefaultWorkTimeCellBackColor = System.Drawing.Color.Empty;
        internal System.Drawing.Color _DefaultTopAreaBackColor = System.Drawing.Color.LightGray;
        internal System.Web.UI.WebControls.Unit _DefaultTopAreaHeight = Unit.Empty;
        internal System.Web.UI.WebControls.Unit _DefaultDetailAreaHeight = Unit.Empty;
        internal int _DefaultCellHeight = 20;
		internal int _DefaultGridDayCellHeight = 60;
		internal double _DefaultEndHour = 24;
		internal double _DefaultStartWorkTime = 9;
		internal double _DefaultEndWorkTime = 17;
		/// <summary>
		/// Read once, when the instance is constructed. Until CurrentTime is set, the default is
		/// the moment this object was created, not the moment the getter is called.
		/// </summary>
		internal DateTime _DefaultCurrentTime = DateTime.Now;
		internal int _DefaultTimeInterval = 30;
		internal string _DefaultTimeFormat = "t";
		internal int _DefaultCellsPerRow = 10;
		internal bool _DefaultShowStartTimeOnly = true;
		internal bool _DefaultShowHourNameAsLink = true;
		internal bool _DefaultEnlargeHour = true;
		internal CalendarMode _DefaultDefaultDayMode = CalendarMode.Day;
		internal bool _DefaultShowTimeColumn = true;
		internal bool _DefaultListEventsForEachCell;
		internal string _DefaultHourLinkScript = string.Empty;

		internal bool _DefaultDisableNewLinkIfHasEvents;
		internal bool _DefaultDisableHourLinkIfHasEvents;
		internal int _DefaultColumnWidth;

        internal string _DefaultUnavailableTime = String.Empty;
        /// <summary>
        /// Default in the same text form the AvailableTime setter accepts. The attribute on
        /// AvailableTime repeats this literal, so change both together.
        /// </summary>
        internal string _DefaultAvailableTime = "[0;24]";
		internal int _DefaultNextNDays = 1;
		internal int _DefaultColumnGapWidth = 3;

		TableItemStyle _HourHorizHeaderStyle;
		TableItemStyle _HourVertHeaderStyle;
		TableItemStyle _HourStyle;
		TableItemStyle _HighlightStyle;
		TableItemStyle _CellStyle;
		TableItemStyle _WorkTimeCellStyle;
		TableItemStyle _UnavailableTimeCellStyle;

		#endregion Attributes

		#region Settings

		#region Appearance

		#region Colors

		#region Cell colors

		/// <summary>
		/// 表格单元格的边框色。
		/// </summary>
		[
		ResDescription("ATT_Day_CellBorderColor"),
		DefaultValue(typeof(System.Drawing.Color), "Empty"),
		NotifyParentProperty(true),
		TypeConverter(typeof(WebColorConverter))
		]
		public System.Drawing.Color CellBorderColor
		{
			// Every getter follows one rule: a null ViewState entry means the value was never set,
			// so the field default is returned. An explicitly set value is returned even when it
			// equals the default.
			get
			{
				object oColor = ViewState["CellBorderColor"];

				if (oColor != null)
					return (System.Drawing.Color) oColor;

				return _DefaultCellBorderColor;
			}
			set
			{
				// Each value is kept in ViewState so it survives page requests.
				ViewState["CellBorderColor"] = value;
				// Marking the item dirty makes it saved with the page's view state even when it
				// was assigned before tracking began.
				ViewState.SetItemDirty("CellBorderColor", true);
			}
		}

		/// <summary>
		/// 表格单元格的背景色。
		/// </summary>
		[
		ResDescription("ATT_Day_CellBackColor"),
		DefaultValue(typeof(System.Drawing.Color), "Empty"),
		NotifyParentProperty(true),
		TypeConverter(typeof(WebColorConverter))
		]
		public System.Drawing.Color CellBackColor
		{
			get
			{
				object oColor = ViewState["CellBackColor"];

				if (oColor != null)
					return (System.Drawing.Color) oColor;

				return _DefaultCellBackColor;
			}
			set
			{
				ViewState["CellBackColor"] = value;
				ViewState.SetItemDirty("CellBackColor", true);
			}
		}

		/// <summary>
		/// 上班时间段表格单元格的背景色。
		/// </summary>
		[
		ResDescription("ATT_Day_WorkTimeCellBackColor"),
		DefaultValue(typeof(System.Drawing.Color), "Empty"),
		NotifyParentProperty(true),
		TypeConverter(typeof(WebColorConverter))
		]
		public System.Drawing.Color WorkTimeCellBackColor
		{
			get
			{
				// The getter and setter share this key, and saved view state is read back under
				// it. Change both accessors and any stored pages together.
				object oColor = ViewState["WorkTimeCellBorderColor"];

				if (oColor != null)
					return (System.Drawing.Color) oColor;

				return _DefaultWorkTimeCellBackColor;
			}
			set
			{
				// Must match the key read in the getter above, or a set value is never returned.
				ViewState["WorkTimeCellBorderColor"] = value;
				ViewState.SetItemDirty("WorkTimeCellBorderColor", true);
			}
		}

		/// <summary>
		/// 控件上方区域的背景色。
		/// </summary>
		[
		ResDescription("ATT_Day_TopAreaBackColor"),
		DefaultValue(typeof(System.Drawing.Color), "LightGray"),
		NotifyParentProperty(true),
		TypeConverter(typeof(WebColorConverter))
		]
        public System.Drawing.Color TopAreaBackColor
		{
			get
			{
				object oColor = ViewState["TopAreaBackColor"];

				if (oColor != null)
					return (System.Drawing.Color) oColor;

				return _DefaultTopAreaBackColor;
			}
			set
			{
				ViewState["TopAreaBackColor"] = value;
				ViewState.SetItemDirty("TopAreaBackColor", true);
			}
		}

		#endregion Cell colors

		#endregion Colors

		/// <summary>
		/// 控件上方区域的高度。
		/// </summary>
		[
		ResDescription("ATT_Day_TopAreaHeight"),
		DefaultValue(typeof(Unit), ""),
		NotifyParentProperty(true),
		TypeConverter(typeof(UnitConverter))
		]
        public Unit TopAreaHeight
		{
			get
			{
				object oHeight = ViewState["TopAreaHeight"];

				if (oHeight != null)
					return (Unit) oHeight;

				return _DefaultTopAreaHeight;
			}
			set
			{
				ViewState["TopAreaHeight"] = value;
				ViewState.SetItemDirty("TopAreaHeight", true);
			}
		}

		/// <summary>
		/// 详细任务区域的高度。
		/// </summary>
		[
		ResDescription("ATT_Day_DetailAreaHeight"),
		DefaultValue(typeof(Unit), ""),
		NotifyParentProperty(true),
		TypeConverter(typeof(UnitConverter))
		]
        public Unit DetailAreaHeight
		{
			get
			{
				object oHeight = ViewState["DetailAreaHeight"];

				if (oHeight != null)
					return (Unit) oHeight;

				return _DefaultDetailAreaHeight;
			}
			set
			{
				ViewState["DetailAreaHeight"] = value;
				ViewState.SetItemDirty("DetailAreaHeight", true);
			}
		}

		/// <summary>
		/// 表格单元格的高度。
		/// </summary>
		[
		ResDescription("ATT_Day_CellHeight"),
		DefaultValue(20),
		NotifyParentProperty(true)
		]
		public int CellHeight
		{
			get
			{
				object oHeight = ViewState["CellHeight"];

				if (oHeight != null)
					return (int) oHeight;

				return _DefaultCellHeight;
			}
			set
			{
				// Zero is accepted here. Only negative heights are rejected.
				if (value < 0)
				{
					string strRes = AssemblyResourceManager.GetString("EX_ValueLessThanZero");
					throw new ArgumentOutOfRangeException("Day.CellHeight", strRes);
				}

				ViewState["CellHeight"] = value;
				ViewState.SetItemDirty("CellHeight", true);
			}
		}

		/// <summary>
		/// 专门针对<see cref="CalendarMode.GridDay"/>模式的单元格高度。
		/// </summary>
		[
		ResDescription("ATT_Day_GridDayCellHeight"),
		DefaultValue(60),
		Category("Day Mode"),
		NotifyParentProperty(true)
		]
		public int GridDayCellHeight
		{
			get
			{
				object oHeight = ViewState["GridDayCellHeight"];

				if (oHeight != null)
					return (int) oHeight;

				return _DefaultGridDayCellHeight;
			}
			set
			{
				// Same bound as CellHeight. Zero passes the check.
				if (value < 0)
				{
					string strRes = AssemblyResourceManager.GetString("EX_ValueLessThanZero");
					throw new ArgumentOutOfRangeException("Day.GridDayCellHeight", strRes);
				}

				ViewState["GridDayCellHeight"] = value;
				ViewState.SetItemDirty("GridDayCellHeight", true);
			}
		}

		#endregion Appearance

		#region Time

		/// <summary>
		/// 显示的起始时间。
		/// </summary>
		[
		ResDescription("ATT_Day_StartHour"),
		DefaultValue(typeof(double), "0"),
		Category("Day Mode"),
		NotifyParentProperty(true)
		]
		public double StartHour
		{
			get
			{
				object oHour = ViewState["StartHour"];

				if (oHour != null)
					return (double) oHour;

				return _DefaultStartHour;
			}
			set
			{
				// Accepts 0 through 24 inclusive. Fractional values also pass. The setter does not
				// compare against EndHour, so a start after the end is stored as given.
				if (value < 0 || value > 24)
				{
					string strRes = AssemblyResourceManager.GetString("EX_InvalidHour");
					throw new ArgumentOutOfRangeException("Day.StartHour", strRes);
				}

				ViewState["StartHour"] = value;
				ViewState.SetItemDirty("StartHour", true);
			}
		}

		/// <summary>
		/// 显示的结束时间。
		/// </summary>
		[
		ResDescription("ATT_Day_EndHour"),
		DefaultValue(typeof(double), "24"),
		Category("Day Mode"),
		NotifyParentProperty(true)
		]
		public double EndHour
		{
			get
			{
				object oHour = ViewState["EndHour"];

				if (oHour != null)
					return (double) oHour;

				return _DefaultEndHour;
			}
			set
			{
				// Same 0 to 24 inclusive bound as StartHour. The order of StartHour and EndHour is
				// not checked here.
				if (value < 0 || value > 24)
				{
					string strRes = AssemblyResourceManager.GetString("EX_InvalidHour");
					throw new ArgumentOutOfRangeException("Day.EndHour", strRes);
				}

				ViewState["EndHour"] = value;
				ViewState.SetItemDirty("EndHour", true);
			}
		}

		/// <summary>
		/// 上班起始时间。
		/// </summary>
		[
		ResDescription("ATT_Day_StartWorkTime"),
		DefaultValue(typeof(double), "9"),
		NotifyParentProperty(true)
		]
		public double StartWorkTime
		{
			get
			{
				object oHour = ViewState["StartWorkTime"];

				if (oHour != null)
					return (double) oHour;

				return _DefaultStartWorkTime;
			}
			set
			{
				// Range check only. StartWorkTime is not compared with EndWorkTime, StartHour or
				// EndHour.
				if (value < 0 || value > 24)
				{
					string strRes = AssemblyResourceManager.GetString("EX_InvalidHour");
					throw new ArgumentOutOfRangeException("Day.StartWorkTime", strRes);
				}

				ViewState["StartWorkTime"] = value;
				ViewState.SetItemDirty("StartWorkTime", true);
			}
		}

		/// <summary>
		/// 上班结束时间。
		/// </summary>
		[
		ResDescription("ATT_Day_EndWorkTime"),
		DefaultValue(typeof(double), "17"),
		NotifyParentProperty(true)
		]
		public double EndWorkTime
		{
			get
			{
				object oHour = ViewState["EndWorkTime"];

				if (oHour != null)
					return (double) oHour;

				return _DefaultEndWorkTime;
			}
			set
			{
				// Same 0 to 24 inclusive bound. An end before StartWorkTime is stored as given.
				if (value < 0 || value > 24)
				{
					string strRes = AssemblyResourceManager.GetString("EX_InvalidHour");
					throw new ArgumentOutOfRangeException("Day.EndWorkTime", strRes);
				}

				ViewState["EndWorkTime"] = value;
				ViewState.SetItemDirty("EndWorkTime", true);
			}
		}

		/// <summary>
		/// 当前时间。
		/// </summary>
		[
		ResDescription("ATT_Day_CurrentTime"),
		NotifyParentProperty(true)
		]
		public DateTime CurrentTime
		{
			get
			{
				object oCurrent = ViewState["CurrentTime"];

				if (oCurrent != null)
					return (DateTime) oCurrent;

				return _DefaultCurrentTime;
			}
			set
			{
				// No range check. Any DateTime is stored.
				ViewState["CurrentTime"] = value;
				ViewState.SetItemDirty("CurrentTime", true);
			}
		}

		/// <summary>
		/// 显示的时间间隔。
		/// </summary>
		[
		ResDescription("ATT_Day_TimeInterval"),
		DefaultValue(30),
		NotifyParentProperty(true)
		]
		public int TimeInterval
		{
			get
			{
				object oInterval = ViewState["TimeInterval"];

				if (oInterval != null)
					return (int) oInterval;

				return _DefaultTimeInterval;
			}
			set
			{
				// Accepts 5 through 1440 inclusive. The default of 30 lies inside this range.
				if (value < 5 || value > 1440)
				{
					string strRes = AssemblyResourceManager.GetString("EX_InvalidTimeInterval");
					throw new ArgumentOutOfRangeException("Day.TimeInterval", strRes);
				}

				ViewState["TimeInterval"] = value;
				ViewState.SetItemDirty("TimeInterval", true);
			}
		}

		/// <summary>
		/// 时间显示格式。
		/// </summary>
		[
		ResDescription("ATT_Day_TimeFormat"),
		DefaultValue("t"),
		NotifyParentProperty(true)
		]
		public string TimeFormat
		{
			get
			{
				object oFormat = ViewState["TimeFormat"];

				if (oFormat != null)
					return (string) oFormat;

				return _DefaultTimeFormat;
			}
			set
			{
				// Stored without validation. A null value is stored as null, and the getter then
				// falls back to "t" because it treats null as unset.
				ViewState["TimeFormat"] = value;
				ViewState.SetItemDirty("TimeFormat", true);
			}
		}

		#endregion Time

		#region Miscellaneous

		/// <summary>
		/// 一行显示的单元格个数。
		/// </summary>
		[
		ResDescription("ATT_Day_CellsPerRow"),
		DefaultValue(10),
		NotifyParentProperty(true)
		]
		public int CellsPerRow
		{
			get
			{
				object oCells = ViewState["CellsPerRow"];

				if (oCells != null)
					return (int) oCells;

				return _DefaultCellsPerRow;
			}
			set
			{
				// At least one cell per row. Zero and negative values are rejected.
				if (value < 1)
				{
					string strRes = AssemblyResourceManager.GetString("EX_ValueLessThanOne");
					throw new ArgumentOutOfRangeException("Day.CellsPerRow", strRes);
				}

				ViewState["CellsPerRow"] = value;
				ViewState.SetItemDirty("CellsPerRow", true);
			}
		}

		/// <summary>
		/// 是否只显示任务的开始时间。
		/// </summary>
		[
		ResDescription("ATT_Day_ShowStartTimeOnly"),
		DefaultValue(true),
		NotifyParentProperty(true)
		]
		public bool ShowStartTimeOnly
		{
			get
			{
				object oShow = ViewState["ShowStartTimeOnly"];

				if (oShow != null)
					return (bool) oShow;

				return _DefaultShowStartTimeOnly;
			}
			set
			{
				ViewState["ShowStartTimeOnly"] = value;
				ViewState.SetItemDirty("ShowStartTimeOnly", true);
			}
		}

		/// <summary>
		/// 是否以超链接的方式显示时间名称。
		/// </summary>
		[
		ResDescription("ATT_Day_ShowHourNameAsLink"),
		DefaultValue(true),
		NotifyParentProperty(true)
		]
		public bool ShowHourNameAsLink
		{
			get
			{
				object oShow = ViewState["ShowHourNameAsLink"];

				if (oShow != null)
					return (bool) oShow;

				return _DefaultShowHourNameAsLink;
			}
			set
			{
				ViewState["ShowHourNameAsLink"] = value;
				ViewState.SetItemDirty("ShowHourNameAsLink", true);
			}
		}

        /// <summary>
        /// 是否可以放大显示时间栏中的刻度。
        /// </summary>
        [
        ResDescription("ATT_Day_EnlargeHour"),
        DefaultValue(true),
        NotifyParentProperty(true)
        ]
		public bool EnlargeHour
		{
			get
			{
				object oEnlarge = ViewState["EnlargeHour"];

				if (oEnlarge != null)
					return (bool) oEnlarge;

				return _DefaultEnlargeHour;
			}
			set
			{
				ViewState["EnlargeHour"] = value;
				ViewState.SetItemDirty("EnlargeHour", true);
			}
		}

		/// <summary>
		/// 默认日视图方式。
		/// </summary>
		[
		ResDescription("ATT_Day_DefaultDayMode"),
		DefaultValue(CalendarMode.Day),
		NotifyParentProperty(true)
		]
		public CalendarMode DefaultDayMode
		{
			get
			{
				object oMode = ViewState["DefaultDayMode"];

				if (oMode != null)
					return (CalendarMode) oMode;

				return _DefaultDefaultDayMode;
			}
			set
			{
				// Only the three day modes are accepted. Any other CalendarMode value, including
				// an undefined numeric cast, throws.
				if (value != CalendarMode.GridDay && value != CalendarMode.Day && value != CalendarMode.ResourceDay)
				{
					string strRes = AssemblyResourceManager.GetString("EX_InvalidDayMode");
					throw new ArgumentOutOfRangeException("Day.DefaultDayMode", strRes);
				}

				ViewState["DefaultDayMode"] = value;
				ViewState.SetItemDirty("DefaultDayMode", true);
			}
		}

		/// <summary>
		/// 是否显示时间列（显示时间栏）。
		/// </summary>
		[
		ResDescription("ATT_Day_ShowTimeColumn"),
		DefaultValue(true),
		NotifyParentProperty(true)
		]
		public bool ShowTimeColumn
		{
			get
			{
				object oShow = ViewState["ShowTimeColumn"];

				if (oShow != null)
					return (bool) oShow;

				return _DefaultShowTimeColumn;
			}
			set
			{
				ViewState["ShowTimeColumn"] = value;
				ViewState.SetItemDirty("ShowTimeColumn", true);
			}
		}

		/// <summary>
		/// True将列出一个时间单元中的所有任务；
		/// False仅显示时间单元中第一个任务。
		/// </summary>
		[
		ResDescription("ATT_Day_ListEventsForEachCell"),
		DefaultValue(false),
		NotifyParentProperty(true)
		]
		public bool ListEventsForEachCell
		{
			get
			{
				object oList = ViewState["ListEventsForEachCell"];

				if (oList != null)
					return (bool) oList;

				return _DefaultListEventsForEachCell;
			}
			set
			{
				ViewState["ListEventsForEachCell"] = value;
				ViewState.SetItemDirty("ListEventsForEachCell", true);
			}
		}

		/// <summary>
		/// 时间名称超连接的JavaScript。
		/// </summary>
		[
		ResDescription("ATT_Day_HourLinkScript"),
		DefaultValue(""),
		NotifyParentProperty(true)
		]
		public string HourLinkScript
		{
			get
			{
				object oScript = ViewState["HourLinkScript"];

				if (oScript != null)
					return (string) oScript;

				return _DefaultHourLinkScript;
			}
			set
			{
				// Stored as given, with no check of its content. Null reads back as the
				// empty-string default.
				ViewState["HourLinkScript"] = value;
				ViewState.SetItemDirty("HourLinkScript", true);
			}
		}

		#endregion Miscellaneous

		#endregion Settings

		#region Styles

		/// <summary>
		/// <see cref="CalendarMode.GridDay"/>模式下时间列头的样式。
		/// </summary>
		[
		Category("Styles"),
		NotifyParentProperty(true),
		PersistenceMode(PersistenceMode.InnerProperty),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		ResDescription("ATT_Day_HourHorizHeaderStyle")
		]
		public TableItemStyle HourHorizHeaderStyle
		{
			// Styles are created lazily on first access and are never null to callers. They are
			// persisted through inner-property markup, not through the ViewState entries the
			// scalar settings use.
			get
			{
				if (_HourHorizHeaderStyle == null)
				{
					_HourHorizHeaderStyle = new TableItemStyle();
				}
				return _HourHorizHeaderStyle;
			}
		}

		/// <summary>
		/// <see cref="CalendarMode.Day"/>、<see cref="CalendarMode.ResourceDay"/>模式下时间列头的樣式。
		/// </summary>
		[
		Category("Styles"),
		NotifyParentProperty(true),
		PersistenceMode(PersistenceMode.InnerProperty),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		ResDescription("ATT_Day_HourVertHeaderStyle")
		]
		public TableItemStyle HourVertHeaderStyle
		{
			// Lazily created, like the other styles. Repeated reads return the same instance, so
			// changes made through the getter are kept.
			get
			{
				if (_HourVertHeaderStyle == null)
				{
					_HourVertHeaderStyle = new TableItemStyle();
				}
				return _HourVertHeaderStyle;
			}
		}

		/// <summary>
		/// 表格单元格头部分的样式。
		/// </summary>
		[
		Category("Styles"),
		NotifyParentProperty(true),
		PersistenceMode(PersistenceMode.InnerProperty),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		ResDescription("ATT_Day_HourStyle")
		]
		public TableItemStyle HourStyle
		{
			// Lazily created on first read. There is no setter, so callers configure the returned
			// instance.
			get
			{
				if (_HourStyle == null)
				{
					_HourStyle = new TableItemStyle();
				}
				return _HourStyle;
			}
		}

		/// <summary>
		/// 特殊单元格的样式。
		/// </summary>
		[
		Category("Styles"),
		NotifyParentProperty(true),
		PersistenceMode(PersistenceMode.InnerProperty),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		ResDescription("ATT_Day_HighlightStyle")
		]
		public TableItemStyle HighlightStyle
		{
			// Lazily created on first read, with a single instance per object.
			get
			{
				if (_HighlightStyle == null)
				{
					_HighlightStyle = new TableItemStyle();
				}
				return _HighlightStyle;
			}
		}

		/// <summary>
		/// 表格单元格的样式。
		/// </summary>
		[
		Category("Styles"),
		NotifyParentProperty(true),
		PersistenceMode(PersistenceMode.InnerProperty),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		ResDescription("ATT_Day_CellStyle")
		]
		public TableItemStyle CellStyle
		{
			// Lazily created on first read, with a single instance per object.
			get
			{
				if (_CellStyle == null)
				{
					_CellStyle = new TableItemStyle();
				}
				return _CellStyle;
			}
		}

		/// <summary>
		/// 工作时间单元格的样式。
		/// </summary>
		[
		Category("Styles"),
		NotifyParentProperty(true),
		PersistenceMode(PersistenceMode.InnerProperty),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		ResDescription("ATT_Day_WorkTimeCellStyle")
		]
		public TableItemStyle WorkTimeCellStyle
		{
			// Lazily created on first read, with a single instance per object.
			get
			{
				if (_WorkTimeCellStyle == null)
				{
					_WorkTimeCellStyle = new TableItemStyle();
				}
				return _WorkTimeCellStyle;
			}
		}

		/// <summary>
		/// 不可用时间单元格的样式。
		/// </summary>
		[
		Category("Styles"),
		NotifyParentProperty(true),
		PersistenceMode(PersistenceMode.InnerProperty),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		ResDescription("ATT_Day_UnavailableTimeCellStyle")
		]
		public TableItemStyle UnavailableTimeCellStyle
		{
			// Lazily created on first read, with a single instance per object.
			get
			{
				if (_UnavailableTimeCellStyle == null)
				{
					_UnavailableTimeCellStyle = new TableItemStyle();
				}
				return _UnavailableTimeCellStyle;
			}
		}

		#endregion Styles

		#region Behavior

		/// <summary>
		/// Defaults to false. When unset, the value comes from _DefaultDisableNewLinkIfHasEvents.
		/// </summary>
		[
        ResDescription("ATT_Day_DisableNewLinkIfHasEvents"),
        DefaultValue(false),
        NotifyParentProperty(true)
        ]
		public bool DisableNewLinkIfHasEvents
		{
			get
			{
				object oDisable = ViewState["DisableNewLinkIfHasEvents"];

				if (oDisable != null)
					return (bool) oDisable;

				return _DefaultDisableNewLinkIfHasEvents;
			}
			set
			{
				// This setter stores the value without calling SetItemDirty, unlike the settings
				// above.
				ViewState["DisableNewLinkIfHasEvents"] = value;
			}
		}

		/// <summary>
		/// Defaults to false. When unset, the value comes from _DefaultDisableHourLinkIfHasEvents.
		/// </summary>
		[
        ResDescription("ATT_Day_DisableHourLinkIfHasEvents"),
        DefaultValue(false),
        NotifyParentProperty(true)
        ]
		public bool DisableHourLinkIfHasEvents
		{
			get
			{
				object oDisable = ViewState["DisableHourLinkIfHasEvents"];

				if (oDisable != null)
					return (bool) oDisable;

				return _DefaultDisableHourLinkIfHasEvents;
			}
			set
			{
				// This setter stores the value without calling SetItemDirty.
				ViewState["DisableHourLinkIfHasEvents"] = value;
			}
		}

		/// <summary>
		/// Free-form text with no format check in the setter. An empty string is the default.
		/// </summary>
		[
		ResDescription("ATT_Day_UnavailableTime"),
		DefaultValue(""),
		NotifyParentProperty(true)
		]
		public string UnavailableTime
		{
			get
			{
				object oValue = ViewState["UnavailableTime"];

				if (oValue != null)
					return (string) oValue;

				return _DefaultUnavailableTime;
			}
			set
			{
				// Stored as given. Null reads back as the empty-string default.
				ViewState["UnavailableTime"] = value;
			}
		}

		/// <summary>
		/// Defaults to "[0;24]". The setter does not parse or validate the text.
		/// </summary>
		[
		ResDescription("ATT_Day_AvailableTime"),
		DefaultValue("[0;24]"),
		NotifyParentProperty(true)
		]
		public string AvailableTime
		{
			get
			{
				object oValue = ViewState["AvailableTime"];

				if (oValue != null)
					return (string) oValue;

				return _DefaultAvailableTime;
			}
			set
			{
				// Stored as given. Null reads back as "[0;24]".
				ViewState["AvailableTime"] = value;
			}
		}
		#endregion Behavior

		#region Miscellaneous

		/// <summary>
		/// 是否可以以滚动条方式查看指定表格单元格中的任务列表。
		/// </summary>
		[
		ResDescription("ATT_Mode_ShowCellScrollbars"),
		DefaultValue(false),
		NotifyParentProperty(true)
		]
		public bool ShowCellScrollbars
		{
			get
			{
				object oValue = ViewState["ShowCellScrollbars"];

				if (oValue != null)
					return (bool) oValue;

				// The fallback field is not declared in this class.
				return _DefaultShowCellScrollbars;
			}
			set
			{
				ViewState["ShowCellScrollbars"] = value;
				ViewState.SetItemDirty("ShowCellScrollbars", true);
			}
		}

		/// <summary>
		/// 在Next/Prev周期型按钮处理中切换的N天数。
		/// </summary>
		[
		ResDescription("ATT_Day_NextNDays"),
		DefaultValue(1),
		NotifyParentProperty(true)
		]
		public int NextNDays
		{
			get
			{
				object oDays = ViewState["NextNDays"];

				if (oDays != null)
					return (int) oDays;

				return _DefaultNextNDays;
			}
			set
			{
				// At least one day per Next/Prev step. The default of 1 moves a single day.
				if (value < 1)
				{
					string strRes = AssemblyResourceManager.GetString("EX_ValueLessThanOne");
					throw new ArgumentOutOfRangeException("Day.NextNDays", strRes);
				}

				ViewState["NextNDays"] = value;
				ViewState.SetItemDirty("NextNDays", true);
			}
		}

		/// <summary>
		/// 两个单元格之间的间距和宽度。
		/// </summary>
		[
		ResDescription("ATT_Day_ColumnGapWidth"),
		DefaultValue(3),
		NotifyParentProperty(true)
		]
		public int ColumnGapWidth
		{
			get
			{
				object oValue = ViewState["ColumnGapWidth"];

				if (oValue != null)
					return (int) oValue;

				return _DefaultColumnGapWidth;
			}
			set
			{
				// The minimum is 1, unlike ColumnWidth, which allows 0.
				if (value < 1)
				{
					string strRes = AssemblyResourceManager.GetString("EX_ValueLessThanOne");
					throw new ArgumentOutOfRangeException("Day.ColumnGapWidth", strRes);
				}

				ViewState["ColumnGapWidth"] = value;
				ViewState.SetItemDirty("ColumnGapWidth", true);
			}
		}

		/// <summary>
		/// 表格单元格的额外宽度。
		/// </summary>
		[
		ResDescription("ATT_Day_ColumnWidth"),
		DefaultValue(0),
		NotifyParentProperty(true)
		]
		public int ColumnWidth
		{
			get
			{
				object oWidth = ViewState["ColumnWidth"];

				if (oWidth != null)
					return (int) oWidth;

				return _DefaultColumnWidth;
			}
			set
			{
				// Zero is allowed and is the default. Only negative widths are rejected.
				if (value < 0)
				{
					string strRes = AssemblyResourceManager.GetString("EX_ValueLessThanZero");
					throw new ArgumentOutOfRangeException("Day.ColumnWidth", strRes);
				}

				ViewState["ColumnWidth"] = value;
				ViewState.SetItemDirty("ColumnWidth", true);
			}
		}

		#endregion Miscellaneous

	}
    #endregion
}
