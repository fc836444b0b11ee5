namespace DLReader.Presentation.Interfaces
{
    /// <summary>
    /// Single node of the book table of contents.
    /// </summary>
    public interface ITOCNode
    {
        /// <summary>
        /// Appends a child node.
        /// </summary>
        /// <param name="nodePresentation">Child node to append.</param>
        void AddChild(TOCNodePresentation nodePresentation);
    }
}
