/*
 * Holds one holiday entry of an EventCalendar: its title, description, date and repeat settings.
 * Each setting is stored in ViewState and read back with a fixed default when unset.
 * SetParentEventCalendar attaches the owning calendar; Parent, ParentEventCalendar and Index
 * depend on it and return null or -1 until it is called. Clone copies Repeat and every repeat
 * setting onto the base clone, and both render methods write nothing.
 */
using System;
using System.ComponentModel;
using System.Web.UI;

namespace Rennoria.Web.UI.WebControls
{
	[ToolboxItem(false)]
	public class HolidayItem : BaseChildNode
	{
		/// <summary>
		/// This stays null until SetParentEventCalendar is called and is not kept in ViewState.
		/// </summary>
		private EventCalendar _Parent;

		public HolidayItem() : base() {}

		public HolidayItem(string title, string description, DateTime date, bool repeat)
		{
			Title = title;
			Date = date;
			Description = description;
			Repeat = repeat;
		}

		/// <summary>
		/// Gets a reference to the parent control.
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public EventCalendar ParentEventCalendar
		{
			get
			{
				return _Parent;
			}
		}


		/// <summary>
		/// Gets parent object
		/// </summary>
		public override object Parent
		{
			get
			{
				return ParentEventCalendar;
			}
		}

		internal void SetParentEventCalendar(EventCalendar parent)
		{
			_Parent = parent;
		}

		/// <summary>
		/// Provides a string value representation for this class.
		/// </summary>
		public override string ToString()
		{
			string str = this.GetType().Name;
			// An empty ID leaves only the type name, such as "HolidayItem"; otherwise " - " and
			// the ID are appended.
			if (ID != String.Empty)
				str = str + " - " + ID;
			return str;
		}

		/// <summary>
		/// Returns a copy of this HolidayItem
		/// </summary>
		public override object Clone()
		{
			// Copying goes through the setters, so values that were only defaults become stored. A
			// copy of an item with no Date gets that day's date fixed instead of following
			// DateTime.Today, and its RepeatDayOfMonth is fixed to that date's day.
			HolidayItem newItem = (HolidayItem)base.Clone();
			newItem.Title = Title;
			newItem.Description = Description;
			newItem.Date = Date;
			newItem.CssClass = CssClass;
			newItem.Repeat = Repeat;
			newItem.RepeatDayOfMonth = RepeatDayOfMonth;
			newItem.RepeatEndDate = RepeatEndDate;
			newItem.RepeatMode = RepeatMode;
			newItem.RepeatPeriodic = RepeatPeriodic;
			newItem.RepeatWeekday = RepeatWeekday;
			newItem.RepeatWeekNumber = RepeatWeekNumber;
			return newItem;
		}

		/// <summary>
		/// Gets or sets the title of the holiday
		/// </summary>
		[
		DefaultValue("New Holiday"),
		Category("Appearance"),
		Description("Gets or sets the title of the holiday")
		]
		public string Title
		{
			get
			{
				object o = ViewState["Title"];
				// An unset title reads as "New Holiday", matching the DefaultValue attribute.
				return (o != null ? ((string)o) : "New Holiday");
			}
			set
			{
				ViewState["Title"] = value;
			}
		}

		/// <summary>
		/// gets or sets the description of the holiday.
		/// </summary>
		[
		Category("Appearance"),
		Description("Gets or sets the description of the holiday.")
		]
		public string Description
		{
			get
			{
				object o = ViewState["Description"];
				return (o != null ? ((string)o) : String.Empty);
			}
			set
			{
				ViewState["Description"] = value;
			}
		}

		[
		Category("Appearance"),
		DefaultValue(false),
		Description("Gets or sets a value indicating whether the holiday repeats.")
		]
		public bool Repeat
		{
			get
			{
				object o = ViewState["Repeat"];
				return (o != null ? ((bool)o) : false);
			}
			set
			{
				ViewState["Repeat"] = value;
			}
		}

		[Description("Gets or sets the day of month of the item.")]
		public int RepeatDayOfMonth
		{
			get
			{
				object o = ViewState["RepeatDayOfMonth"];
				// Until it is set, this follows Date.Day, so changing Date also changes this
				// value.
				return (o != null ? ((int)o) : Date.Day);
			}
			set
			{
				ViewState["RepeatDayOfMonth"] = value;
			}
		}

		[Description("Gets or sets a date indicating when the repeat will be end.")]
		public DateTime RepeatEndDate
		{
			get
			{
				object o = ViewState["RepeatEndDate"];
				// An unset value reads as DateTime.MaxValue, meaning no end date.
				return (o != null ? ((DateTime)o) : DateTime.MaxValue);
			}
			set
			{
				ViewState["RepeatEndDate"] = value;
			}
		}

		[Description("Gets or sets repeat mode.")]
		public HolidayRepeatMode RepeatMode
		{
			get
			{
				object o = ViewState["RepeatMode"];
				return (o != null ? ((HolidayRepeatMode)o) : HolidayRepeatMode.Year);
			}
			set
			{
				ViewState["RepeatMode"] = value;
			}
		}

		[Description("Gets or sets repeat periodic.")]
		public int RepeatPeriodic
		{
			get
			{
				object o = ViewState["RepeatPeriodic"];
				// Defaults to 1. The getter accepts any stored int, including 0 or a negative
				// number.
				return (o != null ? ((int)o) : 1);
			}
			set
			{
				ViewState["RepeatPeriodic"] = value;
			}
		}

		[Description("Gets or sets the week number of the month.")]
		public int RepeatWeekNumber
		{
			get
			{
				object o = ViewState["RepeatWeekNumber"];
				return (o != null ? ((int)o) : 0);
			}
			set
			{
				ViewState["RepeatWeekNumber"] = value;
			}
		}

		[Description("Gets or sets Repeat Weekday.")]
		public string RepeatWeekday
		{
			get
			{
				object o = ViewState["RepeatWeekday"];
				return (o != null ? ((string)o) : "");
			}
			set
			{
				ViewState["RepeatWeekday"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the date of the holiday.
		/// </summary>
		[
		Category("Appearance"),
		Description("Gets or sets the date of the holiday.")
		]
		public DateTime Date
		{
			get
			{
				object o = ViewState["Date"];
				// While unset, DateTime.Today is read on each get, so the value moves with the
				// current day until a date is stored.
				return (o != null ? ((DateTime)o) : DateTime.Today);
			}
			set
			{
				ViewState["Date"] = value;
			}
		}

		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public int Index
		{
			get
			{
				// Returns -1 when no calendar is attached; otherwise it returns the position that
				// IndexOf finds in the parent's HolidayItems.
				if (ParentEventCalendar != null)
					return ParentEventCalendar.HolidayItems.IndexOf(this);
				return -1;
			}
		}

		/// <summary>
		/// Both render overrides are empty, so a holiday item produces no markup of its own.
		/// </summary>
		protected override void RenderNormal(HtmlTextWriter writer)
		{

		}

		protected override void RenderDesigner(HtmlTextWriter htmlWriter)
		{

		}

	}
}
