/*
 * Holds the Week mode setting for how many weeks to display. The value is kept in view state and
 * shown as an expandable property, and values below 1 are rejected.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Web.UI;

namespace Rennoria.Web.UI.WebControls
{
    [TypeConverter(typeof(ExpandableObjectConverter)), PersistChildren(true)]
    public sealed class WeekProperties : ModeProperties
    {
        /// <summary>
        /// How many weeks will be displayed.
        /// </summary>
        [NotifyParentProperty(true), Category("Week Mode"), ResDescription("ATT_Week_DisplayWeeks"), DefaultValue(1)]
        public int DisplayWeeks
        {
            get
            {
                // A null entry means the value was never set, so the internal default is returned.
                object o = ViewState["DisplayWeeks"];
                if (o != null)
                {
                    return (int)o;
                }
                return _DefaultDisplayWeeks;
            }
            set
            {
                // For example, setting 0 throws ArgumentOutOfRangeException with a resource
                // message, while 1 is stored.
                if (value < 1)
                {
                    string errorInfo = AssemblyResourceManager.GetString("EX_ValueLessThanOne");
                    throw new ArgumentOutOfRangeException("Week.DisplayWeeks", errorInfo);
                }

                ViewState["DisplayWeeks"] = value;
                // Marks the entry dirty so it is saved into view state.
                ViewState.SetItemDirty("DisplayWeeks", true);
            }
        }

        /// <summary>
        /// Returned when view state holds no value; 1 matches the DefaultValue attribute.
        /// </summary>
        internal int _DefaultDisplayWeeks = 1;
    }
}
