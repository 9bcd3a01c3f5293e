/*
 * Renders the timeline view of an EventCalendar as nested HTML tables. The output has an optional
 * shared header built from one row per configured timescale. After it, each run of consecutive
 * items that share the same group values gets a chain of collapsible group header rows and a row
 * of timeline cells that holds those items' events. RenderTimelinePro drives the output, taking
 * groups from GetGroupItems, header rows from GetHeaderRows and GetHeaderRow, and cell styles from
 * GetCellStyle. Element ids are built from the calendar ID and the parent's
 * timelineproGroupNameIndexes so the client script can find rows, cells and divs. After the markup
 * it registers a startup script whose view object is built by GetTimelineProViewClientData from
 * the same grouping and ids.
 */
using System;
using System.Collections;
using System.Drawing.Design;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Resources;
using System.Globalization;

using Rennoria.Web.UI.WebControls;

namespace Rennoria.Web.UI.WebControls
{
	/// <summary>
	/// Holds no rendering state apart from the cached group depth, so one instance can render a
	/// calendar more than once as long as InnerItems keeps the same group depth.
	/// </summary>
	internal class TimelineProRenderer : BaseEventCalendarRenderer
	{
		private String toggleAllGroupScript="javascript:qws_TimelineProViewGlobals.toggleAllGroup";
		/// <summary>
		/// Client handler for a group's expand/collapse image; GetGroupHeaderImage appends the
		/// calendar ID and the group row id as its two string arguments.
		/// </summary>
		private String toggleGroupScript="javascript:qws_TimelineProViewGlobals.toggleGroup";

		private int _GroupLevels=-1;

		public TimelineProRenderer(EventCalendar parent):base(parent){}


		protected TimelineProProperties TimelinePro
		{
			get{return ParentEventCalendar.TimelinePro;}
		}

		/// <summary>
		/// Taken once from the first item's GroupBys count and cached; every item is expected to
		/// have the same depth. Without items there are no group levels.
		/// </summary>
		private int GroupLevels{
			get{
				// The cache stays at -1 while there are no items, so the depth is read again on a
				// later call once items exist; Math.Max turns that -1 into 0.
				if(_GroupLevels<0 && ParentEventCalendar.InnerItems.Count>0){
					int levels=ParentEventCalendar.InnerItems[0].GroupBys.Count;
					_GroupLevels=levels;
				}
				return Math.Max(_GroupLevels, 0);
			}
		}

		/// <summary>
		/// A new style on every access: the default class is set first, and CopyFrom then lets any
		/// CssClass or other property set on TimelinePro.CellStyle override it.
		/// </summary>
		private TableItemStyle CellStyle{
			get{
				TableItemStyle style=new TableItemStyle();
				style.CssClass="qwsec_TLP_Cell";
				style.CopyFrom(TimelinePro.CellStyle);
				return style;
			}
		}
		private TableItemStyle WeekendCellStyle{
			get{
				TableItemStyle style=new TableItemStyle();
				style.CssClass="qwsec_TLP_WeekendCell";
				style.CopyFrom(TimelinePro.WeekendCellStyle);
				return style;
			}
		}


		/// <summary>
		/// Delegates to Util.Render.GetCellsByDates with this view's main timescale, interval and
		/// calendar.
		/// </summary>
		private int GetCellsByDates(DateTime startDate,DateTime endDate){
			return Util.Render.GetCellsByDates(startDate,endDate,TimelinePro.Timescale,TimelinePro.TimeInterval,Calendar);
		}


		//######################## start render #########################



		/// <summary>
		/// Write the output HTML to the browser
		/// </summary>
		/// <param name="writer">HtmlTextWriter</param>
		public void RenderDesignMode(HtmlTextWriter writer)
		{
			// Design mode shows only the timescale header rows, with no group rows, item data or
			// client script.
			RenderHeaderRows(writer,false);
		}

		/// <summary>
		/// Joins the item's group values, each prefixed with an underscore; for GroupBys
		/// ["East","Sales"] the key is "_East_Sales", and an item with no group values gets an
		/// empty string.
		/// </summary>
		private string GetItemGroupBysString(CalendarItem item){
			string ret=string.Empty;
			for(int i=0,n=item.GroupBys.Count;i<n;i++){
				ret+="_" + item.GroupBys[i];
			}
			return ret;
		}

		/// <summary>
		/// Only adjacent items with equal keys share a group, so InnerItems must already be ordered
		/// by group values; keys A, B, A produce three groups. An empty InnerItems gives an empty
		/// list.
		/// </summary>
		internal ArrayList GetGroupItems()
		{
			ArrayList ret = new ArrayList();

			ArrayList arr = new ArrayList();
			String lastKeyStr = null;

			foreach (CalendarItem row in ParentEventCalendar.InnerItems)
			{
				String keyStr = GetItemGroupBysString(row);

				//see if it starts a new group
				if (keyStr != lastKeyStr)
				{
					// The first item always opens a group, because lastKeyStr starts as null and a
					// built key is never null.
					arr = new ArrayList();
					ret.Add(arr);
				}
				arr.Add(row);
				lastKeyStr = keyStr;
			}
			return ret;
		}

