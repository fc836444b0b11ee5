using System;
using System.Windows;
using System.Windows.Data;

namespace DLReader.Views
{
    internal class BooleansToVisibilityConverter : IMultiValueConverter
    {
        /// <summary>
        /// Returns Visible if any value is true (a logical OR); an empty array gives Collapsed.
        /// Values that are not bool (such as an unset placeholder) count as false.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var aux = false;
            foreach(object v in values)
            {
                aux = aux ? true : (v is bool b && b);
            }
            return aux ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
