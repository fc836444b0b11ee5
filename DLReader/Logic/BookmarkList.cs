/*
 * Contract for a bookmark list: load and save it, add a bookmark from a renderer with an optional
 * selection or a page position, and delete one, with events for each added and deleting bookmark.
 */
using Newtonsoft.Json;
using Dalrifen.BookEngine;

namespace DLReader.Logic
{
    public delegate void BookmarkListAddedHandler(Bookmark bookmark, int index);
    public delegate void BookmarkListDeletedHandler(Bookmark bookmark);
  
    public interface IBookmarkList
    {
        event BookmarkListAddedHandler BookmarkAdded;

        event BookmarkListDeletedHandler BookmarkDeleting;

        void LoadBookmarks();
        void SaveBookmarks();

        Bookmark AddBookmark(BaseRenderer renderer, Selection selection = null);
        Bookmark AddBookmark(BaseRenderer renderer, double pagePosition);
        void DeleteBookmark(Bookmark bookmark);
    }
}
