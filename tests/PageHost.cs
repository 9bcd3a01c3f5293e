using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using System.Web.UI;

namespace Tests
{
    /// <summary>
    /// Runs a real Page through its whole life cycle inside a real HttpContext, as the host does:
    /// a first GET, then postbacks that carry the view state of the response before.
    /// </summary>
    public class TestPage : Page
    {
        /// <summary>Builds the page's controls; called on every request, as markup would be.</summary>
        public Action<TestPage> Build;
        public NameValueCollection PostData;

        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            var form = new System.Web.UI.HtmlControls.HtmlForm { ID = "form1" };
            Controls.Add(form);
            Build?.Invoke(this);
        }

        public Control Form1 => Controls[0];
    }

    public static class PageHost
    {
        /// <summary>
        /// The request as the host hands it over: a GET, or a form POST of the posted fields.
        /// Under Mono, Request.ApplicationPath is null without a worker request, and view state
        /// is only loaded when the page's own DeterminePostBackMode has read a posted form.
        /// </summary>
        class WorkerRequest : SimpleWorkerRequest
        {
            readonly byte[] m_body;

            public WorkerRequest(string query, NameValueCollection post, TextWriter output) : base("/", SiteRoot, "Default.aspx", query, output)
            {
                if (post != null)
                    m_body = Encoding.UTF8.GetBytes(string.Join("&", post.AllKeys.Select(k => HttpUtility.UrlEncode(k) + "=" + HttpUtility.UrlEncode(post[k]))));
            }

            // Outside a hosted domain the base maps nothing.
            public override string MapPath(string path) => Path.Combine(SiteRoot, path.TrimStart('/'));
            public override string GetHttpVerbName() => m_body == null ? "GET" : "POST";
            public override byte[] GetPreloadedEntityBody() => m_body;
            public override bool IsEntireEntityBodyIsPreloaded() => true;

            public override string GetKnownRequestHeader(int index)
            {
                if (m_body != null && index == HeaderContentType) return "application/x-www-form-urlencoded";
                if (m_body != null && index == HeaderContentLength) return m_body.Length.ToString();
                return base.GetKnownRequestHeader(index);
            }
        }

        static PageHost()
        {
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".appPath", SiteRoot);
        }

        /// <summary>The folder that stands for the site's root: the repository's stubs/.</summary>
        public static string SiteRoot
        {
            get
            {
                var dir = AppDomain.CurrentDomain.BaseDirectory;
                while (dir != null && !Directory.Exists(Path.Combine(dir, "stubs")))
                    dir = Path.GetDirectoryName(dir.TrimEnd('/'));
                return Path.Combine(dir ?? ".", "stubs") + "/";
            }
        }

        /// <summary>Renders a page; post is null for a GET, else the posted fields.</summary>
        public static string Run(TestPage page, NameValueCollection post = null, string query = "")
        {
            var writer = new StringWriter();
            var ctx = new HttpContext(new WorkerRequest(query, post, writer));
            HttpContext.Current = ctx;
            page.PostData = post;
            try
            {
                page.ProcessRequest(ctx);
                ctx.Response.Flush();
            }
            finally
            {
                HttpContext.Current = null;
            }
            return writer.ToString();
        }

        /// <summary>The posted fields of a postback that follows the response html.</summary>
        public static NameValueCollection PostBack(string html, string target = "", string argument = "")
        {
            var post = new NameValueCollection();
            foreach (var name in new[] { "__VIEWSTATE", "__VIEWSTATEGENERATOR", "__EVENTVALIDATION" })
            {
                var m = Regex.Match(html, "id=\"" + name + "\" value=\"([^\"]*)\"");
                if (m.Success) post[name] = HttpUtility.HtmlDecode(m.Groups[1].Value);
            }
            post["__EVENTTARGET"] = target;
            post["__EVENTARGUMENT"] = argument;
            return post;
        }
    }
}
