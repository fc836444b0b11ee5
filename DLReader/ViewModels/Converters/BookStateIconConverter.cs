/*
 * Turns a book's state into an icon for display by looking up a fixed resource key for the state
 * and resolving it against the application's resources.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DLReader.Logic;

namespace DLReader.ViewModels.Converters
{
    public class BookStateIconConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a BookState; any other type fails the cast, and null cannot be
            // unboxed.
            BookState state = (BookState) value;

            // Ok maps to a null key and gives no icon. A state missing from the table throws
            // KeyNotFoundException, and TryFindResource returns null when the key is not found.
            String resourceKey = resourceDict[state];
            return resourceKey == null ? null : Application.Current.TryFindResource(resourceKey);

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only.
            throw new NotImplementedException();
        }

        private static Dictionary<BookState, String> resourceDict = new Dictionary<BookState, string>
            {
                {BookState.RemoteAvailable, "DownloadIcon"},
                {BookState.RemoteFailed, "WarningIcon"},
                {BookState.RemoteDownloading, "RefreshIcon"},
                {BookState.Ok, null}
            };
    }
}
