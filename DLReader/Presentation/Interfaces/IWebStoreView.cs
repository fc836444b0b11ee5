namespace DLReader.Presentation.Interfaces
{
    /// <summary>
    /// Defines web store browser view.
    /// </summary>
    public interface IWebStoreView 
    {
        /// <summary>
        /// Whether the history has back entry.
        /// </summary>
        bool CanGoBack { get; }
        /// <summary>
        /// Goes to the previous entry in the history.
        /// </summary>
        void GoBack();
        /// <summary>
        /// Cancels current navigation.
        /// </summary>
        void Stop();
    }
}
