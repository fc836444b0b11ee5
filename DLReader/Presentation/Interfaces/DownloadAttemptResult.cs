namespace DLReader.Presentation.Interfaces
{
    /// <summary>
    /// Type of the result of the book download.
    /// </summary>
    public enum DownloadAttemptResult
    {
        /// <summary>
        /// Outcome of one book download attempt, reported to the caller.
        /// </summary>
        Success,
        UnsupportedType,
        DownloadFail,
        FileDowloadStarted
    }
}
