using Norlevex.Launcher.Properties;

namespace Norlevex.Launcher.ViewModels
{
    /// <summary>
    /// Add Parameter dialog ViewModel
    /// </summary>
    public class AddParameterViewModel : DialogViewModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public AddParameterViewModel()
        {
            DisplayName = Resources.AddParameterValueWindowTitle;
        }

        /// <summary>
        /// Holds the value used internally, which may differ from the text the user sees in
        /// DisplayValue.
        /// </summary>
        private string _valueToUse;
        /// <summary>
        /// The value that will internally used instead of the displayed one
        /// </summary>
        public string UseValue
        {
            get { return _valueToUse; }
            set
            {
                // Ordinal comparison; values differing only in case still count as a change and
                // raise notification.
                if (string.Equals(_valueToUse, value))
                    return;
                _valueToUse = value;
                NotifyOfPropertyChange(() => UseValue);
            }
        }

        private string _displayValue;
        /// <summary>
        /// The value that will be displayed in the UI
        /// </summary>
        public string DisplayValue
        {
            get { return _displayValue; }
            set
            {
                if (string.Equals(_displayValue, value))
                    return;
                _displayValue = value;
                NotifyOfPropertyChange(() => DisplayValue);
            }
        }

        private bool _inclusive;
        /// <summary>
        /// Whether the range is inclusive or exlusive
        /// </summary>
        public bool Inclusive
        {
            get { return _inclusive; }
            set
            {
                // Notifies only on a real change, so bindings are not refreshed when the check box
                // is set to its current state.
                if (_inclusive == value)
                    return;
                _inclusive = value; 
                NotifyOfPropertyChange(() => Inclusive);
            }
        }
    }
}
