using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace Rennoria.Web.UI.WebControls
{
	/// <summary>
	/// A resource for the calendar with properties backed by view state. Its parent must be set
	/// through SetParentEventCalendar before it is rendered.
	/// </summary>
	[ToolboxItem(false)]
	public class ResourceItem: BaseChildNode
	{
		private object _DataItem;
		private EventCalendar _Parent;

		public ResourceItem()
		{
		}

		public ResourceItem(object value)
		{
			_DataItem = value;
		}

		public ResourceItem(object dataitem, string resourcevalue, string resourcename, string description)
		{
			_DataItem = dataitem;
			ResourceValue = resourcevalue;
			ResourceName = resourcename;
			Description = description;
		}
		
    	public ResourceItem(string resourcevalue, string resourcename, string description)
		{
			_DataItem = null;
			ResourceValue = resourcevalue;
			ResourceName = resourcename;
			Description = description;
		}
		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public EventCalendar ParentEventCalendar
		{
			get
			{
				return _Parent;
			}
		}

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
		
		public override string ToString()
		{
			string text = this.GetType().Name;
			if(ID != string.Empty)
			{
				text = text + " - " +  ID;
			}
			return text;
		}
		
		[Browsable(false)]
		public object DataItem 
		{
			set 
			{
				_DataItem = value;
			}
			get 
			{
				return _DataItem;
			}
		}
		
		/// <summary>
		/// The copy shares the same DataItem reference and has no parent or ID until they are set
		/// again.
		/// </summary>
		public override object Clone()
		{
			ResourceItem item = new ResourceItem(_DataItem);
			item.ResourceValue = ResourceValue;
			item.ResourceName = ResourceName;
			item.Description = Description;
			item.UnavailableTime = UnavailableTime;
			item.AvailableTime = AvailableTime;

			return item;
		}
		
		[Description("Gets or sets the unavailable time of the Resource")]
		public string UnavailableTime
		{
			get
			{
				object val = ViewState["UnavailableTime"];
				if(val != null)
				{
					return ((string)val);
				}
				else
				{
					return string.Empty;
				}
			}
			set
			{
				// A value is stored only when it differs from the default or a value is already
				// stored. Defaults thus add nothing to view state, while a later reset to the
				// default still replaces a stored value. While nothing is stored, null throws here
				// because Length is read.
				if((ViewState["UnavailableTime"] != null) || (value.Length > 0))
				{
					ViewState["UnavailableTime"] = value;
				}
			}
		}
		
		[Description("Gets or sets the available time of the Resource")]
		public string AvailableTime
		{
			get
			{
				object val = ViewState["AvailableTime"];
				if(val != null)
				{
					return ((string)val);
				}
				else
				{
					return "[0;24]";
				}
			}
			set
			{
				// Same storage rule, compared against "[0;24]"; here null is stored rather than
				// read.
				if((ViewState["AvailableTime"] != null) || (value != "[0;24]"))
				{
					ViewState["AvailableTime"] = value;
				}
			}
		}
		
		[Description("Gets or sets the value of the Resource"), Category("Appearance")]
		public string ResourceValue
		{
			get
			{
				object val = ViewState["ResourceValue"];
				if(val != null)
				{
					return ((string)val);
				}
				else
				{
					return string.Empty;
				}
			}
			set
			{
				if((ViewState["ResourceValue"] != null) || (value.Length > 0))
				{
					ViewState["ResourceValue"] = value;
				}
			}
		}

		[DefaultValue("New Resource"), Category("Appearance")]
		[Description("Gets or sets the name of the Resource")]
		public string ResourceName
		{
			get
			{
				object val = ViewState["ResourceName"];
				if(val != null)
				{
					return ((string)val);
				}
				else
				{
					return "New Resource";
				}
			}
			set
			{
				// Same storage rule, compared against "New Resource".
				if((ViewState["ResourceName"] != null) || (value != "New Resource"))
				{
					ViewState["ResourceName"] = value;
				}
			}
		}

		[Description("Gets or sets the description of the Resource."), Category("Appearance")]
		public string Description
		{
			get
			{
				object val = ViewState["Description"];
				if(val != null)
				{
					return ((string)val);
				}
				else
				{
					return string.Empty;
				}
			}
			set
			{
				if((ViewState["Description"] != null) || (value.Length > 0))
				{
					ViewState["Description"] = value;
				}
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int Index
		{
			get
			{
				// Returns -1 when no parent is set.
				if(ParentEventCalendar != null)
				{
					return ParentEventCalendar.ResourceItems.IndexOf(this);
				}
				return -1;
			}
		}

		protected override bool OnBubbleEvent(object source, EventArgs e)
		{
			// Command events are raised again wrapped with this resource. Returning true stops the
			// original from bubbling further, while other events pass on unchanged.
			if(e is CommandEventArgs)
			{
				ResourceCommandEventArgs commandEvent = new ResourceCommandEventArgs(
					this, source, (CommandEventArgs)e);

				RaiseBubbleEvent(source, commandEvent);
				
				return true;
			}
			return false;
		}

		protected override void RenderNormal(HtmlTextWriter writer)
		{
			RenderContents(writer);
		}

		protected override void RenderDesigner(HtmlTextWriter htmlWriter)
		{
			RenderContents(htmlWriter);
		}

		private void RenderContents(HtmlTextWriter writer)
		{
			// Rendering requires a parent calendar.
			if(ParentEventCalendar == null)
			{
				throw new Exception("ResourceItem's ParentEventCalendar could not be null.");
			}

			RenderControl(writer);
		}
	}
}
