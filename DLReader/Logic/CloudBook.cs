/*
 * Represents a cloud book until its media is downloaded, using asynchronous requests on the
 * engine's cloud scheduler. Load moves it to RemoteDownloading. If no thumbnail exists, Load
 * fetches the thumbnail first and the media download is chained from that request's completion
 * handler. When the media arrives the library replaces this entry. A cancel returns the book to
 * RemoteAvailable, and a failure sets RemoteFailed and raises an error report.
 */
#region

using System.Windows;

using Dalrifen.BookEngine;


#endregion


namespace DLReader.Logic
{
	public partial class CloudBook : BookBase
	{
		private readonly Library library;

		/// <summary>
		/// Kept so CancelLoad can cancel whichever request is running; each completion handler
		/// resets its own field to null.
		/// </summary>
		private CloudGetBookDataRequest cloudMediaRequest = null;
		private CloudGetBookDataRequest cloudThumbnailRequest = null;

		private bool canceled = false;

		/// <summary>
		/// Set by Load when the thumbnail must come first; the thumbnail handler then starts the
		/// media download.
		/// </summary>
		private bool pendingMediaDownload = false;

		
		private BookDescription description = null;
		private BookError lastError = null;
		
		
		/// <summary>
		/// A cloud book waits in RemoteAvailable until it is downloaded; one just added to the
		/// library fetches its thumbnail at once.
		/// </summary>
		public CloudBook(BookDescription description, Library library, bool justAdded)
		{
			this.description = description;
			this.library = library;
			description.OnPropertiesChange += description_PropertiesChanged;
			// From RemoteAvailable, IsStateChangeValid allows the move to RemoteDownloading but
			// not a direct move to RemoteFailed.
			State = BookState.RemoteAvailable;
			if (justAdded && !description.Thumbnail.IsExist)
				DownloadAndSetThumbnail();
		}

		public override BookDescription Description
		{
			get { return description; }
		}

		public bool IsProtected
		{
			get { return false; }
		}

		public bool IsStandalone
		{
			get { return false; }
		}

		public string BookPath
		{
			get { return description.Url; }
		}

		public override BookError Error
		{
			get { return lastError; }
		}

		public override bool IsOpened
		{
			get { return false; }
		}

		public override void Load()
		{
			// A Load during a running download is ignored.
			if (BookState.RemoteDownloading == State) return;

			State = BookState.RemoteDownloading;

			if (!description.Thumbnail.IsExist)
			{
				Logger.LogInfo(this, "Load: no thumbnail. Downloading. BookTitle={0}",
							   description.Title);
				pendingMediaDownload = true;
				DownloadAndSetThumbnail();
			}
			else
			{
				pendingMediaDownload = false;
				DownloadBookMedia();
			}
		}

		public override void Close()
		{
			// Must implement, but who cares...
		}

		/// <summary>
		/// The completion handlers act on the flag: they return the book to RemoteAvailable and
		/// clear it.
		/// </summary>
		public void CancelLoad()
		{
			if (null != cloudMediaRequest)
				cloudMediaRequest.Cancel();

			if (null != cloudThumbnailRequest)
				cloudThumbnailRequest.Cancel();

			canceled = true;
		}

		private void DownloadAndSetThumbnail()
		{
			cloudThumbnailRequest = new CloudGetBookDataRequestClass();
			cloudThumbnailRequest.Init(description, CloudBookInfo.Thumbnail);
			cloudThumbnailRequest.OnRequestComplete += OnThumbnailRequestComplete;
			ScheduleRequest(cloudThumbnailRequest as CloudRequest);
		}

		/// <summary>
		/// A failed thumbnail does not stop the media download that Load left pending.
		/// </summary>
		private void OnThumbnailRequestComplete(CloudRequest request, Errors errorCode)
		{
			cloudThumbnailRequest = null;
			if (!request.HasErrors)
				RaiseThumbnailChanged();
			if (!pendingMediaDownload)
				return;
			pendingMediaDownload = false;
			// A cancel during the thumbnail step ends the chain before any media request is made.
			if (canceled)
			{
				State = BookState.RemoteAvailable;
				canceled = false;
			}
			else
				DownloadBookMedia();
		}

		private void DownloadBookMedia()
		{
			cloudMediaRequest = new CloudGetBookDataRequestClass();
			cloudMediaRequest.Init(description, CloudBookInfo.Media);
			cloudMediaRequest.OnRequestComplete += OnMediaRequestComplete;
			ScheduleRequest(cloudMediaRequest as CloudRequest);
		}

		/// <summary>
		/// Once the media is here the library replaces this entry with a book of the library; a
		/// cancelled download may be started again, a failed one is reported.
		/// </summary>
		private void OnMediaRequestComplete(CloudRequest request, Errors errorCode)
		{
			cloudMediaRequest = null;
			UpdateErrorFromRequest(request);
			// Cancel is checked before errors, so a cancelled request that also has errors ends as
			// RemoteAvailable, not RemoteFailed.
			if (canceled)
			{
				State = BookState.RemoteAvailable;
				canceled = false;
			}
			else if (request.HasErrors)
			{
				State = BookState.RemoteFailed;
				RaiseErrorReport();
			}
			else
				library.ReplaceBook(this, BookPath);
		}

		private void ScheduleRequest(CloudRequest request)
		{
			// These requests are not marked synchronous; their results arrive through
			// OnRequestComplete.
			var cloudScheduler = new Engine().CloudScheduler;
			cloudScheduler.ScheduleRequest(request);
		}

		private void UpdateErrorFromRequest(CloudRequest request)
		{
			lastError = new BookError(request.ErrorCode, request.HasErrors ? ErrorSeverity.Error : ErrorSeverity.Silence,
									  string.Empty);
		}

		
		/// <summary>
		/// Local and LocalFailed are refused from any state. RemoteAvailable may move to any other
		/// remote state except RemoteFailed, and RemoteDownloading only to RemoteAvailable or
		/// RemoteFailed. Other old states, such as RemoteFailed, may move to any remote state, so
		/// RemoteFailed to RemoteDownloading passes.
		/// </summary>
		protected override bool IsStateChangeValid(BookState oldState, BookState newState)
		{
			bool result = false;

			result = newState != BookState.Local && newState != BookState.LocalFailed;

			if (!result)
				return result;


			if (BookState.RemoteAvailable == oldState)
			{
				result = newState != BookState.RemoteFailed;
				if (!result)
					return result;
			}
			else if (BookState.RemoteDownloading == oldState)
			{
				result = newState == BookState.RemoteAvailable || newState == BookState.RemoteFailed;
				if (!result)
					return result;
			}
			return result;
		}

		private void description_PropertiesChanged(BookDescription sender)
		{
			// notify that book properties have changed
			RaisePropertiesChanged();
		}
	}
}
