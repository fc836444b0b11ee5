/*
 * Keeps the books of a Logic.Library in step with the library view and drives selection, opening,
 * removal and cloud sync for them. Library events subscribed in Load reach OnBookAdded,
 * OnBookRemoved and OnBookReplaced. These keep filteredBooks, a list sorted by bookComparer,
 * matched index for index with the rows in the view. Selection is a second list kept sorted by a
 * stable comparer, and every change to it is reported through SelectedBookChanged. Cloud sync
 * schedules an adjust-books request and starts one upload per local book; each upload completion
 * checks SynchronizationInProgress, and the one that finds nothing busy sets the state to Idle and
 * records the sync date. Removing a book that has a resource id also rewrites '|'-separated
 * records in two registry values under App.keyName.
 */
using Dalrifen.BookEngine;
using DLReader;
using DLReader.Localization;
using DLReader.Logic;
using DLReader.Presentation;
using DLReader.Presentation.Books;
using DLReader.Presentation.Books.Comparers;
using DLReader.Presentation.Interfaces;
using DLReader.Properties;
using DLReader.Views;
using DLReader.Views.Dialogs;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DLReader.Presentation.Extensions;

namespace DLReader.Presentation
{
	public partial class LibraryPresenter : Interfaces.ILibrary
	{
		/// <summary>
		/// States of distributor retrieval; only NoDistributors is ever assigned in this class, and
		/// SynchronizationInProgress treats ObtainingDistributors and UpdatingDistributors as busy.
		/// </summary>
		private enum BooksUploadsState
		{
			NoDistributors,
			ObtainingDistributors,
			UpdatingDistributors,
			DistributorsAvailable
		}

		private const int DEFAULT_CLOUD_SKIP = 0;

		private const int DEFAULT_CLOUD_LIMIT = -1;

		private readonly Logic.Library library;

		private readonly IApplication application;

		/// <summary>
		/// Any entry here makes SynchronizationInProgress true, which stops SyncWithCloud from
		/// starting and FinalizeSyncWithCloud from going Idle.
		/// </summary>
		private readonly List<CloudRequest> syncRequestsInProgress = new List<CloudRequest>();

		/// <summary>
		/// Presentations sorted by bookComparer; position i matches row i inserted into the view.
		/// MapBook searches this list, so a book with no entry here maps to null.
		/// </summary>
		private readonly List<BookPresentation> filteredBooks;

		/// <summary>
		/// Kept sorted by selectedBookComparer so BinarySearch can find entries, and free of
		/// duplicates because SelectBookInternal inserts only when the search misses.
		/// </summary>
		private List<BookPresentation> selectedBooks = new List<BookPresentation>();

		/// <summary>
		/// At most one book counts as open; RegisterOpenedBook closes the previous one before
		/// switching.
		/// </summary>
		private BookBase openedBook;

		private IComparer<BookPresentation> bookComparer;

		private readonly IComparer<BookPresentation> selectedBookComparer = new StableBookComparer();

		private CloudSyncState syncState;

		/// <summary>
		/// Holds each scheduled adjust-books request until its completion callback removes it;
		/// SynchronizationInProgress does not look at this list.
		/// </summary>
		private readonly List<CloudRequest> adjustBooksRequestsInProgress = new List<CloudRequest>();

		/// <summary>
		/// Books whose UploadToCloud returned true, removed again by CleanupBookUploadResource;
		/// while any remain, sync counts as in progress.
		/// </summary>
		private readonly List<LocalBook> booksUploadingToCloudInProgress = new List<LocalBook>();

		private LibraryPresenter.BooksUploadsState booksUploadState;

		private CloudGetDistributorsRequest getDistributorsRequest;

		/// <summary>
		/// Shared by ReturnLoan and CopiarLibro; each call replaces it, and the ActivationManager
		/// callbacks close whichever one is current.
		/// </summary>
		private ProgressDialog progressDialog;

		private WaitDialog dialog;
		/// <summary>
		/// Localized wait text, looked up once in the constructor and shown by ReturnLoan.
		/// </summary>
		private String men_devolver;
		/// <summary>
		/// Two separate managers, so that return-loan events and transfer events each reach their
		/// own handlers.
		/// </summary>
		private ActivationManager returnLoanManager;
		private ActivationManager transferManager;

		private readonly DateTime SYNC_SINCE_DEF_DATETIME = new DateTime(1970, 1, 1, 0, 0, 1);

		/// <summary>
		/// Raised by RemoveBookInternal for books that can be deleted from the library and lowered
		/// in OnBookRemoved; while it is non-zero, RemoveSelectedBooks does nothing.
		/// </summary>
		private int pendingDeletionBooksCount = 0;

		internal event BookOpenedDelegate BookOpened;

		internal event OpenedBookChangedDelegate OpenedBookChanged;

		internal event SelectedBooksChangedHandler SelectedBookChanged;

		/// <summary>
		/// Starts with sync Idle, no distributors and no pending book, and wires both managers'
		/// events. The library is created here but only loaded in Load.
		/// </summary>
		internal LibraryPresenter(IApplication application)
		{
			this.filteredBooks = new List<BookPresentation>();
			this.application = application;
			this.library = new Logic.Library();
			this.syncState = CloudSyncState.Idle;
			this.booksUploadState = LibraryPresenter.BooksUploadsState.NoDistributors;
			ResetPendingBook();
			this.men_devolver = Localizer.GetTranslation("returning_loan");
			this.returnLoanManager = new ActivationManager();
			this.returnLoanManager.ActivationError += new ActivationManager.ActivationErrorDelegate(OnReturnLoanError);
			this.returnLoanManager.ActivationChanged += new ActivationManager.ActivationChangedDelegate(OnReturnLoanChanged);
			this.transferManager = new ActivationManager();
			this.transferManager.ActivationError += new ActivationManager.ActivationErrorDelegate(OnTransferError);
			this.transferManager.ActivationChanged += new ActivationManager.ActivationChangedDelegate(OnTransferChanged);
		}

