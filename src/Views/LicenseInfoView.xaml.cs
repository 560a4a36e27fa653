using System.Windows.Controls;

namespace Norlevex.Launcher.Views
{
    /// <summary>
    /// Interaction logic for LicenseInfoView.xaml
    /// </summary>
    public partial class LicenseInfoView : UserControl
    {
        public LicenseInfoView()
        {
            // Builds the element tree from the XAML; named elements are null before this call.
            InitializeComponent();
        }
    }
}
