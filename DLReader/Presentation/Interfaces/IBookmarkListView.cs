using DLReader.Presentation.Books;

namespace DLReader.Presentation.Interfaces
{
    /// <summary>
    /// List of bookmarks.
    /// </summary>
    public interface IBookmarkListView
    {
        /// <summary>
        /// Whether current book page has at least one bookmark.
        /// </summary>
        bool IsBookmarkPresentOnPage { set; }
        /// <summary>
        /// Removes all bookmarks in the view.
        /// </summary>
        void Clear();
        /// <summary>
        /// Appends new bookmark at the specified index.
        /// </summary>
        /// <param name="bookmark">A new bookmark.</param>
        /// <param name="index">Index of the bookmark.</param>
        void AddBookmark(BookmarkPresentation bookmark, int index);
        /// <summary>
        /// Updates the specified bookmark.
        /// </summary>
        /// <param name="bookmark">Bookmark that changed.</param>
        void UpdateBookmark(BookmarkPresentation bookmark);
        /// <summary>
        /// Removes the specified bookmark.
        /// </summary>
        /// <param name="bookmark">Bookmark to be removed.</param>
        void RemoveBookmark(BookmarkPresentation bookmark);
    }
}
