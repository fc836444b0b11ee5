/*
 * Keeps the bookmark and highlight list of the open book in step with its view and with the
 * renderer. Init creates a BookmarkManager for the book and subscribes to its BookmarkAdded and
 * BookmarkDeleting events. Besides the clearing in Init and Deinit, those events are the only
 * places where the local list and the view gain or lose entries. The public add, edit and delete
 * methods ask the user through dialogs, change the manager and save, relying on the events to
 * update the list. Scroll changes refresh the view's flag for whether the top visible page carries
 * a bookmark. Init must run before other calls, and Deinit drops its subscriptions.
 */
using System;
using System.Collections.Generic;
using DLReader.Logic;
using DLReader.Presentation.Interfaces;

namespace DLReader.Presentation
{
    /// <summary>
    /// Manages one bookmark's list. Creates it and proxy requests to real book mark manager.
    /// </summary>
    public class BookmarkListPresenter
    {
        /// <summary>
        /// Presentations in the order the manager reports through the index of BookmarkAdded.
        /// Lookups match them to engine bookmarks by reference.
        /// </summary>
        private List<BookmarkPresentation> bookmarks;
        private IApplication application;
        private DLReader.Logic.IBookmarkList bookmarkList;
        // Checks bookmark's existance feature now needs renderer's live object in order to subscribe for its events.
        private Dalrifen.BookEngine.BaseRenderer renderer;
        private IBookmarkListView view;

        internal BookmarkListPresenter(IApplication application)
        {
            this.application = application;
            bookmarks = new List<BookmarkPresentation>();
        }

        /// <summary>
        /// Creates the bookmark manager of the opened book and fills the view with the bookmarks it
        /// loads.
        /// </summary>
        internal void Init(LocalBook book, Dalrifen.BookEngine.IRenderer renderer, IBookmarkListView view)
        {
            this.bookmarkList = new BookmarkManager(book);
            // The cast throws InvalidCastException when the renderer isn't a BaseRenderer.
            this.renderer = (Dalrifen.BookEngine.BaseRenderer)renderer;
            this.view = view;

            // Handlers are attached before LoadBookmarks, so any BookmarkAdded raised while
            // loading fills both the list and the view.
            bookmarkList.BookmarkAdded += OnBookmarkAdded;
            bookmarkList.BookmarkDeleting += OnBookmarkDeleting;
            this.renderer.OnScrollChanged += OnScrollChanged;

            bookmarks.Clear();
            view.Clear();
            bookmarkList.LoadBookmarks();

            UpdateBookmarkPresence();
        }

        internal void Deinit()
        {
            // Makes Deinit a no-op when Init never ran or Deinit already ran.
            if (bookmarkList == null)
                return;

            this.renderer.OnScrollChanged -= OnScrollChanged;
            bookmarkList.BookmarkAdded -= OnBookmarkAdded;
            bookmarkList.BookmarkDeleting -= OnBookmarkDeleting;

            bookmarks.Clear();
            view.Clear();

            bookmarkList = null;
            renderer = null;
            view = null;
        }

        private int TopmostVisiblePage
        {
            get
            {
                // The cast truncates the renderer's Scroll, e.g. 4.7 gives page index 4, which the
                // dialogs show as page 5.
                return (int)renderer.Scroll;
            }
        }

        public void NavigateToBookmark(BookmarkPresentation bookmark)
        {
            renderer.NavigateTo(bookmark.Bookmark as Dalrifen.BookEngine.INavigatable);
        }

        public BookmarkPresentation AddBookmark()
        {
            // Page text may be null and then falls back to empty. Only the first line after
            // trimming is kept as the suggested note, e.g. "  Chapter 1\r\nIt was" yields "Chapter
            // 1".
            string text = renderer.GetTextFromPage(renderer.Scroll, 80) ?? String.Empty;
            string firstString = text.Trim().Split('\n', '\r')[0];

            IDialogs dialogs = application.View.Dialogs;

            string note = dialogs.BookmarkDialog(true, TopmostVisiblePage + 1, String.Empty, firstString);
            if (note == null)
                //The dialog was canceled.
                return null;

            // The bookmark is placed at the untruncated Scroll position, while the dialog showed
            // the truncated page.
            return AddBookmarkInternal(bookmarkList.AddBookmark(renderer, renderer.Scroll), note);
        }

