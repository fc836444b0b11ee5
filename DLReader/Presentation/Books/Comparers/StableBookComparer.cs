/*
 * Orders BookPresentation items for sorting the library. Compare applies the subclass's DoCompare
 * key and breaks ties with a case-insensitive comparison of RealPath, so books with equal keys
 * still come out in the same order. The subclasses sort by last access (newest first), by real
 * author or by shown title.
 */
using System;
using System.Collections.Generic;


namespace DLReader.Presentation.Books.Comparers
{
    /// <summary>
    /// this is a stable book comparer : for the same file path, both books will always be sorted in the same order, 
    /// regardless of the value of the primary index used
    /// </summary>
    public class StableBookComparer : IComparer<BookPresentation>
    {
        #region IComparer<BookPresentation> Members

        /// <summary>
        /// Explicit interface implementation, so it is reachable only through
        /// IComparer&lt;BookPresentation&gt;. For example, two books with the same author compare
        /// by path, and a path beginning "a" sorts before one beginning "B" because case is
        /// ignored.
        /// </summary>
        int IComparer<BookPresentation>.Compare(BookPresentation x, BookPresentation y)
        {
            int result = DoCompare(x, y);
            if (result == 0)
            {
                result = string.Compare(x.RealPath, y.RealPath, true);
            }
            return result;
        }

        #endregion

        /// <summary>
        /// The base key is always equal, so a plain StableBookComparer sorts by RealPath alone.
        /// </summary>
        protected virtual int DoCompare(BookPresentation x, BookPresentation y)
        {
            return 0;
        }
    }

    public class BookAccessDateComparer : StableBookComparer
    {
        /// <summary>
        /// Sorts newest first by comparing y against x. A book never opened, with ShownLastOpenDate
        /// equal to MinValue, uses DateAdded instead. On a tie, the opened book wins: if x was
        /// opened at time T and y was only added at T, the result is -1, so x sorts first.
        /// </summary>
        protected override int DoCompare(BookPresentation x, BookPresentation y)
        {
            bool x_last_open_date_is_specified = x.ShownLastOpenDate != DateTime.MinValue;
            bool y_last_open_date_is_specified = y.ShownLastOpenDate != DateTime.MinValue;
            int result = DateTime.Compare(y_last_open_date_is_specified ? y.ShownLastOpenDate : y.DateAdded, x_last_open_date_is_specified ? x.ShownLastOpenDate : x.DateAdded);
            if (result == 0 && x_last_open_date_is_specified != y_last_open_date_is_specified)
                result = y_last_open_date_is_specified ? 1 : -1;
            return result;
        }
    }


    public class BookAuthorComparer : StableBookComparer
    {
        protected override int DoCompare(BookPresentation x, BookPresentation y)
        {
            // Compares the real author case-insensitively, whereas the title comparer uses the
            // shown title.
            return string.Compare(x.RealAuthor, y.RealAuthor, true);
        }
    }

    public class BookTitleComparer : StableBookComparer
    {
        protected override int DoCompare(BookPresentation x, BookPresentation y)
        {
            return string.Compare(x.ShownTitle, y.ShownTitle, true);
        }
    }
}
