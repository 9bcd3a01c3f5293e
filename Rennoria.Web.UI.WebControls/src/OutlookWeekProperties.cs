namespace Rennoria.Web.UI.WebControls 
{
    using System;
	using System.ComponentModel;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Drawing.Design;

    /// <summary>
    /// Represent the outlookWeek abstract
    /// </summary>
    [PersistChildren(true)]    
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public sealed class OutlookWeekProperties : ModeProperties
    {
        /// <summary>
        /// Default used by MaxDisplayItems when nothing is in view state; the setter also accepts
        /// 0.
        /// </summary>
        internal int _DefaultMaxDisplayItems = 0;
        
        /// <summary>
        /// Fallback values returned while view state holds no entry; changing them shifts what
        /// unset pages render, not saved values.
        /// </summary>
        internal int _DefaultDaysPerRow = 2;
        internal int _DefaultCellHeight = 120;

        /// <summary>
        /// "the OutlookWeek mode should display such number of days as week"
        /// </summary>
		[
		NotifyParentProperty(true),
		ResDescription("ATT_OutlookWeek_DaysPerRow"),
		DefaultValue(2)
		]
        public int DaysPerRow
        {
            get
            {
                // A missing key means the property was never set, so the default applies instead
                // of a stored value.
                object o = this.ViewState["DaysPerRow"];
                return((o == null) ? _DefaultDaysPerRow : (int)o);
            }
            set
            {
                // Rows need at least one day; 0 or negative values are rejected before anything is
                // stored.
                if( value < 1 )
					throw new ArgumentOutOfRangeException("DaysPerRow", "The specified value less than 1.");

                this.ViewState["DaysPerRow"] = value;
                // Marking the item dirty makes it part of SaveViewState even if it was set before
                // tracking began, so the value survives postbacks.
                this.ViewState.SetItemDirty("DaysPerRow", true);
            }
        }

        /// <summary>
        /// "OutlookWeek cell Height"
        /// </summary>
		[
		NotifyParentProperty(true),
		ResDescription("ATT_OutlookWeek_CellHeight"),
		DefaultValue(120)
		]
        public int CellHeight
        {
            get
            {
                object o = this.ViewState["CellHeight"];
                return((o == null) ? _DefaultCellHeight : (int)o);
            }
            set
            {
                // Zero is allowed here; only negative heights throw.
                if( value < 0 )
                    throw new ArgumentOutOfRangeException("OutlookWeek.CellHeight", AssemblyResourceManager.GetString("EX_ValueLessThanZero"));

                this.ViewState["CellHeight"] = value;
                this.ViewState.SetItemDirty("CellHeight", true);
            }
        } 

        /// <summary>
        /// "OutlookWeek maximum number of items displayed"
        /// </summary>
		[
		NotifyParentProperty(true),
		ResDescription("ATT_OutlookWeek_MaxDisplayItems"),
		DefaultValue(0)
		]
        public int MaxDisplayItems
        {
            get
            {
                object o = this.ViewState["MaxDisplayItems"];
                return((o == null) ? _DefaultMaxDisplayItems : (int)o);
            }
            set
            {
                // 0 is the default and is accepted; negative values throw and leave the stored
                // value unchanged.
                if( value < 0 )
                    throw new ArgumentOutOfRangeException("OutlookWeek.MaxDisplayItems", AssemblyResourceManager.GetString("EX_ValueLessThanZero"));

                this.ViewState["MaxDisplayItems"] = value;
                this.ViewState.SetItemDirty("MaxDisplayItems", true);
            }
        } 

		/// <summary>
		/// Set whether to show the browser cell scrollbars.
		/// </summary>
		[
		NotifyParentProperty(true),
		ResDescription("ATT_Mode_ShowCellScrollbars"),
		DefaultValue(false)
		]
		public bool ShowCellScrollbars
		{
			get
			{
				object o = this.ViewState["ShowCellScrollbars"];
				// Falls back to the base class field, which is false unless a derived class
				// changes it.
				return((o == null) ? this._DefaultShowCellScrollbars : (bool)(o));
			}
			set
			{
				this.ViewState["ShowCellScrollbars"] = value;
				// Dirtying keeps the value across postbacks even when it equals the default.
				this.ViewState.SetItemDirty("ShowCellScrollbars", true);
			}
		}      
    }
}