		/// <summary>
		/// Success of a loan return: closes the wait dialog, then removes whatever is selected at
		/// that moment. ReturnLoan only starts with exactly one selected book.
		/// </summary>
		private void OnReturnLoanChanged()
		{
			progressDialog.Close();
			RemoveSelectedBooks();
		}

		/// <summary>
		/// Closes the wait dialog and shows a localized error box.
		/// </summary>
		public void OnReturnLoanError(Errors error)
		{
			progressDialog.Close();
            MessageBox.Show(Localizer.GetTranslation("RETURN_LOAN_ERROR"), Properties.Resources.nombreApp, MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}

		/// <summary>
		/// The transfer started by CopiarLibro has finished, so only the wait dialog needs closing.
		/// </summary>
		private void OnTransferChanged()
		{
			progressDialog.Close();
		}

		public void OnTransferError(Errors error)
		{
			progressDialog.Close();
            MessageBox.Show("Error al transferir los token de préstamos.", Properties.Resources.nombreApp, MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}

		/// <summary>
		/// Runs its body once until Unload clears IsLoaded. Subscribing before library.Load means
		/// any BookAdded raised while loading reaches OnBookAdded. Refresh comes first because it
		/// builds bookComparer, which TryAddToGroup's BinarySearch needs.
		/// </summary>
		public void Load()
		{
			Logic.Logger.LogInfo(this, "Load enter.");

			if (!this.IsLoaded)
			{
			   Logic.Logger.LogInfo(this, "Load: performing load.");
				
			   this.Subscribe();

				this.Refresh();

				this.library.Load();

				this.IsLoaded = true;

				// Without activation the engine is still asked to adjust the cloud entries of the
				// library.
				if (!this.application.Activation.IsActivated)
				{
				   Logic.Logger.LogInfo(this, "Load: device is not activated. Performing cloud books adjustment");

					AdjustCloudBooks();
				}
				// Verificar si han caducado los prestamos
				BookBase[] copyLibrary = new BookBase[library.Books.Count];
				// RemoveBook below removes entries from library.Books, so the loop walks a copy
				// rather than the live collection.
				library.Books.CopyTo(copyLibrary, 0);
				BookBase book;
				LocalBook lBook;
				DateTime date;
				foreach (BookBase obj in copyLibrary)
				{
					book = obj;
					if (book is LocalBook)
					{
						lBook = book as LocalBook;
						if (lBook.Expiration != null && lBook.Expiration != "")
						{
							// Expiration holds milliseconds since 1970-01-01 as text; for example
							// "86400000" gives 1970-01-02 00:00. long.Parse throws on text that is
							// not a number.
							DateTime dt = new DateTime(1970,1,1);
							dt = dt.AddMilliseconds(long.Parse(lBook.Expiration));
							// The epoch value has Unspecified kind, which ToLocalTime treats as
							// UTC before converting it to local time.
							date = dt.ToLocalTime();
							// Goes through RemoveBookInternal with a selection reset; a book that
							// can be neither deleted nor removed stays in the library.
							if (date < DateTime.Now)
								this.RemoveBook(book);
						}
					}
				}
			}
		}

		/// <summary>
		/// Unsubscribes first, then closes every presentation, and only then finishes the library.
		/// </summary>
		public void Unload()
		{
			if (this.IsLoaded)
			{
				this.Unsubscribe();

				this.CloseAllBooks();

				this.IsLoaded = false;

				this.library.Finish();
			}
		}

		internal void Clear()
		{
			this.library.Clear();
		}

		/// <summary>
		/// Saves and redraws only when the sort actually changed. Refresh(false) redraws the rows
		/// without reading the configuration again.
		/// </summary>
		public void UpdateSort(BookSortProperty sortOrder)
		{
			if (this.UpdateSortInternal(sortOrder, false))
			{
				this.application.Configuration.BookSortProperty = this.SortOrder;
				this.Refresh(false);
			}
		}

		/// <summary>
		/// Same pattern as UpdateSort, for the view type.
		/// </summary>
		public void UpdateViewType(LibraryViewType viewType)
		{
			if (this.UpdateViewTypeInternal(viewType, false))
			{
				this.application.Configuration.LibraryViewType = this.ViewType;
				this.Refresh(false);
			}
		}

		/// <summary>
		/// Read-only wrapper over the current list, so callers cannot modify the selection through
		/// it.
		/// </summary>
		public IList<BookPresentation> SelectedBooks
		{
			get
			{
				return this.selectedBooks.AsReadOnly();
			}
		}

		public string LibraryPath { get; set; }

		/// <summary>
		/// A file name waiting in App.abrirLibro wins and is cleared, so it is used once. Otherwise
		/// the user is asked for a URL or a file; a null answer makes AddBooks do nothing.
		/// </summary>
		public void AddBook(bool fromUrl)
		{
			string[] fileNames;
			if (App.abrirLibro != null)
			{
				fileNames = new String[] { App.abrirLibro };
				App.abrirLibro = null;
			}
			else
				fileNames = (fromUrl) ? this.application.View.Dialogs.PromptUrl() : this.application.View.Dialogs.OpenFile();
			this.AddBooks(fileNames);
		}

		/// <summary>
		/// Clears the selection first, so the files added here become the new selection.
		/// </summary>
		public void AddBooks(string[] fileNames)
		{
			if (fileNames != null)
			{
				this.ResetSelection();

				foreach (string fileName in fileNames)
				{
					this.AddBook(fileName, true);
				}
			}
		}

		/// <summary>
		/// Returns the name actually added, which may be a copy made by EnsureTempFileSafety;
		/// callers must look the book up by the returned name. A file already in the library is not
		/// added again, only selected.
		/// </summary>
		public string AddBook(string fileName, bool addToSelection)
		{
			if (this.IsBookSupported(fileName))
			{
				this.EnsureTempFileSafety(ref fileName);

				bool openBookNeeded = false;
				BookPresentation bookPresentation = this.GetBook(fileName);

				if (bookPresentation == null)
				{
					bool bookUpdate = true;

					// An .acsm file that arrives while a book is pending may be the answer to an
					// account-joining step. If TryAsAccountJoiningResult gives a value, the
					// pending book is used instead of adding the file, and true means that book is
					// opened.
					if (this.HasPendingBook && Logic.Library.IsAcsmFile(fileName))
					{
						ACSMBookPresentationImpl acsmBookPresen = new ACSMBookPresentationImpl(new ACSMBook(fileName, this.Library), this.application);

						bool? isAccountAddingRequest = acsmBookPresen.TryAsAccountJoiningResult();

						if (isAccountAddingRequest.HasValue)
						{
							bookPresentation = this.MapBook(this.PendingBook);
							bookUpdate = false;
							openBookNeeded = isAccountAddingRequest.Value;

							this.ResetSelection();

							addToSelection = true;
						}
					}

					if (bookUpdate)
					{
						// MapBook returns null if no presentation exists yet for the returned
						// book; SelectBookInternal ignores null and OpenBook checks for it.
						var book = this.library.AddBook(fileName);
						bookPresentation = this.MapBook(book);
					}
				}

				if (addToSelection)
				{
					this.SelectBook(bookPresentation);
				}

				if (openBookNeeded)
				{
					this.OpenBook(bookPresentation, true);
				}
			}
			else
			{
				// Also reached for a null or empty name, because IsBookSupported rejects those.
				this.application.View.Dialogs.MessageDialog(MessageDialogs.BookTypeWrong);
			}

			// The pending book is cleared on every path, including unsupported files.
			this.ResetPendingBook();

			return fileName;
		}
		/// <summary>
		/// Opens without asking. If the added book cannot be found by its returned name, OpenBook
		/// receives null and does nothing.
		/// </summary>
		public void AddBookAndOpen(string fileName)
		{
			this.ResetSelection();

			var addedBookFileName = this.AddBook(fileName, true);

			var book = this.GetBook(addedBookFileName);

			this.OpenBook(book, true);
		}

		/// <summary>
		/// A book with no presentation in filteredBooks is ignored.
		/// </summary>
		public void RemoveBook(BookBase book)
		{
			var bookPresentation = this.MapBook(book);

			if (bookPresentation != null)
			{
				this.RemoveBook(bookPresentation);
			}
		}

		public void RemoveBook(BookPresentation book)
		{
			this.RemoveBookInternal(book, true);
		}

		/// <summary>
		/// Example: with A open, registering B first makes CloseLastOpenedBook raise
		/// OpenedBookChanged(A, null) and clear openedBook, so the next event is (null, B).
		/// Registering A again only raises BookOpened.
		/// </summary>
		public void RegisterOpenedBook(BookBase book)
		{
			if (!ReferenceEquals(this.openedBook, book))
			{
				this.CloseLastOpenedBook();
			}

			if (book != this.openedBook)
			{
				var oldBook = this.openedBook;
				this.openedBook = book;

				this.OnOpenedBookChanged(this.MapBook(oldBook), this.MapBook(this.openedBook));
			}
			else if (book != null)
			{
				this.OnBookOpened(this.openedBook);
			}

			this.openedBook = book;

			ResetPendingBook();
		}

		/// <summary>
		/// Stays set until AddBook, RegisterOpenedBook or RemoveBookInternal clears it; AddBook
		/// uses it when an .acsm file arrives.
		/// </summary>
		public void RegisterPendingBook(BookBase book)
		{
			this.PendingBook = book;
		}

		/// <summary>
		/// The change event fires before Close, so handlers still get the presentation while the
		/// book is open.
		/// </summary>
		public void CloseLastOpenedBook()
		{
			if (this.openedBook != null)
			{
				this.OnOpenedBookChanged(this.MapBook(this.openedBook), null);
				this.openedBook.Close();
				this.openedBook = null;
			}
		}

		public bool HasPendingBook
		{
			get
			{
				return this.PendingBook != null;
			}
		}

		public bool IsLoaded { get; private set; }

		/// <summary>
		/// UnselectBooks removes items from selectedBooks, so it is given a copy; all removals go
		/// out in one event.
		/// </summary>
		public void ResetSelection()
		{
			List<BookPresentation> copy = new List<BookPresentation>(this.selectedBooks);
			this.UnselectBooks(copy);
		}

		/// <summary>
		/// The event fires only when the book was actually inserted; null or an already selected
		/// book changes nothing.
		/// </summary>
		public void SelectBook(BookPresentation book)
		{
			if (this.SelectBookInternal(book))
			{
				this.RaiseSelectedBooksChanged(book, null);
			}
		}

		/// <summary>
		/// Collects only the books newly inserted and reports them in one event; nothing fires if
		/// none were new.
		/// </summary>
		public void SelectBooks(IList<BookPresentation> books)
		{
			IList<BookPresentation> addedList = new List<BookPresentation>();

			foreach (BookPresentation book in books)
			{
				if (this.SelectBookInternal(book))
				{
					addedList.Add(book);
				}
			}

			if (addedList.Count > 0)
			{
				this.RaiseSelectedBooksChanged(addedList, null);
			}
		}

		/// <summary>
		/// Fires only when the book was in the selection.
		/// </summary>
		public void UnselectBook(BookPresentation book)
		{
			if (this.UnselectBookInternal(book))
			{
				this.RaiseSelectedBooksChanged(null, book);
			}
		}

		public void UnselectBooks(IList<BookPresentation> books)
		{
			IList<BookPresentation> removedList = new List<BookPresentation>();

			foreach (BookPresentation book in books)
			{
				if (this.UnselectBookInternal(book))
				{
					removedList.Add(book);
				}
			}

			if (removedList.Count > 0)
			{
				this.RaiseSelectedBooksChanged(null, removedList);
			}
		}

		/// <summary>
		/// Does nothing unless exactly one book is selected.
		/// </summary>
		public void ReadSelectedBook()
		{
			if (this.selectedBooks.Count == 1)
			{
				this.selectedBooks[0].Open();
			}
		}

		/// <summary>
		/// Example: with A deletable and B neither deletable nor removable, the selection is
		/// cleared, A is removed and counted as pending, and B stays in the library unselected.
		/// </summary>
		public void RemoveSelectedBooks()
		{
			Logger.LogInfo(this, "RemoveSelectedBooks enter");

			if (this.selectedBooks.Count == 0)
				return;

			if (this.pendingDeletionBooksCount != 0)
			{
				Logger.LogWarn(this, "RemoveSelectedBooks: this.pendingDeletionBooksCount != 0");
				return;
			}

			List<BookPresentation> copy = new List<BookPresentation>(this.selectedBooks);

			this.ResetSelection();

			copy.ForEach((BookPresentation book) =>
			{
				if (book.CanDeleteFromLibrary || book.CanRemoveFromComputer)
				{
					this.RemoveBookInternal(book, false);
				}
				else
				{
					Logger.LogWarn(this, "RemoveSelectedBooks: cannot delete(remove) the book. CanDeleteFromLibrary(or CanRemoveFromComputer) returns false.");
				}
			});

			Logger.LogInfo(this, "RemoveSelectedBooks leave");
		}
		/// <summary>
		/// Clears the selection, then opens each downloadable book; the others are only deselected.
		/// </summary>
		public void DownloadSelectedBooks()
		{
			if (this.SelectedBooks.Count == 0)
				return;

			List<BookPresentation> copy = new List<BookPresentation>(this.selectedBooks);

			this.ResetSelection();

			copy.ForEach((BookPresentation book) =>
			{
				if(book.IsDownloadable)
					book.Open();
			});
		}

		public void ShowBookProperties()
		{
			if (this.selectedBooks.Count == 1)
			{
				this.selectedBooks[0].ShowProperties();
			}
		}

		/// <summary>
		/// Needs exactly one selected book. The progress dialog stays open until returnLoanManager
		/// raises ActivationChanged or ActivationError.
		/// </summary>
		public void ReturnLoan()
		{
			if (this.selectedBooks.Count == 1)
			{
				dialog = new WaitDialog(men_devolver);
				progressDialog = new ProgressDialog(dialog);
				progressDialog.Show();
				LocalBook book = selectedBooks[0].Book as LocalBook;
				returnLoanManager.ReturnLoan(book.FulfillmentId, "zz", "zz");
			}
		}

		/// <summary>
		/// Every selected book must be a LocalBook, or the cast throws. Each file is copied,
		/// overwriting, into "Digital Editions" under MainWindow.unidad, named by the last URL
		/// segment unescaped: ".../My%20Book.epub" becomes "My Book.epub".
		/// </summary>
		public void CopiarLibro()
		{
			dialog = new WaitDialog(Localizer.GetTranslation("copying_books"));
			progressDialog = new ProgressDialog(dialog);
			progressDialog.Show();

			string s = "vv";

			bool obtenerToken = false;

			if (!Directory.Exists(MainWindow.unidad + "Digital Editions"))
				Directory.CreateDirectory(MainWindow.unidad + "Digital Editions");

			foreach (BookPresentation book in selectedBooks)
			{
				LocalBook lBook = (LocalBook)book.Book;
				if (lBook.ResourceId != null && lBook.ResourceId != "")
					obtenerToken = true;
				string[] sa = lBook.Description.Url.Split('/');

				File.Copy(new Uri(lBook.Description.Url).LocalPath, MainWindow.unidad + "Digital Editions\\" + Uri.UnescapeDataString(sa[sa.Length - 1]), true);
			}

			// If any copied book has a ResourceId, transferManager's callbacks close the dialog;
			// otherwise it is closed here.
			if(obtenerToken)
                transferManager.ReturnLoan(s, s, s);
			else
				progressDialog.Close();
		}

		/// <summary>
		/// Null or empty paths are rejected before the library check.
		/// </summary>
		public bool IsBookSupported(string path)
		{
			return !string.IsNullOrEmpty(path) && Logic.Library.IsBookSupported(path);
		}

		public void Refresh()
		{
			this.Refresh(true);
		}

		/// <summary>
		/// False for an empty selection, otherwise true only if every selected book can be deleted
		/// from the library.
		/// </summary>
		public bool CanDeleteSelectedBooks()
		{
			if (this.selectedBooks.Count == 0)
				return false;
			
			foreach (BookPresentation book in this.selectedBooks)
			{
				if (!book.CanDeleteFromLibrary)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Same all-or-nothing rule, for removal from the computer.
		/// </summary>
		public bool CanRemoveSelectedBooksFromComputer()
		{
			if (this.selectedBooks.Count == 0)
				return false;

			foreach (BookPresentation book in this.selectedBooks)
			{
				if (!book.CanRemoveFromComputer)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Same all-or-nothing rule, for downloadability.
		/// </summary>
		public bool CanDownloadSelectedBooks()
		{
			if (this.selectedBooks.Count == 0)
				return false;

			foreach (BookPresentation book in this.selectedBooks)
			{
				if (!book.IsDownloadable)
					return false;
			}

			return true;
		}

		/// <summary>
		/// With one selected book, CanDownloadSelectedBooks is just that book's IsDownloadable, so
		/// the book must already be local and not still downloading.
		/// </summary>
		public bool CanReadSelectedBook()
		{
			return this.selectedBooks.Count == 1 && !this.CanDownloadSelectedBooks() && this.selectedBooks[0].BookState != BookState.RemoteDownloading;
		}

		/// <summary>
		/// Makes the book the only selection and opens it without asking; an unknown url is
		/// ignored.
		/// </summary>
		internal void OpenBook(string url)
		{
			var bookPresentation = this.GetBook(url);
			if (bookPresentation != null)
			{
				this.ResetSelection();
				this.SelectBook(bookPresentation);
				this.OpenBook(bookPresentation, true);
			}
		}

		/// <summary>
		/// Closes every book, asks the engine to adjust cloud entries and marks sync as not
		/// activated, which the cloud view shows.
		/// </summary>
		public void ProcessDeactivation()
		{
			this.CloseAllBooks();

			this.AdjustCloudBooks();
			this.SyncState = CloudSyncState.ErrorNotActivated;
			this.booksUploadState = LibraryPresenter.BooksUploadsState.NoDistributors;
		}

		/// <summary>
		/// Busy while any sync request or book upload is pending, or distributors are being fetched
		/// or updated.
		/// </summary>
		private bool SynchronizationInProgress
		{
			get
			{
				return this.syncRequestsInProgress.Count != 0
						|| booksUploadingToCloudInProgress.Count != 0
						|| booksUploadState == BooksUploadsState.ObtainingDistributors
						|| booksUploadState == BooksUploadsState.UpdatingDistributors;
			}
		}

		/// <summary>
		/// Closes each presentation in filteredBooks.
		/// </summary>
		private void CloseAllBooks()
		{
			this.filteredBooks.ForEach((BookPresentation book) => book.Close());
		}

		/// <summary>
		/// Without activation, only the state changes. While busy the call is ignored. Otherwise
		/// the state goes to InProgress and returns to Idle later through FinalizeSyncWithCloud.
		/// </summary>
		public void SyncWithCloud(bool silent = false)
		{
			Logger.LogInfo(this, "SyncWithCloud: enter. silent={0}", silent);

			if (!this.application.Activation.IsActivated)
			{
				this.SyncState = CloudSyncState.ErrorNotActivated;
				return;
			}

			if (this.SynchronizationInProgress)
			{
				Logger.LogInfo(this, "SyncWithCloud: synchronization is already in progress");
				return;
			}

			this.SyncState = CloudSyncState.InProgress;

			this.AdjustCloudBooks();
			this.UploadLocalBooksToCloud();
		}

		/// <summary>
		/// Lets the engine bring the cloud entries of the library in line with the current
		/// activation; the library reports the books it adds or removes through its own events.
		/// </summary>
		private void AdjustCloudBooks()
		{
			Logger.LogInfo(this, "AdjustCloudBooks: enter");

			var request = new CloudAdjustBooksRequestClass();
			request.Init();
			request.OnRequestComplete += this.OnAdjustBooksRequestComplete;

			// The request stays in this list until OnAdjustBooksRequestComplete removes it.
			this.adjustBooksRequestsInProgress.Add(request as CloudRequest);
			new Engine().CloudScheduler.ScheduleRequest(request as CloudRequest);
		}

		/// <summary>
		/// Removes the request whatever errorCode is; SyncState is not changed here.
		/// </summary>
		private void OnAdjustBooksRequestComplete(CloudRequest request, Errors errorCode)
		{
			Logger.LogInfo(this, "OnAdjustBooksRequestComplete: errorCode={0}", errorCode);

			this.adjustBooksRequestsInProgress.Remove(request);
		}

		/// <summary>
		/// Books already uploading are skipped. The completion handler is attached before
		/// UploadToCloud, so a completion raised during that call still arrives; when UploadToCloud
		/// returns false it is detached again. If nothing started and nothing else is busy, sync
		/// finishes here at once.
		/// </summary>
		private void UploadLocalBooksToCloud()
		{
			Logger.LogInfo(this, "UploadLocalBooksToCloud: Enter. {0}", DateTime.Now);

			if (!application.Activation.IsActivated)
			{
				Logger.LogInfo(this, "UploadLocalBooksToCloud: Device is not activated. Cancel upload.");
				return;
			}

			bool hadUploads = false;

			foreach (BookBase oneBook in this.library.Books)
			{
				LocalBook book = oneBook as LocalBook;

				if (book != null && !booksUploadingToCloudInProgress.Contains(book))
				{
					Logger.LogInfo(this, "UploadLocalBooksToCloud: Found book with local storage type({0}). Pushing it to the cloud", book.Description.Title);

					book.UploadToCloudProcessComplete += OnBookUploadToCloudProcessComplete;

					if (book.UploadToCloud())
					{
						booksUploadingToCloudInProgress.Add(book);
						hadUploads = true;
					}
					else
					{
						this.CleanupBookUploadResource(book);
					}
				}
			}

			if (!hadUploads && !SynchronizationInProgress)
			{
				Logger.LogInfo(this, "UploadLocalBooksToCloud: nothing left to sync. Finalizing.");
				FinalizeSyncWithCloud();
			}
		}
		
		/// <summary>
		/// Null if the library has no such book or no presentation for it.
		/// </summary>
		internal BookPresentation GetBook(string fileName)
		{
			var book = this.library.GetBook(fileName);

			return book != null ? this.MapBook(book) : null;
		}

		private ILibraryView View
		{
			get
			{
				return this.application.View.LibraryView;
			}
		}

		private LibraryViewType ViewType { get; set; }

		private BookSortProperty SortOrder { get; set; }

		private BookBase PendingBook { get; set; }

		/// <summary>
		/// The cloud view is updated only on a real change, so setting the same state again does
		/// nothing.
		/// </summary>
		private CloudSyncState SyncState
		{
			get
			{
				return this.syncState;
			}
			set
			{
				if (this.syncState != value)
				{
					this.syncState = value;
					this.application.View.CloudServiceView.SyncState = this.syncState;
				}
			}
		}

		internal Logic.Library Library
		{
			get
			{
				return this.library;
			}
		}

		/// <summary>
		/// Refresh(true) passes force so the comparer is built even when the value has not changed,
		/// as on the first load when bookComparer is still null. It re-sorts filteredBooks but
		/// redraws no rows.
		/// </summary>
		private bool UpdateSortInternal(BookSortProperty value, bool force)
		{
			bool result = false;

			if (force || this.SortOrder != value)
			{
				this.SortOrder = value;
				this.View.SortProperty = value;

				this.bookComparer = this.CreateBookComparer(value);
				this.filteredBooks.Sort(this.bookComparer);

				result = true;
			}

			return result;
		}

		/// <summary>
		/// Force makes the view receive the type even when it has not changed.
		/// </summary>
		private bool UpdateViewTypeInternal(LibraryViewType value, bool force)
		{
			bool result = false;

			if (force || this.ViewType != value)
			{
				this.ViewType = value;
				this.application.View.LibraryViewType = value;

				result = true;
			}

			return result;
		}

		/// <summary>
		/// Redraws every row in filteredBooks order and stores each new row in book.View. The
		/// selection is restored from a copy, then announced in full as added.
		/// </summary>
		private void Refresh(bool full)
		{
			this.application.View.CloudServiceView.LastSyncDate = this.application.Configuration.LastSyncDate;

			if (full)
			{
				this.UpdateViewTypeInternal(this.application.Configuration.LibraryViewType, true);
				this.UpdateSortInternal(this.application.Configuration.BookSortProperty, true);
			}

			var savedSelection = new List<BookPresentation>(this.selectedBooks);

			this.View.ClearBooks();

			for (int i = 0; i < this.filteredBooks.Count; i++)
			{
				var book = this.filteredBooks[i];
				book.View = this.View.InsertBook(i, book);
			}

			this.selectedBooks = savedSelection;
			this.RaiseSelectedBooksChanged(this.selectedBooks, null);
		}

		/// <summary>
		/// BinarySearch returns the complement of the insert point on a miss: in [A, C], B gives ~1
		/// = -2, and ~(-2) = 1, so B is inserted at index 1, keeping the order later searches rely
		/// on.
		/// </summary>
		private bool SelectBookInternal(BookPresentation book)
		{
			bool result = false;

			if (book != null)
			{
				int index = this.selectedBooks.BinarySearch(book, this.selectedBookComparer);

				if (index < 0)
				{
					index = ~index;

					this.selectedBooks.Insert(index, book);
					result = true;
				}
			}

			return result;
		}

		/// <summary>
		/// Uses List.Remove rather than a binary search; null or a book not selected returns false.
		/// </summary>
		private bool UnselectBookInternal(BookPresentation book)
		{
			return this.selectedBooks.Remove(book);
		}

		private bool IsBookSelected(BookPresentation book)
		{
			int index = this.selectedBooks.BinarySearch(book, this.selectedBookComparer);

			return index >= 0;
		}

		/// <summary>
		/// Silent opening skips the question; otherwise the book opens only if the AskBookOpen
		/// dialog returns true.
		/// </summary>
		private void OpenBook(BookPresentation bookPresentation, bool silent)
		{
			if (bookPresentation != null && (silent || this.application.View.Dialogs.MessageDialog(MessageDialogs.AskBookOpen) == true))
			{
				bookPresentation.Open();
			}
		}
		
		/// <summary>
		/// Also stores the result in bookComparer. A value not listed keeps the previous comparer,
		/// which is null before the first one is built.
		/// </summary>
		private IComparer<BookPresentation> CreateBookComparer(BookSortProperty bookSortProperty)
		{
			switch (bookSortProperty)
			{
				case BookSortProperty.Author:
					bookComparer = new BookAuthorComparer();
					break;
				case BookSortProperty.Title:
					bookComparer = new BookTitleComparer();
					break;
				case BookSortProperty.AccessDate:
					bookComparer = new BookAccessDateComparer();
					break;
			}

			return bookComparer;
		}

		/// <summary>
		/// Wraps the new book, inserts it at its sorted place in the list and the view, and closes
		/// it if it arrived open.
		/// </summary>
		private void OnBookAdded(BookBase book)
		{
			Logger.LogInfo(this, "OnBookAdded: enter");

			var pres = new BookPresentation(this.application)
			{
				Book = book
			};

            this.TryAddToGroup(pres);

			Logger.LogInfo(this, "OnBookAdded: book.Description.StorageType={0}", book.Description.StorageType);

			if (book.IsOpened)
			{
				book.Close();
			}
		}

		/// <summary>
		/// Linear search by reference; null if no presentation wraps this book.
		/// </summary>
		private BookPresentation MapBook(BookBase book)
		{
			return this.filteredBooks.Find((BookPresentation oneBook) => ReferenceEquals(oneBook.Book, book));
		}

		/// <summary>
		/// The neighbour is chosen while pres is still in filteredBooks, so TryRemoveFromGroup must
		/// come after it. The counter never goes below zero, and reaching zero lets
		/// RemoveSelectedBooks run again.
		/// </summary>
		private void OnBookRemoved(BookBase book)
		{
			if (ReferenceEquals(book, this.openedBook))
			{
				this.CloseLastOpenedBook();
			}

			var pres = this.MapBook(book);

			this.UnselectBookInternal(pres);

			if (this.selectedBooks.Count == 0)
			{
				var next = this.filteredBooks.ChooseItemNeighbour(pres);
				this.SelectBook(next);
			}

			this.TryRemoveFromGroup(pres);

            if (this.pendingDeletionBooksCount > 0)
				this.pendingDeletionBooksCount--;
		}

		/// <summary>
		/// Raised only when there are subscribers.
		/// </summary>
		private void OnOpenedBookChanged(BookPresentation oldBook, BookPresentation newBook)
		{
			if (this.OpenedBookChanged != null)
				this.OpenedBookChanged(oldBook, newBook);
		}

		/// <summary>
		/// Raised only when there are subscribers.
		/// </summary>
		private void OnBookOpened(BookBase book)
		{
			if (this.BookOpened != null)
				this.BookOpened(book);
		}

		/// <summary>
		/// When an ACSM entry is replaced, the same presentation is kept (same row, same
		/// selection), pointed at the new book and opened. With activation, the loan fields move to
		/// the new LocalBook, a registry record is written, and the book is uploaded.
		/// </summary>
		private void OnBookReplaced(BookBase oldBook, BookBase newBook)
		{
			if (oldBook is ACSMBook)
			{
				// replace old thumbnail with new one
				Bitmap oldThumb = oldBook.LoadRealThumbnail();
				// The thumbnail is loaded before RemoveThumbnail, so it can be given to the new
				// book.
				oldBook.RemoveThumbnail();
				if (oldThumb != null)
				{
					newBook.SetThumbnail(oldThumb);
				}
			}

			var oldPres = this.MapBook(oldBook);

			// The presentation keeps its place in filteredBooks even though its book changed; it
			// is not re-sorted here.
			oldPres.Book = newBook;

			if (oldBook is ACSMBook)
			{
				oldPres.Open();
			}

			if (oldBook is ACSMBook && newBook is LocalBook && application.Activation.IsActivated)
			{
				(newBook as LocalBook).ResourceId = (oldBook as ACSMBook).ResourceId;
				(newBook as LocalBook).FulfillmentId = (oldBook as ACSMBook).FulfillmentId;
				(newBook as LocalBook).Retornable = (oldBook as ACSMBook).Retornable;
				(newBook as LocalBook).Expiration = (oldBook as ACSMBook).Expiration;
				(newBook as LocalBook).OperatorURL = (oldBook as ACSMBook).OperatorURL;
                BookDescription d = (newBook as LocalBook).Description;
                // Seven '|' fields:
                // Author|Title|ResourceId|FulfillmentId|Retornable|Expiration|OperatorURL; each
                // record ends with '\n'.
                String s = d.Author + '|' + d.Title + '|' + (oldBook as ACSMBook).ResourceId + '|' + (oldBook as ACSMBook).FulfillmentId + '|' + (oldBook as ACSMBook).Retornable + '|' + (oldBook as ACSMBook).Expiration + '|' + (oldBook as ACSMBook).OperatorURL;
				// An empty value starts the list. Otherwise the record is appended only when the
				// ResourceId text appears nowhere in the value, a substring check over all
				// records.
				String sResources = (String)Registry.GetValue(App.keyName, "id_recursos", "");
				if (sResources == "")
				{
					sResources = s + '\n';
					Registry.SetValue(App.keyName, "id_recursos", sResources);
				} 
				else if (!sResources.Contains((oldBook as ACSMBook).ResourceId))
				{
					sResources = sResources + s + '\n';
					Registry.SetValue(App.keyName, "id_recursos", sResources);
				}
				Logger.LogInfo(this, "OnBookReplaced: it's time to upload fulfilled book to the cloud");
				(newBook as LocalBook).UploadToCloud();
			}
		}

		/// <summary>
		/// Wraps single books into lists; a null argument becomes an empty list.
		/// </summary>
		private void RaiseSelectedBooksChanged(BookPresentation addedBook, BookPresentation removedBook)
		{
			if (this.SelectedBookChanged != null)
			{
				var added = new List<BookPresentation>();
				if (addedBook != null)
				{
					added.Add(addedBook);
				}

				var removed = new List<BookPresentation>();
				if (removedBook != null)
				{
					removed.Add(removedBook);
				}

				this.SelectedBookChanged(added, removed);
			}
		}

		/// <summary>
		/// Null lists become empty ones, so handlers never receive null.
		/// </summary>
		private void RaiseSelectedBooksChanged(IList<BookPresentation> addedBooks, IList<BookPresentation> removedBooks)
		{
			if (this.SelectedBookChanged != null)
			{
				this.SelectedBookChanged(addedBooks ?? new List<BookPresentation>(), removedBooks ?? new List<BookPresentation>());
			}
		}

		/// <summary>
		/// A hit (index &gt;= 0) means a book that compares equal exists, and the new one is
		/// inserted at that index. The row goes in at the same index, so the view order matches the
		/// list.
		/// </summary>
		private void TryAddToGroup(BookPresentation pres)
		{
			if (this.AcceptedByFilter(pres))
			{
				int index = this.filteredBooks.BinarySearch(pres, this.bookComparer);

				if (index < 0)
				{
					index = ~index;
				}

				this.filteredBooks.Insert(index, pres);
				pres.View = this.View.InsertBook(index, pres);

				pres.PropertiesChanged += this.OnBookPropertiesChanged;
			}
		}

		/// <summary>
		/// Removing and re-adding moves the book to its new sorted place. If it is still in
		/// selectedBooks, SelectBook finds it and raises nothing.
		/// </summary>
		private void OnBookPropertiesChanged(BookPresentation book)
		{
			Logger.LogInfo(this, "OnBookPropertiesChanged: bookType={0}, bookStorageType={1}", book.Book.GetType(), book.Book.Description.StorageType);

			bool isSelected = this.IsBookSelected(book);

			this.TryRemoveFromGroup(book);
			this.TryAddToGroup(book);

			if (isSelected)
			{
				this.SelectBook(book);
			}
		}

		/// <summary>
		/// Does nothing for a presentation that is not in the list, null included. Otherwise it
		/// detaches the handler, removes the row and clears View.
		/// </summary>
		private void TryRemoveFromGroup(BookPresentation pres)
		{
			if (this.filteredBooks.Contains(pres))
			{
				pres.PropertiesChanged -= this.OnBookPropertiesChanged;

				this.View.RemoveBook(pres.View);
				this.filteredBooks.Remove(pres);

				pres.View = null;
			}
		}

		/// <summary>
		/// Always true, so every book is shown.
		/// </summary>
		private bool AcceptedByFilter(BookPresentation pres)
		{
			return true;
		}

		/// <summary>
		/// Books that can be deleted are counted as pending until OnBookRemoved. The thumbnail is
		/// removed only for books that are not Remote.
		/// </summary>
		private void RemoveBookInternal(BookPresentation book, bool resetSelection)
		{
			Logger.LogInfo(this, "RemoveBookInternal fired");

			bool canDelete = book.CanDeleteFromLibrary;
			bool canRemove = book.CanRemoveFromComputer;

			if (!canDelete && !canRemove)
			{
				Logger.LogWarn(this, "RemoveBookInternal: cannot delete(remove) the book. CanDeleteFromLibrary(or CanRemoveFromComputer) returns false.");
				return;
			}

			if (canDelete)
			{
				this.pendingDeletionBooksCount++;
			}

			if (resetSelection)
			{
				this.ResetSelection();
			}

			if (book.Book.Description.StorageType != BookStorageType.Remote)
			{
				book.Book.RemoveThumbnail();
			}

			String fil = book.Book.Description.Url.Substring(8).Replace("/","\\");
			fil = Uri.UnescapeDataString(fil);
			if (File.Exists(fil) && Path.GetExtension(fil).ToLowerInvariant() == ".acsm")
				File.Delete(fil);
            if (book.Book is LocalBook)
			{
				String sResource = (book.Book as LocalBook).ResourceId;
				if (sResource != null && sResource != "")
				{
					// Eliminar el recurso del registro
					String s = (String)Registry.GetValue(App.keyName, "id_recursos", "");
					if (s != "")
					{
						// Rebuilds "id_recursos" without records whose third field equals this
						// ResourceId. Each kept record is rewritten from its first seven fields,
						// so a record must have at least seven.
						String[] resources = s.Split('\n');
						s = "";
						foreach (String r in resources)
						{
							if (r != "")
							{
								String[] st = r.Split('|');
								if (sResource != st[2])
									s = s + st[0] + '|' + st[1] + '|' + st[2] + '|' + st[3] + '|' + st[4] + '|' + st[5] + '|' + st[6] + '\n';
							}
						}
						Registry.SetValue(App.keyName, "id_recursos", s);
					}
					// Eliminar el registro de la biblioteca
					sResource = (String)Registry.GetValue(App.keyName, "libros", "");
					if (sResource != "")
					{
						String r = "";
						String[] resources = sResource.Split('\n');
						foreach (String l in resources)
						{
							if (l != "")
							{
								String[] st = l.Split('|');
								// Records in "libros" have three '|' fields. A record is dropped
								// when its first field equals the shown title.
								if (st[0] != book.ShownTitle)
								{
									r = r + st[0] + '|' + st[1] + '|' + st[2] + '\n';
								}
							}
						}
						Registry.SetValue(App.keyName, "libros", r);
					}
				}
			}

			// The library then raises BookRemoved, and OnBookRemoved removes the presentation and
			// lowers the pending count.
			this.library.RemoveBook(book.Book);

            this.ResetPendingBook();
		}
		
		private void ResetPendingBook()
		{
			this.PendingBook = null;
		}

		/// <summary>
		/// Files under the temp folder, compared case-insensitively, are copied into LibraryPath
		/// with a GUID suffix: "novel.epub" becomes "novel-&lt;guid&gt;.epub". If GetFullPath
		/// rejects the path the raw text is used. If the copy fails, filePath stays unchanged.
		/// </summary>
		private void EnsureTempFileSafety(ref string filePath)
		{
			string fullPath;

			try
			{
				fullPath = Path.GetFullPath(filePath);
			}
			catch (ArgumentException)
			{
				fullPath = filePath;
			}

			string tempPath = Path.GetTempPath().ToLower();

			if (!fullPath.ToLower().StartsWith(tempPath))
				return;

			string extension = Path.GetExtension(filePath);
			string fileName = Path.GetFileNameWithoutExtension(filePath);
			string newFilePath = Path.Combine(this.LibraryPath, String.Format("{0}-{1}{2}", fileName, Guid.NewGuid(), extension));

			try
			{
				File.Copy(filePath, newFilePath);
				filePath = newFilePath;
			}
			catch
			{
            }
		}

		/// <summary>
		/// Called by Load before the library loads.
		/// </summary>
		private void Subscribe()
		{
			this.library.BookAdded += this.OnBookAdded;
			this.library.BookRemoved += this.OnBookRemoved;
			this.library.BookReplaced += this.OnBookReplaced;
		}

		/// <summary>
		/// Also detaches each book's PropertiesChanged handler that TryAddToGroup attached.
		/// </summary>
		private void Unsubscribe()
		{
			foreach (var book in this.filteredBooks)
			{
				book.PropertiesChanged -= this.OnBookPropertiesChanged;
			}

			this.library.BookAdded -= this.OnBookAdded;
			this.library.BookRemoved -= this.OnBookRemoved;
			this.library.BookReplaced -= this.OnBookReplaced;
        }

		/// <summary>
		/// Only the completion that finds nothing else busy finishes the sync.
		/// </summary>
		private void OnBookUploadToCloudProcessComplete(object sender, EventArgs args)
		{
			Logger.LogInfo(this, "OnBookUploadToCloudProcessComplete fired");

			var book = sender as LocalBook;

			this.CleanupBookUploadResource(book);

			if (SynchronizationInProgress)
			{
				Logger.LogInfo(this, "OnBookUploadToCloudProcessComplete: synchronization is still in progress");
				return;
			}

			FinalizeSyncWithCloud();
		}

		/// <summary>
		/// Without activation the state becomes ErrorNotActivated. Error and Idle are left as they
		/// are, and nothing changes while work is pending. Any other state becomes Idle, and the
		/// current time is written to both the view and the configuration.
		/// </summary>
		private void FinalizeSyncWithCloud()
		{
			Logger.LogInfo(this, "FinalizeSyncWithCloud: enter");

			if (!this.application.Activation.IsActivated)
			{
				Logger.LogInfo(this, "FinalizeSyncWithCloud: device is not activated");
				this.SyncState = CloudSyncState.ErrorNotActivated;
				return;
			}

			if (this.SyncState == CloudSyncState.Error)
			{
				Logger.LogInfo(this, "FinalizeSyncWithCloud: cloud state is already CloudSyncState.Error");
				return;
			}

			if (this.SyncState == CloudSyncState.Idle)
			{
				Logger.LogWarn(this, "FinalizeSyncWithCloud: cloud state is already CloudSyncState.Idle");
				return;
			}

			if (this.SynchronizationInProgress)
			{
				Logger.LogWarn(this, "FinalizeSyncWithCloud: synchronization is still in progress");
				return;
			}

			Logger.LogInfo(this, "FinalizeSyncWithCloud: setting SyncState to Idle");
			this.SyncState = CloudSyncState.Idle;

			var now = DateTime.Now;

			this.application.View.CloudServiceView.LastSyncDate = now;
			this.application.Configuration.LastSyncDate = now;
		}
		
		/// <summary>
		/// Detaches the handler and drops the book; removing a book that is not in the list does
		/// nothing.
		/// </summary>
		private void CleanupBookUploadResource(LocalBook book)
		{
			book.UploadToCloudProcessComplete -= this.OnBookUploadToCloudProcessComplete;
			booksUploadingToCloudInProgress.Remove(book);
		}
	}
}
