/*
 * Presents one job step definition as an editable tree node whose children are parameter view
 * models built from its parameters. The stored definition is the baseline: IsChanged compares the
 * children against it, Undo rebuilds the children from it, and Apply sends an edited copy to the
 * active server and then makes that copy the new baseline. Only the selected parameter is
 * subscribed to, so its property changes re-raise IsChanged on this node.
 */
using System.Linq;
using Norlevex.DataModel;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Norlevex.Launcher.ViewModels
{
    public class JobStepDefinitionViewModel : TreeNodeViewModel
    {
        private JobStepDefinition _jobStepDefinition;
        private ParameterViewModel _selectedParameter;

        public JobStepDefinitionViewModel(BaseClass dataObject) : base(dataObject)
        {
            ImageKey = ImageKeys.ReportIcon;
            CanChange = true;
            SetJobStepDefinition(dataObject);
        }

        /// <summary>
        /// Rebuilds all children from the given definition and selects the first one. The argument
        /// must be a JobStepDefinition, otherwise the cast gives null and reading Parameters fails.
        /// </summary>
        private void SetJobStepDefinition(BaseClass jobStepTarget)
        {
            _jobStepDefinition = jobStepTarget as JobStepDefinition;
            // Clearing first keeps repeated calls from Undo and Apply from duplicating nodes.
            Children.Clear();
            if (_jobStepDefinition.Parameters.Any())
                _jobStepDefinition.Parameters.ForEach(par => Children.Add(TreeNodeFactory.CreateTreeNodeViewModel(par, _jobStepDefinition.JobStepPath)));
            // This is null when there are no parameters, and setting it also rewires the change
            // subscription.
            SelectedParameter = Children.FirstOrDefault() as ParameterViewModel;
        }

        public ParameterViewModel SelectedParameter 
        {
            get { return _selectedParameter; }
            set
            {
                // Skipping an equal value avoids subscribing the same handler twice.
                if (Equals(_selectedParameter, value))
                    return;
                // The old selection is unsubscribed before the new one is hooked, so only the
                // current selection notifies this node.
                if (_selectedParameter != null)
                    _selectedParameter.PropertyChanged -= OnParameterViewModelPropertyChanged;
                _selectedParameter = value;
                if (_selectedParameter != null)
                    _selectedParameter.PropertyChanged += OnParameterViewModelPropertyChanged;
                NotifyOfPropertyChange(() => SelectedParameter);
            }
        }

        private void OnParameterViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyOfPropertyChange(() => IsChanged);
        }

        public override bool IsChanged
        {
            get
            {
                // Removing or adding a parameter also counts as a change. For example, with 3
                // stored parameters and 2 unchanged children, this is true because 2 != 3.
                return Children.Any(t => t.IsChanged) || Children.Count != _jobStepDefinition.Parameters.Count;
            }
        }

        public override async Task Undo()
        {
            // The stored definition stays unchanged during edits, so rebuilding from it discards
            // every child edit.
            SetJobStepDefinition(_jobStepDefinition);
            Refresh();
        }

        public override async Task Apply()
        {
            // The copy is built from the children before the busy state is set.
            var jobStepDefinition = ToJobStepDefinition();
            SetBusyStatus(true);
            try
            {
                await ApplicationContext.ActiveServer.UpdateJobStep(jobStepDefinition);
                // This runs only after the server update succeeds, so the sent copy becomes the
                // new baseline. If the update throws, the old baseline and the edits remain.
                SetJobStepDefinition(jobStepDefinition);
                Refresh();
            }
            finally
            {
                SetBusyStatus(false);
            }
        }

        public JobStepDefinition ToJobStepDefinition()
        {
            var jsDef = new JobStepDefinition(_jobStepDefinition.DefaultName, _jobStepDefinition.SearchPath) { JobStepPath = _jobStepDefinition.JobStepPath };
            foreach (var parameterViewModel in Children)
                jsDef.Parameters.Add((parameterViewModel as ParameterViewModel).ToParameter());
            return jsDef;
        }
    }
}
