/*
 * Names the window regions that SetViewType can switch to, and the properties a book list can be
 * sorted by.
 */
using System.Windows;

using Dalrifen.BookEngine;
using DLReader.Configuration;
using DLReader.Controls;
using DLReader.Logic;
using DLReader.Localization;

using DLReader.Presentation.Interfaces;
using DLReader.Resources;
using DLReader.Views.Dialogs;

using Microsoft.Win32;

using DotNetBookEngine = Dalrifen.BookEngine;
using DLReader.Views;
using System.Windows.Threading;

namespace DLReader.Presentation
{
    //The regions of the window that can be presented in the MainWindow.
    public enum ApplicationViewType
    {
        Library,
        Book,
        Store,
        Browser
    }

    /// <summary>
    /// Author is 0, so default(BookSortProperty) is Author; Title is 1 and AccessDate 2.
    /// </summary>
    public enum BookSortProperty
    {
        Author,
        Title,
        AccessDate
    }
}
