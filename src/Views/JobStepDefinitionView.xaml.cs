using System.Windows.Controls;

namespace Norlevex.Launcher.Views
{
    /// <summary>
    /// Interaction logic for JobStepDefinitionView.xaml
    /// </summary>
    public partial class JobStepDefinitionView : UserControl
    {
        public JobStepDefinitionView()
        {
            // Loads the XAML, so StepScroller and StepContent stay null until this call returns.
            InitializeComponent();
        }
    }
}
