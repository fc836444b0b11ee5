/*
 * Presents a book stored on this computer. It opens the book, handles engine errors by stepping
 * through license recovery actions, and prompts for passwords. After a successful load it requests
 * reading locations from the cloud and offers to jump to the newest one. Open calls OpenBook a
 * second time when obtainedJoinedAccountCredentials was set during the first attempt, that is,
 * after the error handler chose to sync account information. Subscribe and Unsubscribe attach the
 * password and error handlers; the renderer is created lazily and reused.
 */
namespace DLReader.Presentation.Books
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Security;

    using DLReader.Logic;
    using DLReader.Presentation.Interfaces;
    using Dalrifen.BookEngine;

    class LocalBookPresentationImpl : BookPresentationImpl
    {
        /// <summary>
        /// Chosen for each error by DetermineLoadAction. OnBookError turns ShowErrorAfterLoad into
        /// ShowError with a possibly recoverable flag, and turns a failed Join into ShowError.
        /// </summary>
        enum LoadAction
        {
            Activate,
            Sync,
            Join,
            ShowError,
            ShowErrorAfterLoad
        }

        /// <summary>
        /// Threshold for treating the current scroll position and the cloud page number as equal.
        /// For example, a scroll of 12.0004 against page 12 gives a distance of 0.0004, which is
        /// below 0.001, so no prompt appears.
        /// </summary>
        const Double DISTANCE_PRECISION = 0.001;
        readonly LocalBook localBook;
        readonly IApplication application;

        /// <summary>
        /// Holds scheduled reading-location requests until they complete. Each is added when
        /// scheduled and removed first thing in the completion handler.
        /// </summary>
        readonly IList<CloudRequest> getReadingLocationRequests;
        BookRendererPresentation renderer;
        /// <summary>
        /// Reset at the start of every Open and set by the Sync step. It decides both the retry in
        /// Open and whether the next no-license error leads to Join.
        /// </summary>
        bool obtainedJoinedAccountCredentials;

        internal LocalBookPresentationImpl(LocalBook localBook, IApplication application)
            : base(localBook, application)
        {
            this.localBook = localBook;
            this.application = application;

            this.getReadingLocationRequests = new List<CloudRequest>();
        }

        internal override BookRendererPresentation Renderer
        {
            get
            {
                // Created on first access and kept for the lifetime of this implementation.
                if (this.renderer == null)
                {
                    this.renderer = new BookRendererPresentation(this.localBook, this.application);
                }
                return this.renderer;
            }
        }

        /// <summary>
        /// Runs at most two open attempts. After a failed attempt that left the book unopened with
        /// errors, it closes the book.
        /// </summary>
        internal override void Open()
        {
            this.obtainedJoinedAccountCredentials = false;
            this.OpenBook();
            if (this.obtainedJoinedAccountCredentials)
            {
                this.OpenBook();
            }

            if (!this.localBook.IsOpened && this.localBook.HasErrors)
            {
                Close();
            }
        }

        internal override void Close()
        {
            this.localBook.Close();
        }

        #region Overloaded
        /// <summary>
        /// For ADEPT_CORE_NO_LICENSE the steps escalate in order: activate the device, then sync account
        /// information once per Open, then try to join the account named in the error. Other errors
        /// show a dialog; if the book is already open, the error may be marked recoverable.
        /// </summary>
        LoadAction DetermineLoadAction(Logic.BookError error)
        {
            if (error.Code == Errors.ADEPT_CORE_NO_LICENSE)
            {
                if (!this.application.Activation.IsActivated)
                {
                    return LoadAction.Activate;
                }
                else if (!this.obtainedJoinedAccountCredentials)
                {
                    return LoadAction.Sync;
                }
                else
                    return LoadAction.Join;
            }
            else
                return this.Book.IsOpened ? LoadAction.ShowErrorAfterLoad : LoadAction.ShowError;
        }

        /// <summary>
        /// A loaded book becomes the opened one; its newest reading location is then fetched from
        /// the cloud and offered through TryNavigateToLocation.
        /// </summary>
        protected override void OnLoad(BookBase book, BookLoadState state)
        {
            // Only a successful load registers the book as opened and triggers a reading-location
            // fetch.
            if (state != BookLoadState.Succeeded)
                return;

            this.application.Library.RegisterOpenedBook(book);

            var request = new CloudGetBookDataRequestClass();
            // Asks only for the book's reading locations; the reply is handled by
            // OnGetReadingLocationComplete.
            request.Init(book.Description, CloudBookInfo.ReadingLocations);
            request.OnRequestComplete += this.OnGetReadingLocationComplete;

            this.getReadingLocationRequests.Add(request as CloudRequest);
            // Scheduled on the cloud scheduler of a newly created Engine object.
            new Engine().CloudScheduler.ScheduleRequest(request as CloudRequest);
        }

        private void OnGetReadingLocationComplete(CloudRequest request, Errors errorCode)
        {
            // Removed before the error check, so failed requests are not kept either.
            this.getReadingLocationRequests.Remove(request);

            // Does nothing if the request failed or the book was closed before the reply arrived.
            if (request.HasErrors || !this.localBook.IsOpened)
                return;

            // Locations are read from metadata built from the book's description, not from the
            // request object itself.
            CloudReadingLocation location = getNewestLocation(this.localBook.Description);
            if (location != null)
            {
                this.TryNavigateToLocation(location);
            }
        }

        protected override void OnBookError(BookBase book, Logic.BookError error)
        {
            LoadAction action = this.DetermineLoadAction(book.Error);
            bool isRecoverable = false;
            switch (action)
            {
                case LoadAction.Activate:
                    this.application.Activation.TryActivate();
                    break;

                case LoadAction.Sync:
                    // The flag is set before syncing, so Open retries, and a further no-license
                    // error in that retry resolves to Join.
                    this.obtainedJoinedAccountCredentials = true;
                    this.application.Activation.UpdateAccountInformation();
                    break;

                case LoadAction.Join:
                    // Join needs at least two error parameters, passed as the first and second
                    // arguments. With fewer, nothing happens and no dialog appears. On success the
                    // book is registered as pending; on failure the action falls through to the
                    // error dialog.
                    if (book.Error.Parameters.Count >= 2)
                    {
                        if (this.application.Activation.InitiateJoinAccount(book.Error.Parameters[0], book.Error.Parameters[1]))
                        {
                            this.application.Library.RegisterPendingBook(book);
                        }
                        else
                        {
                            action = LoadAction.ShowError;
                        }
                    }
                    break;

                case LoadAction.ShowErrorAfterLoad:
                    action = LoadAction.ShowError;
                    // Recoverable only when the book was already open and the error is not fatal.
                    isRecoverable = Book.Error.Severity != ErrorSeverity.FatalError;
                    break;
            }

            // Activate, Sync and a successful Join show no dialog.
            if (action == LoadAction.ShowError)
            {
                this.application.View.Dialogs.EngineErrorDialog(
                    EngineDialogTitles.BookOpen,
                    book.Error.Code,
                    isRecoverable
                );
            }
        }

        protected override void Subscribe(BookBase book)
        {
            this.localBook.PasswordRequest += OnPasswordRequest;
            this.localBook.ErrorReport += this.OnBookError;
        }

        protected override void Unsubscribe(BookBase book)
        {
            this.localBook.PasswordRequest -= OnPasswordRequest;
            this.localBook.ErrorReport -= this.OnBookError;
        }

        /// <summary>
        /// Keeps prompting until the engine accepts a password or the dialog returns null. In that
        /// case continue jumps to the loop test, which is now false, so prompting stops without
        /// providing a password.
        /// </summary>
        private void OnPasswordRequest(LocalBook book)
        {
            bool promptPassword = true;
            do
            {
                SecureString password = this.application.View.Dialogs.PromptPassword();
                if (password == null)
                {
                    promptPassword = false;
                    continue;
                }
                // Each SecureString is disposed after its attempt, whether or not the password was
                // accepted.
                using (password)
                {
                    if (book.ProvidePassword(password))
                    {
                        // Password is correct
                        promptPassword = false;
                    }
                    else
                    {
                        // Show error
                        this.application.View.Dialogs.MessageDialog(MessageDialogs.PasswordFailed);
                    }
                }
            } while (promptPassword);
        }

        /// <summary>
        /// Linear scan that keeps the location with the strictly latest LastReadTime. On ties the
        /// earlier index wins, and with zero locations the result is null.
        /// </summary>
        CloudReadingLocation getNewestLocation(BookDescription descr)
        {
            CloudBookMetadata cbm = new CloudBookMetadata();
            cbm.Init(descr);
            CloudReadingLocation newLoc = null;
            int cnt = cbm.ReadingLocationCount;
            for (int i = 0; i < cnt; i++)
            {
                CloudReadingLocation loc = cbm.GetReadingLocation(i);

                if ((newLoc == null) || (loc.LastReadTime > newLoc.LastReadTime))
                {
                    newLoc = loc;
                }
            }

            return newLoc;
        }

        private void TryNavigateToLocation(CloudReadingLocation location)
        {
            // Distance between the renderer's current scroll value and the location's page number.
            // It uses the renderer field, which is filled when the Renderer property is first
            // read.
            double distance = Math.Abs(this.renderer.Renderer.Scroll - location.PageNumber);

            // don't prompt user if page numbers are identical or insignificantly different
            bool locationSame = distance < DISTANCE_PRECISION;

            // Locations marked as ours, or practically equal to the current position, are ignored
            // without asking the user.
            if (location.IsOurs || locationSame)
            {
                // silently return
            }
            else if (application.View.Dialogs.LastReadSyncDialog())
            {
                // The navigatable is disposed after navigation when it implements IDisposable.
                // When it does not, the as cast gives null and using skips disposal.
                INavigatable nav = this.localBook.CreateNavigatable(location);
                using (nav as IDisposable)
                {
                    this.renderer.Renderer.NavigateTo(nav);
                }
            }
        }

        #endregion Overloaded
    }
}
