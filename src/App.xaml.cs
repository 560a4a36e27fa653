using System.Windows;

namespace Norlevex.Launcher
{
    /// <summary>
    /// Interaction logic for App.xaml; the bootstrapper in its resources starts the program.
    /// </summary>
    public partial class App : Application
    {
    }
}
