/*
 * Hosts the license manager screen with a resource-defined title and holds one
 * LicenseInfoViewModel.
 */
using Caliburn.Micro;
using Norlevex.Launcher.Properties;

namespace Norlevex.Launcher.ViewModels
{
    public class LicenseManagerViewModel : Conductor<PropertyChangedBase>.Collection.OneActive
    {
        private LicenseInfoViewModel _licenseInfo;

        public LicenseManagerViewModel()
        {
            DisplayName = Resources.LicenseManagerViewTitle;
        }

        protected override void OnInitialize()
        {
            // The info view model is created here instead of in the constructor, so LicenseInfo
            // stays null until the screen is initialized.
            LicenseInfo = new LicenseInfoViewModel();
        }

        public LicenseInfoViewModel LicenseInfo
        {
            get
            {
                return _licenseInfo;
            }
            set
            {
                // Assigning this raises no change notification.
                _licenseInfo = value;
            }
        }

    }

}
