using System.Windows.Controls;

namespace Norlevex.Launcher.Views
{
    /// <summary>
    /// Interaction logic for ParameterValueView.xaml
    /// </summary>
    public partial class ParameterValueView : UserControl
    {
        public ParameterValueView()
        {
            // Builds the element tree from the XAML; named elements are null before this call.
            InitializeComponent();
        }
    }
}
