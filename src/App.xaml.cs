using System.Windows;

namespace Norlevex.Launcher
{
    /// <summary>
    /// Interaction logic for App.xaml; the bootstrapper starts the program.
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            new AppBootstrapper();
        }
    }
}
