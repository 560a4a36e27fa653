using System.Windows.Controls;

namespace Norlevex.Launcher.Views
{
    /// <summary>
    /// Interaction logic for DownloadInstallerView.xaml
    /// </summary>
    public partial class DownloadInstallerView : UserControl
    {
        public DownloadInstallerView()
        {
            InitializeComponent();
        }
    }
}
