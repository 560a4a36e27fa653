/*
 * Runs the launcher's server jobs end to end against a StandIn: logon and namespaces, anonymous
 * access, the content tree, report specifications, updates of parameters, job steps and jobs, and
 * the update check with its installer download. xUnit builds a new instance of the class for each
 * test, so each test gets its own StandIn and settings path. The constructor points IoC and the
 * shared ApplicationContext.Configuration at them, and Dispose clears
 * ApplicationContext.ActiveServer before stopping the StandIn. LoadStep and
 * ConfirmingWindowManager supply what the view models would otherwise get from the browser tree
 * and from a user at a dialog.
 */
namespace Norlevex.Launcher.Tests
{
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Threading.Tasks;
    using Caliburn.Micro;
    using Norlevex.Communication;
    using Norlevex.DataModel;
    using Norlevex.Launcher.ViewModels;
    using Xunit;

    // Each job against the stand-in server, through the view models as far as they run without
    // WPF; where a path reaches the busy cursor (WPF), through CognosServer as the view model calls it.
    // The failure cases run the view models with UiThreadRecorder in the dispatcher's place.
    public class ServerJobsTests : System.IDisposable
    {
        /// <summary>
        /// Every test gets its own server, because xUnit builds the class anew for each test;
        /// Dispose stops it.
        /// </summary>
        private readonly StandIn standIn = new StandIn();
        /// <summary>
        /// A fresh path for each test, so values that one test saves through Configuration cannot
        /// reach another test.
        /// </summary>
        private readonly string settingsPath = TestFiles.NewPath();

        public ServerJobsTests()
        {
            // Any IoC request, whatever its type or key, gets this manager, so the add-value
            // dialog is answered as OK; the "Added" and "ADD" values in the parameter test come
            // from it.
            IoC.GetInstance = (service, key) => new ConfirmingWindowManager();
            // The configuration is static and shared; loading it from this test's path is what
            // lets the logon test read the saved values back with Configuration.Load.
            ApplicationContext.Configuration = Configuration.Load(this.settingsPath);
        }

        public void Dispose()
        {
            // ActiveServer is static, so clearing it keeps a later test from reaching a server
            // whose StandIn has been stopped here.
            ApplicationContext.ActiveServer = null;
            this.standIn.Dispose();
        }

        [Fact]
        public async Task LoginDialogOffersTheSavedNamespaceUntilTheServersAreLoaded()
        {
            ApplicationContext.Configuration.Namespace = "Partners";
            var login = new ServerLoginViewModel(new CognosServer(this.standIn.Url, false));

            // Before LoadNamespaces has run, the dialog lists only the saved namespace and selects
            // it, while the server itself offers two.
            Assert.Equal(new[] { "Partners" }, login.Namespaces);
            Assert.Equal("Partners", login.SelectedNamespace);
            Assert.Equal(new[] { "Corporate", "Partners" }, await new CognosServer(this.standIn.Url, false).GetNamespaces());

            // A StandIn disposed right away leaves a URL whose server has already stopped, so
            // loading namespaces from it fails.
            var stopped = new StandIn();
            stopped.Dispose();
            using (var ui = new UiThreadRecorder())
            {
                ui.Run(new ServerLoginViewModel(new CognosServer(stopped.Url, false)).LoadNamespaces);
                // LoadNamespaces goes on after Run returns, so the test waits until the error has
                // reached the recorder.
                StandIn.WaitFor(() => ui.Errors.Length == 1);

                Assert.IsType<HttpRequestException>(ui.Errors.Single());
                // The busy state is set and then cleared even though the load failed.
                Assert.Equal(new[] { true, false }, ui.BusyStates);
            }
        }

