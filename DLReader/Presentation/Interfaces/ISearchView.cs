using Dalrifen.BookEngine;

namespace DLReader.Presentation.Interfaces
{
    /// <summary>
    /// Search view.
    /// </summary>
    public interface ISearchView
    {
        /// <summary>
        /// Set the view to the initial output state.
        /// </summary>
        void Reset();
        /// <summary>
        /// Removes the search results from the view.
        /// </summary>
        void ClearResults();
        /// <summary>
        /// Adds a result item to the end of the results item collection.
        /// </summary>
        /// <param name="result">Search result.</param>
        /// <param name="index">Index of the result item.</param>
        void AddSearchResult(SearchResult result, int index);
        /// <summary>
        /// Sets search progress indicator.
        /// </summary>
        /// <param name="progress">Progress indicator value (0 to 100).</param>
        void ReportSearchProgress(double progress);
        /// <summary>
        /// Sets item with the specified index to the selected state.
        /// </summary>
        /// <param name="index">Index of the item to be selected.</param>
        void SelectResult(int index);
    }
}
