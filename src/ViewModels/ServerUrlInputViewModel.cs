/*
 * Backs a dialog for entering the server address, prefilled from the saved configuration when the
 * dialog initializes.
 */
namespace Norlevex.Launcher.ViewModels
{
    using Norlevex.Launcher.Properties;

    public class ServerUrlInputViewModel : DialogViewModel
    {
        #region Fields

        private string serverUrl;

        #endregion

        #region Constructors and Destructors

        public ServerUrlInputViewModel()
        {
        }

        #endregion

        #region Public Properties

        public string ServerUrl
        {
            get
            {
                return this.serverUrl;
            }
            set
            {
                // No notification is raised when the same text is assigned again.
                if (string.Equals(this.serverUrl, value))
                {
                    return;
                }

                this.serverUrl = value;
                this.NotifyOfPropertyChange(() => this.ServerUrl);
            }
        }

        #endregion

        #region Methods

        protected override void OnInitialize()
        {
            // The title is set before the base initialization runs.
            this.DisplayName = Resources.ServerUrlInputWindowTitle;

            base.OnInitialize();

            // Runs after base.OnInitialize and goes through the setter, so a differing saved
            // address raises a change notification. This class only reads the configuration and
            // never writes the address back.
            this.ServerUrl = ApplicationContext.Configuration.ServerUrl;
        }

        #endregion
    }
}
