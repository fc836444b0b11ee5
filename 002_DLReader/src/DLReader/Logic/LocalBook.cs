using System.Xml.Serialization;
using System.Security.Cryptography;
using Dalrifen.BookEngine;
using DLReader.Resources;
using DotNetBook = Dalrifen.BookEngine.Document;
using DotNetBookEngine = Dalrifen.BookEngine;

using Microsoft.Win32;
using System.Windows;

using LibDecrypter;

namespace DLReader.Logic
{
    public delegate void DelProgressNotification(LocalBook book, bool inProgress);
    public delegate void DelBookLoadReport(BookBase book, BookLoadState state);
    public delegate void DelBookPasswordRequest(LocalBook book);

    /// <summary>
    /// Internal, so only this assembly uses it; its state type is nested in LocalBook.
    /// </summary>
    internal delegate void CloudRequestCompleteDelegate(LocalBook.UploadToCloudState state, Errors errorCode);

}