		/// <summary>
		/// The icon starts as plus when InitialExpandStatus is CollapseAll and as minus otherwise.
		/// Its id is trId + "_img", which lets the client toggle script swap it for the row with
		/// that trId.
		/// </summary>
		private TableCell GetGroupHeaderImage(int groupIndex,string trId)
		{
			TableCell imgCell=new TableCell();

			//css
			string cssClass=GetGroupCssClass(groupIndex);
			if(cssClass.Length>0){
				imgCell.CssClass=cssClass;
			}

			imgCell.VerticalAlign=VerticalAlign.Middle;
			imgCell.HorizontalAlign=HorizontalAlign.Center;

			Image img=new Image();
			img.Style.Add("cursor","pointer");
			img.Attributes.Add(HtmlTextWriterAttribute.Onclick.ToString(),toggleGroupScript + "('" + ParentEventCalendar.ID + "','" + trId + "');");
			img.Attributes.Add("id",trId + "_img");
			if(TimelinePro.InitialExpandStatus==ExpandStatus.CollapseAll){
				img.ImageUrl=ParentEventCalendar.Page.ClientScript.GetWebResourceUrl(GetType(),"R.A.plus.gif");
			}else{
				img.ImageUrl=ParentEventCalendar.Page.ClientScript.GetWebResourceUrl(GetType(),"R.A.minus.gif");
			}

			imgCell.Controls.Add(img);

			return imgCell;
		}

		/// <summary>
		/// Builds the label cell of a group header row and raises OnControlCreated for it, so page
		/// code can change the label or cell before it is rendered.
		/// </summary>
		private TableCell GetGroupHeader(int groupIndex,string groupName,string trId)
		{
			TableCell cell=new TableCell();

			//css
			string cssClass=GetGroupCssClass(groupIndex);
			if(cssClass.Length>0){
				cell.CssClass=cssClass;
			}

			cell.VerticalAlign=VerticalAlign.Middle;
			cell.HorizontalAlign=HorizontalAlign.Left;

			Image img=new Image();

			// Makes every header row as wide as a data row (GroupLevels + DisplayCells columns).
			// With 2 levels and 10 cells, level 0 has no indent cells, one image cell and a span
			// of 2-0+10-1=11, giving 12. Level 1 has one indent cell, one image cell and a span of
			// 10, also giving 12.
			cell.ColumnSpan=GroupLevels-groupIndex+TimelinePro.DisplayCells-1;

			//Customize
			if(TimelinePro.GroupImages.Count>groupIndex){
				// Only levels that have an entry in GroupImages get an icon, and the icon is
				// placed after a leading non-breaking space.
				img=new Image();
				cell.Controls.Add(new LiteralControl("&nbsp;"));
				img.ImageUrl=(string)TimelinePro.GroupImages[groupIndex];
				cell.Controls.Add(img);
			}
			

			cell.Controls.Add(new LiteralControl("&nbsp;"));

			
			Label label=new Label();
			// Items with an empty group value at this level are labelled with
			// EmptyGroupDefaultText instead of a blank.
			if(groupName.Length>0){
				label.Text=groupName;
			}else{
				label.Text=TimelinePro.EmptyGroupDefaultText;
			}
			cell.Controls.Add(label);

			//add event
			ControlEventArgs e=new ControlEventArgs(WhichControl.TimelinePro_Group,label,cell,groupIndex.ToString()+";" + groupName);
			// The event's text argument is "level;name", for example "1;Sales".
			ParentEventCalendar.OnControlCreated(e);
			
			return cell;
		}

