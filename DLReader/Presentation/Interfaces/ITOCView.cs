namespace DLReader.Presentation.Interfaces
{
    /// <summary>
    /// Table of contents (TOC) view.
    /// </summary>
    public interface ITOCView
    {
        /// <summary>
        /// Sets a new root node and resets the view.
        /// </summary>
        /// <param name="rootPresentation">A new root node.</param>
        void Reset(TOCNodePresentation rootPresentation);
    }
}
