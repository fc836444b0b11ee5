using System.Collections.Generic;
using Dalrifen.BookEngine;
using DLReader.Logic;

namespace DLReader.Tests
{
    // The engine's renderer and book as the reading screens' presenters are handed them.
    internal class FakeRenderer : BaseRenderer
    {
        public double Scroll { get; set; }
        public double ScreenExtent => 1;
        public double EndPosition => 0;
        public int PageCount => 10;
        public int CurrentPage => 4;
        public Selection Selection { get; set; }
        public ISurface Surface { set { } }
        public int BookmarkIcon { set { } }
        public List<object> Log = new List<object>();
        public void ScrollBy(double d) { }
        public void UpdateScreenSize() { }
        public void RenderScreen() { }
        public void NavigateTo(INavigatable n) => Log.Add(n);
        public void OnMouseEvent(MouseEvent e) { }
        public uint getHighlightColor(HighlightType t) => 0;
        public void setHighlightColor(HighlightType t, uint c) { }
        public string GetTextFromPage(double p, int n = 80) => null;
        public bool IsObjectVisible(IVisualObject o) => true;
        public IVisualObject GetVisualObject(int x, int y, VisualObjectTypes t) => null;
        public bool TryMerge(IVisualObject a, IVisualObject b) => ((FakeMark)a).Touching && ((FakeMark)b).Touching;
        public void Suspend() => Log.Add("Suspend");
        public void Resume() => Log.Add("Resume");
        public void Dispose() { }
        public event _IRendererEvents_OnScrollChangedEventHandler OnScrollChanged;
        public void RaiseScrollChanged() => OnScrollChanged(0, Scroll, ScreenExtent);
        public event _IRendererEvents_OnScreenChangedEventHandler OnScreenChanged { add { } remove { } }
        public event _IRendererEvents_OnPageChangedEventHandler OnPageChanged { add { } remove { } }
        public event _IRendererEvents_OnFitChangedEventHandler OnFitChanged { add { } remove { } }
        public event _IRendererEvents_OnLinkRequestedEventHandler OnLinkRequested { add { } remove { } }
        public event _IRendererEvents_OnSelectionChangedEventHandler OnSelectionChanged { add { } remove { } }
    }

    // A bookmark, a highlight, or the selection; only those marked as touching merge.
    internal class FakeMark : Bookmark, Selection
    {
        public bool IsEmpty => false;
        public string Note { get; set; }
        public string Text => "";
        public int PageIndex { get; set; }
        public bool IsHighlight { get; set; }
        public bool IsBookmark => !IsHighlight;
        public bool Touching;
    }

    // Reports loading and removing its bookmarks as the engine does.
    internal class FakeBook : Book
    {
        public List<Bookmark> Marks = new List<Bookmark>();
        public void LoadBookmarks() { foreach (var m in Marks) OnBookmarkAdded(this, m, Marks.IndexOf(m)); }
        public void DeleteBookmark(int i) { OnBookmarkRemoving(this, Marks[i]); Marks.RemoveAt(i); }
        public void SaveBookmarks() { }
        public Bookmark GetBookmark(int i) => Marks[i];
        public int AddBookmark(BaseRenderer r, Selection s = null) => -1;
        public int AddBookmarkByPosition(BaseRenderer r, double p) => -1;
        public void OpenStandalone(string p, BookTypes t) { }
        public void OpenFromLibrary(BookDescription d) { }
        public void ProvidePassword(int p) { }
        public BaseRenderer CreateRenderer() => null;
        public Searcher CreateSearcher() => null;
        public TOCNode TOCRoot => null;
        public PageProgressionDirection PageProgressionDirection => 0;
        public Dalrifen.BookEngine.BookError Error => null;
        public event _IBookEvents_OnBookmarkAddedEventHandler OnBookmarkAdded;
        public event _IBookEvents_OnBookmarkRemovingEventHandler OnBookmarkRemoving;
        public event _IBookEvents_OnOpenReportEventHandler OnOpenReport { add { } remove { } }
        public event _IBookEvents_OnPasswordRequestEventHandler OnPasswordRequest { add { } remove { } }
        public event _IBookEvents_OnProgressNotificationEventHandler OnProgressNotification { add { } remove { } }
        public event _IBookEvents_OnReportErrorEventHandler OnReportError { add { } remove { } }
    }

    // LibraryBook reads the registry key named by the WPF App; this book only carries the engine's.
    internal class OpenedBook : LocalBook
    {
        public OpenedBook(Book book) : base(book) { }
        public override BookDescription Description => null;
        protected override void Open(Book b) { }
    }
}