		/// <summary>
		/// Writes one outer table, then one block per group. The block holds header rows only for
		/// the levels whose value changed from the previous group, then a data row. The data row
		/// has an inner table of DisplayCells empty cells followed by a span that holds the group's
		/// events.
		/// </summary>
		public void RenderTimelinePro(HtmlTextWriter writer)
		{
			//variables
			string[] lastGroups=new String[GroupLevels];
			for(int i=0;i<GroupLevels;i++)
			{
				// Every level starts with a sentinel value, so the first group compares as new at
				// each level and emits all of its header rows.
				lastGroups[i]="QWSEmpty";
			}

			// Groups are computed before any markup is written, and the same list is later passed
			// to RegisterTimelineProView.
			ArrayList groups=GetGroupItems();

			//render
			writer.AddAttribute(HtmlTextWriterAttribute.Border,"0");
			writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding,"0");
			writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing,"0");
			writer.AddStyleAttribute(HtmlTextWriterStyle.Width,"100%");
			writer.RenderBeginTag(HtmlTextWriterTag.Table);
			//get calendar header
			if(!TimelinePro.DisplayHeaderRowsForEachGroup)
			{
				// Written only when headers are not repeated per group: GroupLevels blank 20px
				// cells line up with the group indent columns, and a single cell holds the
				// timescale header table.
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
				//empty cells
				for(int i=0;i<GroupLevels;i++)
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Class,GetGroupCssClass(i));
					writer.AddAttribute(HtmlTextWriterAttribute.Valign,VerticalAlign.Middle.ToString());
					writer.AddAttribute(HtmlTextWriterAttribute.Align,HorizontalAlign.Center.ToString());
					writer.AddStyleAttribute(HtmlTextWriterStyle.Width,"20px");
					writer.RenderBeginTag(HtmlTextWriterTag.Td);
					writer.RenderEndTag();
				}
				writer.RenderBeginTag(HtmlTextWriterTag.Td);


				// The header div gets the id "{ID}_tlp_hdiv"; it clips its content with overflow
				// hidden, like the per-group "_div" elements below.
				writer.AddAttribute(HtmlTextWriterAttribute.Id,ParentEventCalendar.ID + "_tlp_hdiv");
				writer.AddStyleAttribute("position","relative");
				writer.AddStyleAttribute("overflow","hidden");
				writer.AddStyleAttribute(HtmlTextWriterStyle.Width,"100%");
				writer.RenderBeginTag(HtmlTextWriterTag.Div);

				writer.AddAttribute(HtmlTextWriterAttribute.Border,"0");
				writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing,"0");
				writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding,"0");
				writer.AddStyleAttribute(HtmlTextWriterStyle.Width,"100%");
				writer.AddAttribute(HtmlTextWriterAttribute.Rules,"cols");
				writer.AddStyleAttribute("table-layout","fixed");
				writer.RenderBeginTag(HtmlTextWriterTag.Table);


				// Passing the "{ID}_tlp_" prefix gives the header rows ids such as "{ID}_tlp_H_0"
				// and the last row's cells ids such as "{ID}_tlp_C_0".
				ArrayList rows=GetHeaderRows(true,ParentEventCalendar.ID + "_tlp_");

				foreach(VirtualTableRow row in rows)
				{
					row.RenderControl(writer);
				}

				// The four end tags close, in order, the inner table, the div, the cell and the
				// header row.
				writer.RenderEndTag();
				writer.RenderEndTag();
			
				writer.RenderEndTag();
				writer.RenderEndTag();
			}

			//render data			
			for(int i=0,n=groups.Count;i<n;i++)
			{
				ArrayList group=(ArrayList)groups[i];
				// Every item in a group shares the same group values, so the first item stands for
				// the whole group. Each item needs at least GroupLevels values, because items[j]
				// is read for every level.
				ArrayList items=((CalendarItem)group[0]).GroupBys;
				int currentLevels=items.Count;

				// trId grows one level at a time, so each group row id is the id of its parent row
				// plus one more segment.
				string trId=ParentEventCalendar.ID;
				//header
				//1. get the leve of the new group
				for(int j=0;j<GroupLevels;j++)
				{
					string gn=(string)items[j];  //group name

					//get the leve
					bool isNewGroup=false;
					// A level is new when it or any level above it differs from the last rendered
					// values. Deeper levels are then reset to the sentinel, so an unchanged child
					// name under a new parent still gets its own header.
					for(int k=0;k<=j;k++){
						if(lastGroups[k]!=items[k].ToString())
						{
							for(int l=k+1;l<GroupLevels;l++)
							{
								lastGroups[l]="QWSEmpty"; // the prefix group is new
							}
							isNewGroup=true;
							break;
						}
					}

					// With calendar ID "ec1" and indexes East=0 and Sales=3, the level-0 row is
					// "ec1_0" and the level-1 row is "ec1_0_3". The data row below then uses
					// "ec1_0_3_cells", "ec1_0_3_div", "ec1_0_3_tbl" and "ec1_0_3_c0" onward.
					trId+="_" + ParentEventCalendar.timelineproGroupNameIndexes[gn];
					if(isNewGroup){
						//write the group header
						writer.AddAttribute(HtmlTextWriterAttribute.Id,trId.ToString());
						writer.RenderBeginTag(HtmlTextWriterTag.Tr);
						//empty cells
						for(int k=0;k<j;k++)
						{
							// Indents the header row with one blank 20px cell per enclosing level,
							// so a level-j header starts j columns in.
							writer.AddAttribute(HtmlTextWriterAttribute.Class,GetGroupCssClass(k));
							writer.AddStyleAttribute(HtmlTextWriterStyle.Width,"20px");
							writer.RenderBeginTag(HtmlTextWriterTag.Td);
							writer.Write("&nbsp;");
							writer.RenderEndTag();
						}

						//image 
						GetGroupHeaderImage(j,trId.ToString()).RenderControl(writer);
						// The image cell and the label cell finish the header row; remembering gn
						// in lastGroups[j] afterwards keeps later groups with the same value at
						// this level from repeating this header.
						GetGroupHeader(j,gn,trId.ToString()).RenderControl(writer);

						writer.RenderEndTag();

						//add to the last group
						lastGroups[j]=gn;
					}
				}
				//empty cells
				writer.AddAttribute(HtmlTextWriterAttribute.Id,trId + "_cells");
				// The data row's indent uses the first item's own group count, not GroupLevels.
				// The two are equal when every item has the same depth, which GroupLevels expects.
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
				for(int j=0;j<currentLevels;j++)
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Class,GetGroupCssClass(j));
					writer.AddStyleAttribute(HtmlTextWriterStyle.Width,"20px");
					writer.RenderBeginTag(HtmlTextWriterTag.Td);
					writer.Write("&nbsp;");
					writer.RenderEndTag();
				}

				//event data
				writer.AddAttribute(HtmlTextWriterAttribute.Colspan,TimelinePro.DisplayCells.ToString());
				writer.RenderBeginTag(HtmlTextWriterTag.Td);


				// The div and inner table carry ids derived from trId; fixed table layout with
				// rules="cols" gives every timeline cell an equal-width column.
				writer.AddAttribute(HtmlTextWriterAttribute.Id,trId + "_div");
				writer.AddStyleAttribute("position","relative");
				writer.AddStyleAttribute("overflow","hidden");
				writer.AddStyleAttribute(HtmlTextWriterStyle.Width,"100%");

				writer.RenderBeginTag(HtmlTextWriterTag.Div);

				writer.AddAttribute(HtmlTextWriterAttribute.Id,trId + "_tbl");
				writer.AddAttribute(HtmlTextWriterAttribute.Border,"0");
				writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing,"0");
				writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding,"0");
				writer.AddStyleAttribute(HtmlTextWriterStyle.Width,"100%");
				writer.AddAttribute(HtmlTextWriterAttribute.Rules,"cols");
				writer.AddStyleAttribute("table-layout","fixed");
				writer.RenderBeginTag(HtmlTextWriterTag.Table);

				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
				
				// One cell per displayed time slot, ids "{trId}_c0" onward. Each cell's style
				// comes from GetCellStyle, so weekend columns are marked in every group.
				for(int j=0;j<TimelinePro.DisplayCells;j++)
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Id,trId + "_c" + j.ToString());
					GetCellStyle(DisplayFirstDay,j).AddAttributesToRender(writer);
					writer.RenderBeginTag(HtmlTextWriterTag.Td);
					writer.Write("&nbsp");
					writer.RenderEndTag();
				}
				writer.RenderEndTag();

				writer.RenderEndTag();

				// Events are written into a span with the id "{ID}_tlp_dr{i}", where i is the
				// group's position in the list, placed after the inner table inside the same div.
				writer.AddAttribute(HtmlTextWriterAttribute.Id,ParentEventCalendar.ID + "_tlp_dr" + i.ToString());
				writer.RenderBeginTag(HtmlTextWriterTag.Span);
				//render events
				this.RenderItems(writer,group);
				writer.RenderEndTag();
				

				// These end tags close the div, the timeline cell and the data row, in that order.
				writer.RenderEndTag();

				writer.RenderEndTag();

				writer.RenderEndTag();
			}
			writer.RenderEndTag();
			// The client view object is registered only after the whole table has been written,
			// using the same grouping that produced the row ids.
			RegisterTimelineProView(groups);
		}

		/// <summary>
		/// Uses an empty id prefix, so the rows get no ids, while the last header row's cells still
		/// get ids "C_0" onward.
		/// </summary>
		private void RenderHeaderRows(HtmlTextWriter writer,bool hasPanel)
		{
			

			ArrayList rows=GetHeaderRows(true,string.Empty);

			foreach(VirtualTableRow row in rows)
			{
				row.RenderControl(writer);
			}
		
		}

		/// <summary>
		/// Returns one row per entry in TimelinePro.HeaderRows, in that order, plus a collapse row
		/// when a calendar header has only one timescale row.
		/// </summary>
		private ArrayList GetHeaderRows(bool isCalendarHeader,string trIdPrefix)
		{
			// An out-of-range timescale value in HeaderRows stops rendering with a localized
			// resource message rather than producing a partial header.
			if(!IsHeaderRowsValidChecked()){
				string strErrMsg=AssemblyResourceManager.GetString("EX_InvalidHeaderRows");
				throw new Exception(strErrMsg);
			}

			ArrayList ret=new ArrayList();

			for(int i=TimelinePro.HeaderRows.Count,k=0;k<i;k++){
				Timescale t=TimelinePro.HeaderRows[k];

				string cellIdPrefix=string.Empty;
				// Only the last, usually finest, header row gets cell ids; the rows above are left
				// without ids.
				if(k==i-1){
					cellIdPrefix=trIdPrefix + "C_";
				}

				VirtualTableRow vr=GetHeaderRow(t,isCalendarHeader,cellIdPrefix);

				//TR ID
				if(trIdPrefix.Length>0){
					// With prefix "ec1_tlp_", the rows become "ec1_tlp_H_0", "ec1_tlp_H_1" and so
					// on, one per header row index.
					string trId=trIdPrefix + "H_" + k.ToString();
					vr.Attributes.Add("Id",trId);
				}

				ret.Add(vr);
			}
			// The single header row's cells are given RowSpan 2 in GetHeaderRow so they also cover
			// this extra row of per-level collapse icons.
			if(isCalendarHeader && TimelinePro.HeaderRows.Count==1){
				ret.Add(GetCollapseRow());
			}
			return ret;
		}

		/// <summary>
		/// Walks the displayed columns and merges neighbouring columns that fall in the same unit
		/// of the given timescale into one cell with a matching ColumnSpan. All spans in a row add
		/// up to DisplayCells.
		/// </summary>
		private VirtualTableRow GetHeaderRow(Timescale timescale,bool isCalendarHeader,string cellIdPrefix)
		{
			VirtualTableRow returnRow=new VirtualTableRow();

			Timescale mainTimescale=TimelinePro.Timescale;

			DateTime currentCell=DisplayFirstDay;
			int cellSpanCount=1;
			System.Web.UI.WebControls.TableCell newCell=null;

			// Blank level cells are added only for non-calendar headers; the calendar header's
			// level columns come from the outer row instead.
			if(GroupLevels>0 && !isCalendarHeader){
				for(int i=0;i<GroupLevels;i++){
					newCell=new TableCell();
					returnRow.Controls.Add(newCell);

					newCell.Width=Unit.Percentage(1);
					newCell.HorizontalAlign=HorizontalAlign.Center;
					newCell.VerticalAlign=VerticalAlign.Middle;
					newCell.CssClass=GetGroupCssClass(i);
					newCell.Style.Add("border-top","0px");
					newCell.Style.Add("border-bottom","0px");
				}
			}


			// Column i is compared with column i-1, and each cell closes on the last column of its
			// run. For days Jan 30, Jan 31, Feb 1, Feb 2 and a Month row, i=2 closes a span of 2
			// labelled from Jan 31, and i=4 (the last column) closes the Feb run of 2.
			for(int i=1;i<=TimelinePro.DisplayCells;i++)
			{
				
				DateTime newCellDate=GetHeaderCellDate(i,mainTimescale);
				// The last column always closes a cell, so the final run is written even when it
				// matches the column before it.
				if(!IsSameHeaderCellChecked(timescale,currentCell,newCellDate)||i==TimelinePro.DisplayCells)
				{
					//new header cell

					//new cell
					newCell=new TableCell();

					if(cellIdPrefix.Length>0){
						// The id uses i-1, the index of the run's last column; on the main
						// timescale each run is one column, so the ids are C_0 to
						// C_{DisplayCells-1}.
						newCell.Attributes.Add("id",cellIdPrefix + (i-1).ToString());
					}

					returnRow.Controls.Add(newCell);
				
					newCell.ColumnSpan=cellSpanCount; 
					
					//fix column and row span of calendar's top left corner cell
					if(isCalendarHeader && TimelinePro.HeaderRows.Count==1){
						// Spans into the collapse row added by GetHeaderRows.
						newCell.RowSpan=2;
					}

					newCell.ControlStyle.CopyFrom(GetHeaderStyle(timescale));
					///
					/// Render text
					/// 
					if(IsDisplayHeaderTextChecked(timescale,cellSpanCount)){
						// The label is taken from currentCell, the date of the run's last column,
						// formatted by GetHeaderText.
						newCell.Controls.Add(new LiteralControl(GetHeaderText(timescale,currentCell)));
					}

					//add span tag to force IE to display the empty cell
					if(timescale==mainTimescale){
						// Only main-timescale cells get the line break and the spacer sized from
						// TimelinePro.CellWidth, so even a cell without text is displayed.
						newCell.Controls.Add(new LiteralControl("<br>"));
						newCell.Controls.Add(Util.Render.GetSpacer(ParentEventCalendar,1,TimelinePro.CellWidth));
					}

					//reset to 1
					cellSpanCount=1;

				}else{
					cellSpanCount++;
				}

				currentCell=newCellDate;

			}//For

			return returnRow;
		}

		/// <summary>
		/// Builds one header cell per group level, each with a collapse image that passes the
		/// level's cumulative index prefix and "{ID}_g" to qwsJSEC.qwsCAG.
		/// </summary>
		private VirtualTableRow GetCollapseRow()
		{
			VirtualTableRow returnRow=new VirtualTableRow();

			//new cell
			System.Web.UI.WebControls.TableCell newCell=null;

			string cellIdPrefix=string.Empty;
			for(int i=0;i<GroupLevels;i++)
			{
				newCell=new TableCell();
				returnRow.Controls.Add(newCell);
			
				//add css
				newCell.ControlStyle.CopyFrom(GetHeaderStyle(TimelinePro.Timescale));
				newCell.Width=Unit.Percentage(1);	
				newCell.HorizontalAlign=HorizontalAlign.Center;
				newCell.VerticalAlign=VerticalAlign.Middle;

				// The prefix accumulates over levels: level 0 gets "0_", level 1 gets "0_1_", and
				// level 2 gets "0_1_2_".
				cellIdPrefix+=i.ToString() + "_";

				//render minus
				String ExpandToolTip=AssemblyResourceManager.GetString("INFO_CollapseGroup");
				// The resource tooltip's {0} placeholder is replaced with the zero-based level
				// index.
				ExpandToolTip=ExpandToolTip.Replace("{0}",i.ToString());
				
				string minusUrl=string.Empty;
				minusUrl=ParentEventCalendar.Page.ClientScript.GetWebResourceUrl(GetType(),"R.A.minus.gif");
				Image minusImage=Util.Render.GetImage(minusUrl,ExpandToolTip,true);
				// A cell whose image could not be built is left empty, without an onclick handler.
				if(minusImage!=null){
					minusImage.Attributes.Add("onclick","javascript:qwsJSEC.qwsCAG('" + ParentEventCalendar.ID + "_g','" + cellIdPrefix + "');");
					minusImage.Style.Add("cursor","pointer");
					newCell.Controls.Add(minusImage);
				}

			}

			return returnRow;
		}

		/// <summary>
		/// Layers the styles: the default class, then DefaultHeaderStyle, then the style for this
		/// timescale, so any property set at a later layer overrides the earlier one. Day and
		/// DayName share DayHeaderStyle.
		/// </summary>
		private TableItemStyle GetHeaderStyle(Timescale timescale)
		{
			TableItemStyle headerStyle=new TableItemStyle();
			headerStyle.CssClass="qwsec_TLP_Header";
			//default style
			headerStyle.CopyFrom(TimelinePro.DefaultHeaderStyle);
			//individual style
			Timescale t=timescale;
			switch(t){
				case Timescale.Year:
					headerStyle.CopyFrom(TimelinePro.YearHeaderStyle);
					break;
				case Timescale.Month:
					headerStyle.CopyFrom(TimelinePro.MonthHeaderStyle);
					break;
				case Timescale.Week:
					headerStyle.CopyFrom(TimelinePro.WeekHeaderStyle);
					break;
				case Timescale.Day:
				case Timescale.DayName:
					headerStyle.CopyFrom(TimelinePro.DayHeaderStyle);
					break;
				case Timescale.Hour:
					headerStyle.CopyFrom(TimelinePro.HourHeaderStyle);
					break;
				case Timescale.Minute:
					headerStyle.CopyFrom(TimelinePro.MinuteHeaderStyle);
					break;
				case Timescale.Second:
					headerStyle.CopyFrom(TimelinePro.SecondHeaderStyle);
					break;
			}
			return headerStyle;
		}
		/// <summary>
		/// Returns the date of column cellCount, counted from DisplayFirstDay in steps of
		/// TimeInterval units; with an interval of 2 hours, column 3 is 6 hours after the start.
		/// </summary>
		private DateTime GetHeaderCellDate(int cellCount,Timescale timescale)
		{
			DateTime ret=DisplayFirstDay;
			int n=cellCount * TimelinePro.TimeInterval;
			Timescale t=timescale;
			switch(t){
				case Timescale.Second:
					ret=Calendar.AddSeconds(DisplayFirstDay,n);
					break;
				case Timescale.Minute:
					ret=Calendar.AddMinutes(DisplayFirstDay,n);
					break;
				case Timescale.Hour:
					ret=Calendar.AddHours(DisplayFirstDay,n);
					break;
				case Timescale.Day:
				case Timescale.DayName:
					ret=Calendar.AddDays(DisplayFirstDay,n);
					break;
				case Timescale.Week:
					ret=Calendar.AddWeeks(DisplayFirstDay,n);
					break;
				case Timescale.Month:
					ret=Calendar.AddMonths(DisplayFirstDay,n);
					break;
				case Timescale.Year:
					ret=Calendar.AddYears(DisplayFirstDay,n);
					break;
			}
			return ret;
		}
		/// <summary>
		/// Compares only the single field named by the timescale; weeks use the week-of-year rule
		/// and first weekday of DateTimeFormat. An unlisted value yields false, which starts a new
		/// cell.
		/// </summary>
		private bool IsSameHeaderCellChecked(Timescale timescale,DateTime date1,DateTime date2)
		{
			bool ret=false;
			Timescale t=timescale;
			switch(t){
				case Timescale.Second:
					ret=(Calendar.GetSecond(date1)==Calendar.GetSecond(date2));
					break;
				case Timescale.Minute:
					ret=(Calendar.GetMinute(date1)==Calendar.GetMinute(date2));
					break;
				case Timescale.Hour:
					ret=(Calendar.GetHour(date1)==Calendar.GetHour(date2));					
					break;
				case Timescale.Day:
				case Timescale.DayName:
					ret=(Calendar.GetDayOfMonth(date1)==Calendar.GetDayOfMonth(date2));					
					break;
				case Timescale.Week:
					ret=(Calendar.GetWeekOfYear(date1,
						DateTimeFormat.CalendarWeekRule,
						DateTimeFormat.FirstDayOfWeek)
						==
						Calendar.GetWeekOfYear(date2,
						DateTimeFormat.CalendarWeekRule,
						DateTimeFormat.FirstDayOfWeek));
					break;
				case Timescale.Month:
					ret=(Calendar.GetMonth(date1)==Calendar.GetMonth(date2));					
					break;
				case Timescale.Year:
					ret=(Calendar.GetYear(date1)==Calendar.GetYear(date2));					
					break;
			}
			return ret;
		}

		/// <summary>
		/// Most timescales use their configured format string on the date. Hour, DayName and Week
		/// are handled differently below.
		/// </summary>
		private string GetHeaderText(Timescale timescale,DateTime date)
		{
			string ret=string.Empty;			
			Timescale t=timescale;
			switch(t){
				case Timescale.Second:
					ret=TimelinePro.SecondFormat;
					break;
				case Timescale.Minute:
					ret=TimelinePro.MinuteFormat;
					break;
				case Timescale.Hour:
					// The AM/PM designator is chosen from the 24-hour value and appended after a
					// space to the HourFormat output.
					int hour24=date.Hour;
					string ap=DateTimeFormat.AMDesignator;
					if(hour24>=12){
						ap=DateTimeFormat.PMDesignator;
					}
					return date.ToString(TimelinePro.HourFormat,DateTimeFormat) + " " + ap;
				case Timescale.Day:
					ret=TimelinePro.DayFormat;
					break;
				case Timescale.DayName:
					return Util.DateTimeUtil.GetDayName(TimelinePro.DayNameFormat,Calendar.GetDayOfWeek(date),DateTimeFormat);
				case Timescale.Week:
					ret=TimelinePro.WeekFormat;
					// The label shows the week's first day, but never a date before
					// DisplayFirstDay; a view that starts mid-week labels its first week with its
					// start date.
					date=Util.DateTimeUtil.GetFirstDayOfWeek(date,DateTimeFormat.FirstDayOfWeek,Calendar);
					//if the first day of the week is out of the range of current displaying
					if(date < DisplayFirstDay){
						date=DisplayFirstDay;
					}
					break;
				case Timescale.Month:
					ret=TimelinePro.MonthFormat;
					break;
				case Timescale.Year:
					ret=TimelinePro.YearFormat;
					break;
			}
			return date.ToString(ret,DateTimeFormat);
		}

		/// <summary>
		/// Relies on Second and Year being the lowest and highest Timescale values. Any value
		/// outside that range, or any exception while reading the list, makes the header invalid.
		/// </summary>
		private bool IsHeaderRowsValidChecked()
		{
			try
			{
				// check value
				foreach (Timescale t in ParentEventCalendar.TimelinePro.HeaderRows)
				{
					if ((int)t > (int)Timescale.Year || (int)t<(int)Timescale.Second)
					{
						return false;
					}
				}
			}

			catch
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Second, Minute and Hour rows always show text, and Day/DayName rows do when the main
		/// scale is Day or DayName. The main scale's row always does. Any other row shows text only
		/// on cells spanning at least two columns, so a one-day Week cell under a Day scale stays
		/// blank.
		/// </summary>
		private bool IsDisplayHeaderTextChecked(Timescale timescale,int spanCells)
		{
			if(timescale==Timescale.Second||timescale==Timescale.Minute||timescale==Timescale.Hour){
				return true;
			}else if(TimelinePro.Timescale==Timescale.Day 
				|| TimelinePro.Timescale==Timescale.DayName){
				if(timescale==Timescale.DayName || timescale==Timescale.Day){
					return true;
				}
			}
			
			if(timescale==TimelinePro.Timescale || spanCells>=2){
				return true;
			}
			return false;
		}

		/// <summary>
		/// Like GetHeaderCellDate but always uses the main timescale and a given start, and adds
		/// weeks as seven days each.
		/// </summary>
		private DateTime GetCellDate(DateTime dateBegin,int index)
		{
			DateTime ret=dateBegin;

			int interval=index * TimelinePro.TimeInterval;

			Timescale t=TimelinePro.Timescale;
			switch(t){
				case Timescale.Second:
					ret=Calendar.AddSeconds(dateBegin,interval);
					break;
				case Timescale.Minute:
					ret=Calendar.AddMinutes(dateBegin,interval);
					break;
				case Timescale.Hour:
					ret=Calendar.AddHours(dateBegin,interval);
					break;
				case Timescale.Day:
				case Timescale.DayName:
					ret=Calendar.AddDays(dateBegin,interval);
					break;
				case Timescale.Week:
					ret=Calendar.AddDays(dateBegin,interval*7);
					break;
				case Timescale.Month:
					ret=Calendar.AddMonths(dateBegin,interval);
					break;
				case Timescale.Year:
					ret=Calendar.AddYears(dateBegin,interval);
					break;
			}

			return ret;
		}

		/// <summary>
		/// Weekend marking only applies when the main scale is Day or DayName. With a Friday start
		/// and an interval of 1, indexes 1 and 2 (Saturday and Sunday) get the weekend style; with
		/// an interval of 2, index 1 lands on Sunday.
		/// </summary>
		private TableItemStyle GetCellStyle(DateTime dateBegin,int cellIndex)
		{
			TableItemStyle ret=new TableItemStyle();

			ret.CopyFrom(this.CellStyle);
			if(TimelinePro.Timescale==Timescale.Day || TimelinePro.Timescale==Timescale.DayName){
				DateTime currentDate=Calendar.AddDays(dateBegin,cellIndex * TimelinePro.TimeInterval);
				
				//weekend
				DayOfWeek dayOfWeek=Calendar.GetDayOfWeek(currentDate);
				if(dayOfWeek == DayOfWeek.Sunday || dayOfWeek==DayOfWeek.Saturday){
					ret.CopyFrom(WeekendCellStyle);
				}
			}
			return ret;
		}

		/// <summary>
		/// A level with no usable entry in GroupCssClasses, for example index 2 when only two
		/// classes are configured, falls back to "qwsec_TLP_G2".
		/// </summary>
		private string GetGroupCssClass(int groupIndex)
		{
			string cssClass=string.Empty;
			try{
				cssClass=(string)TimelinePro.GroupCssClasses[groupIndex];
			}catch{
				cssClass="qwsec_TLP_G" + groupIndex.ToString();
			}
			return cssClass;
		}

		/// <summary>
		/// Register the view instance.
		/// </summary>
		public void RegisterTimelineProView(ArrayList groups)
		{
			// register viw object

			System.Text.StringBuilder strBuilder=new System.Text.StringBuilder();

			strBuilder.Append("<script type='text/javascript'>\r\n");

			// The client object is stored in a global variable named after the calendar ID plus
			// "V", for example "ec1V".
			strBuilder.Append("var " + ParentEventCalendar.ID + "V=new qws_TimelineProView(");
			strBuilder.Append(GetTimelineProViewClientData(groups));
			strBuilder.Append(");");

			

			strBuilder.Append("\r\n</script>");

			string key="qwsec_" + ParentEventCalendar.ID + "_timelineproViewObject";
			// Registered at most once per key for each page; nothing is registered when the
			// calendar has no Page.
			if(ParentEventCalendar.Page != null && !ParentEventCalendar.Page.IsStartupScriptRegistered(key))
			{

				ParentEventCalendar.Page.RegisterStartupScript(key,strBuilder.ToString());
			}
		}

		/// <summary>
		/// Build the client data of the view instance.
		/// </summary>
		public  string GetTimelineProViewClientData(ArrayList groups)
		{
			//calculate grouping
			groups=GetGroupItems();

			// The groups argument is replaced by a fresh result of GetGroupItems. The data is an
			// array of ID, ClientID, UniqueID, the group list wrapped in two brackets, then quoted
			// settings and the list of cell times, with numbers and flags sent as quoted strings.
			System.Text.StringBuilder strBuilder=new System.Text.StringBuilder();
			
			strBuilder.Append("[");
			strBuilder.Append("'");
			strBuilder.Append(ParentEventCalendar.ID);
			strBuilder.Append("'");
			strBuilder.Append(",'");
			strBuilder.Append(ParentEventCalendar.ClientID);
			strBuilder.Append("'");
			strBuilder.Append(",'");
			strBuilder.Append(ParentEventCalendar.UniqueID);
			strBuilder.Append("'");
			strBuilder.Append(",");
			//All Groups' client data
			strBuilder.Append("[");
			//three dims
			strBuilder.Append("[");
			for(int i=0,n=groups.Count;i<n;i++){
				if(i>0){
					strBuilder.Append(",");
				}

				ArrayList group=(ArrayList)groups[i];

				//group data
				strBuilder.Append("[");
				ArrayList groupbys=((CalendarItem)group[0]).GroupBys;
				// Builds the same id as the deepest group row in RenderTimelinePro, so the client
				// can match each group's data to its "_cells", "_div" and "_tbl" elements.
				string trId=ParentEventCalendar.ID;
				for(int j=0;j<GroupLevels;j++){
					trId=trId + "_" + ParentEventCalendar.timelineproGroupNameIndexes[groupbys[j]];
				}
				strBuilder.Append("'");
				strBuilder.Append(trId);
				strBuilder.Append("'");


				//hori sort
				IComparer sorter=new HorizontalCalendarItemComparer();
				// The group list is sorted by reference with HorizontalCalendarItemComparer; the
				// returned layer count is sent before the events, which are then listed in that
				// sorted order.
				int layers=Util.ItemData.GetSortedHorizontalItems(ref group,sorter);

				strBuilder.Append(",'" + layers.ToString() + "'");

				//events
				strBuilder.Append(",[");
				bool isFirstItem=true;
				foreach(CalendarItem item in group){
					if(!isFirstItem){
						strBuilder.Append(",");
					}
					strBuilder.Append(RegisterEvent(item,DisplayFirstDay,DisplayLastDay));

					isFirstItem=false;
				}
				strBuilder.Append("]");
				strBuilder.Append("]");
			}
			strBuilder.Append("]");
			
			strBuilder.Append("]");

			strBuilder.Append(",'" + TimelinePro.DisplayCells.ToString() + "'");
			strBuilder.Append(",'" + groups.Count.ToString() + "'"); //Groups
			// Hover panels are reported as enabled only when the Show flag is on and a template
			// exists; the flags are lower-cased to "true" or "false".
			bool cellBobVisible=ParentEventCalendar.ShowCellBob && ParentEventCalendar.GetBobTemplateForCell()!=null;
			strBuilder.Append(",'" + cellBobVisible.ToString().ToLower() + "'");

			bool itemBobVisible=ParentEventCalendar.ShowEventBob && ParentEventCalendar.GetBobTemplateForItem(false)!=null;
			strBuilder.Append(",'" + itemBobVisible.ToString().ToLower() + "'");
			strBuilder.Append(",'" + ParentEventCalendar.EnableDragDrop.ToString().ToLower() + "'");
			strBuilder.Append(",'false'");
			//event bar height
			int eventHeight=ParentEventCalendar.Eventbar.Height;
			// The event height sent to the client is the bar height plus the timebar and
			// progressbar sizes when shown, plus 4 for borders; a height of 16 with a 4-pixel
			// timebar gives 24.
			if(ParentEventCalendar.Eventbar.ShowTimebarForTopItems)
			{
				eventHeight+=ParentEventCalendar.Eventbar.TimebarSize;
			}
			if(ParentEventCalendar.Eventbar.ShowProgressbarForTopItems)
			{
				eventHeight+=ParentEventCalendar.Eventbar.ProgressbarSize;
			}
			//borderwidth
			eventHeight+=4;
			strBuilder.Append(",'" + eventHeight.ToString() + "'");

			//calendar time
			strBuilder.Append(",'" + DisplayFirstDay.ToString("yyyy-M-dd-H-m-s") + "'");
			//interval
			strBuilder.Append(",'" + TimelinePro.TimeInterval.ToString() + "'");
			//timescale value
			strBuilder.Append(",'" + ((int)TimelinePro.Timescale).ToString() + "'");
			
			//Each cell's time
			strBuilder.Append(",[");
			// Sends DisplayCells start times in "yyyy-M-dd-H-m-s" form, the same format used for
			// the calendar start above.
			for(int i=0;i<TimelinePro.DisplayCells;i++){
				DateTime cell=GetCellDate(DisplayFirstDay,i);
				if(i>0)
					strBuilder.Append(",");
				strBuilder.Append("'" + cell.ToString("yyyy-M-dd-H-m-s") + "'");
			}
			strBuilder.Append("]");


			strBuilder.Append("]");


			return strBuilder.ToString();
		}

		private enum HeaderGroupCellType : int
		{
			Normal = 0,
			ExpandAll = 1,
			CollapseGroup = 2,
		}

	}
}