        [Fact]
        public async Task LogOnWithTheLoginDialogsValuesAndRefusalOfAWrongPassword()
        {
            var cognos = new CognosServer(this.standIn.Url, false);
            var refused = await Assert.ThrowsAsync<HttpRequestException>(() => cognos.LogOn("analyst", "wrong", "Corporate"));
            Assert.Contains("not valid", refused.Message);
            Assert.False(cognos.IsLoggedOn);
            // A refused logon leaves the server logged off, so content is refused as well.
            await Assert.ThrowsAsync<HttpRequestException>(() => cognos.LoadContent("Tabs/", true));

            var login = new ServerLoginViewModel(cognos) { Username = "analyst", Password = "analyst-password", SelectedNamespace = "Corporate" };
            // OnOk sets Result and saves the three values, which reloading the settings file
            // shows; the logon itself is then made here with the same values.
            login.OnOk();
            await cognos.LogOn(login.Username, login.Password, login.SelectedNamespace);

            Assert.True(login.Result);
            var stored = Configuration.Load(this.settingsPath);
            Assert.Equal(new[] { "analyst", "analyst-password", "Corporate" }, new[] { stored.Username, stored.Password, stored.Namespace });
            Assert.True(cognos.IsLoggedOn);
            Assert.NotEmpty(await cognos.LoadContent("Tabs/", true));

            await cognos.LogOff();
            Assert.False(cognos.IsLoggedOn);
            // After LogOff the server refuses content again, just as before the logon.
            await Assert.ThrowsAsync<HttpRequestException>(() => cognos.LoadContent("Tabs/", true));
        }

        [Fact]
        public async Task SwitchingToAnonymousLogsOffAndTheSampleStoreAllowsNoAnonymousContent()
        {
            var cognos = await this.standIn.LoggedOn();

            // Going anonymous logs off, and the sample store refuses anonymous readers with a
            // message naming that.
            await cognos.SwitchAnonymous(true);

            Assert.True(cognos.IsAnonymous);
            Assert.False(cognos.IsLoggedOn);
            var refused = await Assert.ThrowsAsync<HttpRequestException>(() => cognos.LoadContent("Tabs/", true));
            Assert.Contains("no anonymous access", refused.Message);
        }

        [Fact]
        public async Task ContentTreeIsBuiltFromTabsAndGrownWithoutDuplicates()
        {
            ApplicationContext.ActiveServer = await this.standIn.LoggedOn();
            var browser = new ContentBrowserViewModel();

            browser.LoadTree(await ApplicationContext.ActiveServer.LoadContent("Tabs/", true));

            // The top level holds the two nodes under Tabs, and the second of them is a package.
            Assert.Equal(new[] { "Sales", "Warehouse" }, browser.Tree.Select(n => n.Label));
            Assert.IsType<PackageViewModel>(browser.Tree[1]);
            var sales = browser.Tree[0];
            Assert.Equal(new[] { "Monthly", "Nightly Sales" }, sales.Children.Select(n => n.Label));
            // The job node comes with its two steps already in place, while the Monthly folder
            // stays empty until its parent loads its children.
            Assert.Equal(2, sales.Children[1].Children.Count);
            Assert.Empty(sales.Children[0].Children);

            // Loading Sales's children fills Monthly with its report; the second run must add
            // nothing that the first run added.
            await sales.LoadChildren();
            await sales.LoadChildren();

            Assert.Equal(new[] { "Revenue by Month" }, sales.Children[0].Children.Select(n => n.Label));
            Assert.IsType<ReportViewModel>(sales.Children[0].Children[0]);

            // With no active server, LoadChildren neither throws nor drops the node it already
            // has.
            ApplicationContext.ActiveServer = null;
            await sales.LoadChildren();
            Assert.Single(sales.Children[0].Children);
        }

