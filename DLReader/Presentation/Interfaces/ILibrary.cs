using DLReader.Logic;

namespace DLReader.Presentation.Interfaces
{
    /// <summary>
    /// Library interface.
    /// </summary>
    public interface ILibrary
    {
        /// <summary>
        /// Adds a book to the library.
        /// </summary>
        /// <param name="fileName">File name of the adding book.</param>
        /// <param name="addToSelection">Flag to add to the selection.</param>
        /// <returns>Local path name if the file was added successfully or null otherwise.</returns>
        string AddBook(string fileName, bool addToSelection);
        /// <summary>
        /// Adds the file to the library and then opens it for reading, in that order.
        /// </summary>
        void AddBookAndOpen(string fileName);
        /// <summary>
        /// Removes the book from the library.
        /// </summary>
        /// <param name="book">Book that should be removed from the library.</param>
        void RemoveBook(BookBase book);
        /// <summary>
        /// Registers an opened book in the library.
        /// </summary>
        /// <param name="book">Book to be registered in the library.</param>
        void RegisterOpenedBook(BookBase book);
        /// <summary>
        /// Registers a book in the library before it is ready to open.
        /// </summary>
        void RegisterPendingBook(BookBase book);
        /// <summary>
        /// Closes whichever book was registered last as opened.
        /// </summary>
        void CloseLastOpenedBook();
        /// <summary>
        /// Gets a list of bookmark notes from the cloud and synchronizes with the local library.
        /// </summary>
        /// <param name="silent">If non-true, will not report any progress UI</param>
        void SyncWithCloud(bool silent = false);
    }
}
