using System.Windows.Controls;

namespace Norlevex.Launcher.Views
{
    /// <summary>
    /// Interaction logic for AboutBoxView.xaml
    /// </summary>
    public partial class AboutBoxView : UserControl
    {
        public AboutBoxView()
        {
            InitializeComponent();
        }
    }
}
