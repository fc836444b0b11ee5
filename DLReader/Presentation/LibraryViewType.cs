namespace DLReader.Presentation
{
    ///<summary>
    /// Indicates which library view the application is using.
    ///</summary>
    public enum LibraryViewType
    {
        /// <summary>
        /// List is 0, so an unset LibraryViewType reads as List.
        /// </summary>
        List,
        Thumbnail
    }
}
