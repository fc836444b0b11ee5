namespace DLReader.Presentation.Interfaces
{
    /// <summary>
    /// Progress dialog types.
    /// </summary>
    public enum ProgressDialogs
    {
        /// <summary>
        /// Selects which wait dialog GetWaitDialog returns. Book loading with cancel support comes
        /// from GetDownloadDialog instead.
        /// </summary>
        BookDownload,
        Activating
    }
}
