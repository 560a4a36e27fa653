/*
 * Shows progress while the application's UpdateManager downloads an installer from a given URL.
 * Activation subscribes to the manager's finish and cancel events and then starts the download.
 * Whichever event arrives unsubscribes both handlers and closes the view, with true and a set
 * InstallerPath on success or false on cancel.
 */
using Norlevex.Launcher.Properties;

namespace Norlevex.Launcher.ViewModels
{
    /// <summary>
    /// View model shown to the user while downloading installer.
    /// </summary>
    public class DownloadInstallerViewModel : AsyncTaskTriggerViewModel
    {
        private string _uri;
        private string _installerPath;

        /// <summary>
        /// Constructs the instance of <see cref="DownloadInstallerViewModel"/>.
        /// </summary>
        /// <param name="url">The URL to download.</param>
        public DownloadInstallerViewModel(string url)
        {
            _uri = url;
            DisplayName = Resources.DownloadingNewVersionTitle;
        }

        /// <summary>
        /// Installer file path.
        /// </summary>
        public string InstallerPath
        {
            get { return _installerPath; } 
            private set { _installerPath = value; }
        }


        protected override void OnActivate()
        {
            base.OnActivate();

            // Handlers are attached before the download starts, so a finish or cancel raised
            // during the DownloadInstaller call still reaches this view.
            ApplicationContext.UpdateManager.DownloadCancelled += OnDownloadCancelled;
            ApplicationContext.UpdateManager.DownloadFinished += OnDownloadFinished;

            ApplicationContext.UpdateManager.DownloadInstaller(_uri);
        }

        private void OnDownloadCancelled(string error)
        {
            // Detaching both handlers stops the shared manager from calling this closed view on
            // later downloads.
            UnsubscribeEvents();
            TryClose(false);
        }

        private void UnsubscribeEvents()
        {
            ApplicationContext.UpdateManager.DownloadCancelled -= OnDownloadCancelled;
            ApplicationContext.UpdateManager.DownloadFinished -= OnDownloadFinished;
        }

        private void OnDownloadFinished(string installerPath)
        {
            UnsubscribeEvents();
            // Set before closing so the caller can read the path once the result is true.
            InstallerPath = installerPath;

            TryClose(true);
        }

        public void Cancel()
        {
            // Only asks the manager to stop; the view itself closes in OnDownloadCancelled if the
            // manager raises that event.
            ApplicationContext.UpdateManager.Cancel();
        }
    }
}
