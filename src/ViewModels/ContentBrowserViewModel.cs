/*
 * Shows data classes as a tree in which one node at a time is active for editing. LoadTree builds
 * root nodes through TreeNodeFactory into Tree, while the conductor's Items and ActiveItem track
 * the edited node. Changing the selection while there are unsaved changes first asks the user to
 * save or discard them; Undo and Apply act on the active node only.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using Norlevex.DataModel;
using Norlevex.Launcher.Properties;

namespace Norlevex.Launcher.ViewModels
{
    public class ContentBrowserViewModel : Conductor<TreeNodeViewModel>.Collection.OneActive
    {
        private ObservableCollection<TreeNodeViewModel> _treeViewItems = new ObservableCollection<TreeNodeViewModel>();

        public ContentBrowserViewModel()
        {
            // Activates a node built with no data, so ActiveItem is set before any tree is loaded.
            ActivateItem(new TreeNodeViewModel(null));
        }

        internal void LoadTree(IEnumerable<BaseClass> allDataClasses)
        {
            // A null list leaves the current tree and active node as they are.
            if (allDataClasses == null) return;

            Items.Clear();
            _treeViewItems.Clear();
            foreach (var treeNode in allDataClasses)
            {
                // Each top-level data class becomes a root node with a null parent.
                var treeNodeVm = TreeNodeFactory.CreateTreeNodeViewModel(treeNode, null);
                _treeViewItems.Add(treeNodeVm);
            }
        }

        public ObservableCollection<TreeNodeViewModel> Tree => _treeViewItems;

        public async void OnSelectedItemChanged(TreeNodeViewModel nodeVm)
        {
            if (ActiveItem?.IsChanged == true)
            {
                await AskForSavingData();
            }

            ActivateItem(nodeVm);
            ActiveItem = nodeVm;
        }

        private async Task AskForSavingData()
        {
            if (MessageBox.Show(Resources.UnsavedChangesWarningMessage,
                    Resources.UnsavedChangesWarningCaption,
                    MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {

                // Saving finishes before the new node is activated; a failed save stops the switch
                // and its error reaches the application.
                await ActiveItem.Apply();
            }
            else
            {
                // Answering No discards the active node's changes before the switch.
                await ActiveItem.Undo();
            }
        }

        public async Task Undo()
        {
            // Reads ActiveItem once so the null check and the call use the same node.
            var activeItem = ActiveItem;
            if (activeItem != null)
                await activeItem.Undo();
        }

        public async Task Apply()
        {
            var activeItem = ActiveItem;
            if (activeItem != null)
                await activeItem.Apply();
        }

        internal void ClearTree()
        {
            // Empties the tree and the conductor's items, then leaves no node active.
            _treeViewItems.Clear();
            Items.Clear();
            ActivateItem(null);
        }
    }
}
