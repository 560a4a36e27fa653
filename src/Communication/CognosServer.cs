/*
 * Talks to a reporting server over HTTP through one HttpClient, so a cookie set by a log-on goes
 * with later requests. Reads deserialize the server's XML into the data model, and updates
 * serialize a model object and post it. Every call passes through Send, which turns a non-success
 * status into an HttpRequestException carrying the response body. IsLoggedOn changes only after
 * LogOn or LogOff succeeds.
 */
namespace Norlevex.Communication
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Text;
    using System.Threading.Tasks;
    using System.Xml.Linq;
    using System.Xml.Serialization;
    using Norlevex.DataModel;

    /// <summary>
    /// Client of the reporting server at a URL: content store objects travel as XML, the log-on
    /// session as a cookie. A request the server refuses throws with the server's message.
    /// </summary>
    public class CognosServer
    {
        /// <summary>
        /// Reused for every LoadContent call; the root element Content is read as a Folder, so its
        /// Children carry the listed objects.
        /// </summary>
        private static readonly XmlSerializer ContentSerializer = new XmlSerializer(typeof(Folder), new XmlRootAttribute("Content"));

        private readonly HttpClient client;

        public CognosServer(string serverUrl, bool anonymous)
        {
            this.client = new HttpClient { BaseAddress = new Uri(serverUrl.TrimEnd('/') + "/") };
            this.ServerUrl = serverUrl;
            this.IsAnonymous = anonymous;
        }

        public string ServerUrl { get; }

        public bool IsLoggedOn { get; private set; }

        public bool IsAnonymous { get; private set; }

        public async Task<IEnumerable<string>> GetNamespaces()
        {
            // Each child element of the answer holds one namespace name as its text.
            var namespaces = XElement.Parse(await this.Send(HttpMethod.Get, "namespaces", null));
            return namespaces.Elements().Select(n => n.Value).ToList();
        }

        public async Task LogOn(string username, string password, string @namespace)
        {
            var credentials = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "username", username ?? string.Empty },
                { "password", password ?? string.Empty },
                { "namespace", @namespace ?? string.Empty }
            });
            await this.Send(HttpMethod.Post, "logon", credentials);
            // Set only after Send returns, so a refused log-on throws and leaves the flag
            // unchanged.
            this.IsLoggedOn = true;
        }

        public async Task LogOff()
        {
            await this.Send(HttpMethod.Post, "logoff", null);
            this.IsLoggedOn = false;
        }

        /// <summary>An anonymous connection uses no log-on, so switching to it logs off.</summary>
        public async Task SwitchAnonymous(bool anonymous)
        {
            // Turning anonymous off never logs on; only the flag changes.
            if (anonymous && this.IsLoggedOn)
            {
                await this.LogOff();
            }

            this.IsAnonymous = anonymous;
        }

        /// <summary>
        /// The objects directly under a content path; with children, each container holds its own
        /// direct children.
        /// </summary>
        public async Task<IEnumerable<BaseClass>> LoadContent(string path, bool withChildren)
        {
            // The bool becomes "True" or "False", and the path is escaped into a single query
            // value; for example, path "Tabs/" with children gives
            // "content?children=True&path=Tabs%2F".
            var content = await this.Send(HttpMethod.Get, "content?children=" + withChildren + "&path=" + Uri.EscapeDataString(path), null);
            return ((Folder)ContentSerializer.Deserialize(new StringReader(content))).Children;
        }

        public async Task<Report> LoadReport(string searchPath)
        {
            var report = await this.Send(HttpMethod.Get, "report?path=" + Uri.EscapeDataString(searchPath), null);
            return (Report)new XmlSerializer(typeof(Report)).Deserialize(new StringReader(report));
        }

        public Task UpdateReport(Report report) => this.Post("report", report);

        public Task UpdateJob(JobDefinition jobDefinition) => this.Post("job", jobDefinition);

        public Task UpdateJobStep(JobStepDefinition jobStepDefinition) => this.Post("jobstep", jobStepDefinition);

        public Task UpdateParameter(string jobStepPath, Parameter parameter) =>
            this.Post("parameter?jobStepPath=" + Uri.EscapeDataString(jobStepPath), parameter);

        private Task<string> Post(string request, object body)
        {
            var xml = new StringWriter();
            // Serializes by the runtime type of body, so a JobDefinition is posted with a
            // JobDefinition root element.
            new XmlSerializer(body.GetType()).Serialize(xml, body);
            return this.Send(HttpMethod.Post, request, new StringContent(xml.ToString(), Encoding.UTF8, "text/xml"));
        }

        private async Task<string> Send(HttpMethod method, string request, HttpContent content)
        {
            using (var response = await this.client.SendAsync(new HttpRequestMessage(method, request) { Content = content }))
            {
                // Read before the status check so that a refusal can carry the server's text as
                // its message.
                var text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    throw new HttpRequestException(text);
                }

                return text;
            }
        }
    }
}
