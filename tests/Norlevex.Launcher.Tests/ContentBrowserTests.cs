/*
 * Checks ContentBrowserViewModel's Undo and Apply against whichever item OnSelectedItemChanged
 * made active. With a report active, an edit to its SpecificationsDocument marks it changed, and
 * Undo brings back the specification the report was built with and clears the flag. With a folder
 * active, neither call replaces the active item or marks it changed.
 */
namespace Norlevex.Launcher.Tests
{
    using System.Threading.Tasks;
    using Norlevex.DataModel;
    using Norlevex.Launcher.ViewModels;
    using Xunit;

    public class ContentBrowserTests
    {
        [Fact]
        public async Task UndoWithAReportActiveRestoresItsLastSpecification()
        {
            var browser = new ContentBrowserViewModel();
            var report = new ReportViewModel(new Report("Revenue", "Tabs/Revenue") { Specifications = "<report />" });
            browser.OnSelectedItemChanged(report);
            await browser.Undo();
            report.SpecificationsDocument.Text = "<edited />";
            Assert.True(report.IsChanged);

            await browser.Undo();

            Assert.Equal("<report />", report.SpecificationsDocument.Text);
            Assert.False(report.IsChanged);
        }

        [Fact]
        public async Task UndoAndApplyWithAFolderActiveDoNothing()
        {
            var browser = new ContentBrowserViewModel();
            var folder = TreeNodeFactory.CreateTreeNodeViewModel(new Folder { DefaultName = "Sales", SearchPath = "Tabs/Sales" });
            browser.OnSelectedItemChanged(folder);

            await browser.Undo();
            await browser.Apply();

            Assert.Same(folder, browser.ActiveItem);
            Assert.False(folder.IsChanged);
        }
    }
}
