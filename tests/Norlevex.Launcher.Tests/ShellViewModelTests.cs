/*
 * Each test builds a ShellViewModel over a new Caliburn.Micro EventAggregator after the
 * constructor resets the static IoC and ApplicationContext state. One test follows a status
 * message from the aggregator to the status bar. The other walks the licence, logon and reload
 * flags, then records the busy-cursor states with UiThreadRecorder.
 */
namespace Norlevex.Launcher.Tests
{
    using System.Threading.Tasks;
    using Caliburn.Micro;
    using Norlevex.Events;
    using Norlevex.Launcher.ViewModels;
    using Xunit;

    // ShellViewModel.LogOn names MessageBox, which Mono cannot load, so these tests stay on the
    // shell's paths that use no WPF.
    public class ShellViewModelTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so these statics are reset before every test
        /// and no server or configuration leaks from one test into the next.
        /// </summary>
        public ShellViewModelTests()
        {
            IoC.GetInstance = (service, key) => null;
            ApplicationContext.ActiveServer = null;
            ApplicationContext.Configuration = Configuration.Load(TestFiles.NewPath());
        }

        [Fact]
        public void StatusMessagePublishedToTheShellsAggregatorReachesTheStatusBar()
        {
            var eventAggregator = new EventAggregator();
            var shell = new ShellViewModel(eventAggregator);

            eventAggregator.PublishOnUIThread(new StatusMessageEventArgs("Connecting"));

            Assert.Equal("Connecting", shell.StatusViewModel.StatusMessage);
        }

        [Fact]
        public async Task StartsUnlicensedAndAnonymousConnectionReplacesLogOn()
        {
            ApplicationContext.Configuration.ServerUrl = "http://localhost:1/";
            var shell = new ShellViewModel(new EventAggregator());
            Assert.False(shell.HasLicense);
            Assert.True(shell.CanLogOn);
            Assert.False(shell.CanReloadContent);

            shell.ToggleAnonymous();

            Assert.True(shell.UseAnonymousConnection);
            Assert.False(shell.CanLogOn);
            Assert.True(shell.CanReloadContent);

            // The test expects that reloading with an address that is not a URL leaves
            // ActiveServer null, while the busy cursor is still turned on and then off.
            ApplicationContext.Configuration.ServerUrl = "no server address";
            using (var ui = new UiThreadRecorder())
            {
                await shell.ReloadContent();

                Assert.Null(ApplicationContext.ActiveServer);
                Assert.Equal(new[] { true, false }, ui.BusyStates);
            }
        }
    }
}
