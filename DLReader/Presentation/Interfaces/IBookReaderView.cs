using Dalrifen.BookEngine;

namespace DLReader.Presentation.Interfaces
{
    /// <summary>
    /// Interface for the book engine wrapper view.
    /// </summary>
    public interface IBookReaderView
    {
        /// <summary>
        /// Provides access to the scroll control.
        /// </summary>
        IScrollable Scroll { get; }
        /// <summary>
        /// Provides access to the book stream surface.
        /// </summary>
        ISurface Surface { get; }
        /// <summary>
        /// Sets the number of the book pages.
        /// </summary>
        int PageCount { set; }
        /// <summary>
        /// Moves to the specified page.
        /// </summary>
        int Page { set; }
        /// <summary>
        /// Sets how the page is fitted into the view; the choice is kept in
        /// IAppConfiguration.BookFitType.
        /// </summary>
        FitTypes Fit { set; }
        /// <summary>
        /// Sets the size of font for text view operations.
        /// </summary>
        double BookFontSize { set; }
        /// <summary>
        /// Write-only; the view only applies the cursor shape it is given.
        /// </summary>
        CursorType CursorType { set; }
        /// <summary>
        /// Sets the reading direction the view uses for page turns and layout.
        /// </summary>
        PageProgressionDirection PageProgressionDirection { set; }
    }
}
