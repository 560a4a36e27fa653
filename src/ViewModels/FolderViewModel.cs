/*
 * Presents a folder as a read-only tree node, building one child node per folder child through the
 * tree node factory when constructed.
 */
using Norlevex.DataModel;

namespace Norlevex.Launcher.ViewModels
{
    public class FolderViewModel : TreeNodeViewModel
    {
        private readonly Folder _folder;

        public FolderViewModel(BaseClass dataObject) : base(dataObject)
        {
            // dataObject must be a Folder, because the as-cast yields null otherwise and the
            // ForEach below then throws.
            _folder = dataObject as Folder;
            ImageKey = ImageKeys.FolderIcon;
            CanChange = false;
            IsChanged = false;

            _folder.Children.ForEach(CreateChildrenNode);
        }
        
        protected override void OnActivate()
        {
            base.OnActivate();
        }

        private void CreateChildrenNode(BaseClass children)
        {
            Children.Add(TreeNodeFactory.CreateTreeNodeViewModel(children, null));
        }
        
    }
}
