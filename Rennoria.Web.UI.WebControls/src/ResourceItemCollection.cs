/*
 * Holds an ordered list of ResourceItem objects in an ArrayList and persists it through
 * IStateManager. Every item entering the list is given the collection's parent EventCalendar. Once
 * tracking starts, changes are saved in one of two forms. The index form is a Pair of index and
 * state lists for the items that changed. The full form holds the complete state of every item and
 * is used once an insert, remove, clear or replacement may have shifted positions. LoadViewState
 * reads either form and creates items that are missing at an index. The IList members check the
 * type and hand off to the typed methods.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web.UI;

namespace Rennoria.Web.UI.WebControls
{
    [
    Editor(typeof(Design.ResourceItemCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))
    ]
    public class ResourceItemCollection : IList, ICollection, IEnumerable, IStateManager
    {
        /// <summary>
        /// The parent is passed to each item. It is null when the parameterless constructor was
        /// used, and items then receive a null parent.
        /// </summary>
        private EventCalendar _Parent;
        private ArrayList _items;
        private bool _isTrackingViewState;
        /// <summary>
        /// Set when positions may have shifted, which would misalign the index form with the list
        /// rebuilt on the next request. Once set it stays set, so every later save uses the full
        /// form.
        /// </summary>
        private bool _saveAll;

        public ResourceItemCollection()
        {
            this._Parent = null;
            this._items = new ArrayList();
        }

        public ResourceItemCollection(EventCalendar parent)
        {
            this._Parent = parent;
            this._items = new ArrayList();
        }

        EventCalendar ParentEventCalendar
        {
            get
            {
                return _Parent;
            }
        }

        void SetItemProperties(ResourceItem item)
        {
            item.SetParentEventCalendar(this.ParentEventCalendar);
        }

        public ResourceItem this[int index]
        {
            get
            {
                return (ResourceItem)_items[index];
            }
        }

        object IList.this[int index]
        {
            get
            {
                return _items[index];
            }
            set
            {
                // Replacing an item while tracking forces the full form on the next save.
                ResourceItem item = (ResourceItem)value;
                SetItemProperties(item);
                _items[index] = item;
                if (_isTrackingViewState)
                {
                    ((IStateManager)item).TrackViewState();
                    _saveAll = true;
                }
            }
        }

        public int Add(ResourceItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            SetItemProperties(item);

            _items.Add(item);

            // An appended item takes the next index, so the index form can still describe it: on
            // load, an index at or beyond Count creates a new item. Marking the item dirty sends
            // its whole state. For example, with two items restored, a state saved under index 2
            // rebuilds the third.
            if (_isTrackingViewState)
            {
                ((IStateManager)item).TrackViewState();
                item.SetViewStateDirty();
            }

            return (_items.Count - 1);
        }

        public void Clear()
        {
            _items.Clear();
            // Clearing, inserting and removing shift or drop positions, so each of them forces the
            // full form while tracking.
            if (_isTrackingViewState)
            {
                _saveAll = true;
            }
        }

        public bool Contains(ResourceItem item)
        {
            // A null item returns false here, while IndexOf and Remove throw for null.
            if (item == null)
            {
                return false;
            }

            return _items.Contains(item);
        }

        public int IndexOf(ResourceItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            return _items.IndexOf(item);
        }

        public void Insert(int index, ResourceItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            SetItemProperties(item);

            _items.Insert(index, item);
            if (_isTrackingViewState)
            {
                ((IStateManager)item).TrackViewState();
                _saveAll = true;
            }
        }

        public void RemoveAt(int index)
        {
            _items.RemoveAt(index);
            if (_isTrackingViewState)
            {
                _saveAll = true;
            }
        }

        public void Remove(ResourceItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // Removing an item that is not in the list does nothing.
            int index = IndexOf(item);
            if (index >= 0)
            {
                RemoveAt(index);
            }
        }

        internal void SetViewStateDirty()
        {
            // Starts tracking if needed, then marks every item dirty so the next save carries each
            // item's complete state. The collection stays in the index form unless _saveAll is
            // already set.
            if (!((IStateManager)this).IsTrackingViewState)
            {
                ((IStateManager)this).TrackViewState();
            }

            for (int i = 0; i < this.Count; i++)
            {
                ResourceItem item = (ResourceItem)_items[i];
                item.SetViewStateDirty();
            }
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Count
        {
            get
            {
                return _items.Count;
            }
        }

        public void CopyTo(Array array, int index)
        {
            _items.CopyTo(array, index);
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsSynchronized
        {
            get
            {
                return false;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object SyncRoot
        {
            get
            {
                return this;
            }
        }

        bool IList.IsFixedSize
        {
            get
            {
                return false;
            }
        }

        bool IList.IsReadOnly
        {
            get
            {
                return false;
            }
        }

        int IList.Add(object item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            if (!(item is ResourceItem))
            {
                throw new ArgumentException("item must be a ResourceItem");
            }

            return this.Add((ResourceItem)item);
        }

        void IList.Clear()
        {
            this.Clear();
        }

        bool IList.Contains(object item)
        {
            // The "as" cast turns a non-ResourceItem into null, so Contains returns false for it
            // instead of throwing.
            return this.Contains(item as ResourceItem);
        }

        int IList.IndexOf(object item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            if (!(item is ResourceItem))
            {
                throw new ArgumentException("item must be a ResourceItem");
            }

            return IndexOf((ResourceItem)item);
        }

        void IList.Insert(int index, object item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            if (!(item is ResourceItem))
            {
                throw new ArgumentException("item must be a ResourceItem");
            }

            Insert(index, (ResourceItem)item);
        }

        void IList.Remove(object item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            if (!(item is ResourceItem))
            {
                throw new ArgumentException("item must be a ResourceItem");
            }

            Remove((ResourceItem)item);
        }

        void IList.RemoveAt(int index)
        {
            this.RemoveAt(index);
        }

        //
        // IStateManger (internal) methods
        //
        bool IStateManager.IsTrackingViewState
        {
            get
            {
                return _isTrackingViewState;
            }
        }

        void IStateManager.LoadViewState(object savedState)
        {
            if (savedState == null)
            {
                return;
            }

            // A Pair is the index form. Each state goes to the item at its index, or, past the
            // current end, to a new item added through Add, which sets its parent and, while
            // tracking, marks it dirty.
            if (savedState is Pair)
            {
                Pair pair = (Pair)savedState;
                ArrayList indexes = (ArrayList)pair.First;
                ArrayList states = (ArrayList)pair.Second;

                for (int i = 0; i < indexes.Count; i++)
                {
                    int index = (int)indexes[i];
                    if (index < this.Count)
                    {
                        ((IStateManager)_items[index]).LoadViewState(states[i]);
                    }
                    else
                    {
                        ResourceItem item = new ResourceItem();
                        ((IStateManager)item).LoadViewState(states[i]);
                        Add(item);
                    }
                }
            }
            else
            {
                // It is not a pair, so everything is to be saved and loaded
                _saveAll = true;
                // The full form replaces the list outright, and _saveAll stays set so later saves
                // also write the whole list.
                ArrayList allItems = (ArrayList)savedState;
                int count = allItems.Count;
                _items = new ArrayList(count);
                for (int i = 0; i < count; i++)
                {
                    ResourceItem item = new ResourceItem();
                    ((IStateManager)item).LoadViewState(allItems[i]);
                    SetItemProperties(item);
                    _items.Add(item);
                }
            }
        }

        void IStateManager.TrackViewState()
        {
            // Items added after this point are tracked by Add, Insert and the indexer setter.
            _isTrackingViewState = true;
            foreach (ResourceItem item in _items)
            {
                ((IStateManager)item).TrackViewState();
            }
        }

        object IStateManager.SaveViewState()
        {
            // Each item is marked dirty first so that it returns its complete state rather than
            // only its changes. In the full form an empty list is still saved, so a cleared list
            // stays empty after loading.
            if (_saveAll)
            {
                ArrayList allItems = new ArrayList(this.Count);
                for (int i = 0; i < this.Count; i++)
                {
                    ResourceItem item = (ResourceItem)_items[i];
                    item.SetViewStateDirty();
                    allItems.Add(((IStateManager)item).SaveViewState());
                }

                return allItems;
            }

            // Index form: only items whose own SaveViewState returns non-null are recorded, each
            // with its position. If none changed, the method returns null and nothing is stored.
            ArrayList indexes = new ArrayList();
            ArrayList states = new ArrayList();
            for (int i = 0; i < this.Count; i++)
            {
                ResourceItem item = (ResourceItem)_items[i];
                object state = ((IStateManager)item).SaveViewState();
                if (state != null)
                {
                    states.Add(state);
                    indexes.Add(i);
                }
            }
            if (indexes.Count > 0)
            {
                return new Pair(indexes, states);
            }
            return null;
        }
    }
}
