/*
 * The main window as presenters see it: its child views and dialogs, the reader control, display
 * values they push in, and the switch between window regions.
 */
using System.Windows;
using System.Windows.Controls;
using DLReader.Configuration;
using DLReader.Logic;
using DLReader.Views;

namespace DLReader.Presentation.Interfaces
{
    public interface IMainWindow
    {
        ILibraryView LibraryView { get; }
        ITOCView TOCView { get; }
        IBookmarkListView BookmarkListView { get; }
        ISearchView SearchView { get; }
        IDialogs Dialogs { get; }
        IWebStoreView WebStoreView { get; }
        IActivationView ActivationView { get; }
        ICloudServiceView CloudServiceView { get; }

        /// <summary>
        /// These four are set-only, so a presenter can push a value but not read it back.
        /// </summary>
        bool DragAndDropEnabled { set; }
        LibraryViewType LibraryViewType { set; }
        string BookTitle { set; }
        string BookAuthor { set; }

        BookReader BookReader { get; }

        void ActivateWindow();
        void Shutdown();

        /// <summary>
        /// The parameter is an untyped object passed along with the chosen region.
        /// </summary>
        void SetViewType(ApplicationViewType viewType, object parameter);
    }
}
