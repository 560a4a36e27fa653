/*
 * Drives the launcher's main window through guard properties and actions: it connects to a content
 * server, logs on and off, reloads the content tree, switches anonymous mode, checks for updates
 * and manages the license. The connection lives in the shared ApplicationContext.ActiveServer.
 * ConnectToCognos replaces that server, and the Can* guards read it, so the actions that change it
 * call Refresh afterwards to re-evaluate those guards. Long operations wrap their awaits in
 * SetBusyStatus(true) and SetBusyStatus(false), and status text is published through the event
 * aggregator. The constructor builds the child view models and reads the license once, and
 * ManageLicense reads it again after its dialog.
 */
namespace Norlevex.Launcher.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Diagnostics;
    using System.Reflection;
    using System.Threading.Tasks;
    using System.Windows;
    using Norlevex.Communication;
    using Norlevex.DataModel;
    using Norlevex.Events;
    using Caliburn.Micro;
    using LogicNP.CryptoLicensing;

    public class ShellViewModel : AsyncTaskTriggerViewModel
    {
        #region Fields

        /// <summary>
        /// Resolved from the IoC container when the field initializes, so the container must be set
        /// up before a ShellViewModel is constructed.
        /// </summary>
        private readonly IWindowManager windowManager = IoC.Get<IWindowManager>();

        /// <summary>
        /// Backing field for UseAnonymousConnection; ConnectToCognos passes this flag to each new
        /// server it creates.
        /// </summary>
        private bool useAnonymousTicket;

        private IEventAggregator _EventAggregator;
        /// <summary>
        /// The dialog view model is created on first use and then reused, so later About calls show
        /// the same instance with its earlier state.
        /// </summary>
        private Lazy<AboutBoxViewModel> aboutHandler = new Lazy<AboutBoxViewModel>();
        private bool hasLicense;
        private Lazy<ServerUrlInputViewModel> serverUrlHandler = new Lazy<ServerUrlInputViewModel>();
        /// <summary>
        /// Filled from the license UserData by CheckLicense; About hands it to the dialog only when
        /// it is non-empty.
        /// </summary>
        private string licenseText;

        #endregion

        public ShellViewModel(IEventAggregator eventAggregator)
        {
            this.DisplayName = Properties.Resources.AppName;

            this._EventAggregator = eventAggregator;
            this.ContentStoreBrowser = new ContentBrowserViewModel();
            // Ties the browser's activation to this shell, so the child is activated and
            // deactivated together with the window.
            this.ContentStoreBrowser.ActivateWith(this);
            this.StatusViewModel = new StatusViewModel(eventAggregator);

            // Runs during construction, so HasLicense is already set before the view binds to it.
            this.CheckLicense();
        }

        /// <summary>
        /// Guard for LogOn, found by Caliburn's naming convention. Example: no active server, a
        /// configured URL and anonymous mode off give true. Turning anonymous on, or an existing
        /// logged-on server, gives false.
        /// </summary>
        public bool CanLogOn => !this.UseAnonymousConnection
                                && ApplicationContext.ActiveServer?.IsLoggedOn != true
                                   && !string.IsNullOrEmpty(ApplicationContext.Configuration.ServerUrl);

        /// <summary>
        /// The comparison with true makes a null server count as not logged on.
        /// </summary>
        public bool CanLogOff => ApplicationContext.ActiveServer?.IsLoggedOn == true;

        /// <summary>
        /// In anonymous mode this is true even with no server, because ReloadContent connects on
        /// demand in that case.
        /// </summary>
        public bool CanReloadContent => ApplicationContext.ActiveServer?.IsLoggedOn == true
                                         || this.UseAnonymousConnection;

        public bool HasLicense
        {
            get { return this.hasLicense; }

            private set
            {
                // Skips the change notification when the value is unchanged.
                if (this.hasLicense == value)
                {
                    return;
                }

                this.hasLicense = value;
                this.NotifyOfPropertyChange(() => this.HasLicense);
            }
        }

        public ContentBrowserViewModel ContentStoreBrowser { get; set; }

        public bool UseAnonymousConnection
        {
            get { return this.useAnonymousTicket; }

            private set
            {
                if (this.useAnonymousTicket == value)
                {
                    return;
                }

                this.useAnonymousTicket = value;
                // Uses Refresh instead of a single notification because CanLogOn and
                // CanReloadContent depend on this flag.
                this.Refresh();
            }
        }

        public StatusViewModel StatusViewModel { get; private set; }

        #region public methods
        public void About()
        {
            if (!string.IsNullOrEmpty(this.licenseText))
            {
                this.aboutHandler.Value.ParseLicenseText(this.licenseText);
            }

            this.windowManager.ShowDialog(this.aboutHandler.Value);
        }

        /// <summary>
        /// This handler is async void, so any exception must be caught here. The catch reports
        /// failures from GetLatestVersion and from the dialogs alike.
        /// </summary>
        public async void CheckForUpdates()
        {
            this.SetBusyStatus(true);

            try
            {
                NorlevexUpdateInfo updateInfo = await ApplicationContext.UpdateManager.GetLatestVersion();
                // Busy is cleared before any message box appears, so the window isn't left busy
                // while a modal box waits.
                this.SetBusyStatus(false);
                // Update info with no version or no installer URL is reported the same way as a
                // failed check.
                if (updateInfo.Version == null || string.IsNullOrEmpty(updateInfo.InstallerUrl))
                {
                    MessageBox.Show(Properties.Resources.ErrorCheckingForUpdate, Properties.Resources.ErrorBoxTitle, MessageBoxButton.OK);
                    return;
                }

                Version currentVersion = Assembly.GetExecutingAssembly().GetName().Version;
                if (currentVersion.CompareTo(updateInfo.Version) >= 0)
                {
                    MessageBox.Show(Properties.Resources.UsingLatestVersion, Properties.Resources.CheckForUpdateMessageTitle, MessageBoxButton.OK);
                }
                else if (MessageBox.Show(string.Format(Properties.Resources.UpdateMessageFormat, currentVersion.ToString(), updateInfo.Version.ToString()), Properties.Resources.CheckForUpdateMessageTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    this.GetNewVersion(updateInfo);
                }
            }
            catch (Exception)
            {
                MessageBox.Show(Properties.Resources.ErrorCheckingForUpdate, Properties.Resources.ErrorBoxTitle, MessageBoxButton.OK);
                this.SetBusyStatus(false);
                return;
            }
        }

        /// <summary>
        /// Shows the download dialog for the installer URL. Only when that dialog returns true, and
        /// the user then confirms, does it start the downloaded installer and exit the launcher.
        /// </summary>
        private void GetNewVersion(NorlevexUpdateInfo updateInfo)
        {
            var window = new DownloadInstallerViewModel(updateInfo.InstallerUrl);

            // The result is nullable, and both null and false skip the install prompt.
            bool? result = this.windowManager.ShowDialog(window);

            if (result == true)
            {
                if (MessageBox.Show(Properties.Resources.NewVersionDownloaded, Properties.Resources.NewVersionDownloadedTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    var process = new Process
                    {
                        StartInfo =
                        {
                            FileName = window.InstallerPath
                        }
                    };

                    process.Start();

                    // The launcher exits right after the installer process starts and does not
                    // wait for it.
                    Application.Current.Shutdown();
                }
            }
        }

        public async void ToggleAnonymous()
        {
            // The flag flips first, and its setter refreshes the guards.
            this.UseAnonymousConnection = !this.UseAnonymousConnection;

            // The existing server is switched only when its mode differs from the new flag. With
            // no server, only the flag changes, and the next ConnectToCognos picks it up.
            if (ApplicationContext.ActiveServer != null
                && ApplicationContext.ActiveServer.IsAnonymous != this.UseAnonymousConnection)
            {
                this.SetBusyStatus(true);
                await ApplicationContext.ActiveServer.SwitchAnonymous(this.UseAnonymousConnection);

                this.SetBusyStatus(false);
                // Refreshed again because the switch may change the server's logon state, which
                // the guards read.
                this.Refresh();
            }
        }

        public async void LogOn()
        {
            // Warns instead of logging on a second time when a session is already active.
            if (ApplicationContext.ActiveServer?.IsLoggedOn == true)
            {
                MessageBox.Show(
                    Properties.Resources.UserMessage_LogOffFirst,
                    Properties.Resources.MessageBox_Error,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
            }
            else
            {
                // With no server yet, it connects to the configured URL first. When no URL is
                // configured, it only publishes a status message.
                if (ApplicationContext.ActiveServer == null)
                {
                    if (string.IsNullOrEmpty(ApplicationContext.Configuration.ServerUrl))
                    {
                        this._EventAggregator.PublishOnUIThread(
                            new StatusMessageEventArgs(
                                Properties.Resources.NoServerUrlErrorMessage));
                        return;
                    }

                    this.SetBusyStatus(true);
                    await this.ConnectToCognos(ApplicationContext.Configuration.ServerUrl);
                    this.SetBusyStatus(false);
                    this.Refresh();

                    // ConnectToCognos catches constructor failures, which leave ActiveServer null,
                    // so the check is repeated before the login dialog.
                    if (ApplicationContext.ActiveServer == null)
                    {
                        return;
                    }
                }

                ServerLoginViewModel serverLoginHandler = new ServerLoginViewModel(ApplicationContext.ActiveServer);

                // Only an explicit false result cancels; a null result still goes ahead with the
                // logon.
                if (this.windowManager.ShowDialog(serverLoginHandler) != false)
                {
                    string username = serverLoginHandler.Username;
                    string password = serverLoginHandler.Password;
                    string @namespace = serverLoginHandler.SelectedNamespace;

                    this.SetBusyStatus(true);
                    this._EventAggregator.PublishOnUIThread(new StatusMessageEventArgs(Properties.Resources.LogonToCognosMessage));
                    await ApplicationContext.ActiveServer.LogOn(username, password, @namespace);
                    // ReloadContent sets and clears busy itself, so busy is cleared once more
                    // below after it returns.
                    await this.ReloadContent();
                    this.SetBusyStatus(false);
                    // Publishing an empty message clears the status text.
                    this._EventAggregator.PublishOnUIThread(new StatusMessageEventArgs(string.Empty));

                    this.Refresh();
                }
            }
        }

        public async void LogOff()
        {
            if (ApplicationContext.ActiveServer?.IsLoggedOn == true)
            {
                this.SetBusyStatus(true);
                await ApplicationContext.ActiveServer.LogOff();

                this.SetBusyStatus(false);

                // The tree is cleared so content loaded during the session no longer shows after
                // logging off.
                this.ContentStoreBrowser.ClearTree();

                this.Refresh();
            }
        }

        /// <summary>
        /// Returns a Task rather than async void, so LogOn can await the reload before clearing
        /// busy.
        /// </summary>
        public async Task ReloadContent()
        {
            this.SetBusyStatus(true);

            if (ApplicationContext.ActiveServer == null)
            {
                // With no server, it connects only in anonymous mode and with a configured URL.
                // Otherwise it returns and leaves the tree as it was.
                if (string.IsNullOrEmpty(ApplicationContext.Configuration?.ServerUrl)
                    || !this.UseAnonymousConnection)
                {
                    this.SetBusyStatus(false);
                    return;
                }

                await this.ConnectToCognos(ApplicationContext.Configuration.ServerUrl);
            }

            // When connecting fails, ActiveServer stays null, and null is passed on to LoadTree.
            var baseClasses = ApplicationContext.ActiveServer == null ? null : await ApplicationContext.ActiveServer.LoadContent("Tabs/", true);

            this.UpdateContentStoreBindingSource(baseClasses);
            this.SetBusyStatus(false);
        }

        private void UpdateContentStoreBindingSource(IEnumerable<BaseClass> baseClasses)
        {
            this.ContentStoreBrowser.LoadTree(baseClasses);
        }

        public async void SetServerUrl()
        {
            ServerUrlInputViewModel dialog = this.serverUrlHandler.Value;
            this.windowManager.ShowDialog(dialog);

            if (!dialog.Result)
            {
                return;
            }

            // With no server, null never equals the entered URL, so it connects. An unchanged URL
            // does nothing, not even a save.
            if (!string.Equals(ApplicationContext.ActiveServer?.ServerUrl, dialog.ServerUrl))
            {
                this.SetBusyStatus(true);
                await this.ConnectToCognos(dialog.ServerUrl);
                this.SetBusyStatus(false);
                this.Refresh();

                // The URL is saved after the connect attempt even when that attempt failed,
                // because ConnectToCognos reports errors instead of throwing them.
                ApplicationContext.Configuration.ServerUrl = dialog.ServerUrl;
            }
        }

        /// <summary>
        ///      Establish a connection to Cognos
        /// </summary>
        /// <param name="serverUrl"></param>
        /// <returns></returns>
        private async Task ConnectToCognos(string serverUrl)
        {
            //Log the current user off if they are connected to a server.
            if (ApplicationContext.ActiveServer != null && ApplicationContext.ActiveServer.IsLoggedOn)
            {
                this.SetBusyStatus(true);

                await ApplicationContext.ActiveServer.LogOff();

                this.SetBusyStatus(false);
            }

            try
            {
                this._EventAggregator.PublishOnUIThread(new StatusMessageEventArgs(Properties.Resources.InitializingCognosStatusMessage));
                // Replaces the shared server using the current anonymous flag. If the constructor
                // throws, the assignment does not happen and the previous instance stays.
                ApplicationContext.ActiveServer = new CognosServer(serverUrl, this.UseAnonymousConnection);
                this._EventAggregator.PublishOnUIThread(new StatusMessageEventArgs(string.Empty));
            }
            catch (Exception e)
            {
                this._EventAggregator.PublishOnUIThread(new StatusMessageEventArgs(string.Empty));
                // Execute.OnUIThread runs the message box on the UI thread.
                Execute.OnUIThread(() => this.ShowErrorMessage(e.Message));
            }
        }

        private void ShowErrorMessage(string message)
        {
            MessageBox.Show(message, Properties.Resources.ErrorBoxTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
        }
        #endregion

        /// <summary>
        /// Loads the license from file storage. When nothing is stored, it takes the code from the
        /// LicenseCode app setting and saves it. Exceptions from loading or saving are ignored, and
        /// UserData and the evaluation state are read in either case.
        /// </summary>
        private void CheckLicense()
        {
            using (var serialdCrypt = new CryptoLicense())
            {
                serialdCrypt.LicenseServiceURL = "http://licenses.example/LicenseService/LicenseService.asmx";
                serialdCrypt.ValidationKey = "<validation-key>";
                serialdCrypt.StorageMode = LicenseStorageMode.ToFile;
                try
                {
                    if (!serialdCrypt.Load())
                    {
                        serialdCrypt.LicenseCode = ConfigurationManager.AppSettings["LicenseCode"];
                        serialdCrypt.Save();
                    }
                }
                catch
                {
                }

                this.licenseText = serialdCrypt.UserData;
                // HasLicense is true only for a license that is not an evaluation one.
                this.HasLicense = !serialdCrypt.IsEvaluationLicense();
            }

        }

        /// <summary>
        /// Runs the same load-or-save sequence as CheckLicense, then shows the evaluation info
        /// dialog. A false result requests shutdown, and CheckLicense then reads the license again
        /// to update HasLicense and licenseText.
        /// </summary>
        public void ManageLicense()
        {
            bool licensed;
            using (var serialdCrypt = new CryptoLicense())
            {
                serialdCrypt.LicenseServiceURL = "http://licenses.example/LicenseService/LicenseService.asmx";
                serialdCrypt.ValidationKey = "<validation-key>";
                serialdCrypt.StorageMode = LicenseStorageMode.ToFile;
                try
                {
                    if (!serialdCrypt.Load())
                    {
                        serialdCrypt.LicenseCode = ConfigurationManager.AppSettings["LicenseCode"];
                        serialdCrypt.Save();
                    }
                }
                catch
                {
                }

                licensed = serialdCrypt.ShowEvaluationInfoDialog("Sample Product",
                    "http://www.vendor.example");
            }

            if (!licensed)
            {
                // Shutdown does not end this method, so CheckLicense below still runs.
                Application.Current.Shutdown();
            }

            this.CheckLicense();
        }
    }
}
