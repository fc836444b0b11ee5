/*
 * Gives a TreeViewItem's nesting depth: 0 at top level, plus one per TreeViewItem ancestor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


namespace DLReader.Extensions
{
  public static class TreeViewItemExtensions
  {
    public static int GetDepth(this TreeViewItem item)
    {
      TreeViewItem parent;
      while ((parent = GetParent(item)) != null)
      {
        return parent.GetDepth() + 1;
      }
      return 0;
    }


    private static TreeViewItem GetParent(TreeViewItem item)
    {
      DependencyObject parent = VisualTreeHelper.GetParent(item);
      // Skips visual elements between items; reaching the TreeView yields null, which ends the
      // recursion.
      while (!(parent is TreeViewItem || parent is TreeView))
      {
        parent = VisualTreeHelper.GetParent(parent);
      }
      return parent as TreeViewItem;
    }
  }

}
