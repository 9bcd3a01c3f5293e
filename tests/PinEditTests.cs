using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Solberix.Components.Web.pinEdit;
using Xunit;

namespace Tests
{
    public class PinEditTests
    {
        static TestPage EditorPage(Action<pinEdit> setup)
        {
            // The id "ed" names everything the tests look for: the iframe, the hidden field
            // __ed_State and the textarea ed_data.
            return new TestPage { Build = p => { var ed = new pinEdit { ID = "ed" }; setup(ed); p.Form1.Controls.Add(ed); } };
        }

        [Fact]
        public void Render_FrameCarriesPropertiesAndDataHoldsEncodedText()
        {
            var html = PageHost.Run(EditorPage(ed =>
            {
                ed.Text = "<b>a&b</b>"; ed.InlineStyle = "p{}"; ed.Language = "DE"; ed.DisplayStyle = pinEdit.enStyle.Style1; ed.ReadOnly = true;
                ed.StartupMode = pinEdit.enStartup.Html; ed.HtmlMode = pinEdit.enHtmlMode.All; ed.ReturnMode = pinEdit.enReturnMode.BR; ed.Menu = true;
            }));

            var frame = Regex.Match(html, "<iframe id=\"ed\" src=\"([^\"]*)\" name=\"ed\"");
            Assert.True(frame.Success, html);
            // The src attribute is HTML-encoded, so it is decoded before query parameters are
            // compared.
            var src = HttpUtility.HtmlDecode(frame.Groups[1].Value);
            Assert.StartsWith("/editor/pinEdit.html?eu=/editor/&", src);
            // Each parameter is checked with "&" on both sides, so one value cannot match as the
            // prefix of another. Style1 is sent as style=Office.
            foreach (var p in new[] { "&lng=DE&style=Office&", "&hm=2&", "&rm=1&", "&me=1&", "&ro=1&", "&sm=h&" })
                Assert.Contains(p, src);
            // InlineStyle goes into a style element in a head, Text into the body, and the whole
            // document is HTML-encoded inside the textarea.
            Assert.Contains("<textarea style='visibility:hidden' id='ed_data'>" + HttpUtility.HtmlEncode("<head><style type='text/css'>p{}</style></head><body><b>a&b</b></body>") + "</textarea>", html);
        }

        [Fact]
        public void Scripts_UpdateWithTextModeGetterSubmitHookInitAndEvaluation()
        {
            var html = PageHost.Run(EditorPage(ed => { ed.TextMode = pinEdit.enTextMode.Text; ed.AbsoluteImageUrl = "/img"; ed.PdfTitle = "T"; }));

            Assert.Contains("function __editEditorUpdate(id) {if(eval(\"document.forms['form1'].__\" + id + \"_State\")) eval(\"document.forms['form1'].__\" + id + \"_State.value = document.getElementById('\" + id + \"').contentWindow.editGetText()\");}", html);
            Assert.Contains("__editEditorUpdate('ed');", html);
            Assert.Contains("<input type=\"hidden\" name=\"__ed_State\" id=\"__ed_State\" value=\"\" />", html);
            Assert.Contains("function editOnEditorLoadedIntern(objEditor,id) {__editShowEvaluationMessage();  try {  objEditor.globalImageUrlAbsolute = '/img/';", html);
            Assert.Contains("objEditor.globalPDFTitle = 'T';", html);
            Assert.Contains("objEditor.editWrite(document.getElementById(id + '_data').value);}", html);
            Assert.Contains("function __editShowEvaluationMessage() {", html);
        }

        [Fact]
        public void PostBack_StateFieldBecomesTextAndChangeFiresOnlyWhenChanged()
        {
            int changes = 0;
            pinEdit edit = null;
            // Each request builds a new editor; edit keeps the one from the latest request, and
            // changes counts across all of them.
            TestPage Page() => EditorPage(ed => { edit = ed; ed.Text = "old"; ed.Change += (s, e) => changes++; });

            var post = PageHost.PostBack(PageHost.Run(Page()));
            post["__ed_State"] = "new";
            // The second post starts from the response that already holds "new". Posting "new"
            // again is therefore no change, although setup sets "old" on every request.
            post = PageHost.PostBack(PageHost.Run(Page(), post));
            Assert.Equal(("new", 1), (edit.Text, changes));

            post["__ed_State"] = "new";
            PageHost.Run(Page(), post);
            Assert.Equal(("new", 1), (edit.Text, changes));
        }

        /// <summary>The example site in an application domain of its own, as the host runs it.</summary>
        public class ExampleSite : MarshalByRefObject
        {
            public string Get(string page)
            {
                var writer = new StringWriter();
                // The response of the request is written into writer instead of a network
                // connection.
                HttpRuntime.ProcessRequest(new SimpleWorkerRequest(page, "", writer));
                return writer.ToString();
            }
        }

        // The browser posts what is typed in the page's charset; the server reads UTF-8.
        [Fact]
        public void Example_DeclaresUtf8()
        {
            var site = Path.GetFullPath(Path.Combine(PageHost.SiteRoot, "../example"));
            // The new application domain loads assemblies from the site's bin folder, and
            // ExampleSite itself lives in Tests.dll. Overwriting lets the test run again with
            // existing copies.
            Directory.CreateDirectory(Path.Combine(site, "bin"));
            foreach (var file in new[] { "Tests.dll", "Solberix.Components.Web.pinEdit.dll", "Rennoria.Web.UI.WebControls.dll" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(site, "bin", file), true);
            // Get runs inside the site's domain; only the returned string crosses back.
            var host = (ExampleSite)ApplicationHost.CreateApplicationHost(typeof(ExampleSite), "/", site);
            Assert.Matches("<head>\\s*<meta charset=\"utf-8\">", host.Get("Default.aspx"));
        }

        [Fact]
        public void MissingEditorFolder_RendersErrorSpanOnly()
        {
            // With DebugMode on, a missing editor folder renders an error text naming the folder,
            // and nothing of the editor itself.
            var html = PageHost.Run(EditorPage(ed => { ed.DebugMode = true; ed.EditorDirectory = "missing"; }));

            Assert.Contains("pinEdit error:", html);
            Assert.Contains("at &lt;missing/&gt;", html);
            Assert.DoesNotContain("<iframe", html);
            Assert.DoesNotContain("ed_data", html);
        }

        [Fact]
        public void DesignTime_ToolbarEditorEditsToolbar()
        {
            var edit = new pinEdit { Toolbar = "T0102" };
            var property = TypeDescriptor.GetProperties(edit)["Toolbar"];
            var editor = (UITypeEditor)property.GetEditor(typeof(UITypeEditor));

            // EditValue runs with no type descriptor context; the stub service applies the
            // drop-down change, and the result is written back through the property descriptor.
            property.SetValue(edit, editor.EditValue(null, new EditorService(), property.GetValue(edit)));
            Assert.Equal("T0102;B5354", edit.Toolbar);
        }

        /// <summary>The property grid's part: the user appends a toolbar row in the drop-down.</summary>
        class EditorService : IServiceProvider, IWindowsFormsEditorService
        {
            /// <summary>
            /// Only the drop-down service is offered; any other service request gets null.
            /// </summary>
            public object GetService(Type serviceType) => serviceType == typeof(IWindowsFormsEditorService) ? this : null;
            public void DropDownControl(Control control) => control.Text += ";B5354";
            public void CloseDropDown() { }
            /// <summary>
            /// Dialogs are cancelled, so only the drop-down path can change the value.
            /// </summary>
            public DialogResult ShowDialog(Form dialog) => DialogResult.Cancel;
        }
    }
}
