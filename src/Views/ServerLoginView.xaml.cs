using System.Windows;
using System.Windows.Controls;
using Norlevex.Launcher.ViewModels;

namespace Norlevex.Launcher.Views
{
    /// <summary>
    /// Interaction logic for ServerLoginView.xaml; a PasswordBox cannot be bound, so its text is
    /// copied to and from the model here.
    /// </summary>
    public partial class ServerLoginView : UserControl
    {
        public ServerLoginView()
        {
            InitializeComponent();
        }

        private void OnPasswordLoaded(object sender, RoutedEventArgs e)
        {
            PasswordInput.Password = ((ServerLoginViewModel)DataContext).Password ?? string.Empty;
        }

        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            ((ServerLoginViewModel)DataContext).Password = PasswordInput.Password;
        }
    }
}
