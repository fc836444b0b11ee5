using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Xml.Serialization;
using System.Security.Cryptography;
using Dalrifen.BookEngine;
using DLReader.Resources;
using DotNetBookEngine = Dalrifen.BookEngine;

using Microsoft.Win32;
using System.Windows;

namespace DLReader.Logic
{
    public delegate void DelProgressNotification(LocalBook book, bool inProgress);
    public delegate void DelBookLoadReport(BookBase book, BookLoadState state);
    public delegate void DelBookPasswordRequest(LocalBook book);

    /// <summary>
    /// Internal, so only this assembly uses it; its state type is nested in LocalBook.
    /// </summary>
    internal delegate void CloudRequestCompleteDelegate(LocalBook.UploadToCloudState state, Errors errorCode);

    /// <summary>
    /// A book whose file is on this computer, read through the engine's Book. Load opens it (from
    /// the library description or from a file, by subclass) and the engine reports the outcome
    /// through its book events before Load returns; Close disposes the engine book, so the next
    /// Load starts a new one. The loan fields are set after a fulfilment and read back from the
    /// registry record "id_recursos" for books of the library.
    /// </summary>
    public abstract class LocalBook : BookBase, ISearchableBook
    {
        public enum UploadToCloudState
        {
            Metadata = CloudBookInfo.Metadata,
            Media = CloudBookInfo.Media
        }

        public event DelBookPasswordRequest PasswordRequest;
        public event DelProgressNotification ProgressNotification;
        public event EventHandler UploadToCloudProcessComplete;

        private Book book;
        private BookError lastError = new BookError();
        private bool opened;
        private CloudPutBookDataRequest uploadRequest;

        protected LocalBook(Book book)
        {
            this.book = book;
            if (book != null)
                Subscribe();
        }

        public string ResourceId { get; set; }
        public string FulfillmentId { get; set; }
        public string Retornable { get; set; }
        public string Expiration { get; set; }
        public string OperatorURL { get; set; }

        public Book BookInternal
        {
            get { return book; }
        }

        public override BookError Error
        {
            get { return lastError; }
        }

        public override bool IsOpened
        {
            get { return opened; }
        }

        public TOCNode TOCRoot
        {
            get { return book.TOCRoot; }
        }

        public PageProgressionDirection PageProgressionDirection
        {
            get { return book.PageProgressionDirection; }
        }

        public override void Load()
        {
            if (book == null)
            {
                book = new BookClass();
                Subscribe();
            }
            lastError = new BookError();
            Open(book);
        }

        public override void Close()
        {
            if (book == null)
                return;
            book.OnOpenReport -= OnOpenReport;
            book.OnPasswordRequest -= OnPasswordRequest;
            book.OnProgressNotification -= OnProgressNotification;
            book.OnReportError -= OnReportError;
            ((IDisposable)book).Dispose();
            book = null;
            opened = false;
        }

        public IRenderer CreateRenderer()
        {
            return book.CreateRenderer();
        }

        public INavigatable CreateNavigatable(CloudReadingLocation location)
        {
            return location.AsNavigatable(book);
        }

        public Searcher CreateSearcher()
        {
            return book.CreateSearcher();
        }

        /// <summary>
        /// True when the book is open after the engine has taken the password. As in
        /// ActivationManager, the unmanaged copy is passed as a 32-bit value and zeroed afterwards.
        /// </summary>
        public bool ProvidePassword(SecureString password)
        {
            var dst = Marshal.SecureStringToCoTaskMemUnicode(password);
            try
            {
                book.ProvidePassword(dst.ToInt32());
            }
            finally
            {
                Marshal.ZeroFreeCoTaskMemUnicode(dst);
            }
            return opened;
        }

        /// <summary>
        /// Puts the metadata and then the media of this book into the cloud, skipping what the
        /// cloud already holds. False when there is nothing to upload; otherwise
        /// UploadToCloudProcessComplete is raised when the last request ends.
        /// </summary>
        public bool UploadToCloud()
        {
            CloudBookMetadata metadata = new CloudBookMetadataClass();
            metadata.Init(Description);
            if (metadata.IsValid && metadata.IsMetadataUploaded && metadata.IsMediaUploaded)
                return false;
            PutToCloud(metadata.IsValid && metadata.IsMetadataUploaded ? UploadToCloudState.Media : UploadToCloudState.Metadata);
            return true;
        }

        protected abstract void Open(Book book);

        /// <summary>
        /// Takes the fields of the first "id_recursos" record whose author and title are this
        /// book's, as LibraryPresenter.OnBookReplaced writes them.
        /// </summary>
        protected void LeerRecurso()
        {
            string s = (string)Registry.GetValue(App.keyName, "id_recursos", "");
            if (string.IsNullOrEmpty(s))
                return;
            foreach (string r in s.Split('\n'))
            {
                string[] b = r.Split('|');
                if (r != "" && b[1] == (Description.Title ?? "") && b[0] == (Description.Author ?? ""))
                {
                    ResourceId = b[2];
                    FulfillmentId = b[3];
                    Retornable = b[4];
                    Expiration = b[5];
                    OperatorURL = b[6];
                    return;
                }
            }
        }

        private void Subscribe()
        {
            book.OnOpenReport += OnOpenReport;
            book.OnPasswordRequest += OnPasswordRequest;
            book.OnProgressNotification += OnProgressNotification;
            book.OnReportError += OnReportError;
        }

        private void OnOpenReport(Book sender, BookLoadState state)
        {
            opened = state == BookLoadState.Succeeded;
            // A library book gets a thumbnail from its content the first time it opens.
            if (opened && Description != null && GenerateThumbnail(sender))
                RaiseThumbnailChanged();
            RaiseLoadReport(state);
        }

        private void OnPasswordRequest(Book sender)
        {
            if (PasswordRequest != null)
                PasswordRequest(this);
        }

        private void OnProgressNotification(Book sender, bool inProgress)
        {
            if (ProgressNotification != null)
                ProgressNotification(this, inProgress);
        }

        private void OnReportError(Book sender, Errors error)
        {
            lastError = new BookError(sender.Error);
            RaiseErrorReport();
        }

        private void PutToCloud(UploadToCloudState state)
        {
            uploadRequest = new CloudPutBookDataRequestClass();
            uploadRequest.Init(Description, (CloudBookInfo)state);
            CloudRequestCompleteDelegate complete = OnUploadToCloudComplete;
            uploadRequest.OnRequestComplete += (request, errorCode) => complete(state, errorCode);
            new Engine().CloudScheduler.ScheduleRequest(uploadRequest as CloudRequest);
        }

        private void OnUploadToCloudComplete(UploadToCloudState state, Errors errorCode)
        {
            uploadRequest = null;
            if (state == UploadToCloudState.Metadata && errorCode == Errors.NO_ERRORS)
            {
                PutToCloud(UploadToCloudState.Media);
                return;
            }
            if (UploadToCloudProcessComplete != null)
                UploadToCloudProcessComplete(this, EventArgs.Empty);
        }
    }

}