        [Fact]
        public async Task ReportSpecificationIsLoadedEditedStoredAndReadBack()
        {
            var cognos = await this.standIn.LoggedOn();
            const string path = "Tabs/Sales/Monthly/Revenue by Month";
            var report = new ReportViewModel(await cognos.LoadReport(path));
            // Setting Specifications, as a load does, fills SpecificationsDocument and does not
            // count as a change.
            report.Specifications = (await cognos.LoadReport(report.SearchPath)).Specifications;
            Assert.StartsWith("<report name=\"Revenue by Month\">", report.SpecificationsDocument.Text);
            Assert.False(report.IsChanged);

            report.SpecificationsDocument.Text = "<report name=\"Revenue by Month\" />";

            // An edit to the document marks the report changed and is written straight through to
            // Specifications, which is what gets sent.
            Assert.True(report.IsChanged);
            Assert.Equal(report.SpecificationsDocument.Text, report.Specifications);
            await cognos.UpdateReport(new Report(report.DefaultName, report.SearchPath) { Specifications = report.Specifications });
            Assert.Equal("<report name=\"Revenue by Month\" />", (await cognos.LoadReport(path)).Specifications);
            // A path that the server lacks raises HttpRequestException.
            await Assert.ThrowsAsync<HttpRequestException>(() => cognos.LoadReport("Tabs/Sales/Missing"));

            ApplicationContext.ActiveServer = cognos;
            using (var ui = new UiThreadRecorder())
            {
                // Activating a report whose path is missing fails while it loads; the error
                // reaches the recorder, and busy goes on and then off.
                ui.Run(new ReportViewModel(new Report("Missing", "Tabs/Sales/Missing")).Activate);
                StandIn.WaitFor(() => ui.Errors.Length == 1);

                Assert.IsType<HttpRequestException>(ui.Errors.Single());
                Assert.Equal(new[] { true, false }, ui.BusyStates);
            }
        }

        [Fact]
        public async Task ParameterValuesAddedAndRemovedAreSentAndReadBack()
        {
            var cognos = await this.standIn.LoggedOn();
            var step = await this.LoadStep(cognos, 0);
            var region = step.SelectedParameter;
            Assert.Equal(new[] { "Europe", "North America", "Asia Pacific" }, region.ParameterValues.Select(v => v.DisplayValue));

            region.RemoveValue();
            Assert.True(region.IsChanged);
            region.AddValue();
            Assert.True(region.IsChanged);
            // Two removals and one addition leave "Asia Pacific" and the dialog's "Added", so the
            // removals took Europe and North America; IsChanged stays true throughout.
            region.RemoveValue();

            Assert.True(region.IsChanged);
            Assert.True(step.IsChanged);
            // The parameter is sent under its step's JobStepPath and then read back through a
            // freshly loaded step.
            await cognos.UpdateParameter(step.ToJobStepDefinition().JobStepPath, region.ToParameter());
            var values = (await this.LoadStep(cognos, 0)).SelectedParameter.ParameterValues;
            Assert.Equal(new[] { "Asia Pacific", "Added" }, values.Select(v => v.DisplayValue));
            Assert.Equal(new[] { "APAC", "ADD" }, values.Select(v => v.UseValue));
            // "Asia Pacific" keeps its stored Inclusive of false, while the added value has the
            // dialog's true.
            Assert.Equal(new[] { false, true }, values.Select(v => v.Inclusive));
        }

