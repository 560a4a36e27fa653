/*
 * Maps a data-model object to the tree-node view model for its runtime type, checking types in a
 * fixed order so that the first match wins.
 */
namespace Norlevex.Launcher.ViewModels
{
    using System;

    using DataModel;

    public static class TreeNodeFactory
    {
        public static TreeNodeViewModel CreateTreeNodeViewModel(BaseClass dataObject, string parentPath = null)
        {
            if (dataObject is Report)
                return new ReportViewModel(dataObject);

            if (dataObject is JobDefinition)
                return new JobDefinitionViewModel(dataObject);

            if (dataObject is JobStepDefinition)
                return new JobStepDefinitionViewModel(dataObject);

            // Only parameter nodes receive the parent path.
            if (dataObject is Parameter)
                return new ParameterViewModel(dataObject, parentPath);

            if (dataObject is Folder)
                return new FolderViewModel(dataObject);

            if (dataObject is Package)
                return new PackageViewModel(dataObject);

            // Every other type, and null, ends here with an ArgumentException.
            throw new ArgumentException(@"Other are not yet supported.");
        }
    }
}
