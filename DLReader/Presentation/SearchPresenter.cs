using System;
using Dalrifen.BookEngine;
using DLReader.Presentation.Interfaces;
using DLReader.Logic;

namespace DLReader.Presentation
{
    /// <summary>
    /// Manager that controls an active search.
    /// </summary>
    public class SearchPresenter
    {
        private ISearchableBook searchableBook;
        private IRenderer renderer;
        private ISearchView view;
        private Searcher searcher;
        
        private bool highlightAll;
        private bool nearestSelected;

        /// <summary>
        /// Indication of whether all matching search items should be highlighted in a document.
        /// </summary>
        public bool HighlightAll
        {
            get
            {
                return highlightAll;
            }
            set
            {
                highlightAll = value;
            }
        }

        private bool inSearch;
        /// <summary>
        /// Indication of whether a search operation is in progress.
        /// </summary>
        public bool IsInSearch
        {
            get
            {
                return inSearch;
            }
        }

        /// <summary>
        /// Stops an active search.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">Search operation was not started.</exception>
        public void StopSearch()
        {
            if (!IsInSearch)
                throw new InvalidOperationException("Search operation was not started.");
            searcher.Stop();
        }

        /// <summary>
        /// Starts a new search for the query over the whole book, from the current page on. A
        /// search still running is stopped first.
        /// </summary>
        public void StartSearch(string query)
        {
            FreeSearcher();
            nearestSelected = false;
            view.ClearResults();

            searcher = searchableBook.CreateSearcher();
            searcher.OnReportSearchProgress += OnReportSearchProgress;
            inSearch = true;
            searcher.Start(query, 0, renderer.PageCount, renderer.CurrentPage);
        }

        /// <summary>
        /// Navigates the document to search result.
        /// </summary>
        /// <param name="result">Search result to be navigated to.</param>
        /// <seealso cref="INavigatable"/>
        public void NavigateToResult(SearchResult result)
        {
            // The searcher must have been created by a prior search; Init alone does not create
            // it.
            if (searcher == null)
                throw new InvalidOperationException("Search has never started.");

            if (result == null)
            {
                throw new ArgumentNullException("Search result is not specified.");
            }

            renderer.NavigateTo(result as INavigatable);
            SearchFlags flags = SearchFlags.HighlightActive;
            if (HighlightAll)
                flags |= SearchFlags.HighlightAll;
            searcher.UpdateVisibleResults((BaseRenderer)renderer, result, flags);
        }

        internal void Init(ISearchableBook searchableBook, IRenderer renderer, ISearchView view)
        {
            this.searchableBook = searchableBook;
            this.renderer = renderer;
            this.view = view;
            // Clears any previous selection (-1 means none) before the view is reset for a new
            // book.
            view.SelectResult(-1);
            view.Reset();
        }

        internal void Deinit()
        {
            FreeSearcher();
            this.searchableBook = null;
            this.renderer = null;
        }

        private void FreeSearcher()
        {
            if (searcher == null)
                return;

            if (inSearch)
                searcher.Stop();
            searcher.OnReportSearchProgress -= OnReportSearchProgress;
            searcher = null;
            inSearch = false;
        }

        /// <summary>
        /// Called as the searcher reports a batch of results [startResultIndex, endResultIndex); -1
        /// in either bound means the batch carries no new results, only progress.
        /// </summary>
        private void OnReportSearchProgress(int startResultIndex, int endResultIndex, double progress)
        {
            // Visible page range, widened outward: a scroll of 3.4 with an extent of 1.2 gives
            // pages 3 through 5.
            var topPageIndex = Math.Floor(renderer.Scroll);
            var bottomPageIndex = Math.Ceiling(renderer.Scroll + renderer.ScreenExtent);
            bool nearestInVisibleRange = false;
            if (startResultIndex != -1 && endResultIndex != -1)
            {
                for (int resultIndex = startResultIndex; resultIndex < endResultIndex; resultIndex++)
                {
                    var result = searcher.GetResultByIndex(resultIndex);
                    view.AddSearchResult(result, resultIndex);
                    // Until a result has been selected, any result counts, so the first batch
                    // always triggers selection; after that only results on visible pages cause a
                    // redraw.
                    if (!nearestSelected || topPageIndex <= result.PageIndex && result.PageIndex <= bottomPageIndex)
                    {
                        nearestInVisibleRange = true;
                    }
                }
            }

            if (nearestInVisibleRange)
            {
                SearchFlags flags = SearchFlags.HighlightErase;
                SearchResult nearestResult = null;
                // Only the first result of the first non-empty batch is selected; later batches
                // keep that selection and just refresh highlighting.
                if (!nearestSelected)
                {
                    flags |= SearchFlags.HighlightActive;
                    nearestResult = searcher.GetResultByIndex(startResultIndex);
                    view.SelectResult(startResultIndex);
                    nearestSelected = true;
                }
                if (HighlightAll)
                    flags |= SearchFlags.HighlightAll;

                // With HighlightAll off and a selection already made, flags stay HighlightErase and no
                // redraw is requested.
                if (flags != SearchFlags.HighlightErase)
                    searcher.UpdateVisibleResults((BaseRenderer)renderer, nearestResult, flags);
            }

            // Search counts as finished only when progress reaches 1.0; the view receives a
            // percentage in the 0 to 100 range.
            if (Math.Abs(progress - 1.0) < Double.Epsilon)
            {
                inSearch = false;
            }
            view.ReportSearchProgress(progress * 100.0);
        }
    }
}
