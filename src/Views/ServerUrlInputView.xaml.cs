using System.Windows.Controls;

namespace Norlevex.Launcher.Views
{
    /// <summary>
    /// Interaction logic for ServerUrlInputView.xaml
    /// </summary>
    public partial class ServerUrlInputView : UserControl
    {
        public ServerUrlInputView()
        {
            InitializeComponent();
        }
    }
}
