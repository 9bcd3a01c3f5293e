/*
 * An empty sealed ModeProperties subclass that the property grid shows as expandable, with its
 * children persisted.
 */
using System.ComponentModel;
using System.Web.UI;
using System.Drawing.Design;

namespace Rennoria.Web.UI.WebControls
{
	[
	PersistChildren(true), 
	TypeConverter(typeof(ExpandableObjectConverter))
	]
	public sealed class GridDayProperties : ModeProperties
	{
		public GridDayProperties()
		{
		}
	}
}
