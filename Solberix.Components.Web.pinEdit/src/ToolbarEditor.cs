using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Solberix.Components.Web.pinEdit
{
    /// <summary>
    /// Design-time editor of the Toolbar property. It drops down a text box with the toolbar
    /// string below the property and takes over what the box holds when it closes.
    /// </summary>
    public class ToolbarEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService oService = null;
            TextBox oText;

            if (provider != null)
                oService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            // Without the property grid's service there is nothing to show the box in.
            if (oService == null)
                return value;

            // Multi-line only so that the long string wraps; rows of the toolbar are separated
            // by ";" within it.
            oText = new TextBox();
            oText.Multiline = true;
            oText.Height = 100;
            oText.Text = Convert.ToString(value);
            oService.DropDownControl(oText);

            return oText.Text;
        }
    }
}
