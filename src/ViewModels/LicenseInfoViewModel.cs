/*
 * Exposes read-only evaluation figures for display. It reads the remaining days from the shared
 * LicenseManager instance and formats them with a fixed 30-day maximum into a resource string.
 */
using Norlevex.License;
using Caliburn.Micro;
using Norlevex.Launcher.Properties;
using System;

namespace Norlevex.Launcher.ViewModels
{
    public class LicenseInfoViewModel : PropertyChangedBase
    {
        private LicenseManager _licenseManager;

        public LicenseInfoViewModel()
        {
            _licenseManager = LicenseManager.Instance;
        }

        public int MaxEvaluationPeriod
        {
            get
            {
                return 30;
            }
        }

        public int RemainingEvaluationTime
        {
            get
            {
                // Read on every access, not cached, so callers see the manager's current value.
                return _licenseManager.RemainingEvaluationInDays;
            }
        }

        public string LicenseEvaluationInfo
        {
            get
            {
                // The remaining days fill the format's first placeholder and the maximum fills the
                // second.
                return String.Format(Resources.LicenseEvaluationInfoFormat, RemainingEvaluationTime, MaxEvaluationPeriod);
            }
        }
    }

}
