/*
 * Supplies the design-time behavior of the EventCalendar control in the Visual Studio designer,
 * plus a collection editor for its items. The designer lets the control be resized and offers two
 * verbs that each append one CalendarItem dated today to the calendar's Items. One verb adds a
 * non-spanning item and the other a spanning item. Each verb wraps the change in ComponentChanging
 * and ComponentChanged notifications so the designer host records it, then redraws the design-time
 * HTML. Initialize turns on template editing, which makes the designer read TemplateGroups, a list
 * of the templates on the calendar and on each of its mode property objects.
 */
using System;
using System.Web.UI;
using System.Web.UI.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

using Rennoria.Web.UI;
using Rennoria.Web.UI.WebControls;

namespace Rennoria.Web.UI.WebControls.Design
{
	/// <summary>
	/// Take responsibility for what shows on VS designer
	/// </summary>
	internal class EventCalendarDesigner : ControlDesigner
	{
		/// <summary>
		/// Built lazily by the Verbs getter and then reused, so the verb handlers are bound only
		/// once per designer instance.
		/// </summary>
		private DesignerVerbCollection _Verbs;
		private TemplateEditingVerb[] _templateEditingVerbs;

		/// <summary>
		/// Returning true lets the control be resized on the design surface.
		/// </summary>
		public override bool AllowResize
		{
			get
			{
				return true;
			}
		}

		public override DesignerVerbCollection Verbs
		{
			get
			{
				// The collection is created on first read only; every later read returns the same
				// instance.
				if ( _Verbs == null )
				{

					string sAddEvent = "Add NonspanItems";
					string sAddSpanEvent = "Add SpanItems";

					// The first verb adds a non-spanning item and the second a spanning one; the
					// strings are the captions shown in the designer.
					_Verbs = new DesignerVerbCollection( new DesignerVerb[]{
																			   new DesignerVerb( sAddEvent, new EventHandler( OnAddUnSpanEvent ) ),
																			   new DesignerVerb( sAddSpanEvent, new EventHandler( OnAddSpanEvent ) ) 
																		   } );
				}
				return _Verbs;
			}
		}
		/// <summary>
		/// Adds a non-spanning item whose start and end are both today and whose title is "New
		/// Event". If the "Items" property descriptor cannot be found, the handler does nothing.
		/// </summary>
		private void OnAddUnSpanEvent( object sender, EventArgs e )
		{
			EventCalendar calendar = ((EventCalendar) Component);

			PropertyDescriptor p = DesignUtil.GetPropertyDescriptor( calendar, "Items" );
			if ( p != null )
			{
				// The changing notification has to come before the Add and the changed
				// notification after it, so the host sees the collection change. Null old and new
				// values are passed, so only the fact of a change is reported.
				RaiseComponentChanging( p );
				CalendarItem item = new CalendarItem();
				item.EndDate = System.DateTime.Today;
				item.StartDate = System.DateTime.Today;
				item.Title = "New Event";
				item.Span = false;

				calendar.Items.Add( item );
				RaiseComponentChanged( p, null, null );
				// Redraws the control so the new item shows on the design surface at once.
				UpdateDesignTimeHtml();
			}
		}

		/// <summary>
		/// Does the same as OnAddUnSpanEvent except that Span is set to true, so the item is
		/// treated as a spanning one.
		/// </summary>
		private void OnAddSpanEvent( object sender, EventArgs e )
		{
			EventCalendar calendar = ((EventCalendar) Component);

			PropertyDescriptor p = DesignUtil.GetPropertyDescriptor( calendar, "Items" );
			if ( p != null )
			{
				RaiseComponentChanging( p );
				CalendarItem item = new CalendarItem();
				item.EndDate = System.DateTime.Today;
				item.StartDate = System.DateTime.Today;
				item.Title = "New Event";
				item.Span = true;

				calendar.Items.Add( item );
				RaiseComponentChanged( p, null, null );
				UpdateDesignTimeHtml();
			}
		}
		/// <summary>
		/// The base call comes first because it stores the component that Verbs and TemplateGroups
		/// later cast to EventCalendar.
		/// </summary>
		public override void Initialize( System.ComponentModel.IComponent Component )
		{
			base.Initialize ( Component );
			// Without this flag the designer does not offer template editing, and TemplateGroups
			// is never shown.
			SetViewFlags( ViewFlags.TemplateEditing, true );
		}

