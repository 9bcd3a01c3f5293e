#region

using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using Rennoria.Web.UI.WebControls.Design;

#endregion

namespace Rennoria.Web.UI.WebControls
{
	#region CalendarItemCollection class

	/// <summary>
	/// Lets the designer edit the items in a collection editor at design time.
	/// </summary>
	[Editor(typeof(CalendarItemCollectionEditor), typeof(UITypeEditor))]
	public class CalendarItemCollection: BaseChildNodeCollection
	{
        #region Constructors
        
        private EventCalendar _Parent;

        /// <summary>
        /// Items added through this constructor get a null parent calendar.
        /// </summary>
        public CalendarItemCollection()
        {
            _Parent = null;
        }

        public CalendarItemCollection(EventCalendar parent)
        {
            _Parent = parent;
        }

        #endregion

        #region Properties
        
        private EventCalendar ParentEventCalendar {
            get { return _Parent; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Detaches the item from any calendar it belongs to before attaching it here. The old
        /// list's removal runs OnRemoveComplete there and clears the parent, so SetItemProperties
        /// must come after it or the new parent would be wiped.
        /// </summary>
        protected override void OnInsert(int index, object value) {
            CalendarItem c = (CalendarItem)value;
            IList oldParent = null;
            if (c.ParentEventCalendar != null) {
                oldParent = c.ParentEventCalendar.Items;
            }

            if (oldParent != null) {
                oldParent.Remove(c);
            }

            SetItemProperties(c);
            base.OnInsert(index, c);
        }

        protected override void OnRemoveComplete(int index, object value) {
            // The parent is cleared only after the removal has completed, so an item still in the
            // list keeps its calendar.
            base.OnRemoveComplete(index, value);
            ((CalendarItem)value).SetParentEventCalendar(null);
        }

        protected override void OnClear() {
            // Parents are cleared while List still holds the items; after base.OnClear the list is
            // empty and nothing is left to walk.
            foreach(CalendarItem item in List) {
                item.SetParentEventCalendar(null);
            }

            base.OnClear();
        }

        protected override void OnSet(int index, object oldValue, object newValue) {
            SetItemProperties((CalendarItem)newValue);
            base.OnSet(index, oldValue, newValue);
        }

        private void SetItemProperties(CalendarItem item) {
            item.SetParentEventCalendar(ParentEventCalendar);
        }
        #endregion

        #region List Method Wrappers

		/// <summary>
		/// Add an item to the CalendarItemCollection collection.
		/// </summary>
		/// <param name="item"></param>
		public void Add(CalendarItem item) 
        {
            // Duplicates and items ending before they start are dropped silently, with no
            // exception. An item whose start equals its end is accepted.
            if (!Contains(item) && item.StartDate <= item.EndDate) {
                List.Add(item);
            }
		}

		/// <summary>
		/// Adds a new CalendarItem object at the specified location in the collection.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="item"></param>
		public void AddAt(int index, CalendarItem item) {
            // Same rule as Add; a rejected item leaves the collection and index unchanged.
            if (!Contains(item) && item.StartDate <= item.EndDate) 
                List.Insert(index, item);
        }

		/// <summary>
		/// Determines whether a CalendarItem is in the CalendarItemCollection.
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public bool Contains(CalendarItem item) {
          return List.Contains(item);
		}

		/// <summary>
		/// Returns the index of a CalendarItem in the CalendarItemCollection.
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public int IndexOf(CalendarItem item) {
          return List.IndexOf(item);
		}
  
		/// <summary>
		/// Removes a specific CalendarItem from the CalendarItemCollection.
		/// </summary>
		/// <param name="item"></param>
		public void Remove(CalendarItem item) 
            {
                List.Remove(item);
            }

        /// <summary>
        /// Gets a specific CalendarItem from the collection.
        /// </summary>
        public new CalendarItem this[int index] {
            get { return (CalendarItem)List[index]; }
        }
	        #endregion
	}
    #endregion
}
