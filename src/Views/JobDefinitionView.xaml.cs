using System.Windows.Controls;

namespace Norlevex.Launcher.Views
{
    /// <summary>
    /// Interaction logic for JobDefinitionView.xaml
    /// </summary>
    public partial class JobDefinitionView : UserControl
    {
        public JobDefinitionView()
        {
            InitializeComponent();
        }
    }
}
