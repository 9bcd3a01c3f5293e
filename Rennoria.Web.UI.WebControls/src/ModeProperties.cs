namespace Rennoria.Web.UI.WebControls 
{
	using System.ComponentModel;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Drawing.Design;

    /// <summary>
    /// Base abstract for calendar modes.
    /// </summary>
    [PersistChildren(true)]    
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public abstract class ModeProperties : BaseProperties
    {
        /// <summary>
        /// Templates are held in plain fields, not in view state, so they are not saved across
        /// postbacks and must be supplied again each request, typically from markup.
        /// </summary>
        private ITemplate _CellBobTemplate;
        private ITemplate _ItemBobTemplate;
        private ITemplate _ItemTemplate;
        private ITemplate _SpanItemTemplate;
        private ITemplate _NonspanItemTemplate;
        /// <summary>
        /// Default for ShowCellScrollbars when view state has no entry; internal so derived mode
        /// classes can set their own default.
        /// </summary>
        internal bool _DefaultShowCellScrollbars;

        /// <summary>
        /// The CellBob user template.
	    /// </summary>
        [
        Browsable(false),
        NotifyParentProperty(true),
        PersistenceMode(PersistenceMode.InnerProperty),
        TemplateContainer(typeof(CellBob)),
		ResDescription("ATT_Mode_CellBobTemplate"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)	        
        ]
        public ITemplate CellBobTemplate
        {
            // Null when no template was declared; callers must handle the unset case.
            get { return(_CellBobTemplate); }
            set { _CellBobTemplate = value; }
        } 

        /// <summary>
        /// The ItemBob user template.
	    /// </summary>
        [
        Browsable(false),
        NotifyParentProperty(true),
        PersistenceMode(PersistenceMode.InnerProperty),
        TemplateContainer(typeof(CalendarItem)),
		ResDescription("ATT_Mode_ItemBobTemplate"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)	        
        ]
        public ITemplate ItemBobTemplate
        {
            get { return(_ItemBobTemplate); }
            set { _ItemBobTemplate = value; }
        } 

        /// <summary>
        /// The Item user template.
	    /// </summary>
        [
        Browsable(false),
        NotifyParentProperty(true),
        PersistenceMode(PersistenceMode.InnerProperty),
        TemplateContainer(typeof(CalendarItem)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		ResDescription("ATT_Mode_ItemTemplate")
        ]
        public ITemplate ItemTemplate
        {
            // Null when the page declares no ItemTemplate.
            get { return(_ItemTemplate); }
            set { _ItemTemplate = value; }
        }    
    
        /// <summary>
        /// this template is used in case of a spanItem
        /// </summary>
        [
        Browsable(false),
        NotifyParentProperty(true),
        PersistenceMode(PersistenceMode.InnerProperty),
        TemplateContainer(typeof(CalendarItem)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        ResDescription("ATT_Mode_SpanItemTemplate")
        ]
        public ITemplate SpanItemTemplate
        {
            // Null unless declared; set separately from NonspanItemTemplate.
            get { return(_SpanItemTemplate); }
            set { _SpanItemTemplate = value; }
        } 

        /// <summary>
        /// this template is used in case of a non-span Item
        /// </summary>
        [
        Browsable(false),
        NotifyParentProperty(true),
        PersistenceMode(PersistenceMode.InnerProperty),
        TemplateContainer(typeof(CalendarItem)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        ResDescription("ATT_Mode_NonspanItemTemplate")
        ]
        public ITemplate NonspanItemTemplate
        {
            get { return(_NonspanItemTemplate); }
            set { _NonspanItemTemplate = value; }
        }

    }
}
