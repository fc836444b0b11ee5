using System.Windows;
using System.Windows.Controls;
using DLReader.Presentation;


namespace DLReader.Controls
{
  /// <summary>
  /// Class used for choosing the corect Highlight or Bookmark styles 
  /// of displayed bookmark items.
  /// </summary>
  public class BookmarkItemStyleSelector : StyleSelector
  {
    #region StyleSelector Member

    /// <summary>
    /// Non-bookmark items and containers that are not FrameworkElements get null, which leaves the
    /// default style. A bookmark that has an excerpt is shown as a highlight.
    /// </summary>
    public override Style SelectStyle(object item, DependencyObject container)
    {
      BookmarkPresentation bookmark = item as BookmarkPresentation;
      if (bookmark == null)
        return null;

      FrameworkElement element = container as FrameworkElement;
      if (element == null)
        return null;

      //choose correct style for active Highlight or Bookmark element
      string styleName = bookmark.HasExcerpt ? "HighlightItemStyle" : "BookmarkItemStyle";

      // FindResource throws if the chosen style name is not reachable from the container.
      Style style = (Style)element.FindResource(styleName);

      return style;
    }

    #endregion StyleSelector Member
  }
}
