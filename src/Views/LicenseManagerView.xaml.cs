using System.Windows;


namespace Norlevex.Launcher.Views
{
    /// <summary>
    /// Interaction logic for LicenseManagerView.xaml
    /// </summary>
    public partial class LicenseManagerView : Window
    {
        public LicenseManagerView()
        {
            // Sets ContentHost as window content; Caliburn.Micro binds x:Name to view model
            // members.
            InitializeComponent();
        }
    }
}
