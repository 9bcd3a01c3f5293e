using System;
using System.Collections;
using System.Web.UI;

namespace Rennoria.Web.UI.WebControls
{
	#region BaseChildNodeCollection

	/// <summary>
	/// Base of the entry collections, with view state kept as in HolidayItemCollection: either
	/// every entry, or only the changed entries keyed by index. The type of each entry is saved
	/// with its state, so LoadViewState can recreate the entries on its own. Derived classes add
	/// their typed members and link entries to the calendar through the collection hooks.
	/// </summary>
	public abstract class BaseChildNodeCollection : CollectionBase, IStateManager
	{
		private bool _isTrackingViewState;
		/// <summary>
		/// Set when entries are inserted, removed, replaced or cleared while tracking. Saved
		/// indexes then no longer match, so the next save writes every entry.
		/// </summary>
		private bool _saveAll;

		/// <summary>
		/// Gets the entry at the index.
		/// </summary>
		public BaseChildNode this[int index]
		{
			get
			{
				return (BaseChildNode)List[index];
			}
		}

		#region Collection hooks

		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			// Appending keeps existing indexes valid, so only the new entry is marked dirty and the
			// per-index save places it at the end.
			if (_isTrackingViewState)
			{
				((IStateManager)value).TrackViewState();
				if (index == Count - 1)
				{
					((BaseChildNode)value).SetViewStateDirty();
				}
				else
				{
					_saveAll = true;
				}
			}
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);
			if (_isTrackingViewState)
			{
				_saveAll = true;
			}
		}

		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			base.OnSetComplete(index, oldValue, newValue);
			if (_isTrackingViewState)
			{
				((IStateManager)newValue).TrackViewState();
				_saveAll = true;
			}
		}

		protected override void OnClearComplete()
		{
			base.OnClearComplete();
			if (_isTrackingViewState)
			{
				_saveAll = true;
			}
		}

		#endregion

		/// <summary>
		/// Makes the next save include every entry. Tracking starts first so the entries record
		/// their state.
		/// </summary>
		internal void SetViewStateDirty()
		{
			if (!((IStateManager)this).IsTrackingViewState)
			{
				((IStateManager)this).TrackViewState();
			}

			foreach (BaseChildNode item in List)
			{
				item.SetViewStateDirty();
			}
		}

		/// <summary>
		/// Creates an entry of the saved type, loads its state and appends it. Adding through List
		/// runs the hooks, so a derived collection links it to its calendar.
		/// </summary>
		private void AddSavedItem(Type type, object savedState)
		{
			BaseChildNode item = (BaseChildNode)Activator.CreateInstance(type);
			((IStateManager)item).LoadViewState(savedState);
			List.Add(item);
		}

		#region IStateManager

		bool IStateManager.IsTrackingViewState
		{
			get
			{
				return _isTrackingViewState;
			}
		}

		/// <summary>
		/// Null means nothing was saved. A Triplet holds changed indexes, types and states; a Pair
		/// holds the types and states of a full save.
		/// </summary>
		void IStateManager.LoadViewState(object savedState)
		{
			if (savedState == null)
			{
				return;
			}

			if (savedState is Triplet)
			{
				Triplet triplet = (Triplet)savedState;
				ArrayList indexes = (ArrayList)triplet.First;
				ArrayList types = (ArrayList)triplet.Second;
				ArrayList viewStates = (ArrayList)triplet.Third;

				for (int i = 0; i < indexes.Count; i++)
				{
					int index = (int)indexes[i];
					// Indexes at or beyond Count are appended; they arrive ascending with no gaps.
					if (index < Count)
					{
						((IStateManager)List[index]).LoadViewState(viewStates[i]);
					}
					else
					{
						AddSavedItem((Type)types[i], viewStates[i]);
					}
				}
			}
			else
			{
				// The list was restored in full, so later saves keep writing it in full.
				Pair pair = (Pair)savedState;
				ArrayList types = (ArrayList)pair.First;
				ArrayList viewStates = (ArrayList)pair.Second;

				Clear();
				_saveAll = true;
				for (int i = 0; i < viewStates.Count; i++)
				{
					AddSavedItem((Type)types[i], viewStates[i]);
				}
			}
		}

		void IStateManager.TrackViewState()
		{
			_isTrackingViewState = true;
			foreach (IStateManager item in List)
			{
				item.TrackViewState();
			}
		}

		/// <summary>
		/// Returns null when there is nothing to save. A full save returns the lists even when they
		/// are empty, so a cleared list stays empty after loading.
		/// </summary>
		object IStateManager.SaveViewState()
		{
			ArrayList types = new ArrayList();
			ArrayList viewStates = new ArrayList();

			if (_saveAll)
			{
				foreach (BaseChildNode item in List)
				{
					// Marking each entry dirty makes it return its whole state rather than null.
					item.SetViewStateDirty();
					types.Add(item.GetType());
					viewStates.Add(((IStateManager)item).SaveViewState());
				}
				return new Pair(types, viewStates);
			}
			else
			{
				ArrayList indexes = new ArrayList();
				for (int i = 0; i < Count; i++)
				{
					BaseChildNode item = (BaseChildNode)List[i];
					object itemViewState = ((IStateManager)item).SaveViewState();
					if (itemViewState != null)
					{
						indexes.Add(i);
						types.Add(item.GetType());
						viewStates.Add(itemViewState);
					}
				}
				if (indexes.Count > 0)
				{
					return new Triplet(indexes, types, viewStates);
				}
				return null;
			}
		}

		#endregion
	}

	#endregion
}
