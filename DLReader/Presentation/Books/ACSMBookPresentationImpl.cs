/*
 * Presents an ACSM book, which opens no reader view. Opening either completes an account-join
 * result, or makes sure the application is activated and then loads the book. Download progress
 * from the ACSM book drives a download dialog that can cancel the fulfillment. Load failures and
 * book errors appear as engine error dialogs, and Subscribe and Unsubscribe, called by the base
 * class, attach and detach the progress handler.
 */
namespace DLReader.Presentation.Books
{
  using System;
  using LOGIC = DLReader.Logic;
  using DLReader.Presentation.Interfaces;
  using Dalrifen.BookEngine;

  /// <summary>
  /// Summary description for ACSMBookPresentationImpl.
  /// </summary>
  internal class ACSMBookPresentationImpl
    : BookPresentationImpl
  {
    private readonly LOGIC.ACSMBook acsmBook;
    private readonly IApplication application;
    private IProgressDialog downloadDialog;

    internal ACSMBookPresentationImpl(LOGIC.ACSMBook acsmBook, IApplication application)
      : base(acsmBook, application)
    {
      this.acsmBook = acsmBook;
      this.application = application;
    }

    internal override BookRendererPresentation Renderer
    {
      // An ACSM book has no renderer of its own.
      get { return null; }
    }

    internal override void Open()
    {
      // Null means the file is not an account-join result, so it goes through activation and
      // normal loading.
      if (TryAsAccountJoiningResult() == null)
      {
        ActivateAndOpen();
      }
    }

    internal override void Close() { }

    internal bool? TryAsAccountJoiningResult()
    {
      // Tri-state: null is not an account join, true is a successful join and false is a failed
      // one.
      bool? result = this.acsmBook.IsResultOfAccountJoin();
      if (result != null)
      {
        if (true.Equals(result))
        {
          if (this.application.Activation.IsActivated)
          {
            // Account information is refreshed only when already activated; a successful join
            // still shows the success message either way.
            this.application.Activation.UpdateAccountInformation();
          }

          this.application.View.Dialogs.MessageDialog(MessageDialogs.AccountJoiningSuccess);
        }
        else
        {
          this.application.View.Dialogs.EngineErrorDialog(
            EngineDialogTitles.AccountJoining,
            this.acsmBook.Error.Code,
            false);
        }

        // Remove ACSM book file from library
        this.application.Library.RemoveBook(acsmBook);
        this.acsmBook.RemoveFile();
      }

      return result;
    }

    protected override void OnLoad(LOGIC.BookBase book, BookLoadState state)
    {
      if (state == BookLoadState.Failed)
      {
          this.application.View.Dialogs.EngineErrorDialog(
            EngineDialogTitles.Fulfillment,
            acsmBook.Error.Code,
            false );
      }
    }

    protected override void Subscribe(LOGIC.BookBase book)
    {
      this.acsmBook.ProgressReport += DownloadProgressReport;
    }

    protected override void Unsubscribe(LOGIC.BookBase book)
    {
      this.acsmBook.ProgressReport -= DownloadProgressReport;
    }

    protected override void OnBookError(LOGIC.BookBase book, LOGIC.BookError error)
    {
      this.application.View.Dialogs.EngineErrorDialog(
        EngineDialogTitles.BookError,
        book.Error.Code,
        false );
    }

    private void DownloadProgressReport(LOGIC.ACSMBook book, int progress)
    {
      if (this.downloadDialog == null)
      {
        this.downloadDialog = this.application.View.Dialogs.GetDownloadDialog();
      }

      switch (progress)
      {
        // Progress 0 opens the dialog, COMPLETION_PERCENT closes and drops it, and any other value
        // updates it.
        case 0:
          this.downloadDialog.Show();
          break;
        case LOGIC.ACSMBook.COMPLETION_PERCENT:
          this.downloadDialog.Close();
          this.downloadDialog = null;
          break;
        default:
          this.downloadDialog.Progress(progress);

          // Cancellation is checked after each intermediate update, and it stops the fulfillment
          // through the book.
          if (this.downloadDialog.Canceled == true)
          {
            book.CancelFulfillment();
          }
          break;
      }
    }

    private void ActivateAndOpen()
    {
      if (!this.application.Activation.IsActivated)
      {
        this.application.Activation.TryActivate();
      }

      // Activation is checked again because TryActivate may not succeed; the book loads only once
      // activated.
      if (this.application.Activation.IsActivated)
      {
        OpenBook();
      }
    }
  }
}
