using System;
using System.IO;
using System.Security;
using System.Windows.Data;
using System.Windows.Markup;
using System.Xml;
using System.Xml.Schema;
using System.Globalization;


namespace DLReader.Controls
{
  [ValueConversion(typeof(string), typeof(object))]
  public sealed class FormattedStringToXamlConverter : IValueConverter
  {    
    //string TAGS as __LIKE_THIS__ are used for highlight in search string
    //so to use this control string includes "__BOLD_BEGIN__" and "__BOLD_END__" tags
    //if there are tags then found substrings between tags will be replaced with appropriate xaml formatting
    public const string BeginBoldSequence = "__BOLD_BEGIN__";
    public const string EndBoldSequence = "__BOLD_END__";
    
    public object Convert(
      object value, 
      Type targetType, 
      object parameter, 
      CultureInfo culture
      )
    {
      string textToFormat = value as string;
      if (textToFormat == null)
        return null;

      //markup characters of the text itself are shown as text
      textToFormat = SecurityElement.Escape(textToFormat);

      //for search strings format found results
      textToFormat = textToFormat.Replace(BeginBoldSequence, "<Span Background=\"{StaticResource SearchResultHighlightColor}\">");
      // Escaping runs before the tags are replaced, so the inserted Span elements are the only
      // markup. The tags hold only letters and underscores, which Escape leaves unchanged.
      // Swapping the order would escape the Span elements too.
      textToFormat = textToFormat.Replace(EndBoldSequence, "</Span>");


      // The WPF namespace on the root lets Span resolve. A begin tag without its end tag, or the
      // reverse, leaves the markup ill-formed and loading throws.
      string xaml = String.Format("<TextBlock xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">{0}</TextBlock>", textToFormat);
      using (StringReader stringReader = new StringReader(xaml))
      using (XmlReader xmlReader = XmlReader.Create(stringReader))
      {
        return XamlReader.Load(xmlReader);
      }
    }

    /// <summary>
    /// One-way only.
    /// </summary>
    public object ConvertBack
    (
      object value, 
      Type targetType,
      object parameter,
      CultureInfo culture
    )
    {
      throw new NotImplementedException("This converter cannot be used in two-way binding.");
    }
  }
}
