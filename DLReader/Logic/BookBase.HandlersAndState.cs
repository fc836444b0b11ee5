using Dalrifen.BookEngine;
using DLReader.Localization;
using DotNetBookEngine = Dalrifen.BookEngine;
using DLReader.ViewModels;



namespace DLReader.Logic
{
    public delegate void BookChangedHandler(BookBase book);
    public delegate void BookErrorHandler(BookBase book, BookError error);

    /// <summary>
    /// Ok is fixed at 0, so default(BookState) is Ok; the rest take 1 to 5 in order.
    /// </summary>
    public enum BookState
    {
        Ok = 0,
        LocalFailed,
        RemoteDownloading,
        RemoteFailed,
        RemoteAvailable,
        Local
    }
}
