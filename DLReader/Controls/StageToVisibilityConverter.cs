using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DLReader.ViewModels;


namespace DLReader.Controls
{
  /// <summary>
  /// Converter for visibility property. 
  /// Converts the given search stage to a visibility state.
  /// The boolean parameter selects whether the element is visible 
  /// at the startup stage (true) or at any other stage (false).
  /// </summary>
  [ValueConversion(typeof(SearchStage), typeof(Visibility))]
  public class StageToVisibilityConverter : IValueConverter
  {
    // this converter uses SearchStage value as the input
    // the parameter is the selector of which content is to be shown
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // A XAML string such as "True" converts here, and a missing parameter counts as false.
      bool inverse = System.Convert.ToBoolean(parameter);

      bool startUp = (SearchStage)value == SearchStage.Startup;

      // A true parameter shows the element only at Startup. A false parameter shows it only at
      // every other stage.
      return inverse == startUp
               ? Visibility.Visible
               : Visibility.Collapsed;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException("This converter cannot be used in two-way binding.");
    }
  }
}
