using System.Windows.Controls;

namespace Norlevex.Launcher.Views
{
    /// <summary>
    /// Interaction logic for AddParameterView.xaml
    /// </summary>
    public partial class AddParameterView : UserControl
    {
        public AddParameterView()
        {
            InitializeComponent();
        }
    }
}
