/*
 * Code-behind for a WPF user control whose layout is declared entirely in its XAML.
 */
using System.Windows.Controls;

namespace Norlevex.Launcher.Views
{
    /// <summary>
    /// Interaction logic for LicenseManagerMainView.xaml
    /// </summary>
    public partial class LicenseManagerMainView : UserControl
    {
        public LicenseManagerMainView()
        {
            // Builds the control's content from the XAML; without this call the control renders
            // empty.
            InitializeComponent();
        }
    }
}
