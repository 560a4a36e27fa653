/*
 * Base view model for one node of a lazily loaded tree: it wraps a data-model object, exposes its
 * name and search path, keeps child nodes in an observable collection and holds the edit flags for
 * ITrackChanges. LoadChildren fills in the children of each current child by asking the active
 * server for the content of every child that is a container, building the new nodes through
 * TreeNodeFactory. Two nodes count as equal when their wrapped data objects are equal, and that
 * same test skips items that are already loaded.
 */
namespace Norlevex.Launcher.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;

    using Caliburn.Micro;

    using DataModel;

    public class TreeNodeViewModel : Screen, IEquatable<TreeNodeViewModel>, ITrackChanges
    {
        private BaseClass dataObject;
        private bool isChanged;
        private bool canChange;
        private string imageKey;
        private readonly ObservableCollection<TreeNodeViewModel> children = new ObservableCollection<TreeNodeViewModel>();

        internal TreeNodeViewModel(BaseClass dataObject)
        {
            this.dataObject = dataObject;
            // Subclasses replace this default icon through the protected ImageKey setter.
            this.ImageKey = ImageKeys.DefaultIcon;
        }

        public string Label
        {
            // Label and DefaultName both return the data object's DefaultName, or null when there
            // is no data object.
            get { return this.dataObject?.DefaultName; }
        }

        public string DefaultName
        {
            get { return this.dataObject?.DefaultName; }
        }

        public string SearchPath
        {
            get { return this.dataObject?.SearchPath; }
        }

        public string ImageKey
        {
            get { return this.imageKey; }
            protected set { this.imageKey = value; }
        }

        public ObservableCollection<TreeNodeViewModel> Children
        {
            get { return this.children; }
        }

        /// <summary>
        /// Loads one level below the current children rather than this node's own children: for a
        /// child folder F, the server is queried with F's ContentSearchPath and the results become
        /// F's children. Children are processed one after another, each awaited in turn.
        /// </summary>
        public async Task LoadChildren()
        {
            foreach (var child in this.Children)
            {
                var container = child.dataObject as Container;
                if (container == null)
                    continue;
                // With no active server nothing is loaded.
                var containerChildren = ApplicationContext.ActiveServer == null ? null : await ApplicationContext.ActiveServer.LoadContent(container.ContentSearchPath, true);
                // A null result skips only this child; the remaining children still load.
                if (containerChildren == null) continue;
                foreach (var dataModel in containerChildren)
                {
                    // Items already present are matched by data-object equality and not added
                    // again, so repeated calls add only new items.
                    if (child.Children.Any(x => x.dataObject.Equals(dataModel)))
                        continue;

                    // No parent path is passed, so parameter nodes created here get a null path.
                    var childNode = TreeNodeFactory.CreateTreeNodeViewModel(dataModel);
                    child.Children.Add(childNode);
                }
            }
        }

        public virtual bool IsChanged
        {
            get { return this.isChanged; }
            protected set
            {
                if (this.isChanged == value) return;

                this.isChanged = value;
                this.NotifyOfPropertyChange("IsChanged");
            }
        }

        public virtual bool CanChange
        {
            get { return this.canChange; }
            protected set
            {
                if (this.canChange == value) return;

                this.canChange = value;
                this.NotifyOfPropertyChange("CanChange");
            }
        }

        public bool Equals(TreeNodeViewModel other)
        {
            // Uses object.Equals on the data objects, so nodes of different view-model types that
            // wrap equal data compare equal.
            return other != null && Equals(this.dataObject, other.dataObject);
        }

        protected void SetBusyStatus(bool isBusy)
        {
            // Mouse.OverrideCursor must be set on the UI thread; null restores the normal cursor.
            Execute.OnUIThread(
                () => { Mouse.OverrideCursor = isBusy ? Cursors.Wait : null; });
        }

        /// <summary>
        /// Completed no-op tasks; a node that edits nothing has nothing to undo or apply.
        /// </summary>
        public virtual Task Undo()
        {
            return Task.FromResult(0);
        }

        public virtual Task Apply()
        {
            return Task.FromResult(0);
        }
    }
}
