/*
 * Shows a table of contents in a tree control: Reset rebuilds the tree from a root presentation,
 * and double-clicks are marked handled.
 */
using System.Windows;
using System.Windows.Controls;
using DLReader.Presentation;
using DLReader.Presentation.Interfaces;

namespace DLReader.Views
{
    public partial class TOCTree : UserControl, ITOCView
    {
        TOCNode root = null;

        public TOCTree()
        {
            InitializeComponent();
        }

        public void Reset(TOCNodePresentation rootPresentation)
        {
            // Earlier entries are removed before the new root node is built on the same item
            // collection.
            tree.Items.Clear();
            root = new TOCNode(tree.Items, rootPresentation);
        }

        private void OnMouseDoubleClick(object sender, RoutedEventArgs args)
        {
            // Marking the routed event handled stops it from travelling further.
            args.Handled = true;
        }
    }
}
