using System.Collections.Generic;
using Dalrifen.BookEngine;

namespace DLReader.Logic
{
    /// <summary>
    /// The bookmarks of an opened LocalBook, kept by its engine book. The engine reports each
    /// bookmark it loads or adds, and each one it is about to remove, through OnBookmarkAdded and
    /// OnBookmarkRemoving; these are passed on as BookmarkAdded and BookmarkDeleting, and the list
    /// here follows the engine's indexes so a bookmark can be deleted by its index.
    /// </summary>
    public class BookmarkManager : IBookmarkList
    {
        private readonly Book book;
        private readonly List<Bookmark> bookmarks = new List<Bookmark>();

        public event BookmarkListAddedHandler BookmarkAdded;
        public event BookmarkListDeletedHandler BookmarkDeleting;

        public BookmarkManager(LocalBook book)
        {
            this.book = book.BookInternal;
            this.book.OnBookmarkAdded += OnBookmarkAdded;
            this.book.OnBookmarkRemoving += OnBookmarkRemoving;
        }

        public void LoadBookmarks()
        {
            bookmarks.Clear();
            book.LoadBookmarks();
        }

        public void SaveBookmarks()
        {
            book.SaveBookmarks();
        }

        public Bookmark AddBookmark(BaseRenderer renderer, Selection selection = null)
        {
            return book.GetBookmark(book.AddBookmark(renderer, selection));
        }

        public Bookmark AddBookmark(BaseRenderer renderer, double pagePosition)
        {
            return book.GetBookmark(book.AddBookmarkByPosition(renderer, pagePosition));
        }

        public void DeleteBookmark(Bookmark bookmark)
        {
            book.DeleteBookmark(bookmarks.IndexOf(bookmark));
        }

        private void OnBookmarkAdded(Book sender, Bookmark bookmark, int index)
        {
            bookmarks.Insert(index, bookmark);
            if (BookmarkAdded != null)
                BookmarkAdded(bookmark, index);
        }

        private void OnBookmarkRemoving(Book sender, Bookmark bookmark)
        {
            if (BookmarkDeleting != null)
                BookmarkDeleting(bookmark);
            bookmarks.Remove(bookmark);
        }
    }
}
