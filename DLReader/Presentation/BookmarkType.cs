/*
 * Tells a bookmark from a highlight; Bookmark is 0, the default.
 */
using DLReader.Logic;
using Dalrifen.BookEngine;

namespace DLReader.Presentation
{
    public enum BookmarkType
    {
        Bookmark,
        Highlight,
    }
}
