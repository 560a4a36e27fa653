using System.Reflection;
using Caliburn.Micro;
using Norlevex.Launcher.Properties;
using System.Text.RegularExpressions;
using AppSupport;

namespace Norlevex.Launcher.ViewModels
{
    /// <summary>
    /// AboutBox ViewModel
    /// </summary>
    public class AboutBoxViewModel : Screen
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public AboutBoxViewModel()
        {
            DisplayName = Resources.AboutBoxTitle;
        }

        /// <summary>
        /// Returns the formatted version of the executing assembly.
        /// </summary>
        public string VersionInfo
        {
            get
            {
                // Resources.Version must hold a {0} placeholder, which receives the assembly
                // version such as 1.2.0.0.
                return string.Format(Resources.Version, Assembly.GetExecutingAssembly().GetName().Version);
            }

        }

        private string _licensedToCompany;
        /// <summary>
        /// The Company to whom this product is licensed.
        /// </summary>
        public string LicensedToCompany
        {
            get { return _licensedToCompany; }
            set
            {
                // Skipping equal values avoids raising PropertyChanged when the license text is
                // parsed again with the same content.
                if (string.Equals(_licensedToCompany, value))
                    return;

                _licensedToCompany = value;
                NotifyOfPropertyChange(() => LicensedToCompany);
            }
        }

        private string _licensedToName;
        /// <summary>
        /// The name of the person to whom this product is licensed.
        /// </summary>
        public string LicensedToName
        {
            get { return _licensedToName; }
            set
            {
                if (string.Equals(_licensedToName, value))
                    return;

                _licensedToName = value;
                NotifyOfPropertyChange(() => LicensedToName);
            }
        }

        private string _licensedToEmail;
        /// <summary>
        /// The e-mail address of the licensee.
        /// </summary>
        public string LicensedToEmail
        {
            get { return _licensedToEmail; }
            set
            {
                if (string.Equals(_licensedToEmail, value))
                    return;

                _licensedToEmail = value;
                NotifyOfPropertyChange(() => LicensedToEmail);
            }
        }

        private string _licensedToPhone;
        /// <summary>
        /// The phone number of the licensee.
        /// </summary>
        public string LicensedToPhone
        {
            get { return _licensedToPhone; }
            set
            {
                if (string.Equals(_licensedToPhone, value))
                    return;

                _licensedToPhone = value;
                NotifyOfPropertyChange(() => LicensedToPhone);
            }
        }

        private string _licensedToCountry;
        /// <summary>
        /// The country of the licensee.
        /// </summary>
        public string LicensedToCountry
        {
            get { return _licensedToCountry; }
            set
            {
                if (string.Equals(_licensedToCountry, value))
                    return;

                _licensedToCountry = value;
                NotifyOfPropertyChange(() => LicensedToCountry);
            }
        }

        /// <summary>
        /// Tries to close the AboutBox
        /// </summary>
        public void Close()
        {
            // Closes with a false dialog result; the about box never reports acceptance.
            TryClose(false);
        }

        /// <summary>
        /// Fills the licensee properties from the given license text.
        /// </summary>
        /// <param name="licenseText">The license text to parse</param>
        internal void ParseLicenseText(string licenseText)
        {
            // The pattern and group names come from the string table, so the groups this method
            // reads must be defined by that pattern.
            var regex = new Regex(StringTable2.GetString(5709));
            // A null licenseText makes Match throw ArgumentNullException before any property is
            // changed.
            var match = regex.Match(licenseText);
            // Regex group indexers never return null; an unknown name or a failed match gives an
            // unsuccessful group whose Value is empty, so every property ends up empty rather than
            // null.
            LicensedToCompany = match.Groups[StringTable2.GetString(5935)]?.Value;
            LicensedToName = match.Groups[StringTable2.GetString(5950)]?.Value;
            LicensedToEmail = match.Groups[StringTable2.GetString(5959)]?.Value;
            LicensedToPhone = match.Groups[StringTable2.GetString(5970)]?.Value;
            LicensedToCountry = match.Groups[StringTable2.GetString(5981)]?.Value;
        }
    }
}