        public BookmarkPresentation AddHighlight()
        {
            // An empty selection returns null before any dialog appears. Merging into an existing
            // highlight is tried first, and a new highlight with a note dialog is created only
            // when nothing merges.
            if (renderer.Selection.IsEmpty)
                return null;

            BookmarkPresentation bookMark = TryMergeHighlights();

            if (bookMark == null)
            {
                bookMark = AddHighlightInternal();
            }

            return bookMark;
        }

        public void EditBookmark(BookmarkPresentation bookmarkPres)
        {
            Dalrifen.BookEngine.Bookmark bookmark = bookmarkPres.Bookmark;

            IDialogs dialogs = application.View.Dialogs;
            string note = dialogs.BookmarkDialog(false, bookmarkPres.PageNumber, bookmark.Text, bookmark.Note);

            // Cancel returns null, which leaves the note untouched and skips saving.
            if (note != null)
            {
                bookmark.Note = note;
                bookmarkList.SaveBookmarks();

                NotifyViewAboutEditing(bookmark);
            }
        }

        public void DeleteBookmark(BookmarkPresentation bookmarkPres)
        {
            // The manager's BookmarkDeleting event removes the presentation from the list and
            // view. The flag is refreshed afterwards because the current page may have lost its
            // bookmark.
            bookmarkList.DeleteBookmark(bookmarkPres.Bookmark);
            bookmarkList.SaveBookmarks();

            UpdateBookmarkPresence();
        }
        public BookmarkPresentation GetBookmarkForCurrentPage()
        {
            return GetBookmarkFromPage(TopmostVisiblePage);

        }
        internal BookmarkPresentation AsBookmarkPresentation(Dalrifen.BookEngine.Bookmark bookmark)
        {
            // Matches by reference, not equality, and returns null when no presentation wraps this
            // bookmark.
            BookmarkPresentation presentation = bookmarks.Find(delegate(BookmarkPresentation oneBookmark) { return Object.ReferenceEquals(oneBookmark.Bookmark, bookmark); });
            return presentation;
        }

        private BookmarkPresentation GetBookmarkFromPage(int pageIndex)
        {
            // Only entries flagged IsBookmark count, so a highlight on the page doesn't set
            // IsBookmarkPresentOnPage.
            return bookmarks.Find(delegate(BookmarkPresentation bookmark) { return bookmark.Bookmark.PageIndex == pageIndex && bookmark.Bookmark.IsBookmark; });
        }

        private void OnScrollChanged(double documentSize, double newScroll, double newScreenExtent)
        {
            UpdateBookmarkPresence();
        }

        private void UpdateBookmarkPresence()
        {
            view.IsBookmarkPresentOnPage = GetBookmarkFromPage(TopmostVisiblePage) != null;
        }

        private BookmarkPresentation AddBookmarkInternal(Dalrifen.BookEngine.Bookmark bookmark, string note)
        {
            bookmark.Note = note;
            bookmarkList.SaveBookmarks();

            UpdateBookmarkPresence();

            // A presentation is found only if the manager raised BookmarkAdded for this bookmark;
            // otherwise null is returned.
            return AsBookmarkPresentation(bookmark);
        }

        private BookmarkPresentation AddHighlightInternal()
        {
            if (renderer.Selection.IsEmpty)
                return null;

            IDialogs dialogs = application.View.Dialogs;

            // For a highlight, the selected text is passed as the excerpt and the note starts
            // empty.
            string note = dialogs.BookmarkDialog(true, TopmostVisiblePage + 1, renderer.Selection.Text, null);

            if (note == null)
            {
                return null;
            }


            return AddBookmarkInternal(bookmarkList.AddBookmark(renderer, renderer.Selection), note);
        }

