/*
 * Owns the engine renderer for one local book. Activate creates the renderer from the book,
 * Deactivate uploads the reading location and disposes it, and Deinit also detaches the book's
 * progress notifications. While the book reports progress, EnabledStateChanged tells the owner to
 * stop accepting input, and a wait dialog stays up until the progress ends. Reading-location
 * uploads go through a CloudScheduler shared by all instances and are tracked until the engine
 * reports completion.
 */
namespace DLReader.Presentation
{
  using System;
  using System.Collections.Generic;

  using DLReader.Logic;
  using DLReader.Presentation.Interfaces;
  using Dalrifen.BookEngine;

  /// <summary>
  /// Summary description for BookRendererPresentation.
  /// </summary>
  internal partial class BookRendererPresentation
  {
    internal delegate void delEnabledStateChanged(bool isEnabled);
    /// <summary>
    /// Shared by every instance; its EngineClass is created once, when the type is initialized.
    /// </summary>
    private static CloudScheduler cloudScheduler = new EngineClass().CloudScheduler;
    internal event delEnabledStateChanged EnabledStateChanged;
    private readonly IApplication application;
    private readonly LocalBook book;
    /// <summary>
    /// Holds a reference to each scheduled upload request until its completion callback removes it.
    /// </summary>
    private readonly List<CloudRequest> postReadLocationsInProgress = new List<CloudRequest>();
    private IProgressDialog waitDialog;
    private IRenderer renderer;
    private bool deinitializing = false;

    public BookRendererPresentation
    (
        LocalBook book, 
        IApplication application
    )
    {
      this.application = application;
      this.book = book;
      // Attached at construction and detached only in Deinit, so a plain Deactivate and Activate
      // cycle keeps receiving progress.
      this.book.ProgressNotification += this.ProgressNotification;
    }

    internal void Activate()
    {
      this.Renderer = this.book.CreateRenderer();
    }

    internal void Deinit()
    {
      this.deinitializing = true;
      this.book.ProgressNotification -= this.ProgressNotification;
      this.Deactivate();
    }

    internal void Deactivate()
    {
      // The location is uploaded before the renderer is disposed; clearing Renderer afterwards
      // makes the presenter's HasRenderer false.
      this.UploadReadLocationToCloud();

      this.Renderer.Dispose();
      this.Renderer = null;
    }

    /// <summary>
    /// Sends the book's reading location to the cloud; the request is kept until the engine
    /// reports it complete.
    /// </summary>
    internal void UploadReadLocationToCloud()
    {
      Logger.LogInfo(this, "UploadReadLocationToCloud: enter");

      var request = new CloudPutBookDataRequestClass();
      request.Init(this.book.Description, CloudBookInfo.ReadingLocations);
      request.OnRequestComplete += this.OnPostReadLocationComplete;

      // The request is recorded before scheduling, so a completion reported during ScheduleRequest
      // still finds it in the list.
      this.postReadLocationsInProgress.Add(request as CloudRequest);
      cloudScheduler.ScheduleRequest(request as CloudRequest);
    }

    private void OnPostReadLocationComplete(CloudRequest request, Errors errorCode)
    {
      Logger.LogInfo(this, "OnPostReadLocationComplete: errorCode={0}", errorCode);
      this.postReadLocationsInProgress.Remove(request);
    }

    internal IRenderer Renderer {
      get {return this.renderer;}
      private set {this.renderer = value;}
    }

    internal PageProgressionDirection PageProgressinDirection
    {
      get { return this.book.PageProgressionDirection; }
    }

    private void ProgressNotification(LocalBook book, bool inProgress)
    {
      // The dialog is fetched lazily and dropped when progress ends, so each download gets a fresh
      // one.
      if (this.waitDialog == null)
      {
        this.waitDialog =
        this.application.View.Dialogs.GetWaitDialog(ProgressDialogs.BookDownload);
      }

      if (inProgress == true)
      {
        // Input is disabled before the dialog opens, so the presenter ignores the view while the
        // book is busy.
        this.OnEnabledStateChanged(false);
        this.waitDialog.Show();
        this.waitDialog.Progress(-1);
      }
      else
      {
        this.OnEnabledStateChanged(true);
        this.waitDialog.Close();
        this.waitDialog = null;
      }
    }

    private void OnEnabledStateChanged(bool isEnabled)
    {
      // The null check covers the case where no presenter is subscribed.
      if (this.EnabledStateChanged != null)
        this.EnabledStateChanged(isEnabled);
    }
  }
}
