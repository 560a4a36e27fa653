/*
 * Backs a login dialog. The constructor fills username, password and a one-entry namespace list
 * from the saved configuration. LoadNamespaces swaps that list for the server's namespaces, and
 * OnOk writes the three current values back to the configuration and stores it before the base
 * dialog finishes. Each property setter raises a change notification only when the value really
 * changes. After a reload the selection stays on a name in the list: if the old choice is gone,
 * the first loaded name takes its place, or null when none came back.
 */
namespace Norlevex.Launcher.ViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    using Norlevex.Communication;
    using Norlevex.Launcher.Properties;

    public class ServerLoginViewModel : DialogViewModel
    {
        #region Fields

        /// <summary>
        /// May be null. LoadNamespaces then does nothing, so the list keeps only the saved
        /// namespace, if there is one.
        /// </summary>
        private readonly CognosServer server;

        /// <summary>
        /// Created once and never replaced, so bindings to Namespaces stay attached; a reload
        /// clears and refills this same collection.
        /// </summary>
        private readonly ObservableCollection<string> namespaces = new ObservableCollection<string>();

        private string username;

        private string password;

        private string selectedNamespace;

        #endregion

        #region Constructors and Destructors

        public ServerLoginViewModel(CognosServer server)
        {
            this.DisplayName = Resources.ServerLoginWindowTitle;
            this.server = server;
            this.Username = ApplicationContext.Configuration.Username;
            this.Password = ApplicationContext.Configuration.Password;
            // A null or empty saved namespace adds nothing, so the list stays empty and
            // SelectedNamespace stays null until namespaces are loaded.
            if (!string.IsNullOrEmpty(ApplicationContext.Configuration.Namespace))
            {
                this.Namespaces.Add(ApplicationContext.Configuration.Namespace);
                this.SelectedNamespace = this.Namespaces.First();
            }
        }

        #endregion

        #region Public Properties

        public ObservableCollection<string> Namespaces
        {
            get
            {
                return this.namespaces;
            }
        }

        public string Username
        {
            get
            {
                return this.username;
            }
            set
            {
                if (string.Equals(this.username, value))
                {
                    return;
                }

                this.username = value;
                this.NotifyOfPropertyChange(() => this.Username);
            }
        }

        public string Password
        {
            get
            {
                return this.password;
            }
            set
            {
                if (string.Equals(this.password, value))
                {
                    return;
                }

                this.password = value;
                this.NotifyOfPropertyChange(() => this.Password);
            }
        }

        public string SelectedNamespace
        {
            get
            {
                return this.selectedNamespace;
            }
            set
            {
                // Plain string equality, like the other setters: setting null when the value is
                // already null raises no notification.
                if (this.selectedNamespace == value)
                {
                    return;
                }

                this.selectedNamespace = value;
                this.NotifyOfPropertyChange(() => this.SelectedNamespace);
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Async void, so callers cannot await it; the busy status is cleared even when
        /// GetNamespaces throws. With no server, the list is left as it is.
        /// </summary>
        public async void LoadNamespaces()
        {
            if (this.server == null)
            {
                return;
            }

            this.SetBusyStatus(true);

            try
            {
                var namespaces = await this.server.GetNamespaces();

                this.OnSetNamespaces(namespaces);
            }
            finally
            {
                this.SetBusyStatus(false);
            }
        }

        #endregion

        #region Methods

        private void OnSetNamespaces(IEnumerable<string> namespaces)
        {
            // Clearing first also drops the saved namespace, which comes back only if the server
            // lists it. For example, saved "A" and server ["B","C"] gives the list B, C, and the
            // selection moves to B.
            this.Namespaces.Clear();
            // Names are added in the server's order, with nothing removed or sorted.
            namespaces.ToList().ForEach(n => this.AddNamespaceItem(n));

            // This check keeps the selection valid after a reload, since the old name may no
            // longer be offered.
            if (!this.Namespaces.Contains(this.SelectedNamespace))
            {
                this.SelectedNamespace = this.Namespaces.FirstOrDefault();
            }
        }

        public override void OnOk()
        {
            // The confirmed values are copied in, then stored. base.OnOk runs only after Store
            // returns, so if Store throws, the base OK handling is not reached.
            ApplicationContext.Configuration.Username = this.Username;
            ApplicationContext.Configuration.Password = this.Password;
            ApplicationContext.Configuration.Namespace = this.SelectedNamespace;
            ApplicationContext.Configuration.Store();

            base.OnOk();
        }

        private void AddNamespaceItem(string nsItem)
        {
            this.Namespaces.Add(nsItem);
        }

        #endregion
    }
}
