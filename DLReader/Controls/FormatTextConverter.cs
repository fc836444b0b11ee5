/*
 * Turns a bound string into a one-line preview of at most 100 characters, or a dash when nothing
 * is left.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace DLReader.Controls
{
  [ValueConversion(typeof(string), typeof(string))]
  public class FormatTextConverter : IValueConverter
  {
    public object Convert(object value, 
      Type targetType, 
      object parameter, 
      CultureInfo culture)
    {
      string text = (string) value;

      //trim leading and ending whitespaces
      text = text.Trim();

      //trim long substrings
      int len = Math.Min(text.Length, 100);
      // Trimming first makes the 100 count from the first non-space character.
      text = text.Substring(0, len);

      if (text == String.Empty)
        return "—";

      //ignore new line symbols
      text = text.Replace("\n", " ");
      // Breaks become spaces after the cut, so the length stays at most 100.
      text = text.Replace("\r", " ");

      return text;
    }

    public object ConvertBack(
      object value, 
      Type targetType, 
      object parameter, 
      CultureInfo culture)
    {
      throw new NotImplementedException("Back conversion does not make sense.");
    }
  }
}
