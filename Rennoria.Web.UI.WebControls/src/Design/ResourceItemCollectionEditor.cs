/*
 * A designer collection editor, derived from ItemCollectionEditor, that passes the edited
 * collection type to its base and offers ResourceItem as the only type a user can add.
 */
namespace Rennoria.Web.UI.WebControls.Design;

using System;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;

/// <summary>
/// Summary description for ResourceItemCollectionEditor.
/// </summary>
class ResourceItemCollectionEditor : ItemCollectionEditor {
	public ResourceItemCollectionEditor(Type type) : base(type) {
	}

	/// <summary>
	/// Returning a one-element array means the editor's add action can create ResourceItem entries
	/// only.
	/// </summary>
	protected override Type[] CreateNewItemTypes()
	{
		// class for adding ResourceItem
		return new Type[]{
							 typeof(ResourceItem)
						 };
	}
}
