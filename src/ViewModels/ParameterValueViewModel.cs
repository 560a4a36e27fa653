/*
 * Edits the use value, display value and inclusive flag of one ParameterValue. The original is
 * kept as a baseline so IsChanged can report whether the edited fields differ from it.
 */
using Norlevex.DataModel;
using Caliburn.Micro;
using System.Threading.Tasks;

namespace Norlevex.Launcher.ViewModels
{
    public class ParameterValueViewModel : Screen, ITrackChanges
    {
        private ParameterValue _parameterValue;
        private string _useValue;
        private string _displayValue;
        private bool _inclusive;

        public ParameterValueViewModel(ParameterValue parameterValue)
        {
            SetParameterValue(parameterValue);
        }

        /// <summary>
        /// Replaces the baseline and copies its fields into the editable properties. Each setter
        /// raises its own notification and an IsChanged notification only when the value actually
        /// differs.
        /// </summary>
        public void SetParameterValue(ParameterValue parameterValue)
        {
            _parameterValue = parameterValue;
            UseValue = parameterValue.Use;
            DisplayValue = parameterValue.Display;
            Inclusive = parameterValue.Inclusive;
        }

        public string UseValue 
        {
            get { return _useValue; }
            set
            {
                // The static string.Equals also handles null on either side, so a null value equal
                // to the current one is ignored.
                if (string.Equals(_useValue, value))
                    return;
                _useValue = value;
                NotifyOfPropertyChange(() => UseValue);
                NotifyOfPropertyChange(() => IsChanged);
            }
        }

        public string DisplayValue 
        {
            get { return _displayValue; }
            set
            {
                if (string.Equals(_displayValue, value))
                    return;
                _displayValue = value;
                NotifyOfPropertyChange(() => DisplayValue);
                NotifyOfPropertyChange(() => IsChanged);
            }
        }

        public bool Inclusive
        {
            get { return _inclusive; }
            set
            {
                if (_inclusive == value)
                    return;
                _inclusive = value;
                NotifyOfPropertyChange(() => Inclusive);
                NotifyOfPropertyChange(() => IsChanged);
            }
        }

        public bool IsChanged
        {
            get
            {
                // Builds a new ParameterValue from the current fields and compares it with the
                // baseline through ParameterValue.Equals, so the result follows that type's idea
                // of equality.
                return !new ParameterValue(UseValue, DisplayValue, Inclusive).Equals(_parameterValue);
            }
        }

        public bool CanChange
        {
            get { return true; }
        }

        public Task Undo()
        {
            // Returns a completed task without touching the values or the baseline.
            return Task.FromResult(0);
        }

        public Task Apply()
        {
            // Returns a completed task, so the baseline stays the same and IsChanged is
            // unaffected.
            return Task.FromResult(0);
        }
    }

}
