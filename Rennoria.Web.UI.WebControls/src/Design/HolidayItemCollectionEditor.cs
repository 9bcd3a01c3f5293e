using System;
using System.Web.UI;
using System.ComponentModel.Design;

namespace Rennoria.Web.UI.WebControls.Design
{
	internal class HolidayItemCollectionEditor: ItemCollectionEditor
	{
		public HolidayItemCollectionEditor(Type type): base(type)
		{
		}

		/// <summary>
		/// Creates an array of the known HolidayItem types that can be added.
		/// </summary>
		/// <returns>The array of available HolidayItem types.</returns> 
		protected override Type[] CreateNewItemTypes()
		{
			// HolidayItem is the only type offered when adding to the collection.
			return new Type[] {typeof(HolidayItem)};
		}
	}
}
