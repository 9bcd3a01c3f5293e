/*
 * Finds a property descriptor on an object by scanning TypeDescriptor's property list for an
 * exact, case-sensitive name match. The first match is returned, and null comes back when nothing
 * matches or the collection is null.
 */
using System.ComponentModel;
using System.Reflection;

namespace Rennoria.Web.UI.WebControls.Design
{
	/// <summary>
	/// Contains reflection utilities that are useful in the designer.
	/// </summary>
	internal class DesignUtil
	{
		public DesignUtil()
		{
		}

		internal static PropertyDescriptor GetPropertyDescriptor( object obj, string propName )
		{
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties( obj );
			if ( properties != null )
			{
				foreach ( PropertyDescriptor property in properties )
				{
					if ( property.Name == propName )
					{
						return property;
					}
				}
			}
			return null;
		}
	}
}
