namespace Dalrifen.BookEngine
{
    // <summary>
    // List of possible visual object types
    // </summary>
    public enum VisualObjectTypes : int
    {
        /// <summary>
        /// Values 1, 2 and 4 are distinct bits, so they can be combined; Any is -1, with every bit
        /// set.
        /// </summary>
        BookmarkSign = 1,
        HighlightBox = 2,
        SelectionBox = 4,
        Any = -1
    }
}