        private BookmarkPresentation TryMergeHighlights()
        {
            if (renderer.Selection.IsEmpty)
                return null;

            BookmarkPresentation result = null;

            try
            {
                // Suspend here, with Resume in finally, brackets all merges so that the renderer
                // resumes even if a merge throws.
                renderer.Suspend();

                int bookmarkIndex = 0;

                //Find the first highlight that can be merged with the selection.
                bool wasMergedNeighbourHighlights = false;
                // The loop increment still runs after a match, so the second loop starts just past
                // the highlight merged with the selection. Earlier highlights are not checked
                // again.
                for (; bookmarkIndex < bookmarks.Count && !wasMergedNeighbourHighlights; ++bookmarkIndex)
                {
                    if (bookmarks[bookmarkIndex].Bookmark.IsHighlight &&
                        renderer.TryMerge(bookmarks[bookmarkIndex].Bookmark, renderer.Selection))
                    {
                        result = bookmarks[bookmarkIndex];
                        wasMergedNeighbourHighlights = true;
                    }
                }
                //Find all nearby highlights to merge with new and delete it. 
                for (; bookmarkIndex < bookmarks.Count && wasMergedNeighbourHighlights; bookmarkIndex++)
                {
                    if (bookmarks[bookmarkIndex].Bookmark.IsHighlight &&
                        renderer.TryMerge(result.Bookmark, bookmarks[bookmarkIndex].Bookmark))
                    {
                        // Notes are joined with a line break only when both are non-empty: "A" and
                        // "B" give "A", newline, "B", while "" and "B" give "B".
                        bool bothNotesAreNotEmpty = !string.IsNullOrEmpty(result.Bookmark.Note) && !string.IsNullOrEmpty(bookmarks[bookmarkIndex].Bookmark.Note);
                        result.Bookmark.Note += (bothNotesAreNotEmpty ? Environment.NewLine : string.Empty) + bookmarks[bookmarkIndex].Bookmark.Note;
                        // Deleting raises BookmarkDeleting, whose handler removes this entry from
                        // bookmarks and shifts the next one into this index.
                        bookmarkList.DeleteBookmark(bookmarks[bookmarkIndex].Bookmark);
                        bookmarkIndex--; // to avoid skip next bookmark because of removing current bookmark
                    }
                }

                // Saving and the view update happen only after a merge. Otherwise null is returned
                // and AddHighlight creates a new highlight.
                if (wasMergedNeighbourHighlights)
                {
                    bookmarkList.SaveBookmarks();
                    view.UpdateBookmark(result);
                }
            }
            finally
            {
                renderer.Resume();
            }
            return result;
        }

        private void OnBookmarkAdded(Dalrifen.BookEngine.Bookmark bookmark, int index)
        {
            BookmarkPresentation bookmarkPres = new BookmarkPresentation(bookmark);
            // The manager supplies the position, so the list and the view share its ordering.
            bookmarks.Insert(index, bookmarkPres);
            NotifyViewAboutAdding(bookmarkPres, index);
        }

        private void OnBookmarkDeleting(Dalrifen.BookEngine.Bookmark bookmark)
        {
            BookmarkPresentation bookmarkPres = AsBookmarkPresentation(bookmark);
            // The view is told before the entry leaves the list, while the presentation can still
            // be found.
            NotifyViewAboutRemoving(bookmarkPres);
            bookmarks.Remove(bookmarkPres);
        }

        private void NotifyViewAboutAdding(BookmarkPresentation bookmark, int index)
        {
            view.AddBookmark(bookmark, index);
        }

        private void NotifyViewAboutRemoving(BookmarkPresentation bookmark)
        {
            view.RemoveBookmark(bookmark);
        }

        private void NotifyViewAboutEditing(Dalrifen.BookEngine.Bookmark bookmark)
        {
            view.UpdateBookmark(AsBookmarkPresentation(bookmark));
        }
    }
}
