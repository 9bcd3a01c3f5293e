/*
 * A typed list of HolidayItem objects that also takes part in ASP.NET view state. Each item added,
 * inserted, set or loaded as a full list is handed the owning EventCalendar. The object-typed
 * IList members check the type and forward to the typed ones. While tracking, insert, remove,
 * clear and indexer sets raise a flag that makes SaveViewState write the full state of every item;
 * otherwise only items whose state changed are saved, paired with their indexes. LoadViewState
 * reads either shape, and TrackViewState must run before changes are recorded.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.Design;


#region Rennoria WebControl Library

namespace Rennoria.Web.UI.WebControls
{
	#region HolidayItemCollection

  [Editor(typeof(Rennoria.Web.UI.WebControls.Design.HolidayItemCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
  public class HolidayItemCollection: IList, IStateManager

	{
		/// <summary>
		/// Null when built by the parameterless constructor, in which case items are handed null as
		/// their parent.
		/// </summary>
		private EventCalendar _Parent;
		private ArrayList _items;
    private bool _isTrackingViewState;
    /// <summary>
    /// Set by structural changes while tracking and by loading a full list, and never cleared here,
    /// so once set every later save writes all items.
    /// </summary>
    private bool _saveAll;

    #region constructors
    public HolidayItemCollection() 
		{
			_Parent = null;
			_items = new ArrayList();
    }

    public HolidayItemCollection(EventCalendar parent) 
		{
			_Parent = parent;
			_items = new ArrayList();
    }
    #endregion

    private EventCalendar ParentEventCalendar
    {
			get 
			{
				return _Parent;
			}
		}

    private void SetItemProperties(HolidayItem item) 
		{
			item.SetParentEventCalendar(ParentEventCalendar);
    }

		#region IList methods
		public HolidayItem this[int index]  
		{
			get  
			{
				return (HolidayItem)_items[index];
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
				// Replacing an item shifts nothing, but the old item's saved state no longer fits
				// this index, so while tracking a full save is forced.
				HolidayItem item = (HolidayItem)value;
				SetItemProperties(item);
				_items[index] = item;
				if (_isTrackingViewState) 
				{
					((IStateManager)item).TrackViewState();
					_saveAll = true;
				}
			}
    }


    
    public int Add(HolidayItem item) 
		{
			if (item == null) 
			{
				throw new ArgumentNullException("item");
			}

			SetItemProperties(item);
			_items.Add(item);
			if (_isTrackingViewState) 
			{
				((IStateManager)item).TrackViewState();
				// An appended item only needs its own state marked dirty: a partial save records
				// its index, and on load an index past the current count creates a new item.
				item.SetViewStateDirty();
			}

			// ArrayList.Add appends, so the new index is Count - 1; for example, adding to a list
			// of two returns 2.
			return _items.Count - 1;
		}

    
    public void Clear() 
		{
			_items.Clear();
			if(_isTrackingViewState) 
			{
				_saveAll = true;
			}
		}

    
    public bool Contains(HolidayItem item) 
		{
			if (item == null) 
			{
				// Unlike IndexOf and Remove, a null argument gives false here instead of throwing.
				return false;
			}

			return _items.Contains(item);
		}

    
   
    public int IndexOf(HolidayItem item) 
		{
			if (item == null) 
			{
				throw new ArgumentNullException("item");
			}

			return _items.IndexOf(item);
		}

    
  
    public void Insert(int index, HolidayItem item) 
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

    
    public void Remove(HolidayItem item) 
		{
			if (item == null) 
			{
				throw new ArgumentNullException("item");
			}

			// An item that is not in the list leaves the list unchanged.
			int index = IndexOf(item);
			if (index >= 0) 
			{
				RemoveAt(index);
			}
		}

    internal void SetViewStateDirty() 
		{
			// Turns tracking on if it is off, then marks every item dirty so that the next partial
			// save includes each of them.
			if (!((IStateManager)this).IsTrackingViewState) 
			{
				((IStateManager)this).TrackViewState();
			}

			for (int i = 0; i < Count; i++) 
			{
				HolidayItem item = (HolidayItem)_items[i];
				item.SetViewStateDirty();
			}
 
		}
    #endregion
    
    #region ICollection methods 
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
			if (!(item is HolidayItem)) 
			{
				throw new ArgumentException("item must be a HolidayItem");
			}
			return Add((HolidayItem)item);
    }
    
    void IList.Clear() 
		{
			Clear();
    }

    bool IList.Contains(object item) 
		{
			// A value that is not a HolidayItem becomes null through the as cast, so Contains
			// reports false instead of throwing.
			return Contains(item as HolidayItem);
    }

    int IList.IndexOf(object item) 
		{
			if (item == null) 
			{
				throw new ArgumentNullException("item");
			}
			if (!(item is HolidayItem)) 
			{
				throw new ArgumentException("item must be a HolidayItem");
			}
			return IndexOf((HolidayItem)item);
    }
    
    void IList.Insert(int index, object item) 
		{
			if (item == null) 
			{
				throw new ArgumentNullException("item");
			}
			if (!(item is HolidayItem)) 
			{
				throw new ArgumentException("item must be a HolidayItem");
        }
        Insert(index, (HolidayItem)item);
    }
		
		void IList.Remove(object item) 
		{
			if (item == null) 
			{
				throw new ArgumentNullException("item");
			}
			if (!(item is HolidayItem)) 
			{
				throw new ArgumentException("item must be a HolidayItem");
			}
			Remove((HolidayItem)item);
		}
		
		
		void IList.RemoveAt(int index) 
		{
			RemoveAt(index);
		}
		#endregion

		#region IStateManager methods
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

			// A Pair comes from a partial save: First holds item indexes and Second holds the
			// matching item states, in the same order.
			if (savedState is Pair) 
			{
				Pair pair = (Pair)savedState;
				ArrayList indexes = (ArrayList)pair.First;
				ArrayList viewStates = (ArrayList)pair.Second;

				for (int i = 0; i < indexes.Count; i++) 
				{
					int index = (int)indexes[i];
					// An index within range updates the existing item. An index past the end
					// builds a new item from its state and appends it with Add, which also hands
					// it the parent.
					if (index < Count)
					{
						((IStateManager)_items[index]).LoadViewState(viewStates[i]);
					}
					else 
					{
						HolidayItem item = new HolidayItem();
						((IStateManager)item).LoadViewState(viewStates[i]);
						Add(item);
					}
				}
			}
			else 
			{
				// A plain list comes from a full save. It replaces every item and keeps _saveAll
				// set, so the next save is full as well.
				_saveAll = true;
				ArrayList viewStates = (ArrayList)savedState;
				int count = viewStates.Count;
				_items = new ArrayList(count);
				for (int i = 0; i < count; i++) 
				{
					HolidayItem item = new HolidayItem();
					((IStateManager)item).LoadViewState(viewStates[i]);
					SetItemProperties(item);
					_items.Add(item);
				}
			}
		}
			

		void IStateManager.TrackViewState() 
		{
			_isTrackingViewState = true;
			// Items added afterwards start tracking through Add, Insert or the indexer setter.
			foreach (HolidayItem item in _items) 
			{
				((IStateManager)item).TrackViewState();
			}
		}
    

		/// <summary>
		/// Returns null when there is nothing to save. A full save returns the list even when it is
		/// empty, so a cleared list stays empty after loading.
		/// </summary>
		object IStateManager.SaveViewState() 
		{
			if (_saveAll) 
			{
				ArrayList viewStates = new ArrayList(Count);
				for (int i = 0; i < Count; i++) 
				{
					HolidayItem item = (HolidayItem)_items[i];
					// Marking each item dirty makes its save return its whole state, so a load can
					// rebuild the list from scratch; an empty list is still returned.
					item.SetViewStateDirty();
					viewStates.Add(((IStateManager)item).SaveViewState());
				}
				return viewStates;
			}
			else 
			{
				ArrayList indexes = new ArrayList();
				ArrayList viewStates = new ArrayList();
				for (int i = 0; i < Count; i++) 
				{
					HolidayItem item = (HolidayItem)_items[i];
					object itemViewState = ((IStateManager)item).SaveViewState();
					// Items whose save returns null are left out, and their index is not recorded.
					if (itemViewState != null) 
					{
						viewStates.Add(itemViewState);
						indexes.Add(i);
					}
				}
				if (indexes.Count > 0) 
				{
					return new Pair(indexes, viewStates);
				}
				// No item changed, so there is nothing to save.
				return null;
			}
    }
    #endregion

	}
	#endregion
}
#endregion
