/*
 * Internal callback with two lists of BookPresentation, the added books first and then the removed
 * ones.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DLReader.Controls;
using DLReader.Configuration;
using DLReader.Logic;
using DLReader.Localization;
using Microsoft.Win32;
using DLReader.Presentation.Interfaces;

namespace DLReader.Presentation
{
    internal delegate void SelectedBooksChangedHandler(IList<Books.BookPresentation> addedBooks, IList<Books.BookPresentation> removedBooks);
}
