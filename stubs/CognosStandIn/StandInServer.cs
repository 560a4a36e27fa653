// Stand-in for the Cognos reporting server and the update server, which cannot be had here. It
// listens on a loopback port, reads a sample content store from ContentStore.xml, checks log-ons
// against the users there, serves namespaces, content, reports and job definitions as XML, keeps
// every update it receives in memory, and serves the update information and a small installer.
namespace CognosStandIn
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Web;
    using System.Xml.Linq;

    public class StandInServer : IDisposable
    {
        private static readonly string[] ContentTypes = { "Folder", "Package", "Report", "JobDefinition" };

        private static readonly Dictionary<string, string> UpdatedTypes = new Dictionary<string, string>
        {
            { "report", "Report" }, { "job", "JobDefinition" }, { "jobstep", "JobStepDefinition" }, { "parameter", "Parameter" }
        };

        private readonly HttpListener listener = new HttpListener();
        private readonly XElement store;
        private readonly string installerPath;
        private readonly HashSet<string> sessions = new HashSet<string>();

        public StandInServer(int port, string storePath)
        {
            this.store = XElement.Load(storePath);
            this.installerPath = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(storePath)), "installer.cmd");
            this.listener.Prefixes.Add("http://localhost:" + port + "/");
            this.listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            this.listener.Start();
            this.Serve();
        }

        public static void Main(string[] args)
        {
            var storePath = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ContentStore.xml");
            using (new StandInServer(int.Parse(args[0]), storePath))
            {
                Console.WriteLine("Stand-in Cognos server on http://localhost:{0}/ - press Enter to stop.", args[0]);
                Console.ReadLine();
            }
        }

        public void Dispose()
        {
            this.listener.Close();
        }

        private async void Serve()
        {
            while (this.listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await this.listener.GetContextAsync();
                }
                catch (Exception) when (!this.listener.IsListening)
                {
                    return;
                }

                byte[] body;
                try
                {
                    lock (this.store)
                    {
                        body = this.Answer(context.Request, context.Response);
                    }
                }
                catch (Refused refused)
                {
                    context.Response.StatusCode = refused.Status;
                    body = Encoding.UTF8.GetBytes(refused.Message);
                }

                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        /// <summary>Answers a request by the last segment of its path.</summary>
        private byte[] Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            var name = request.Url.Segments.Last();
            var query = request.QueryString;
            switch (name)
            {
                case "namespaces":
                    return Xml(new XElement("Namespaces", this.store.Elements("Namespace").Select(n => new XElement("Namespace", (string)n.Attribute("Name")))));
                case "logon":
                    var form = HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd());
                    var known = this.store.Elements("Namespace").Where(n => (string)n.Attribute("Name") == form["namespace"]).Elements("User")
                        .Any(u => (string)u.Attribute("Name") == form["username"] && (string)u.Attribute("Password") == form["password"]);
                    if (!known)
                    {
                        throw new Refused(401, "The user name, password or namespace is not valid.");
                    }

                    var session = Guid.NewGuid().ToString("N");
                    this.sessions.Add(session);
                    response.AppendHeader("Set-Cookie", "session=" + session + "; Path=/");
                    return Xml(new XElement("LoggedOn"));
                case "logoff":
                    this.sessions.Remove(request.Cookies["session"]?.Value ?? string.Empty);
                    return Xml(new XElement("LoggedOff"));
                case "update":
                    var server = request.Url.GetLeftPart(UriPartial.Authority);
                    return Xml(new XElement("UpdateInfo", new XElement("Version", (string)this.store.Element("Update").Attribute("Version")), new XElement("InstallerUrl", server + "/installer.cmd")));
                case "installer.cmd":
                    return File.ReadAllBytes(this.installerPath);
            }

            if (!this.sessions.Contains(request.Cookies["session"]?.Value ?? string.Empty) && (bool?)this.store.Attribute("AllowAnonymous") != true)
            {
                throw new Refused(403, "Log on first: this server allows no anonymous access.");
            }

            if (name == "content")
            {
                var path = query["path"];
                var container = path == "Tabs/" ? this.store.Element("Tabs") : this.store.Descendants().FirstOrDefault(e => (string)e.Attribute("ContentSearchPath") == path);
                return Xml(new XElement("Content", Found(container, path).Elements().Where(IsContent).Select(item => Listed(item, query["children"] == "True"))));
            }

            if (name == "report" && request.HttpMethod == "GET")
            {
                return Xml(Find("Report", query["path"], this.store));
            }

            if (!UpdatedTypes.ContainsKey(name) || request.HttpMethod != "POST")
            {
                throw new Refused(404, "Unknown request " + request.Url.AbsolutePath);
            }

            var posted = XElement.Parse(new StreamReader(request.InputStream).ReadToEnd());
            posted.Attributes().Where(a => a.IsNamespaceDeclaration).Remove();
            var scope = name == "parameter"
                ? Found(this.store.Descendants("JobStepDefinition").FirstOrDefault(s => (string)s.Attribute("JobStepPath") == query["jobStepPath"]), query["jobStepPath"])
                : this.store;
            Find(UpdatedTypes[name], (string)posted.Attribute("SearchPath"), scope).ReplaceWith(posted);
            return Xml(new XElement("Updated"));
        }

        private static XElement Find(string type, string searchPath, XElement scope)
        {
            return Found(scope.Descendants(type).FirstOrDefault(e => (string)e.Attribute("SearchPath") == searchPath), searchPath);
        }

        private static XElement Found(XElement element, string path)
        {
            return element ?? throw new Refused(404, "Nothing is stored at " + path);
        }

        private static bool IsContent(XElement element) => ContentTypes.Contains(element.Name.LocalName);

        /// <summary>A copy of a listed object, holding its own direct children at most.</summary>
        private static XElement Listed(XElement item, bool withChildren)
        {
            var copy = new XElement(item);
            (withChildren ? copy.Elements().SelectMany(c => c.Elements()) : copy.Elements()).Where(IsContent).Remove();
            return copy;
        }

        private static byte[] Xml(XElement element) => Encoding.UTF8.GetBytes(element.ToString());

        private class Refused : Exception
        {
            public Refused(int status, string message)
                : base(message)
            {
                this.Status = status;
            }

            public int Status { get; }
        }
    }
}
