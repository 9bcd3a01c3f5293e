/*
 * Checks the controls' design-time behaviour without a designer class: a site with DesignMode true
 * makes a calendar and a popup NavCalendar render their design-time output, and a calendar renders
 * with no HttpContext. The collection editors are driven through EditorHost, which acts as both
 * the type-descriptor context and the editor service and clicks Add, then OK, in the dialog it is
 * given.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Drawing.Design;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Rennoria.Web.UI.WebControls;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Design time, with the test in the designer host's part. Under Mono 6.8 the four designers
    /// (all ControlDesigners) cannot be created: HtmlControlDesigner's constructor throws
    /// NotImplementedException. What runs is tested here: the controls' own design-time rendering
    /// and the collection editors.
    /// </summary>
    public class DesignTests
    {
        /// <summary>The designer's site: the control sits on a design surface.</summary>
        class DesignSite : ISite
        {
            public IComponent Component { get; set; }
            public IContainer Container { get; set; }
            public bool DesignMode => true;
            public string Name { get; set; }
            /// <summary>
            /// Every service request gets null.
            /// </summary>
            public object GetService(Type serviceType) => null;
        }

        [Fact]
        public void PopupNavCalendar_ShowsItsNoticeAtDesignTime()
        {
            var html = PageHost.Run(new TestPage
            {
                Build = p =>
                {
                    var cal = Calendars.New();
                    var bar = new Toolbar { ID = "bar", ParentEventCalendar = cal };
                    // The NavCalendar is tied to the toolbar bar; only it gets the design site, so
                    // only it is in design mode.
                    var nav = new NavCalendar { ID = "nav", ParentEventCalendar = cal, ParentToolbarId = "bar" };
                    nav.Site = new DesignSite { Component = nav, Name = "nav" };
                    p.Form1.Controls.Add(cal);
                    p.Form1.Controls.Add(bar);
                    p.Form1.Controls.Add(nav);
                }
            });
            // The expected notice comes from the assembly's resources under
            // INFO_PopupNavCalendarDesignMode, so the check follows the resource text.
            Assert.Contains(new ResourceManager("Rennoria.Web.UI.WebControls", typeof(EventCalendar).Assembly).GetString("INFO_PopupNavCalendarDesignMode"), html);
            Assert.DoesNotContain("id=\"nav_DIV\"", html);
        }

        /// <summary>A designer host renders the control with no HttpContext and no page.</summary>
        [Theory]
        [InlineData(CalendarMode.Month)]
        [InlineData(CalendarMode.WorkWeek)]
        public void Calendar_RendersAtDesignTimeWithoutAnHttpContext(CalendarMode mode)
        {
            var cal = Calendars.New();
            cal.Mode = mode;
            cal.Site = new DesignSite { Component = cal, Name = "cal" };
            var writer = new StringWriter();
            // RenderControl straight to a writer, with no page and HttpContext.Current not set.
            cal.RenderControl(new System.Web.UI.HtmlTextWriter(writer));
            Assert.Contains("class=\"qwsec_Title\"", writer.ToString());
            Assert.DoesNotContain("QWSECLIC", writer.ToString());
        }

        /// <summary>
        /// The property grid's part: the editor from the collection's [Editor] attribute opens its
        /// dialog, where the user picks the offered type, clicks Add and then OK.
        /// </summary>
        [Theory]
        [InlineData("Items", typeof(CalendarItem))]
        [InlineData("HolidayItems", typeof(HolidayItem))]
        [InlineData("ResourceItems", typeof(ResourceItem))]
        public void CollectionEditor_AddsOnlyItsOwnItemType(string name, Type itemType)
        {
            var cal = Calendars.New();
            // The host carries the named collection property, as the property grid would pass it.
            var host = new EditorHost { Instance = cal, PropertyDescriptor = TypeDescriptor.GetProperties(cal)[name] };
            // The editor is looked up from the collection value's type, where its [Editor]
            // attribute lives.
            var editor = (UITypeEditor)TypeDescriptor.GetEditor(host.PropertyDescriptor.GetValue(cal), typeof(UITypeEditor));

            // EditValue asks the host for IWindowsFormsEditorService, which routes it to
            // ShowDialog below, and returns the edited collection.
            var items = (IEnumerable)editor.EditValue(host, host, host.PropertyDescriptor.GetValue(cal));

            // The type list must hold exactly one entry, the collection's own item type.
            Assert.Equal(new[] { itemType.Name }, host.Offered);
            Assert.Equal(itemType, Assert.Single(items.Cast<object>()).GetType());
        }

        class EditorHost : ITypeDescriptorContext, IWindowsFormsEditorService
        {
            public string[] Offered;
            public object Instance { get; set; }
            public PropertyDescriptor PropertyDescriptor { get; set; }
            public IContainer Container => null;
            /// <summary>
            /// Only the editor service is offered, and the host itself is that service.
            /// </summary>
            public object GetService(Type serviceType) => serviceType == typeof(IWindowsFormsEditorService) ? this : null;
            public bool OnComponentChanging() => true;
            public void OnComponentChanged() { }
            public void CloseDropDown() { }
            public void DropDownControl(Control control) { }

            /// <summary>
            /// The type names are read before the dialog opens; the clicks are queued on Shown
            /// because ShowDialog blocks until the dialog closes, and clicking OK closes it from
            /// inside its own loop.
            /// </summary>
            public DialogResult ShowDialog(Form dialog)
            {
                // Only the dialog's direct children: Single throws unless exactly one ComboBox,
                // one Add button and one OK button sit there.
                var controls = dialog.Controls.Cast<Control>().ToList();
                Offered = controls.OfType<ComboBox>().Single().Items.Cast<object>().Select(t => t.ToString()).ToArray();
                dialog.Shown += (s, e) =>
                {
                    controls.OfType<Button>().Single(b => b.Text == "Add").PerformClick();
                    controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                };
                return dialog.ShowDialog();
            }
        }
    }
}
