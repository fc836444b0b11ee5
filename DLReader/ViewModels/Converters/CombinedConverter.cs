/*
 * Chains two converters so that a binding can use them as one: Convert runs First and then Second,
 * and ConvertBack applies them in reverse order.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace DLReader.ViewModels.Converters
{
    public class CombinedConverter : IValueConverter
    {
        public IValueConverter First { private get; set; }
        public IValueConverter Second { private get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both converters receive the binding's final targetType and the same parameter, so
            // First sees a target type meant for the final result. First and Second must both be
            // set.
            var firstResult = First.Convert(value, targetType, parameter, culture);
            return Second.Convert(firstResult, targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var secondResult = Second.ConvertBack(value, targetType, parameter, culture);
            return First.ConvertBack(secondResult, targetType, parameter, culture);
        }
    }
}
