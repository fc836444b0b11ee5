/*
 * Read-only wrapper over an engine Bookmark, shown by the bookmark list and its view. It turns the
 * zero-based page index into a one-based page number and exposes the wrapped object so the
 * presenter can find entries by reference.
 */
using Dalrifen.BookEngine;

namespace DLReader.Presentation 
{
    /// <summary>
    /// This is a thin wrapper around the Bookmark class, used to display the bookmark in the presentation.
    /// </summary>
    public class BookmarkPresentation
    {
        private readonly Bookmark bookmark;

        internal BookmarkPresentation(Bookmark bookmark)
        {
            this.bookmark = bookmark;
        }

        public string Note
        {
            get
            {
                return bookmark.Note;
            }
        }

        public int PageNumber
        {
            get
            {
                // Zero-based index 0 is shown as page 1.
                return bookmark.PageIndex + 1;
            }
        }

        public string Excerpt
        {
            get
            {
                return bookmark.Text;
            }
        }

        public bool HasExcerpt
        {
            get
            {
                // Tied to IsHighlight rather than to whether Text is empty.
                return bookmark.IsHighlight;
            }
        }

        public bool IsHighlight
        {
            get
            {
                return bookmark.IsHighlight;
            }
        }

        public bool IsBookmark
        {
            get
            {
                return bookmark.IsBookmark;
            }
        }

        internal Bookmark Bookmark
        {
            get
            {
                return bookmark;
            }
        }
    }
}
