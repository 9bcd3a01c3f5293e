/*
 * Serves as the base for controls that draw themselves from a separate EventCalendar on the same
 * page. The calendar is either set directly or found from an ID kept in view state, and then
 * cached. Calendar and DateTimeFormat read through it and are null while it is missing. Before
 * drawing, subclasses can call CheckParentAndAlarm, which writes a warning in place of the control
 * when no calendar is found and returns false. Handlers for ControlCreated are held in the
 * control's Events list under a private key and raised through OnControlCreated.
 */
using System;
using System.Drawing;
using System.Web.UI;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using System.Web.UI.WebControls;


namespace Rennoria.Web.UI.WebControls
{
    [ToolboxItem(false)]
    [ParseChildren(true)]
    public class BaseChildControl : BaseWebControl
    {
        /// <summary>
        /// Cached calendar. It stays null until a lookup succeeds, so each read retries FindControl
        /// while it is missing.
        /// </summary>
        private EventCalendar _parent;
        private Color _DefaultBorderColor = Color.Gray;

        [DefaultValue(typeof(Color), "Gray"), Category("Appearance")]
        [ResDescription("ATT_Child_BorderColor")]
        public override Color BorderColor
        {
            get
            {
                // Color.Empty means no color was set, so the getter falls back to Gray. Assigning
                // Color.Empty restores that default.
                if (base.BorderColor == Color.Empty)
                {
                    return _DefaultBorderColor;
                }
                return base.BorderColor;
            }
            set
            {
                base.BorderColor = value;
            }
        }

        #region Parent

        [DefaultValue(0), Category("Layout")]
        [Description("Gets or sets the parent EventCalendar.")]
        [Browsable(false)]
        public EventCalendar ParentEventCalendar
        {
            get
            {
                if (this._parent == null)
                {
                    // The cast throws if the found control is not an EventCalendar, and Page is
                    // null before the control is on a page. In either case the catch leaves the
                    // result null instead of failing the caller.
                    try
                    {
                        if (this.ParentEventCalendarId != String.Empty)
                        {
                            // FindControl is called on the page, so the ID must be findable from
                            // the page's naming container.
                            this._parent = (EventCalendar)this.Page.FindControl(this.ParentEventCalendarId);
                        }
                    }
                    catch
                    {
                        this._parent = null;
                    }
                }
                return this._parent;
            }
            set
            {
                this._parent = value;
            }
        }

        [DefaultValue(""), NotifyParentProperty(true)]
        [Description("Gets or sets the ID of the parent EventCalendar.")]
        public string ParentEventCalendarId
        {
            get
            {
                object retval = this.ViewState["ParentEventCalendarId"];
                if (retval != null)
                {
                    return (string)retval;
                }
                return String.Empty;
            }
            set
            {
                this.ViewState["ParentEventCalendarId"] = value;
                // Marking the entry dirty makes it saved even when the value was set before view
                // state tracking began.
                this.ViewState.SetItemDirty("ParentEventCalendarId", true);
            }
        }

        protected System.Globalization.Calendar Calendar
        {
            get
            {
                if (this.ParentEventCalendar != null)
                {
                    return this.ParentEventCalendar.Calendar;
                }
                return null;
            }
        }

        protected DateTimeFormatInfo DateTimeFormat
        {
            get
            {
                if (this.ParentEventCalendar != null)
                {
                    return this.ParentEventCalendar.DateTimeFormat;
                }
                return null;
            }
        }
        #endregion

        #region Event

        protected virtual void OnControlCreated(ControlEventArgs e)
        {
            // Handlers are stored in the Events list under the static key, so adding, removing and
            // raising must all use that same key object.
            ControlEventHandler dgh = (ControlEventHandler)Events[EventControlCreated];
            if (dgh != null)
            {
                dgh(this, e);
            }
        }

        private static readonly object EventControlCreated = new object();

        [Description("Occurs when a control is created in the NavCalendar control."), Category("Behavior")]
        public event ControlEventHandler ControlCreated
        {
            add { Events.AddHandler(EventControlCreated, value); }
            remove { Events.RemoveHandler(EventControlCreated, value); }
        }
        #endregion

        #region 

        protected bool CheckParentAndAlarm(System.Web.UI.HtmlTextWriter writer)
        {
            if (this.ParentEventCalendar == null)
            {
                // Draws a yellow panel with a red message naming this control's ID, then returns
                // false so the caller can skip its normal output.
                System.Web.UI.WebControls.Panel p = new Panel();
                p.BackColor = Color.Yellow;
                System.Web.UI.WebControls.Label catchMessage = new Label();
                catchMessage.Text = "This control (Id is " + this.ID + ") could not be created because the ParentEventCalendar is null, please check the ParentEventCalendarId or set ParentEventCalendar in Page_Load.";
                catchMessage.ForeColor = Color.Red;
                p.Controls.Add(catchMessage);
                p.RenderControl(writer);
                return false;
            }
            return true;
        }
        #endregion
    }
}
