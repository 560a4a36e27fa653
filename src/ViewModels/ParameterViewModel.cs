using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Norlevex.DataModel;
using Caliburn.Micro;

namespace Norlevex.Launcher.ViewModels
{
    /// <summary>
    ///     A parameter.
    /// </summary>
    public class ParameterViewModel : TreeNodeViewModel, IEquatable<ParameterViewModel>
    {
        /// <summary>
        ///     The data object.
        /// </summary>
        private Parameter dataObject;
        /// <summary>
        ///     The selected value.
        /// </summary>
        private ParameterValueViewModel selectedValue;
        /// <summary>
        ///     The job step definition path.
        /// </summary>
        private string jobStepDefinitionPath;

        /// <summary>
        ///     The parameter values.
        /// </summary>
        private ObservableCollection<ParameterValueViewModel> parameterValues = new ObservableCollection<ParameterValueViewModel>();
        /// <summary>
        ///     The add parameter view model.
        /// </summary>
        private Lazy<AddParameterViewModel> addParameterViewModel = new Lazy<AddParameterViewModel>();
        /// <summary>
        ///     The window manager.
        /// </summary>
        private readonly IWindowManager windowManager = IoC.Get<IWindowManager>();

        /// <summary>
        ///     Initializes a new instance of the <see cref="ParameterViewModel">parameter view model</see>
        ///     class.
        /// </summary>
        /// <param name="dataObject">
        ///     The data object.
        /// </param>
        /// <param name="jobStepDefinitionPath">
        ///     The job Step Definition path
        /// </param>
        public ParameterViewModel(BaseClass dataObject, string jobStepDefinitionPath)
            : base(dataObject)
        {
            this.ImageKey = ImageKeys.ParameterIcon;
            this.CanChange = true;
            this.jobStepDefinitionPath = jobStepDefinitionPath;
            this.SetNewDataObject(dataObject);
        }

        /// <summary>
        ///     Sets the new data object.
        /// </summary>
        /// <param name="obj">
        ///     The object.
        /// </param>
        private void SetNewDataObject(BaseClass obj)
        {
            // The cast yields null for anything but a Parameter, and the next lines then
            // dereference it, so callers must pass a Parameter.
            this.dataObject = obj as Parameter;

            // Clearing first keeps values from a previous load or apply from piling up on reload.
            this.parameterValues.Clear();
            // Each value is wrapped in a new view model built from the Parameter's Values, so
            // later edits go to these wrappers and the Parameter keeps the last loaded or applied
            // state that Undo restores.
            this.dataObject.Values.ForEach(value => this.parameterValues.Add(new ParameterValueViewModel(value)));
            // The selection is reset to the first value, or null when the parameter has no values.
            this.SelectedValue = this.parameterValues.FirstOrDefault();
        }

        /// <summary>
        ///     Gets or sets the selected value.
        /// </summary>
        public ParameterValueViewModel SelectedValue
        {
            get
            {
                return this.selectedValue;
            }
            set
            {
                if (this.selectedValue == value)
                {
                    return;
                }

                // Only the selected value is watched, so edits to other values raise no IsChanged
                // notice until one of them is selected.
                if (this.selectedValue != null)
                {
                    this.selectedValue.PropertyChanged -= this.OnParameterValuePropertyChanged;
                }

                this.selectedValue = value;

                if (this.selectedValue != null)
                {
                    this.selectedValue.PropertyChanged += this.OnParameterValuePropertyChanged;
                }
                // Selection alone changes nothing saved; the notice lets bindings re-read
                // IsChanged for the newly watched value.
                this.NotifyOfPropertyChange("IsChanged");
            }
        }

        /// <summary>
        ///     Handles the on parameter value property changed event.
        /// </summary>
        /// <param name="sender">
        ///     Source of the message.
        /// </param>
        /// <param name="e">
        ///     Event information describing the event.
        /// </param>
        private void OnParameterValuePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.NotifyOfPropertyChange("IsChanged");
        }

