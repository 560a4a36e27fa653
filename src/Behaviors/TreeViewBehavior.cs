namespace Norlevex.Launcher.Behaviors
{
    using System.Windows;
    using System.Windows.Controls;
    using Norlevex.Launcher.ViewModels;

    /// <summary>
    /// Joins a content tree to its view models: selecting a node makes it the content browser's
    /// active node, expanding one loads the level below its children.
    /// </summary>
    public static class TreeViewBehavior
    {
        public static readonly DependencyProperty IsAttachedProperty = DependencyProperty.RegisterAttached(
            "IsAttached", typeof(bool), typeof(TreeViewBehavior), new PropertyMetadata(false, OnIsAttachedChanged));

        public static bool GetIsAttached(DependencyObject d) => (bool)d.GetValue(IsAttachedProperty);

        public static void SetIsAttached(DependencyObject d, bool value) => d.SetValue(IsAttachedProperty, value);

        private static void OnIsAttachedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tree = (TreeView)d;
            tree.SelectedItemChanged += (sender, args) =>
                (tree.DataContext as ContentBrowserViewModel)?.OnSelectedItemChanged(args.NewValue as TreeNodeViewModel);
            tree.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(async (sender, args) =>
            {
                var node = ((FrameworkElement)args.OriginalSource).DataContext as TreeNodeViewModel;
                if (node != null)
                {
                    await node.LoadChildren();
                }
            }));
        }
    }
}
