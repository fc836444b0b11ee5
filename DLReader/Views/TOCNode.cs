using DLReader.Presentation;
using DLReader.Presentation.Interfaces;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DLReader.Views
{
    internal class TOCNode : ITOCNode
    {
        private readonly ItemCollection children;
        private readonly TOCNodePresentation presentation;
        private bool loaded;
        private readonly TreeViewItem treeViewItem;

        internal TOCNode(ItemCollection children, TOCNodePresentation nodePresentation)
        {
            this.children = children;
            presentation = nodePresentation;
            presentation.FillWithChildren(this);
        }

        private TOCNode(TreeViewItem treeViewItem, TOCNodePresentation nodePresentation)
        {
            this.treeViewItem = treeViewItem;
            children = treeViewItem.Items;
            presentation = nodePresentation;
            treeViewItem.Header = presentation.Title;
            treeViewItem.Tag = this;
            treeViewItem.Selected += OnSelected;
            treeViewItem.Expanded += OnExpanded;
            treeViewItem.MouseLeftButtonUp += OnMouseLeftButtonUp;
            if (presentation.HasChildren)
            {
                loaded = false;
                treeViewItem.Items.Add(null);
            }
        }

        public void AddChild(TOCNodePresentation nodePresentation)
        {
            TreeViewItem item = new TreeViewItem();
            new TOCNode(item, nodePresentation);
            children.Add(item);
        }

        private void OnSelected(object sender, RoutedEventArgs routedEventArgs)
        {
            NavigateToThisNode();
            routedEventArgs.Handled = true;
        }

        private void OnExpanded(object sender, RoutedEventArgs e)
        {
            if (!loaded && presentation.HasChildren)
            {
                children.Clear();
                presentation.FillWithChildren(this);
                loaded = true;
            }
            e.Handled = true;
        }

        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (treeViewItem.IsSelected)
            {
                NavigateToThisNode();
                e.Handled = true;
            }
        }

        private void NavigateToThisNode()
        {
            presentation.NavigateTo();
        }
    }
}