        /// <summary>
        ///     Removes the value.
        /// </summary>
        public void RemoveValue()
        {
            if (this.SelectedValue != null)
            {
                this.ParameterValues.Remove(this.SelectedValue);
                // The first remaining value becomes selected, or null once the list is empty,
                // which makes further RemoveValue calls do nothing.
                this.SelectedValue = this.ParameterValues.FirstOrDefault();
                this.Refresh();
            }
        }

        /// <summary>
        ///     Adds a value.
        /// </summary>
        public void AddValue()
        {
            // The same dialog view model is reused on every call, so fields entered last time may
            // still be filled when it opens again.
            AddParameterViewModel dialog = this.addParameterViewModel.Value;
            this.windowManager.ShowDialog(dialog, null, null);
            // Only a confirmed dialog adds a value; the new value is not selected.
            if (dialog.Result)
            {
                var pv = new ParameterValue(dialog.UseValue, dialog.DisplayValue, dialog.Inclusive);
                this.ParameterValues.Add(new ParameterValueViewModel(pv));
                this.NotifyOfPropertyChange("IsChanged");
            }
        }
        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="parameterViewModel">An object to compare with this object.</param>
        /// <returns>
        ///    true if the current object is equal to the <paramref name="parameterViewModel" /> parameter; otherwise, false.
        /// </returns>
        bool IEquatable<ParameterViewModel>.Equals(ParameterViewModel parameterViewModel)
        {
            if (parameterViewModel == null)
            {
                return false;
            }
            // Equality rests on DisplayName alone, so two parameters with the same name but
            // different values compare equal.
            return string.Equals(parameterViewModel.DisplayName, this.DisplayName);
        }

        /// <summary>
        /// Gets a value indicating whether this object is changed based on its state.
        /// </summary>
        /// <value>True if this object is changed, false if not.</value>
        public override bool IsChanged
        {
            get
            {
                // A value counts as changed when its own wrapper reports so; removing and adding
                // shows up through the comparison of all values below.
                if (this.parameterValues.Any(v => v.IsChanged))
                {
                    return true;
                }
                // The current values are compared in order with the stored ones, so removing one
                // value and adding another counts as a change even when the count stays equal.
                return !this.ToParameter().Values.SequenceEqual(this.dataObject.Values);
            }
        }

        /// <summary>
        ///     Gets the parameter values.
        /// </summary>
        public ObservableCollection<ParameterValueViewModel> ParameterValues
        {
            get
            {
                return this.parameterValues;
            }
        }

        /// <summary>
        ///     Undoes this object and rolls back all the changes.
        /// </summary>
        /// <returns>
        ///     A Task.
        /// </returns>
        public override async Task Undo()
        {
            // Reloading from the stored Parameter drops every unsaved add, remove and edit.
            this.SetNewDataObject(this.dataObject);
            this.Refresh();
        }

        /// <summary>
        ///     Applies the changes done to the object.
        /// </summary>
        public override async Task Apply()
        {
            // The busy flag is cleared however the server call ends.
            this.SetBusyStatus(true);
            try
            {
                Parameter parameter = this.ToParameter();
                await ApplicationContext.ActiveServer.UpdateParameter(this.jobStepDefinitionPath, parameter);
                // The sent Parameter becomes the new baseline, so IsChanged reads false after a
                // successful apply.
                this.SetNewDataObject(parameter);
                this.Refresh();
            }
            finally
            {
                this.SetBusyStatus(false);
            }
        }

        /// <summary>
        /// To the parameter.
        /// </summary>
        /// <returns>A parameter object.</returns>
        public Parameter ToParameter()
        {
            // Only the name, search path and values are copied into the new Parameter; each value
            // is rebuilt so the result shares no value objects with the view models.
            var parameter = new Parameter(this.dataObject.DefaultName);
            parameter.SearchPath = this.dataObject.SearchPath;
            foreach (ParameterValueViewModel value in this.ParameterValues)
            {
                var pv = new ParameterValue(value.UseValue, value.DisplayValue, value.Inclusive);
                parameter.Values.Add(pv);
            }
            return parameter;
        }
    }
}
