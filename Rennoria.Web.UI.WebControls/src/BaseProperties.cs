namespace Rennoria.Web.UI.WebControls 
{
	using System.ComponentModel;
	using System.Web.UI;
	
	/// <summary>
    /// Base class for properties and user templates classes.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public abstract class BaseProperties : IStateManager
	{	
        private bool _IsTrackingViewState;
        private StateBag _ViewState;		

        /// <summary>
        /// Sets whether to dirty the view state for each items within this ste-bag.
        /// </summary>
        protected internal virtual void SetViewStateDirty()
        {
            // Checks the field rather than the ViewState property so a bag is not created just to
            // mark nothing dirty.
            if (this._ViewState != null)
            {
                // Every stored item becomes dirty, so the whole bag is written out on the next
                // save.
                foreach(StateItem item in ViewState.Values)
                    item.IsDirty = true;
            }
        }

        /// <summary>
        /// Sets whether to clean the view state for each items within this ste-bag.
        /// </summary>
        protected internal virtual void SetViewStateClean()
        {
            // Only items already stored are cleared; no bag is created here.
            if (this._ViewState != null)
            {
                foreach(StateItem item in ViewState.Values)
                    item.IsDirty = false;
            }
        }        

        /// <summary>
        /// The state-bag that containts some properties.
        /// </summary>
		protected StateBag ViewState
		{
			get 
            {
                // The bag is created lazily; if tracking already started, the new bag must track
                // too or changes made now would not be saved.
                if( this._ViewState == null)
                {
                    this._ViewState = new StateBag();
                    if(((IStateManager)this).IsTrackingViewState)
                        ((IStateManager)this._ViewState).TrackViewState();                        
                }
                return(this._ViewState); 
            }
		}        

        /// <summary>
        /// Restores the saved state data into their instances.
        /// </summary>
        void IStateManager.LoadViewState(object state)
        {
            this.LoadViewState(state);
        }       

        /// <summary>
        /// Retrieves the saved state data for all state instances.
        /// </summary>
        public virtual void LoadViewState(object state)
        {
            // Null state means nothing was saved, so the bag is not created for it.
            if(state != null)
                ((IStateManager)this.ViewState).LoadViewState(state);
        }       

        /// <summary>
        /// Return the saved state data for all state instances.
        /// </summary>
        object IStateManager.SaveViewState()
        {
            return(this.SaveViewState());
        }

        /// <summary>
        /// Return the saved state data for all state instances.
        /// </summary>
        public virtual object SaveViewState()
        {
            // Returns null when no property was ever set, which keeps the page state small.
            if(this._ViewState != null)
                return(((IStateManager)this._ViewState).SaveViewState());
                
            return(null);
        }
        
        /// <summary>
        /// Start tracking state changes on the state bag
        /// </summary>
        void IStateManager.TrackViewState()
        {
            this.TrackViewState();
        }

        /// <summary>
        /// Start tracking state changes on the state bag.
        /// </summary>
        public virtual void TrackViewState()
        {
            // The flag is recorded first so a bag created later by the ViewState getter starts
            // tracking as well.
            this._IsTrackingViewState = true;

            if(this._ViewState != null)
                ((IStateManager)this._ViewState).TrackViewState();
        }       

        /// <summary>
        /// Gets a value indicating whether an object is tracking its view state changes.
        /// </summary>
        bool IStateManager.IsTrackingViewState
        {
            get { return(this._IsTrackingViewState); }
        }       
    }
}
