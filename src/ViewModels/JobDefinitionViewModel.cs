/*
 * Presents an editable job definition as a tree node with one step view model per step, reporting
 * a change whenever any step has one. Property changes on the selected step are re-raised as
 * JobStepCommands notifications. Undo rebuilds the steps from the stored definition, while Apply
 * builds a definition from the steps, sends it to the active server and rebuilds from it.
 */
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Norlevex.DataModel;

namespace Norlevex.Launcher.ViewModels
{
    public class JobDefinitionViewModel : TreeNodeViewModel
    {
        private JobDefinition _jobDefinition;
        private JobStepDefinitionViewModel _selectedJobStep;

        public JobDefinitionViewModel(BaseClass dataObject) : base(dataObject)
        {
            ImageKey = ImageKeys.JobIcon;
            CanChange = true;

            SetJobDefinition(dataObject);   
        }

        private void SetJobDefinition(BaseClass dataObject)
        {
            _jobDefinition = dataObject as JobDefinition;
            // Clearing first lets Undo and Apply rebuild instead of appending a second set of
            // steps.
            Children.Clear();
            _jobDefinition.Steps.ToList().ForEach(CreateChildrenNode);
            // With no steps, the previous selection is left as it was.
            if (Children.Any()) SelectedJobStep = Children.First() as JobStepDefinitionViewModel;
        }

        public JobStepDefinitionViewModel SelectedJobStep
        {
            get
            {
                return _selectedJobStep;
            }
            set
            {
                if (_selectedJobStep == value) return;
                // Unhooking the old step stops a deselected step from raising JobStepCommands.
                if (_selectedJobStep != null) _selectedJobStep.PropertyChanged -= OnSelectedStepChanged;
                _selectedJobStep = value;
                if (_selectedJobStep != null) _selectedJobStep.PropertyChanged += OnSelectedStepChanged;
                NotifyOfPropertyChange("JobStepCommands");
            }
        }

        private void OnSelectedStepChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyOfPropertyChange("JobStepCommands");
        }

        public override bool IsChanged => Children.Any(c => c.IsChanged);

        public override async Task Undo()
        {
            // Fresh step view models are built from the stored _jobDefinition, so edits are
            // dropped.
            SetJobDefinition(_jobDefinition);
            Refresh();
        }

        public override async Task Apply()
        {
            SetBusyStatus(true);
            try
            {
                var jd = BuildDefinition();
                // If UpdateJob throws, the edited steps stay and the finally block still clears
                // the busy status.
                await ApplicationContext.ActiveServer.UpdateJob(jd);
                SetJobDefinition(jd);
                Refresh();
            }
            finally
            {
                SetBusyStatus(false);
            }
        }

        private JobDefinition BuildDefinition()
        {
            // Only the name and search path come from the stored definition, and the steps come
            // from the children in order.
            var jd = new JobDefinition(_jobDefinition.DefaultName, _jobDefinition.SearchPath);
            foreach (var vm in Children)
            {
                jd.Steps.Add((vm as JobStepDefinitionViewModel).ToJobStepDefinition());
            }
            return jd;
        }

        private void CreateChildrenNode(JobStepDefinition jsd)
        {
            Children.Add(TreeNodeFactory.CreateTreeNodeViewModel(jsd, null));
        }
    }
}