        [Fact]
        public async Task JobStepAndJobAreSentFromTheirViewModelsAndReadBack()
        {
            var cognos = await this.standIn.LoggedOn();
            var step = await this.LoadStep(cognos, 1);
            // The edit goes to the first of step 1's values, as the read-back of
            // ParameterValues[0] shows.
            step.SelectedParameter.SelectedValue.UseValue = "2024";
            Assert.True(step.IsChanged);

            await cognos.UpdateJobStep(step.ToJobStepDefinition());
            var stored = await this.LoadStep(cognos, 1);
            Assert.Equal("2024", stored.SelectedParameter.ParameterValues[0].UseValue);
            Assert.Equal("Tabs/Warehouse/Stock/Stock Levels", stored.ToJobStepDefinition().JobStepPath);

            // The job update carries this edit to step 1, which a fresh load of the step then
            // shows.
            stored.SelectedParameter.ParameterValues[1].DisplayValue = "Next year";
            var job = new JobDefinition("Nightly Sales", "Tabs/Sales/Nightly Sales");
            job.Steps.Add((await this.LoadStep(cognos, 0)).ToJobStepDefinition());
            job.Steps.Add(stored.ToJobStepDefinition());
            await cognos.UpdateJob(job);
            Assert.Equal("Next year", (await this.LoadStep(cognos, 1)).SelectedParameter.ParameterValues[1].DisplayValue);

            // Not logged on, the server refuses the updates.
            ApplicationContext.ActiveServer = new CognosServer(this.standIn.Url, false);
            using (var ui = new UiThreadRecorder())
            {
                await Assert.ThrowsAsync<HttpRequestException>(() => stored.Apply());
                await Assert.ThrowsAsync<HttpRequestException>(() => TreeNodeFactory.CreateTreeNodeViewModel(job).Apply());
                // Each failed Apply still sets busy and then clears it, so two calls record four
                // states.
                Assert.Equal(new[] { true, false, true, false }, ui.BusyStates);
            }
        }

        [Fact]
        public async Task UpdateCheckOffersTheVersionAndTheInstallerIsDownloaded()
        {
            // The update manager asks the StandIn's update address, which reports version 9.0.0.0.
            ApplicationContext.UpdateManager = new UpdateManager(this.standIn.Url + "update");
            var update = await ApplicationContext.UpdateManager.GetLatestVersion();
            Assert.Equal(new System.Version(9, 0, 0, 0), update.Version);

            var download = new DownloadInstallerViewModel(update.InstallerUrl);
            download.Activate();
            // The download screen deactivates once it has finished, so the test waits for IsActive
            // to drop.
            StandIn.WaitFor(() => !download.IsActive);

            var installer = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "installer.cmd");
            // The downloaded file must equal, byte for byte, the installer.cmd placed next to the
            // test binaries.
            Assert.Equal(File.ReadAllBytes(installer), File.ReadAllBytes(download.InstallerPath));
        }

        [Fact]
        public void DownloadFromAWrongUrlIsCancelled()
        {
            ApplicationContext.UpdateManager = new UpdateManager(this.standIn.Url + "update");
            var download = new DownloadInstallerViewModel(this.standIn.Url + "missing.cmd");

            download.Activate();
            // A missing file also ends with the screen deactivated, but with no installer path
            // set.
            StandIn.WaitFor(() => !download.IsActive);

            Assert.False(download.IsActive);
            Assert.Null(download.InstallerPath);
        }

        /// <summary>A step node of the sample job, built as the content browser builds it.</summary>
        private async Task<JobStepDefinitionViewModel> LoadStep(CognosServer cognos, int index)
        {
            // Tabs/Sales/ holds exactly one job, and Single throws if there is none or more than
            // one.
            var job = (await cognos.LoadContent("Tabs/Sales/", true)).OfType<JobDefinition>().Single();
            // Step 0 carries the region parameter, and step 1 carries the Warehouse stock report's
            // parameters.
            return (JobStepDefinitionViewModel)TreeNodeFactory.CreateTreeNodeViewModel(job).Children[index];
        }

        /// <summary>Answers the add-value dialog as a user who fills it in and presses OK.</summary>
        private class ConfirmingWindowManager : IWindowManager
        {
            public bool? ShowDialog(object rootModel, object context = null, System.Collections.Generic.IDictionary<string, object> settings = null)
            {
                // Only the add-value dialog is expected here; any other model makes this cast
                // throw.
                var dialog = (AddParameterViewModel)rootModel;
                dialog.UseValue = "ADD";
                dialog.DisplayValue = "Added";
                dialog.Inclusive = true;
                dialog.OnOk();
                return true;
            }
        }
    }
}
