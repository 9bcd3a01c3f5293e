using System;
using System.ComponentModel.Design;

namespace Rennoria.Web.UI.WebControls.Design
{
	/// <summary>
	/// Common base of the item collection editors; each one names the item type it creates in
	/// CreateNewItemTypes.
	/// </summary>
	internal class ItemCollectionEditor : CollectionEditor
	{
		public ItemCollectionEditor(Type type) : base(type)
		{
		}
	}
}
