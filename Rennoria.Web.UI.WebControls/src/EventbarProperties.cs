/*
 * Holds the display settings for event bars: sizes, colors, formats, image URLs, span indicators
 * and visibility flags for the bar, its timebar and its progressbar. Each value property reads the
 * inherited ViewState bag under its own name and, when no entry is stored, falls back to a
 * matching internal _Default field. Setters write the value into ViewState and mark the entry
 * dirty so it is saved with view state. The three integer sizes reject negative values. The three
 * TableItemStyle properties are created lazily and configured by changing the returned object.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Rennoria.Web.UI.WebControls
{
	/// <summary>
	/// Represents Eventbar display properties.
	/// </summary>
	/// <example>
	/// <para>
	/// The example below demonstrates how to create an object of this class in ASP.NET files and 
	/// set its properties using both syntaxes of property subelements and property attributes.
	/// </para>
	/// <code>
	/// <![CDATA[
	/// 
	/// <%@ Register TagPrefix="cp" Namespace="Rennoria.Web.UI.WebControls" Assembly="Rennoria.Web.UI.WebControls.EventCalendar" %>
	/// 
	/// <html>
	///		<body>
	///			<form runat="server">
	///				<cp:EventCalendar Events-DefaultShowStartEndDate="false" 
	///						Events-DefaultShowProgressbar="false" 
	///						Events-DefaultShowProgressbarForTopItems="false" 
	///						Events-DefaultShowProgressLabel="true"
	///						>
	///				</cp:EventCalendar>
	///			<form>
	///	</body>
	/// </code>
	/// </example>
	[
	TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter)),
	PersistChildren(true)
	]
	public sealed class EventbarProperties : BaseProperties
	{
		/// <summary>
		/// Fallback values returned by the getters below when ViewState holds no entry for the
		/// property. They are internal and writable, so code in the assembly can change a default
		/// for one instance; the getter then returns the new value without anything being written
		/// to view state.
		/// </summary>
		internal bool _DefaultMultiLine = true;
		internal bool _DefaultShowStartEndDate = false;
		internal bool _DefaultShowClock = true;
		internal bool _DefaultShowRecurrencePicture = true;
		/// <summary>
		/// Height, ProgressbarSize and TimebarSize start at 20, 6 and 6. Their setters accept zero
		/// but throw for any negative value.
		/// </summary>
		internal int _DefaultHeight = 20;
		internal int _DefaultProgressbarSize = 6;
		internal bool _DefaultShowProgressbar = false;
		internal bool _DefaultShowProgressbarForTopItems = false;
		internal bool _DefaultShowProgressLabel = false;
		internal bool _DefaultShowTimebar = true;
		internal bool _DefaultShowTimebarForTopItems = false;
		/// <summary>
		/// Nothing in this class parses this text; DurationFormat returns it unchanged whenever no
		/// format was stored.
		/// </summary>
		internal string _DefaultDurationFormat = "Duration: [day]{D} day(s) [/day][hour]{H} hour(s) [/hour][minute]{M} minute(s)[/minute][date]({B} - {E})[/date]";
		/// <summary>
		/// Used as a DateTime format string, 't' is the .NET standard short-time pattern.
		/// </summary>
		internal string _DefaultTimebarDateFormat = "t";
		internal BorderStyle _DefaultBorderStyle = BorderStyle.NotSet;
		/// <summary>
		/// Color.Empty means no color is set. It matches the DefaultValue of an empty string, which
		/// WebColorConverter maps to Color.Empty.
		/// </summary>
		internal Color _DefaultBorderColor = Color.Empty;
		internal Color _DefaultTimebarBackColor = Color.White;
		/// <summary>
		/// Both bar image URLs default to the empty string, so their getters never return null
		/// unless null was stored and read back as absent.
		/// </summary>
		internal string _DefaultTimebarImageUrl = string.Empty;
		internal Color _DefaultTimebarColor = Color.Blue;
		internal int _DefaultTimebarSize = 6;
		internal Color _DefaultProgressbarBackColor = Color.White;
		internal Color _DefaultProgressbarColor = Color.OrangeRed;
		internal string _DefaultProgressbarImageUrl = string.Empty;
		/// <summary>
		/// Stored as HTML entities, so when written into markup without further encoding they
		/// display as the characters &lt; and &gt;.
		/// </summary>
		internal string _DefaultSpanFromIndicator = "&lt;";
		internal string _DefaultSpanToIndicator = "&gt;";
		/// <summary>
		/// This default is true, matching the property's DefaultValue attribute.
		/// </summary>
		internal bool _DefaultShowBackColorForBarOnly = true;

		/// <summary>
		/// Backing fields for the three style objects. They stay null until the matching property
		/// is first read.
		/// </summary>
		TableItemStyle _DefaultStyle;
		TableItemStyle _TimebarCellStyle;
		TableItemStyle _TimebarEmptyCellStyle;
		[
		NotifyParentProperty(true),
		ResDescription("ATT_Eventbar_MultiLine"),
		DefaultValue(true),
		]
		public bool MultiLine
		{
			get
			{
				// StateBag returns null for a key that was never set, so a null here means "use
				// the default". The cast throws InvalidCastException if the entry holds something
				// other than a bool.
				object oTemp = ViewState["MultiLine"];
				if (oTemp != null)
				{
					return (bool)oTemp;
				}

				return _DefaultMultiLine;
			}
			set
			{
				ViewState["MultiLine"] = value;
				// Marking the item dirty makes StateBag include it when view state is saved, even
				// if the value was set before tracking began, such as while the page parses
				// declarative attributes. Without this step such a value would not survive a
				// postback.
				ViewState.SetItemDirty("MultiLine", true);
			}
		}

		[
		DefaultValue(false),
		NotifyParentProperty(true),
		ResDescription("ATT_Eventbar_ShowStartEndDate"),
		]
		public bool ShowStartEndDate
		{
			get
			{
				object oTemp = ViewState["ShowStartEndDate"];
				if (oTemp != null)
				{
					return (bool)oTemp;
				}

				// The same read-then-fallback pattern is used by every value property in this
				// class; only the key, cast type and default field differ.
				return _DefaultShowStartEndDate;
			}
			set
			{
				ViewState["ShowStartEndDate"] = value;
				ViewState.SetItemDirty("ShowStartEndDate", true);
			}
		}

		[
		DefaultValue(true),
		NotifyParentProperty(true),
		ResDescription("ATT_Eventbar_ShowClock"),
		]
		public bool ShowClock
		{
			get
			{
				object oTemp = ViewState["ShowClock"];
				if (oTemp != null)
				{
					return (bool)oTemp;
				}

				return _DefaultShowClock;
			}
			set
			{
				ViewState["ShowClock"] = value;
				ViewState.SetItemDirty("ShowClock", true);
			}
		}

		[
		DefaultValue(true),
		NotifyParentProperty(true),
		ResDescription("ATT_Eventbar_ShowRecurrencePicture"),
		]
		public bool ShowRecurrencePicture
		{
			get
			{
				object oTemp = ViewState["ShowRecurrencePicture"];
				if (oTemp != null)
				{
					return (bool)oTemp;
				}

				return _DefaultShowRecurrencePicture;
			}
			set
			{
				ViewState["ShowRecurrencePicture"] = value;
				ViewState.SetItemDirty("ShowRecurrencePicture", true);	
			}
		}

		[
		DefaultValue(20),
		NotifyParentProperty(true),
		ResDescription("ATT_Eventbar_Height"),
		]
		public int Height
		{
			get
			{
				object oTemp = ViewState["Height"];
				if (oTemp != null)
				{
					return (int)oTemp;
				}

				return _DefaultHeight;
			}
			set
			{
				// Zero is accepted and only negative heights are rejected. The check runs before
				// anything is written, so ViewState keeps its previous value when the exception is
				// thrown.
				if (value < 0)
				{
					// The message text is looked up by AssemblyResourceManager under the key
					// EX_ValueLessThanZero. The parameter name passed beside it is a fixed string.
					string szError = AssemblyResourceManager.GetString("EX_ValueLessThanZero");
					throw (new ArgumentOutOfRangeException("Eventbar.Height", szError));	// Needn't localize.
				}
				ViewState["Height"] = value;
				ViewState.SetItemDirty("Height", true);
			}
		}

		[
		DefaultValue(6),
		NotifyParentProperty(true),
		ResDescription("ATT_Eventbar_ProgressbarSize"),
		]
		public int ProgressbarSize
		{
			get
			{
				object oTemp = ViewState["ProgressbarSize"];
				if (oTemp != null)
				{
					return (int)oTemp;
				}

				return _DefaultProgressbarSize;
			}
			set
			{
				// Same non-negative rule as Height: for example, -1 throws
				// ArgumentOutOfRangeException and leaves the stored size unchanged, while 0 is
				// stored.
				if (value < 0)
				{
					string szError = AssemblyResourceManager.GetString("EX_ValueLessThanZero");
					throw (new ArgumentOutOfRangeException("Eventbar.ProgreesbarHeight", szError));	// Needn't localize.
				}

				ViewState["ProgressbarSize"] = value;
				ViewState.SetItemDirty("ProgressbarSize", true);
			}
		}

		[
		DefaultValue(false),
		NotifyParentProperty(true),
		ResDescription("ATT_Eventbar_ShowProgressbar"),
		]
		public bool ShowProgressbar
		{
			get
			{
				object oTemp = ViewState["ShowProgressbar"];
				if (oTemp != null)
				{
					return (bool)oTemp;
				}

				return _DefaultShowProgressbar;
			}
			set
			{
				ViewState["ShowProgressbar"] = value;
				ViewState.SetItemDirty("ShowProgressbar", true);
			}
		}
		/// <summary>
		/// This flag is separate from ShowProgressbar. Both default to false, and each getter
		/// consults only its own ViewState key, so setting one has no effect on the other.
		/// </summary>
		[
		DefaultValue(false),
		NotifyParentProperty(true),
		ResDescription("ATT_Eventbar_ShowProgressbarForTopItems"),
		]
		public bool ShowProgressbarForTopItems
		{
			get
			{
				object oTemp = ViewState["ShowProgressbarForTopItems"];
				if (oTemp != null)
				{
					return (bool)oTemp;
				}

				return _DefaultShowProgressbarForTopItems;
			}
			set
			{
				ViewState["ShowProgressbarForTopItems"] = value;
				ViewState.SetItemDirty("ShowProgressbarForTopItems", true);
			}
		}

		[
		DefaultValue(false),
		NotifyParentProperty(true),
		ResDescription("ATT_Eventbar_ShowProgressLabel"),
		]
		public bool ShowProgressLabel
		{
			get
			{
				object oTemp = ViewState["ShowProgressLabel"];
				if (oTemp != null)
				{
					return (bool)oTemp;
				}

				return _DefaultShowProgressLabel;
			}
			set
			{
				ViewState["ShowProgressLabel"] = value;
				ViewState.SetItemDirty("ShowProgressLabel", true);
			}
		}

		[
		DefaultValue(true),
		NotifyParentProperty(true),
		ResDescription("ATT_Eventbar_ShowTimebar"),
		]
		public bool ShowTimebar
		{
			get
			{
				object oTemp = ViewState["ShowTimebar"];
				if (oTemp != null)
				{
					return (bool)oTemp;
				}

				return _DefaultShowTimebar;
			}
			set
			{
				ViewState["ShowTimebar"] = value;
				ViewState.SetItemDirty("ShowTimebar", true);
			}
		}

		/// <summary>
		/// Like the progressbar pair, this is read independently of ShowTimebar. That flag defaults
		/// to true while this one defaults to false.
		/// </summary>
		[
		DefaultValue(false),
		NotifyParentProperty(true),
		ResDescription("ATT_Eventbar_ShowTimebarForTopItems"),
		]
		public bool ShowTimebarForTopItems
		{
			get
			{
				object oTemp = ViewState["ShowTimebarForTopItems"];
				if (oTemp != null)
				{
					return (bool)oTemp;
				}

				return _DefaultShowTimebarForTopItems;
			}
			set
			{
				ViewState["ShowTimebarForTopItems"] = value;
				ViewState.SetItemDirty("ShowTimebarForTopItems", true);
			}
		}
		/// <summary>
		/// The DefaultValue literal repeats _DefaultDurationFormat character for character. The
		/// designer compares a value against this attribute to decide whether to persist it, so the
		/// field and the attribute have to change together.
		/// </summary>
		[
		DefaultValue("Duration: [day]{D} day(s) [/day][hour]{H} hour(s) [/hour][minute]{M} minute(s)[/minute][date]({B} - {E})[/date]"),
		NotifyParentProperty(true),
		ResDescription("ATT_Eventbar_DurationFormat"),
		]
		public string DurationFormat
		{
			get
			{
				object oTemp = ViewState["DurationFormat"];
				if (oTemp != null)
				{
					return (string)oTemp;
				}

				return _DefaultDurationFormat;
			}
			set
			{
				// Assigning null stores null. The getter then treats the entry as absent and
				// returns the default text, so null cannot be read back from this property.
				ViewState["DurationFormat"] = value;
				ViewState.SetItemDirty("DurationFormat", true);
			}
		}

		[
		DefaultValue("t"),
		NotifyParentProperty(true),
		ResDescription("ATT_Eventbar_TimebarDateFormat"),
		]
		public string TimebarDateFormat
		{
			get
			{
				object oTemp = ViewState["TimebarDateFormat"];
				if (oTemp != null)
				{
					return (string)oTemp;
				}

				return _DefaultTimebarDateFormat;
			}
			set
			{
				ViewState["TimebarDateFormat"] = value;
				ViewState.SetItemDirty("TimebarDateFormat", true);
			}
		}

		[
		DefaultValue(BorderStyle.NotSet),
		NotifyParentProperty(true),
		ResDescription("ATT_Eventbar_BorderStyle"),
		]
		public BorderStyle BorderStyle
		{
			get
			{
				object oTemp = ViewState["BorderStyle"];
				if (oTemp != null)
				{
					// ViewState keeps the boxed BorderStyle as it was set, and this unboxes it
					// back to the enum.
					return (BorderStyle)oTemp;
				}

				return _DefaultBorderStyle;
			}
			set
			{
				ViewState["BorderStyle"] = value;
				ViewState.SetItemDirty("BorderStyle", true);
			}
		}

		/// <summary>
		/// WebColorConverter lets the color be written in markup as a color name or a #RRGGBB
		/// value.
		/// </summary>
		[
		TypeConverter(typeof(WebColorConverter)),
		DefaultValue(typeof(Color), ""),
		NotifyParentProperty(true),
		ResDescription("ATT_Eventbar_BorderColor"),
		]
		public Color BorderColor
		{
			get
			{
				object oTemp = ViewState["BorderColor"];
				if (oTemp != null)
				{
					return (Color)oTemp;
				}

				return _DefaultBorderColor;
			}
			set
			{
				ViewState["BorderColor"] = value;
				ViewState.SetItemDirty("BorderColor", true);
			}
		}

		[
		DefaultValue(typeof(Color), "White"),
		NotifyParentProperty(true),
		ResDescription("ATT_Eventbar_TimebarBackColor"),
		TypeConverter(typeof(WebColorConverter)),
		]
		public Color TimebarBackColor
		{
			get
			{
				object oTemp = ViewState["TimebarBackColor"];
				if (oTemp != null)
				{
					return (Color)oTemp;
				}

				return _DefaultTimebarBackColor;
			}
			set
			{
				ViewState["TimebarBackColor"] = value;
				ViewState.SetItemDirty("TimebarBackColor", true);
			}
		}

		[
		DefaultValue(""),
		NotifyParentProperty(true),
		ResDescription("ATT_Eventbar_TimebarImageUrl"),
		]
		public string TimebarImageUrl
		{
			get
			{
				object oTemp = ViewState["TimebarImageUrl"];
				if (oTemp != null)
				{
					return (string)oTemp;
				}

				return _DefaultTimebarImageUrl;
			}
			set
			{
				ViewState["TimebarImageUrl"] = value;
				ViewState.SetItemDirty("TimebarImageUrl", true);
			}
		}

		[
		DefaultValue(typeof(Color), "Blue"),
		NotifyParentProperty(true),
		ResDescription("ATT_Eventbar_TimebarColor"),
		TypeConverter(typeof(WebColorConverter)),
		]
		public Color TimebarColor
		{
			get
			{
				object oTemp = ViewState["TimebarColor"];
				if (oTemp != null)
				{
					return (Color)oTemp;
				}

				return _DefaultTimebarColor;
			}
			set
			{
				ViewState["TimebarColor"] = value;
				ViewState.SetItemDirty("TimebarColor", true);
			}
		}

		[
		DefaultValue(6),
		NotifyParentProperty(true),
		ResDescription("ATT_Eventbar_TimebarSize"),
		]
		public int TimebarSize
		{
			get
			{
				object oTemp = ViewState["TimebarSize"];
				if (oTemp != null)
				{
					return (int)oTemp;
				}

				return _DefaultTimebarSize;
			}
			set
			{
				// Same non-negative rule as Height and ProgressbarSize; the check runs before the
				// value is stored.
				if (value < 0)
				{
					string szError = AssemblyResourceManager.GetString("EX_ValueLessThanZero");
					throw (new ArgumentOutOfRangeException("Eventbar.TimebarHeight", szError));	// Needn't localize.
				}

				ViewState["TimebarSize"] = value;
				ViewState.SetItemDirty("TimebarSize", true);
			}
		}

		[
		DefaultValue(typeof(Color), "White"),
		NotifyParentProperty(true),
		ResDescription("ATT_Eventbar_ProgressbarBackColor"),
		TypeConverter(typeof(WebColorConverter)),
		]
		public Color ProgressbarBackColor
		{
			get
			{
				object oTemp = ViewState["ProgressbarBackColor"];
				if (oTemp != null)
				{
					return (Color)oTemp;
				}

				return _DefaultProgressbarBackColor;
			}
			set
			{
				ViewState["ProgressbarBackColor"] = value;
				ViewState.SetItemDirty("ProgressbarBackColor", true);
			}
		}

		[
		DefaultValue(typeof(Color), "OrangeRed"),
		NotifyParentProperty(true),
		ResDescription("ATT_Eventbar_ProgressbarColor"),
		TypeConverter(typeof(WebColorConverter)),
		]
		public Color ProgressbarColor
		{
			get
			{
				object oTemp = ViewState["ProgressbarColor"];
				if (oTemp != null)
				{
					return (Color)oTemp;
				}

				return _DefaultProgressbarColor;
			}
			set
			{
				ViewState["ProgressbarColor"] = value;
				ViewState.SetItemDirty("ProgressbarColor", true);
			}
		}

		[
		DefaultValue(""),
		NotifyParentProperty(true),
		ResDescription("ATT_Eventbar_ProgressbarImageUrl"),
		]
		public string ProgressbarImageUrl
		{
			get
			{
				object oTemp = ViewState["ProgressbarImageUrl"];
				if (oTemp != null)
				{
					return (string)oTemp;
				}

				return this._DefaultProgressbarImageUrl;
			}
			set
			{
				ViewState["ProgressbarImageUrl"] = value;
				ViewState.SetItemDirty("ProgressbarImageUrl", true);
			}
		}

		/// <summary>
		/// Unlike most properties here, the two indicator properties carry Category("Appearance")
		/// and no NotifyParentProperty attribute.
		/// </summary>
		[
		DefaultValue("&lt;"),
		Category("Appearance"),
		ResDescription("ATT_Eventbar_SpanFromIndicator"),
		]
		public string SpanFromIndicator
		{
			get
			{
				object oTemp = ViewState["SpanFromIndicator"];
				if (oTemp != null)
				{
					return (string)oTemp;
				}

				return _DefaultSpanFromIndicator;
			}
			set
			{
				ViewState["SpanFromIndicator"] = value;
				ViewState.SetItemDirty("SpanFromIndicator", true);
			}
		}
		[
		DefaultValue("&gt;"),
		Category("Appearance"),
		ResDescription("ATT_Eventbar_SpanToIndicator"),
		]
		public string SpanToIndicator
		{
			get
			{
				object oTemp = ViewState["SpanToIndicator"];
				if (oTemp != null)
				{
					return (string)oTemp;
				}

				return _DefaultSpanToIndicator;
			}
			set
			{
				ViewState["SpanToIndicator"] = value;
				ViewState.SetItemDirty("SpanToIndicator", true);
			}
		}
		/// <summary>
		/// PersistenceMode.InnerProperty together with DesignerSerializationVisibility.Content
		/// makes the designer persist this style as a nested element holding its contents, rather
		/// than as an attribute.
		/// </summary>
		[
		ResDescription("ATT_Eventbar_DefaultStyle"),
		Category("Styles"),
		PersistenceMode(PersistenceMode.InnerProperty),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		NotifyParentProperty(true),
		]
		public TableItemStyle DefaultStyle
		{
			get
			{
				// The style is created on first read and reused afterwards. There is no setter, so
				// callers configure it by changing the returned object.
				if (_DefaultStyle == null)
					_DefaultStyle = new TableItemStyle();

				return _DefaultStyle;
			}
		}
		[
		ResDescription("ATT_Eventbar_TimebarCellStyle"),
		Category("Styles"),
		PersistenceMode(PersistenceMode.InnerProperty),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		NotifyParentProperty(true),
		]
		public TableItemStyle TimebarCellStyle
		{
			get
			{
				// Created lazily in the same way as DefaultStyle, and likewise configured only
				// through the returned instance.
				if (_TimebarCellStyle == null)
					_TimebarCellStyle = new TableItemStyle();

				return _TimebarCellStyle;
			}
		}
		[
		ResDescription("ATT_Eventbar_TimebarEmptyCellStyle"),
		Category("Styles"),
		PersistenceMode(PersistenceMode.InnerProperty),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		NotifyParentProperty(true),
		]
		public TableItemStyle TimebarEmptyCellStyle
		{
			get
			{
				// Created lazily in the same way as DefaultStyle; this object is separate from
				// TimebarCellStyle, so changes to one do not affect the other.
				if (_TimebarEmptyCellStyle == null)
					_TimebarEmptyCellStyle = new TableItemStyle();

				return _TimebarEmptyCellStyle;
			}
		}

		[
		DefaultValue(true),
		NotifyParentProperty(true),
		ResDescription("ATT_Eventbar_ShowBackColorForBarOnly"),
		]
		public bool ShowBackColorForBarOnly
		{
			get
			{
				object oTemp = ViewState["ShowBackColorForBarOnly"];
				if (oTemp != null)
				{
					return (bool)oTemp;
				}

				return _DefaultShowBackColorForBarOnly;
			}
			set
			{
				ViewState["ShowBackColorForBarOnly"] = value;
				ViewState.SetItemDirty("ShowBackColorForBarOnly", true);
			}
		}
	}
}
