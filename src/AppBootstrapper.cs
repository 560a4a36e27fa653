/*
 * Starts the program through Caliburn.Micro. Configure registers one window manager, one event
 * aggregator and one shell view model in a type-keyed dictionary, and GetInstance answers every
 * IoC lookup from it. At startup, a shell without a licence first shows the modal licence dialog.
 * If no evaluation days remain after that dialog, the application shuts down instead of opening
 * the shell.
 */
namespace Norlevex.Launcher
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Caliburn.Micro;
    using Norlevex.Launcher.Properties;
    using Norlevex.Launcher.ViewModels;
    using Norlevex.License;

    /// <summary>
    /// Starts the program: shows the licence dialog when there is no licence, then the shell, or
    /// shuts down when the evaluation period is over.
    /// </summary>
    public class AppBootstrapper : BootstrapperBase
    {
        /// <summary>
        /// Holds one shared instance per service type, filled in Configure.
        /// </summary>
        private readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        public AppBootstrapper()
        {
            this.Initialize();
        }

        protected override void Configure()
        {
            // Caliburn's UI-thread actions run synchronously on the WPF dispatcher.
            Execute.SetUIThreadMarshaller(action => Application.Current.Dispatcher.Invoke(action));
            var eventAggregator = new EventAggregator();
            this.instances[typeof(IWindowManager)] = new WindowManager();
            this.instances[typeof(IEventAggregator)] = eventAggregator;
            this.instances[typeof(ShellViewModel)] = new ShellViewModel(eventAggregator);
        }

        protected override object GetInstance(Type service, string key)
        {
            // An unregistered type throws KeyNotFoundException, and the key argument is not used.
            return this.instances[service];
        }

        protected override void OnStartup(object sender, StartupEventArgs e)
        {
            if (!IoC.Get<ShellViewModel>().HasLicense)
            {
                IoC.Get<IWindowManager>().ShowDialog(new LicenseManagerViewModel());
                if (LicenseManager.Instance.RemainingEvaluationInDays == 0)
                {
                    Application.Current.Shutdown();
                    return;
                }
            }

            Application.Current.ShutdownMode = ShutdownMode.OnLastWindowClose;
            this.DisplayRootViewFor<ShellViewModel>();
        }

        protected override void OnUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            Mouse.OverrideCursor = null;
            MessageBox.Show(e.Exception.Message, Resources.ErrorBoxTitle, MessageBoxButton.OK, MessageBoxImage.Error);
            // Marked handled so the application keeps running after the message box.
            e.Handled = true;
        }
    }
}
