using System.Windows.Controls;

namespace Norlevex.Launcher.Views
{
    /// <summary>
    /// Interaction logic for PackageView.xaml
    /// </summary>
    public partial class PackageView : UserControl
    {
        public PackageView()
        {
            // Builds the element tree from the XAML; named elements are null before this call.
            InitializeComponent();
        }
    }
}
