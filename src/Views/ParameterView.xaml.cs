using System.Windows.Controls;

namespace Norlevex.Launcher.Views
{
    /// <summary>
    /// Interaction logic for ParameterView.xaml
    /// </summary>
    public partial class ParameterView : UserControl
    {
        public ParameterView()
        {
            // Creates ContentHost; Caliburn.Micro binds it by name to a view model member.
            InitializeComponent();
        }
    }
}
