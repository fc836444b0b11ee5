using System.Windows.Controls;

namespace DLReader.Controls
{
  /// <summary>
  /// One section of the book navigator: a header that expands or collapses its content.
  /// </summary>
  public class AccordionItem : Expander
  {
  }
}
