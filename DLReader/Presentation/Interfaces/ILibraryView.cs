using DLReader.Presentation.Books;

namespace DLReader.Presentation.Interfaces
{
    /// <summary>
    /// Library view interface.
    /// </summary>
    public interface ILibraryView
    {
        /// <summary>
        /// Sets a new sorting order property.
        /// </summary>
        BookSortProperty SortProperty { set; }

        /// <summary>
        /// Inserts book into library view.
        /// </summary>
        /// <param name="index">Index of the book in the library.</param>
        /// <param name="book">Book to be added.</param>
        IBookThumbnail InsertBook(int index, BookPresentation book);
        /// <summary>
        /// Removes a book from the library view.
        /// </summary>
        /// <param name="book">Book thumbnail, that should be removed.</param>
        void RemoveBook(IBookThumbnail book);
        /// <summary>
        /// Removes all books from the library view.
        /// </summary>
        void ClearBooks();
        /// <summary>
        /// Selects a book.
        /// </summary>
        /// <param name="book">Selected book.</param>
        void SelectBook(BookPresentation book);
        /// <summary>
        /// Unselects a book.
        /// </summary>
        /// <param name="book">Unselected book.</param>
        void UnselectBook(BookPresentation book);
    }
}
