/*
 * Lets a caller get a Searcher from a book, as LocalBook does.
 */
using Dalrifen.BookEngine;

namespace DLReader.Logic
{
    public interface ISearchableBook
    {
        Searcher CreateSearcher();
    }
}
