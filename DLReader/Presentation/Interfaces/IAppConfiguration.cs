using System;

namespace DLReader.Presentation.Interfaces
{
    /// <summary>
    /// Application configuration interface.
    /// </summary>
    public interface IAppConfiguration
    {
        /// <summary>
        /// Background color of the book page.
        /// </summary>
        int BackgroundColor { get; set; }
        /// <summary>
        /// Background color of the selected text in the book page.
        /// </summary>
        int HighlightColor { get; set; }
        /// <summary>
        /// Sorting property of the library.
        /// </summary>
        BookSortProperty BookSortProperty { get; set; }
        /// <summary>
        /// View type of the library.
        /// </summary>
        LibraryViewType LibraryViewType { get; set; }
        /// <summary>
        /// Fit type of the book page.
        /// </summary>
        FitTypes BookFitType { get; set; }
        /// <summary>
        /// The font size of the book text.
        /// </summary>
        double BookFontSize { get; set; }
        /// <summary>
        /// Margin around the book page content.
        /// </summary>
        int Margin { get; set; }
        /// <summary>
        /// Whether the library pane is shown.
        /// </summary>
        bool ShowLibraryPane { get; set; }
        /// <summary>
        /// The current book store url.
        /// </summary>
        string BookStoreUrl { get; set; }
        /// <summary>
        /// The date and time of the last synchronization from the online store.
        /// </summary>
        DateTime LastSyncDate { get; set; }
        /// <summary>
        /// The maximum level of SeverityFilter throughout the application.
        /// </summary>
        string MaxLogSeverity { get; set; }
        /// <summary>
        /// Whether the user has accepted the end user license agreement.
        /// </summary>
        bool EulaAccepted { get; set; }
        /// <summary>
        /// Whether the app runs in a single vendor mode.
        /// </summary>
        bool UseSingleVendor { get; }
    }
}
