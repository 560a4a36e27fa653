namespace Norlevex.Launcher
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Http;
    using System.Threading.Tasks;
    using System.Xml.Linq;

    /// <summary>
    /// Reads the update information and downloads the installer in the background.
    /// </summary>
    public class UpdateManager
    {
        private readonly string updateInfoUrl;

        private WebClient download;

        public UpdateManager(string updateInfoUrl)
        {
            this.updateInfoUrl = updateInfoUrl;
        }

        public event Action<string> DownloadFinished;

        public event Action<string> DownloadCancelled;

        /// <summary>Reads the Version and InstallerUrl elements of the update information.</summary>
        public async Task<NorlevexUpdateInfo> GetLatestVersion()
        {
            using (var client = new HttpClient())
            {
                var info = XElement.Parse(await client.GetStringAsync(this.updateInfoUrl));
                var version = (string)info.Element("Version");
                return new NorlevexUpdateInfo
                {
                    Version = version == null ? null : new Version(version),
                    InstallerUrl = (string)info.Element("InstallerUrl")
                };
            }
        }

        /// <summary>
        /// Downloads the installer to a temporary file, then raises DownloadFinished with its path,
        /// or DownloadCancelled with the error on failure or after Cancel.
        /// </summary>
        public void DownloadInstaller(string url)
        {
            var uri = new Uri(url);
            var path = Path.Combine(Path.GetTempPath(), Path.GetFileName(uri.LocalPath));
            this.download = new WebClient();
            this.download.DownloadFileCompleted += (sender, e) =>
            {
                if (e.Cancelled || e.Error != null)
                {
                    this.DownloadCancelled?.Invoke(e.Error?.Message);
                }
                else
                {
                    this.DownloadFinished?.Invoke(path);
                }
            };
            this.download.DownloadFileAsync(uri, path);
        }

        public void Cancel()
        {
            this.download?.CancelAsync();
        }
    }
}
