using System.Windows.Controls;

namespace Norlevex.Launcher.Views
{
    /// <summary>
    /// Interaction logic for ContentBrowserView.xaml
    /// </summary>
    public partial class ContentBrowserView : UserControl
    {
        public ContentBrowserView()
        {
            InitializeComponent();
        }
    }
}