		/// <summary>
		/// Builds a new collection on every read. The first two groups edit templates on the
		/// calendar itself. Each group after them targets one mode property object, such as Year or
		/// Week, and holds ItemTemplate, SpanItemTemplate and NonspanItemTemplate. ResourceDay adds
		/// ResourceTemplate and Timeline adds BarTemplate.
		/// </summary>
		public override TemplateGroupCollection TemplateGroups
		{
			get
			{
				TemplateGroupCollection tgc = new TemplateGroupCollection();
				TemplateGroup g;

				TemplateDefinition td;
				EventCalendar calendar = (EventCalendar)Component;

				g = new TemplateGroup( "Default Item Template" );
				// The third argument is the object that owns the template and the fourth is the
				// name of its template property, which must match a property on that object. False
				// is passed for serverControlsOnly.
				td = new TemplateDefinition( this, "Default Item Template", calendar, "DefaultItemTemplate", false );
				g.AddTemplateDefinition( td );
				tgc.Add( g );

				g = new TemplateGroup( "Admin Item Template" );
				td = new TemplateDefinition( this, "Admin Item Template", calendar, "AdminItemTemplate", false );
				g.AddTemplateDefinition( td );
				tgc.Add( g );

				g = new TemplateGroup( "Year Mode Templates" );
				// The template is read from and written to calendar.Year, not the calendar, so
				// each mode keeps its own copy of ItemTemplate.
				td = new TemplateDefinition( this, "ItemTemplate", calendar.Year, "ItemTemplate", false );
				g.AddTemplateDefinition( td );
				td = new TemplateDefinition( this, "SpanItemTemplate", calendar.Year, "SpanItemTemplate", false );
				g.AddTemplateDefinition( td );
				td = new TemplateDefinition( this, "NonspanItemTemplate", calendar.Year, "NonspanItemTemplate", false );
				g.AddTemplateDefinition( td );
				tgc.Add( g );

				g = new TemplateGroup( "MultiMonths Mode Templates" );
				td = new TemplateDefinition( this, "ItemTemplate", calendar.MultiMonths, "ItemTemplate", false );
				g.AddTemplateDefinition( td );
				td = new TemplateDefinition( this, "SpanItemTemplate", calendar.MultiMonths, "SpanItemTemplate", false );
				g.AddTemplateDefinition( td );
				td = new TemplateDefinition( this, "NonspanItemTemplate", calendar.MultiMonths, "NonspanItemTemplate", false );
				g.AddTemplateDefinition( td );
				tgc.Add( g );

				g = new TemplateGroup( "MonthWeek Mode Templates" );
				td = new TemplateDefinition( this, "ItemTemplate", calendar.MonthWeek, "ItemTemplate", false );
				g.AddTemplateDefinition( td );
				td = new TemplateDefinition( this, "SpanItemTemplate", calendar.MonthWeek, "SpanItemTemplate", false );
				g.AddTemplateDefinition( td );
				td = new TemplateDefinition( this, "NonspanItemTemplate", calendar.MonthWeek, "NonspanItemTemplate", false );
				g.AddTemplateDefinition( td );
				tgc.Add( g );

				g = new TemplateGroup( "Week Mode Templates" );
				td = new TemplateDefinition( this, "ItemTemplate", calendar.Week, "ItemTemplate", false );
				g.AddTemplateDefinition( td );
				td = new TemplateDefinition( this, "SpanItemTemplate", calendar.Week, "SpanItemTemplate", false );
				g.AddTemplateDefinition( td );
				td = new TemplateDefinition( this, "NonspanItemTemplate", calendar.Week, "NonspanItemTemplate", false );
				g.AddTemplateDefinition( td );
				tgc.Add( g );

				g = new TemplateGroup( "WorkWeek Mode Templates" );
				td = new TemplateDefinition( this, "ItemTemplate", calendar.WorkWeek, "ItemTemplate", false );
				g.AddTemplateDefinition( td );
				td = new TemplateDefinition( this, "SpanItemTemplate", calendar.WorkWeek, "SpanItemTemplate", false );
				g.AddTemplateDefinition( td );
				td = new TemplateDefinition( this, "NonspanItemTemplate", calendar.WorkWeek, "NonspanItemTemplate", false );
				g.AddTemplateDefinition( td );
				tgc.Add( g );

				g = new TemplateGroup( "OutlookWeek Mode Templates" );
				td = new TemplateDefinition( this, "ItemTemplate", calendar.OutlookWeek, "ItemTemplate", false );
				g.AddTemplateDefinition( td );
				td = new TemplateDefinition( this, "SpanItemTemplate", calendar.OutlookWeek, "SpanItemTemplate", false );
				g.AddTemplateDefinition( td );
				td = new TemplateDefinition( this, "NonspanItemTemplate", calendar.OutlookWeek, "NonspanItemTemplate", false );
				g.AddTemplateDefinition( td );
				tgc.Add( g );

				g = new TemplateGroup( "ResourceDay Mode Templates" );
				td = new TemplateDefinition( this, "ItemTemplate", calendar.ResourceDay, "ItemTemplate", false );
				g.AddTemplateDefinition( td );
				td = new TemplateDefinition( this, "SpanItemTemplate", calendar.ResourceDay, "SpanItemTemplate", false );
				g.AddTemplateDefinition( td );
				td = new TemplateDefinition( this, "NonspanItemTemplate", calendar.ResourceDay, "NonspanItemTemplate", false );
				g.AddTemplateDefinition( td );
				// Only ResourceDay has a ResourceTemplate, making its group four templates instead
				// of three.
				td = new TemplateDefinition( this, "ResourceTemplate", calendar.ResourceDay, "ResourceTemplate", false );
				g.AddTemplateDefinition( td );
				tgc.Add( g );

				g = new TemplateGroup( "Day Mode Templates" );
				td = new TemplateDefinition( this, "ItemTemplate", calendar.Day, "ItemTemplate", false );
				g.AddTemplateDefinition( td );
				td = new TemplateDefinition( this, "SpanItemTemplate", calendar.Day, "SpanItemTemplate", false );
				g.AddTemplateDefinition( td );
				td = new TemplateDefinition( this, "NonspanItemTemplate", calendar.Day, "NonspanItemTemplate", false );
				g.AddTemplateDefinition( td );
				tgc.Add( g );

				g = new TemplateGroup( "GridDay Mode Templates" );
				td = new TemplateDefinition( this, "ItemTemplate", calendar.GridDay, "ItemTemplate", false );
				g.AddTemplateDefinition( td );
				td = new TemplateDefinition( this, "SpanItemTemplate", calendar.GridDay, "SpanItemTemplate", false );
				g.AddTemplateDefinition( td );
				td = new TemplateDefinition( this, "NonspanItemTemplate", calendar.GridDay, "NonspanItemTemplate", false );
				g.AddTemplateDefinition( td );
				tgc.Add( g );

				g = new TemplateGroup( "Timeline Mode Templates" );
				td = new TemplateDefinition( this, "ItemTemplate", calendar.Timeline, "ItemTemplate", false );
				g.AddTemplateDefinition( td );
				td = new TemplateDefinition( this, "SpanItemTemplate", calendar.Timeline, "SpanItemTemplate", false );
				g.AddTemplateDefinition( td );
				td = new TemplateDefinition( this, "NonspanItemTemplate", calendar.Timeline, "NonspanItemTemplate", false );
				g.AddTemplateDefinition( td );
				// Only Timeline has a BarTemplate; TimelinePro, which follows, has the usual three
				// templates.
				td = new TemplateDefinition( this, "BarTemplate", calendar.Timeline, "BarTemplate", false );
				g.AddTemplateDefinition( td );
				tgc.Add( g );

				g = new TemplateGroup( "TimelinePro Mode Templates" );
				td = new TemplateDefinition( this, "ItemTemplate", calendar.TimelinePro, "ItemTemplate", false );
				g.AddTemplateDefinition( td );
				td = new TemplateDefinition( this, "SpanItemTemplate", calendar.TimelinePro, "SpanItemTemplate", false );
				g.AddTemplateDefinition( td );
				td = new TemplateDefinition( this, "NonspanItemTemplate", calendar.TimelinePro, "NonspanItemTemplate", false );
				g.AddTemplateDefinition( td );
				tgc.Add( g );

				return tgc;
			}
		}
	}

	/// <summary>
	/// The collection editor used for the calendar's items. Its list of creatable types contains
	/// only CalendarItem, so the editor's Add creates CalendarItem instances.
	/// </summary>
	internal class CalendarItemCollectionEditor : ItemCollectionEditor
	{
		public CalendarItemCollectionEditor( Type type ) : base( type )
		{

		}		
		protected override Type[] CreateNewItemTypes()
		{
			// A single entry means the editor offers no choice of item type.
			Type[] rv = new Type[]{ typeof( CalendarItem) };
			return rv;
		}		
	}


}
