using System;
using System.Collections.Generic;
using Dalrifen.BookEngine;
using DLReader.Logic;
using DLReader.Presentation;
using DLReader.Presentation.Books;
using DLReader.Presentation.Interfaces;
using Xunit;

namespace DLReader.Tests
{
    // BookReaderPresenter gets its renderer only through BookRendererPresentation, whose static
    // field creates the engine by COM, so turning pages, scrolling and fit can't run here.
    public class ReadingScreenTests : ISearchableBook, ISearchView, IBookmarkListView
    {
        private class Result : SearchResult, INavigatable { public int PageIndex => 0; }

        private class FakeSearcher : Searcher
        {
            public Result[] Results = { new Result(), new Result(), new Result() };
            public List<object> Calls = new List<object>();
            public SearchResult GetResultByIndex(int i) => Results[i];
            public void Start(string q, int Start, int end, int from) => Calls.Add($"{q} {Start}..{end} from {from}");
            public void Stop() { }
            public void UpdateVisibleResults(BaseRenderer r, SearchResult active, SearchFlags f) => Calls.Add(Tuple.Create(active, f));
            public event _ISearcherEvents_OnReportSearchProgressEventHandler OnReportSearchProgress;
            public void Report(int from, int to, double progress) => OnReportSearchProgress(from, to, progress);
        }

        private readonly FakeSearcher searcher = new FakeSearcher();
        private readonly FakeRenderer renderer = new FakeRenderer();
        private readonly List<object> shown = new List<object>();

        Searcher ISearchableBook.CreateSearcher() => searcher;
        void ISearchView.Reset() { }
        void ISearchView.ClearResults() => shown.Clear();
        void ISearchView.AddSearchResult(SearchResult r, int i) => shown.Add(r);
        void ISearchView.ReportSearchProgress(double p) => shown.Add(p);
        void ISearchView.SelectResult(int i) => shown.Add("select " + i);
        bool IBookmarkListView.IsBookmarkPresentOnPage { set => shown.Add(value); }
        void IBookmarkListView.Clear() { }
        void IBookmarkListView.AddBookmark(BookmarkPresentation b, int i) { }
        void IBookmarkListView.UpdateBookmark(BookmarkPresentation b) => shown.Add(b.Bookmark);
        void IBookmarkListView.RemoveBookmark(BookmarkPresentation b) => shown.Add("removed " + b.Bookmark.Note);

        private SearchPresenter Search(bool highlightAll)
        {
            var search = new SearchPresenter { HighlightAll = highlightAll };
            search.Init(this, renderer, this);
            return search;
        }

        [Fact]
        public void ASearchShowsEachBatchSelectsTheFirstResultOnceAndEndsAtFullProgress()
        {
            SearchPresenter search = Search(false);
            search.StartSearch("casa");
            searcher.Report(0, 2, 0.5);
            Assert.True(search.IsInSearch);
            searcher.Report(2, 3, 1.0);

            Result[] r = searcher.Results;
            Assert.Equal(new object[] { r[0], r[1], "select 0", 50.0, r[2], 100.0 }, shown);
            Assert.Equal(new object[] { "casa 0..10 from 4", Tuple.Create((SearchResult)r[0], SearchFlags.HighlightActive) }, searcher.Calls);
            Assert.False(search.IsInSearch);
        }

        [Fact]
        public void GoingToAResultNeedsASearchAndHighlightsAllWhenAsked()
        {
            SearchPresenter search = Search(true);
            Assert.Throws<InvalidOperationException>(() => search.StopSearch());
            Assert.Throws<InvalidOperationException>(() => search.NavigateToResult(searcher.Results[1]));

            search.StartSearch("casa");
            search.NavigateToResult(searcher.Results[1]);
            Assert.Same(searcher.Results[1], Assert.Single(renderer.Log));
            Assert.Equal(Tuple.Create((SearchResult)searcher.Results[1], SearchFlags.HighlightActive | SearchFlags.HighlightAll), searcher.Calls[1]);
        }

        private BookmarkListPresenter Bookmarks(params FakeMark[] marks)
        {
            var book = new FakeBook();
            book.Marks.AddRange(marks);
            var presenter = new BookmarkListPresenter(null);
            presenter.Init(new OpenedBook(book), renderer, this);
            return presenter;
        }

        [Fact]
        public void OnlyABookmarkOnTheTopPageLightsThePageIndicator()
        {
            renderer.Scroll = 3.9;
            Bookmarks(new FakeMark { PageIndex = 3, IsHighlight = true }, new FakeMark { PageIndex = 4 });
            renderer.Scroll = 4.9;
            renderer.RaiseScrollChanged();

            Assert.Equal(new object[] { false, true }, shown);
        }

        [Fact]
        public void AHighlightTouchingOthersTakesThemInJoiningNotesByLinesOnlyWhenBothHaveOne()
        {
            FakeMark first = new FakeMark { IsHighlight = true, Touching = true, Note = "a" },
                empty = new FakeMark { IsHighlight = true, Touching = true, Note = "" },
                last = new FakeMark { IsHighlight = true, Touching = true, Note = "b" };
            var presenter = Bookmarks(new FakeMark { Touching = true }, new FakeMark { IsHighlight = true }, first, empty, last);
            shown.Clear();
            renderer.Selection = new FakeMark { Touching = true };

            Assert.Same(first, presenter.AddHighlight().Bookmark);
            Assert.Equal("a" + Environment.NewLine + "b", first.Note);
            Assert.Equal(new object[] { "removed ", "removed b", first }, shown);
            Assert.Equal(new object[] { "Suspend", "Resume" }, renderer.Log);
        }
    }
}
