/*
 * Wraps a Package as a tree node and builds a child node for each of the package's children
 * through the shared factory.
 */
using Norlevex.DataModel;

namespace Norlevex.Launcher.ViewModels
{
    public class PackageViewModel : TreeNodeViewModel
    {
        private Package _package;
        public PackageViewModel(BaseClass dataObject) : base(dataObject)
        {
            // dataObject must be a Package, otherwise the next lines fail on a null reference.
            _package = dataObject as Package;
            ImageKey = ImageKeys.PackageIcon;
            // Children are created with a null path argument.
            _package.Children.ForEach(child => Children.Add(TreeNodeFactory.CreateTreeNodeViewModel(child, null)));
        }

        public Package Package
        {
            get { return _package; }
        }
    }
}
