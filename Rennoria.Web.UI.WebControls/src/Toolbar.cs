/*
 * Renders a one-row HTML table of links that switch the parent event calendar between display
 * modes. RenderContents first checks the parent control and edition authorization, and optionally
 * loads property defaults from a skin file. It then walks the semicolon-separated DisplayMode
 * codes in order and writes a cell for each code whose mode is authorized and whose label is not
 * blank. Labels live in ViewState and fall back to the internal default fields. The item for the
 * calendar's current mode gets the selected style and may show an alternative label. Mode items
 * post back to the parent calendar with a "Mode…" argument, whereas the NavCalendar button runs
 * client script.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.Resources;
using System.Windows.Forms.Design;
using Rennoria.Web.UI.WebControls.Design;
namespace Rennoria.Web.UI.WebControls {
	/// <summary>
	/// Summary description for Toolbar.
	/// </summary>
	[ToolboxItem(true),
	System.Drawing.ToolboxBitmap(typeof(Toolbar)),
	ParseChildren(true), 
	Designer(typeof(ToolbarDesigner))]
	public sealed class Toolbar : BaseChildControl {
		/// <summary>
		/// Assigned from elsewhere in the assembly; while it is null the "NC" code renders nothing.
		/// </summary>
		private NavCalendar _childNavCalendar;
		private TableItemStyle _ItemStyle;
		private TableItemStyle _SelectedItemStyle;
		/// <summary>
		/// Fallback labels returned by the matching *Text getters when ViewState holds no value;
		/// they are not readonly, so code in the assembly can reassign them.
		/// </summary>
		internal string _DefaultFullYearText="FullYear";
		internal string _DefaultYearText="Year";
		internal string _DefaultMultiMonthsText="MultiMonths";
		internal string _DefaultMonthText="Month";
		internal string _DefaultWeekText="Week";
		internal string _DefaultWorkWeekText="WorkWeek";
		internal string _DefaultOutlookWeekText="OutlookWeek";
		internal string _DefaultDayText="Day";
		internal string _DefaultResourceDayText="ResourceDay";
		internal string _DefaultGridDayText="GridDay";
		internal string _DefaultTimelineText="Timeline";
		internal string _DefaultTimelineProText="TimelinePro";
		internal string _DefaultNavCalendarText="NavCalendar";
		/// <summary>
		/// Default item order; each code matches a case in RenderContents, for example "FY" for the
		/// full year view and "NC" for the navigation calendar button.
		/// </summary>
		internal string _DefaultDisplayMode="FY;Y;MM;M;W;WW;OW;RD;D;GD;T;TP;NC";
		[DefaultValue(0), 
		Category("Layout")]
		internal NavCalendar ChildNavCalendar {
			get {
				return _childNavCalendar;
			}
			set {
				_childNavCalendar=value;
			}
		}

		[
		Category("Path"),
		    DefaultValue(typeof(string), ""),
		    ResDescription("ATT_Toolbar_PropertySkin")]
		public string PropertySkin
		{
			get
			{
				// Unset reads as an empty string, and RenderContents loads a skin file only when
				// the length is above zero.
				object val = ViewState["PropertySkin"];
				return (val == null) ? String.Empty : (string) val;
			}
			set
			{
				ViewState["PropertySkin"] = value;
                // Marking the entry dirty makes it be saved to view state even when it was set
                // before view state tracking began.
                ViewState.SetItemDirty("PropertySkin", true);
			}
		}
		[
		NotifyParentProperty(true),
		DefaultValue("FullYear"),
		ResDescription("ATT_Toolbar_FullYearText")
		]
		public string FullYearText {
			get {
				// All label getters work alike: a missing ViewState entry falls back to the
				// default field. An explicitly stored empty or whitespace string is returned as
				// is, and the matching Render method then skips that item.
				object c=ViewState["FullYearText"];
				if (c!=null) return (string)c;
				
				return _DefaultFullYearText;
			}
			set {
				ViewState["FullYearText"]=value;
				ViewState.SetItemDirty("FullYearText",true);
			}
		}
		[
		NotifyParentProperty(true),
		DefaultValue("Year"),
		ResDescription("ATT_Toolbar_YearText")
		]
		public string YearText {
			get {
				object c=ViewState["YearText"];
				if (c!=null) return (string)c;
				
				return _DefaultYearText;
			}
			set {
				ViewState["YearText"]=value;
				ViewState.SetItemDirty("YearText",true);
			}
		}
		[
		Category("Toolbar"),
		NotifyParentProperty(true),
		DefaultValue("MultiMonths"),
		ResDescription("ATT_Toolbar_MultiMonthsText")
		]
		public string MultiMonthsText {
			get {
				object c=ViewState["MultiMonthsText"];
				if (c!=null) return (string)c;
				
				return _DefaultMultiMonthsText;
			}
			set {
				ViewState["MultiMonthsText"]=value;
				ViewState.SetItemDirty("MultiMonthsText",true);
			}
		}
		[
		NotifyParentProperty(true),
		DefaultValue("Month"),
		ResDescription("ATT_Toolbar_MonthText")
		]
		public string MonthText {
			get {
				object c=ViewState["MonthText"];
				if (c!=null) return (string)c;
				
				return _DefaultMonthText;
			}
			set {
				ViewState["MonthText"]=value;
				ViewState.SetItemDirty("MonthText",true);
			}
		}
		[
		NotifyParentProperty(true),
		DefaultValue("Week"),
		ResDescription("ATT_Toolbar_WeekText")
		]
		public string WeekText {
			get {
				object c=ViewState["WeekText"];
				if (c!=null) return (string)c;
				
				return _DefaultWeekText;
			}
			set {
				ViewState["WeekText"]=value;
				ViewState.SetItemDirty("WeekText",true);
			}
		}
		[
		NotifyParentProperty(true),
		DefaultValue("WorkWeek"),
		ResDescription("ATT_Toolbar_WorkWeekText")
		]
		public string WorkWeekText {
			get {
				object c=ViewState["WorkWeekText"];
				if (c!=null) return (string)c;
				
				return _DefaultWorkWeekText;
			}
			set {
				ViewState["WorkWeekText"]=value;
				ViewState.SetItemDirty("WorkWeekText",true);
			}
		}
		[
		NotifyParentProperty(true),
		DefaultValue("OutlookWeek"),
		ResDescription("ATT_Toolbar_OutlookWeekText")
		]
		public string OutlookWeekText {
			get {
				object c=ViewState["OutlookWeekText"];
				if (c!=null) return (string)c;
				
				return _DefaultOutlookWeekText;
			}
			set {
				ViewState["OutlookWeekText"]=value;
				ViewState.SetItemDirty("OutlookWeekText",true);
			}
		}
		[
		NotifyParentProperty(true),
		DefaultValue("Day"),
		ResDescription("ATT_Toolbar_DayText")
		]
		public string DayText {
			get {
				object c=ViewState["DayText"];
				if (c!=null) return (string)c;
				
				return _DefaultDayText;
			}
			set {
				ViewState["DayText"]=value;
				ViewState.SetItemDirty("DayText",true);
			}
		}
		[
		NotifyParentProperty(true),
		DefaultValue("ResourceDay"),
		ResDescription("ATT_Toolbar_ResourceDayText")
		]
		public string ResourceDayText {
			get {
				object c=ViewState["ResourceDayText"];
				if (c!=null) return (string)c;
				
				return _DefaultResourceDayText;
			}
			set {
				ViewState["ResourceDayText"]=value;
				ViewState.SetItemDirty("ResourceDayText",true);
			}
		}
		[
		NotifyParentProperty(true),
		DefaultValue("GridDay"),
		ResDescription("ATT_Toolbar_GridDayText")
		]	
		public string GridDayText {
			get {
				object c=ViewState["GridDayText"];
				if (c!=null) return (string)c;
				
				return _DefaultGridDayText;
			}
			set {
				ViewState["GridDayText"]=value;
				ViewState.SetItemDirty("GridDayText",true);
			}
		}
		[
		NotifyParentProperty(true),
		DefaultValue("Timeline"),
		ResDescription("ATT_Toolbar_TimelineText")
		]
		public string TimelineText {
			get {
				object c=ViewState["TimelineText"];
				if (c!=null) return (string)c;
				
				return _DefaultTimelineText;
			}
			set {
				ViewState["TimelineText"]=value;
				ViewState.SetItemDirty("TimelineText",true);
			}
		}
		[
		NotifyParentProperty(true),
		DefaultValue("TimelinePro"),
		ResDescription("ATT_Toolbar_TimelineProText")
		]
		public string TimelineProText {
			get {
				object c=ViewState["TimelineProText"];
				if (c!=null) return (string)c;
				
				return _DefaultTimelineProText;
			}
			set {
				ViewState["TimelineProText"]=value;
				ViewState.SetItemDirty("TimelineProText",true);
			}
		}
		[
		NotifyParentProperty(true),
		DefaultValue("NavCalendar"),
		ResDescription("ATT_Toolbar_NavCalendarText")
		]
		public string NavCalendarText {
			get {
				object c=ViewState["NavCalendarText"];
				if (c!=null) return (string)c;
				
				return _DefaultNavCalendarText;
			}
			set {
				ViewState["NavCalendarText"]=value;
				ViewState.SetItemDirty("NavCalendarText",true);
			}
		}
		[
		NotifyParentProperty(true),
		DefaultValue("FY;Y;MM;M;W;WW;OW;RD;D;GD;T;TP;NC"),
		ResDescription("ATT_Toolbar_DisplayMode")
		]
		public string DisplayMode {
			get {
				// Codes are split on ';' and matched after ToUpper, so "fy;m" works. Empty
				// segments, such as one left by a trailing ';', and unknown codes render nothing.
				// A repeated code renders its item twice.
				object c=ViewState["DisplayMode"];
				if (c!=null) return (string)c;
				
				return _DefaultDisplayMode;
			}
			set {
				ViewState["DisplayMode"]=value;
				ViewState.SetItemDirty("DisplayMode",true);
			}
		}

		[
			Category("Styles"),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
			NotifyParentProperty(true),
			PersistenceMode(PersistenceMode.InnerProperty),
			ResDescription("ATT_Toolbar_ItemStyle")
		]
		public TableItemStyle ItemStyle {
			// Created lazily so the designer and page parser can fill it as an inner property; it
			// is only read through CurrentItemStyle.
			get {
				if (_ItemStyle==null) 
					_ItemStyle=new TableItemStyle();
				return _ItemStyle;
			}
		}

		/// <summary>
		/// Builds a fresh style on every read. It starts from the built-in CSS class and centered
		/// alignment, then CopyFrom applies ItemStyle. CopyFrom only copies properties that are
		/// set, so user settings override these defaults and unset ones leave them in place.
		/// </summary>
		private TableItemStyle CurrentItemStyle {
			get {
				TableItemStyle tis=new TableItemStyle();
				tis.CssClass="qwsec_TB_Item";
				tis.HorizontalAlign =HorizontalAlign.Center;
				tis.CopyFrom(ItemStyle);
				return tis;
			}
		}

		[
			Category("Styles"),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
			NotifyParentProperty(true),
			PersistenceMode(PersistenceMode.InnerProperty),
			ResDescription("ATT_Toolbar_SelectedItemStyle")
		]
		public TableItemStyle SelectedItemStyle {
			get {
				if (_SelectedItemStyle==null) 
					_SelectedItemStyle=new TableItemStyle();
				return _SelectedItemStyle;
			}
		}
		/// <summary>
		/// Layers the styles in this order: centered alignment, then the whole current item style,
		/// then the CSS class replaced by the selected class, then SelectedItemStyle on top. A
		/// selected item therefore inherits user ItemStyle settings unless SelectedItemStyle sets
		/// the same property.
		/// </summary>
		private TableItemStyle CurrentSelectedItemStyle {
			get {
				TableItemStyle tis=new TableItemStyle();
                tis.HorizontalAlign = HorizontalAlign.Center;
				tis.CopyFrom(CurrentItemStyle);
				tis.CssClass="qwsec_TB_SelectedItem";

				tis.CopyFrom(SelectedItemStyle);
				return tis;
			}
		}
		/// <summary>
		/// Builds a cell and link in memory and renders them straight to the writer; they are never
		/// added to the control tree. The selected style is used when the mode equals the parent
		/// calendar's current mode. The link posts back to the parent calendar with postbackText as
		/// the argument.
		/// </summary>
		private void RenderItem(HtmlTextWriter writer,string text,string postbackText,CalendarMode mode) {
			TableCell cell=new TableCell();   
			cell.Wrap=false;
			TableItemStyle tis=null;
			if(mode == ParentEventCalendar.Mode)
			{
				tis=this.CurrentSelectedItemStyle;
			}
			else
			{
				tis=this.CurrentItemStyle;
			}
			cell.ControlStyle.CopyFrom(tis);
		   
			HyperLink itemLink=new HyperLink();
			itemLink.Text=text;
			itemLink.NavigateUrl=Util.StringUtil.GetPostBackString(
				this.Page,
				ParentEventCalendar,
				postbackText);
			// MergeStyle only fills properties the link has not set, so the link takes on the
			// cell's colours and fonts before unsupported ones are cleared.
			itemLink.MergeStyle(tis);
		    // 清除不支持样式
			Util.Render.ClearUnsafeStyleWithBackground(itemLink);
			cell.Controls.Add(itemLink);
		   
			// Raised after the link is placed in the cell but before rendering, so a handler's
			// changes to Control or Container appear in the output; Data holds the mode name.
			ControlEventArgs args=new ControlEventArgs(
				WhichControl.Toolbar_Item,itemLink,cell,mode.ToString());
			OnControlCreated(args);
			cell.RenderControl(writer);
		}

        /// <summary>
        /// Callers treat an empty result as "no selected-state label", and then fall back to
        /// GetModeText.
        /// </summary>
        private string GetModeSelectedText(string src) {
            return Util.StringUtil.GetTagString(src, "selected", false);
        }
        /// <summary>
        /// Every occurrence of the string that GetTagString returns with true as its last argument
        /// is removed; when that string is empty the label is returned unchanged.
        /// </summary>
        private string GetModeText(string src) {
            string src2 = src;
            string selectString = Util.StringUtil.GetTagString(src, "selected", true);

            if (selectString.Length > 0)
                src2 = src2.Replace(selectString, "");
            return src2;
        }

		/// <summary>
		/// Does nothing without a child navigation calendar. The cell gets an explicit ID so that
		/// its ClientID can be handed to the client script. This button always uses the normal item
		/// style and raises no ControlCreated event.
		/// </summary>
		private void RenderNavCalendarButton(HtmlTextWriter writer) {
			if(ChildNavCalendar!=null){
				TableCell cell=new TableCell();
				cell.ID=this.ID+"_Nav";
				cell.Wrap=false;
				TableItemStyle tis=this.CurrentItemStyle;
				cell.ControlStyle.CopyFrom(tis);
			
				HyperLink itemLink=new HyperLink();
				itemLink.Text=this.NavCalendarText;
				string clientid=this.ChildNavCalendar.ClientID+this.ChildNavCalendar.DivSuffix;
				// Both script calls receive the navigation calendar's element id (its ClientID
				// plus DivSuffix), and the second also receives this cell's client id.
				itemLink.NavigateUrl="javascript:qwsCommon.qwsTED('"+clientid+"');qwsJSEC.qwsANC('"+cell.ClientID+"','"+clientid+"');";
				itemLink.MergeStyle(tis);

                // 清除不支持样式
				Util.Render.ClearUnsafeStyleWithBackground(itemLink);
				cell.Controls.Add(itemLink);
			
				cell.RenderControl(writer);
			}
		}
		/// <summary>
		/// Shared pattern of the Render* mode methods: skip the item when the label is blank after
		/// Trim. When the calendar is already in this mode, try the selected-state label first. If
		/// that is empty, or the mode differs, use the plain label.
		/// </summary>
		private void RenderFullYear(HtmlTextWriter writer) {
			if(this.FullYearText.Trim().Length>0){
				string fullYearText=string.Empty;
				if(this.ParentEventCalendar.Mode==CalendarMode.FullYear)
					fullYearText=this.GetModeSelectedText(this.FullYearText);
				if(fullYearText.Length==0)
					fullYearText=this.GetModeText(this.FullYearText);
				this.RenderItem(writer,fullYearText,"ModeFullYear",CalendarMode.FullYear);
			}
		}

		private void RenderYear(HtmlTextWriter writer) {
			if(this.YearText.Trim().Length>0){
				string yearText=string.Empty;
				if(this.ParentEventCalendar.Mode==CalendarMode.Year)
					yearText=this.GetModeSelectedText(this.YearText);
				if(yearText.Length==0)
					yearText=this.GetModeText(this.YearText);
				this.RenderItem(writer,yearText,"ModeYear",CalendarMode.Year);
			}
		}
		private void RenderMultiMonths(HtmlTextWriter writer) {
			if(this.MultiMonthsText.Trim().Length>0){
				string multimonthsText=string.Empty;
				if(this.ParentEventCalendar.Mode==CalendarMode.MultiMonths)
					multimonthsText=this.GetModeSelectedText(this.MultiMonthsText);
				if(multimonthsText.Length==0)
					multimonthsText=this.GetModeText(this.MultiMonthsText);
				this.RenderItem(writer,multimonthsText,"ModeMultiMonths",CalendarMode.MultiMonths);
			}
		}
		private void RenderMonth(HtmlTextWriter writer) {
			if(this.MonthText.Trim().Length>0){
				string monthText=string.Empty;
				if(this.ParentEventCalendar.Mode==CalendarMode.Month)
					monthText=this.GetModeSelectedText(this.MonthText);
				if(monthText.Length==0)
					monthText=this.GetModeText(this.MonthText);
				this.RenderItem(writer,monthText,"ModeMonth",CalendarMode.Month);
			}
		}
		private void RenderWeek(HtmlTextWriter writer) {
			if(this.WeekText.Trim().Length>0){
				string weekText=string.Empty;
				if(this.ParentEventCalendar.Mode==CalendarMode.Week)
					weekText=this.GetModeSelectedText(this.WeekText);
				if(weekText.Length==0)
					weekText=this.GetModeText(this.WeekText);
				this.RenderItem(writer,weekText,"ModeWeek",CalendarMode.Week);
			}
		}
		private void RenderWorkWeek(HtmlTextWriter writer) {
			if(this.WorkWeekText.Trim().Length>0){
				string workWeekText=string.Empty;
				if(this.ParentEventCalendar.Mode==CalendarMode.WorkWeek)
					workWeekText=this.GetModeSelectedText(this.WorkWeekText);
				if(workWeekText.Length==0)
					workWeekText=this.GetModeText(this.WorkWeekText);
				this.RenderItem(writer,workWeekText,"ModeWorkWeek",CalendarMode.WorkWeek);
			}
		}
		private void RenderOutlookWeek(HtmlTextWriter writer) {
			if(this.OutlookWeekText.Trim().Length>0){
				string outlookWeekText=string.Empty;
				if(this.ParentEventCalendar.Mode==CalendarMode.OutlookWeek)
					outlookWeekText=this.GetModeSelectedText(this.OutlookWeekText);
				if(outlookWeekText.Length==0)
					outlookWeekText=this.GetModeText(this.OutlookWeekText);
				this.RenderItem(writer,outlookWeekText,"ModeOutlookWeek",CalendarMode.OutlookWeek);
			}
		}
		private void RenderResourceDay(HtmlTextWriter writer) {
			if(this.ResourceDayText.Trim().Length>0){
				string resourceDayText=string.Empty;
				if(this.ParentEventCalendar.Mode==CalendarMode.ResourceDay)
					resourceDayText=this.GetModeSelectedText(this.ResourceDayText);
				if(resourceDayText.Length==0)
					resourceDayText=this.GetModeText(this.ResourceDayText);
				this.RenderItem(writer,resourceDayText,"ModeResourceDay",CalendarMode.ResourceDay);
			}
		}
		private void RenderDay(HtmlTextWriter writer) {
			if(this.DayText.Trim().Length>0){
				string dayText=string.Empty;
				if(this.ParentEventCalendar.Mode==CalendarMode.Day)
					dayText=this.GetModeSelectedText(this.DayText);
				if(dayText.Length==0)
					dayText=this.GetModeText(this.DayText);
				this.RenderItem(writer,dayText,"ModeDay",CalendarMode.Day);
			}
		}
		private void RenderGridDay(HtmlTextWriter writer) {
			if(this.GridDayText.Trim().Length>0){
				string gridDayText=string.Empty;
				if(this.ParentEventCalendar.Mode==CalendarMode.GridDay)
					gridDayText=this.GetModeSelectedText(this.GridDayText);
				if(gridDayText.Length==0)
					gridDayText=this.GetModeText(this.GridDayText);
				this.RenderItem(writer,gridDayText,"ModeGridDay",CalendarMode.GridDay);
			}
		}
		private void RenderTimeline(HtmlTextWriter writer) {
			if(this.TimelineText.Trim().Length>0){
				string timelineText=string.Empty;
				if(this.ParentEventCalendar.Mode==CalendarMode.Timeline)
					timelineText=this.GetModeSelectedText(this.TimelineText);
				if(timelineText.Length==0)
					timelineText=this.GetModeText(this.TimelineText);
				this.RenderItem(writer,timelineText,"ModeTimeline",CalendarMode.Timeline);
			}
		}
		private void RenderTimelinePro(HtmlTextWriter writer) {
			if(this.TimelineProText.Trim().Length>0){
				string timelineProText=string.Empty;
				if(this.ParentEventCalendar.Mode==CalendarMode.TimelinePro)
					timelineProText=this.GetModeSelectedText(this.TimelineProText);
				if(timelineProText.Length==0)
					timelineProText=this.GetModeText(this.TimelineProText);
				this.RenderItem(writer,timelineProText,"ModeTimelinePro",CalendarMode.TimelinePro);
			}
		}

		/// <summary>
		/// Checks the mode's enum name against the parent calendar's AuthorizedControls list.
		/// </summary>
		private bool EditionContainThisModeCheck(CalendarMode mode) {
			return Util.Render.EditionCheck(this.ParentEventCalendar.AuthorizedControls,mode.ToString());
		}
		protected override void RenderContents(HtmlTextWriter writer) {
			// When either check fails, nothing at all is written, not even the comment markers or
			// the table.
			if (!CheckParentAndAlarm(writer)) return;
			if (!Util.Render.EditionCheck(this.ParentEventCalendar.AuthorizedControls,this.GetType().Name)) 
                return;
            // 输出样式设置
            if (this.PropertySkin.Length > 0)
            {
                // 读取文件
                SkinFileHelper skinfh = new SkinFileHelper();
                // Runs before any label or DisplayMode read below, so whatever the skin helper
                // changes on this control already applies to this render.
                skinfh.GetToolbarDefaultProperties(this, skinfh.GetPropertySkinFile(this.ParentEventCalendar, this.PropertySkin));
            }
			writer.Write("<!-- Rennoria EventCalendar Toolbar Begin -->");
			this.AddAttributesToRender(writer);
			// Added after AddAttributesToRender so that the control's own attributes and these
			// table attributes all land on the same table tag.
			writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding,"0");
			writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing,"0");
			writer.AddAttribute(HtmlTextWriterAttribute.Border,"0");
			writer.RenderBeginTag(HtmlTextWriterTag.Table);

			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			// Cells appear in the order the codes are listed. A continue inside the switch moves
			// on to the next code, so unauthorized modes are skipped silently.
			foreach(string mode in this.DisplayMode.Split(';')){
				switch(mode.ToUpper()){
					case "FY":
						if(!this.EditionContainThisModeCheck(CalendarMode.FullYear))
							continue;
						this.RenderFullYear(writer);
						break;
					case "Y":
						if(!this.EditionContainThisModeCheck(CalendarMode.Year))
							continue;
						this.RenderYear(writer);
						break;
					case "MM":
						if(!this.EditionContainThisModeCheck(CalendarMode.MultiMonths))
							continue;
						this.RenderMultiMonths(writer);
						break;
					case "M":
						if(!this.EditionContainThisModeCheck(CalendarMode.Month))
							continue;
						this.RenderMonth(writer);
						break;
					case "W":
						if(!this.EditionContainThisModeCheck(CalendarMode.Week))
							continue;
						this.RenderWeek(writer);
						break;
					case "WW":
						if(!this.EditionContainThisModeCheck(CalendarMode.WorkWeek))
							continue;
						this.RenderWorkWeek(writer);
						break;
					case "OW":
						if(!this.EditionContainThisModeCheck(CalendarMode.OutlookWeek))
							continue;
						this.RenderOutlookWeek(writer);
						break;
					case "RD":
						if(!this.EditionContainThisModeCheck(CalendarMode.ResourceDay))
							continue;
						this.RenderResourceDay(writer);
						break;
					case "D":
						if(!this.EditionContainThisModeCheck(CalendarMode.Day))
							continue;
						this.RenderDay(writer);
						break;
					case "GD":
						if(!this.EditionContainThisModeCheck(CalendarMode.GridDay))
							continue;
						this.RenderGridDay(writer);
						break;
					case "T":
						if(!this.EditionContainThisModeCheck(CalendarMode.Timeline))
							continue;
						this.RenderTimeline(writer);
						break;
					case "TP":
						if(!this.EditionContainThisModeCheck(CalendarMode.TimelinePro))
							continue;
						this.RenderTimelinePro(writer);
						break;
					case "NC":
						// The navigation button is authorized under the literal name "NavCalendar"
						// rather than a CalendarMode value, and it also needs ChildNavCalendar to
						// be set.
						if(Util.Render.EditionCheck(this.ParentEventCalendar.AuthorizedControls,"NavCalendar")==false)
							continue;
						if(this.ChildNavCalendar!=null){
							this.RenderNavCalendarButton(writer);
						}
						break;
				}
			}
			// These two closes match the Tr and Table begin tags; the table is still written, with
			// an empty row, when no code produced a cell.
			writer.RenderEndTag();//tr
			writer.RenderEndTag();//table
			
			writer.Write("<!-- Rennoria EventCalendar Toolbar End -->");
		}
		protected override void Render(HtmlTextWriter writer) {
			// Everything base.Render writes goes through the ECHtmlTextWriter wrapper rather than
			// directly to the page writer.
			ECHtmlTextWriter w = new ECHtmlTextWriter(writer);
			base.Render (w);
		}
	}
}
