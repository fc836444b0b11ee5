using Dalrifen.BookEngine;
using DLReader.Configuration;
using DLReader.Logic;

namespace DLReader.Presentation.Interfaces
{
    public interface IWebStore
    {
        /// <summary>
        /// This method is called when the user tries to access the url specified by the parameter. This methodo is intended to 
        /// initiate the process of downloading the book, if the url pointed to a book resource, returning 
        /// DownloadAttemptResult.UnsupportedType if the url was not a book recognized by the application, or DownloadAttemptResult.
        /// RetrievingBook if the book is actually being downloaded. In other cases it's possible that the return value is
        /// DownloadAttemptResult.AlreadyDownloadingBook when another BookURLDownloader is already downloading, or
        /// DownloadAttemptResult.FailedUnknown, in case of an unexpected error.
        /// </summary>
        DownloadAttemptResult DownloadAttempt(string url);

        /// <summary>
        /// Holds the homepage, so the browser can navigate to it
        /// </summary>
        string HomePage { get; set; }
    }
}
