/*
 * Drives the library window: it mirrors the books, tags and recent-read lists of the library held
 * by MainDataProxy into observable collections, and filters the default collection view of
 * LibraryBooks. The constructor subscribes to the proxy's book, tag, library and reader events.
 * Init then triggers the load, and OnLibraryLoaded fills the collections before raising
 * LibraryLoaded. AllDataProperty holds the caption, and the handlers test its text to decide which
 * filter to re-apply after books change. Books come from the file dialog or drag-and-drop: ACSM
 * files go to MainWindow fulfillment, media files to the player, and dialog-picked books are added
 * one per timer tick. Sync, return, fulfillment and copy workflows are also started here.
 */
using System;
using System.Linq;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.UI.Notifications;
using System.Windows.Data;
using READER.Model;
using READER.Model.Events;
using READER.Model.Utils;
using READER.Model.VO;
using READER.Model.CloudSync;
using READER.Model.Fulfillment;
using READER.Model.Copy;

namespace READER.ViewModel
{
    /// <summary>
    /// Shared state for the library screen; most changes arrive through MainDataProxy events and
    /// are reflected into the collections and caption here rather than being pushed by the view.
    /// </summary>
    public class MainWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// The MainDataProxy singleton; every library change (load, add, remove, tags) goes through
        /// it, and results come back through its events.
        /// </summary>
        public readonly MainDataProxy _mainDataProxy;
        /// <summary>
        /// Library of the most recent OnLibraryLoaded event; it is the target for AddBookRecord,
        /// RemoveBookRecord and ReturnItemWorkflow, so it must be loaded before books are added or
        /// returned.
        /// </summary>
        public DeviceLibraryVO _deviceLibraryVO;
        /// <summary>
        /// Caption text shown for the current view; besides display, OnLibraryBooksChanged,
        /// RemoveBook, OnBookAddedToLibrary and wf_ReturnDone search it with Contains for resource
        /// strings to find out which filter is active.
        /// </summary>
        private string _allDataProperty;
        private string _unCheckedThumbnailViewButtonImage;
        private string _checkedThumbnailViewButtonImage;
        private string _unCheckedListViewButtonImage;
        private string _checkedListViewButtonImage;
        private string _nextTagName;
        private bool _isLastReadBookVisible;
        private bool _isReadRecentEnabled;
        /// <summary>
        /// Matches counted by the filter callbacks: each Filter method resets it to 0, assigns the
        /// callback so the view re-evaluates, then formats it into the caption.
        /// </summary>
        private int _libraryViewCount;
        private readonly CollectionView _sortComboboxItems;
        /// <summary>
        /// Window for the recently read and recently added filters, compared against whole elapsed
        /// days: 6 days 23 hours gives Days = 6 and passes, exactly 7 days gives 7 and fails.
        /// </summary>
        private const int RECENTLY_DAYS_NUMBER = 7;
        /// <summary>
        /// ID given to every built-in bookshelf; RefreshUserbookshelf uses it to keep these out of
        /// the user bookshelf menu.
        /// </summary>
        public const string SYSTEM_BOOKSHELF = "SystemBookshelf";
        public const string DEVICE = "Device";
        /// <summary>
        /// Native handles of the library's Borrowed and Purchased tags, fetched in
        /// AddSystemBookshelves; the filter callbacks match a book's tags against them by handle
        /// equality.
        /// </summary>
        private IntPtr BorrowedTag;
        private IntPtr PurchasedTag;
        /// <summary>
        /// TagVO wrappers for those handles; OnLibraryLoaded inserts them at positions 0 and 1 of
        /// the loaded library's TagList.
        /// </summary>
        public TagVO BorrowedTagVO;
        public TagVO PurchasedTagVO;
        /// <summary>
        /// FIFO queue of book paths from the file dialog; Timer_OnTick consumes index 0 on each
        /// tick.
        /// </summary>
        public List<String> BooksToAdded;
        /// <summary>
        /// Media file paths picked in the last dialog or drop; the player opens the last one, and
        /// AgregarMultimedia imports them all.
        /// </summary>
        public List<String> cargarMedia;

        public delegate void LibraryEventHandler();
        /// <summary>
        /// Raised at the end of OnLibraryLoaded, once books, last-read and recent-read collections
        /// are filled.
        /// </summary>
        public event LibraryEventHandler LibraryLoaded;
        public event LibraryEventHandler BookAdded;
        public event LibraryEventHandler BookAddedFailed;
        public event EventHandler<TagEventArgs> TagAdded;
        public event EventHandler<TagEventArgs> TagChanged;
        public event EventHandler<TagEventArgs> TagRemoved;

        /// <summary>
        /// Bookshelf currently selected; FilterTag filters on it, and OnBookAddedToLibrary attaches
        /// it to each newly added primary-library book.
        /// </summary>
        public TagVO selectedTag { get; set; }
        /// <summary>
        /// Snapshot of the primary library's books, created the first time a tethered library is
        /// loaded so that LibraryBooks can be cleared and reused for the device's books.
        /// </summary>
        public ObservableCollection<BookViewModel> PrimaryLibraryBooks { get; private set; }

        /// <summary>
        /// Sync workflow in flight; non-null means one is running, and StartSyncToDeviceWorkflow
        /// refuses to start another until the result handler clears it.
        /// </summary>
        private CloudSyncWorkflow _cloudSyncWorkflow;

		/// <summary>
		/// Main window, used to delete the returned book and hide the progress bar after a return
		/// completes.
		/// </summary>
		MainWindow ventana;

        /// <summary>
        /// Book being returned, set by ReturnBorrowedItem and cleared by the UI action queued in
        /// wf_ReturnDone; it holds a single slot, so a second return started before the first
        /// finishes overwrites it.
        /// </summary>
        private BookViewModel libro = null;
        
        /// <summary>
        /// Wires the proxy events, creates the collections and the sort options, fills
        /// ComputerDevices and sets the button images; loading the library itself waits until Init
        /// is called.
        /// </summary>
        public MainWindowViewModel(MainWindow ventana)
        {
			this.ventana = ventana;
            _mainDataProxy = MainDataProxy.Instance;

            _mainDataProxy.BookRecordAdded += OnBookAddedToLibrary;
            _mainDataProxy.BookRecordRemoved += OnBookRemovedToLibrary;
            _mainDataProxy.LibraryLoaded += OnLibraryLoaded;
            _mainDataProxy.TagAdded += OnTagAddedToLibrary;
            _mainDataProxy.TagRemoved += OnTagRemovedToLibrary;
            _mainDataProxy.TagChanged += OnTagChanged;
            _mainDataProxy.ReaderClosed += OnBookClosed;

            LibraryBooks = new ObservableCollection<BookViewModel>();
            LibraryTags = new ObservableCollection<TagVO>();
            RecentReadBooks = new ObservableCollection<BookViewModel>();
            LastReadBook = new ObservableCollection<BookViewModel>();
            LastAddedBooks = new ObservableCollection<BookViewModel>();
            Userbookshelves = new ObservableCollection<Object>();
            ComputerDevices = new ObservableCollection<Object>();

            BooksToAdded = new List<string>();
            cargarMedia = new List<string>();

            // The four sort choices keep this insertion order in the CollectionView: title,
            // author, last read, date added.
            IList<SortComboboxItem> _sortComboboxItemsList = new List<SortComboboxItem>();
            _sortComboboxItemsList.Add(new SortComboboxItem(Properties.Resources.STR_TITLE, Properties.Resources.STR_SORTBYTITLE));
            _sortComboboxItemsList.Add(new SortComboboxItem(Properties.Resources.STR_AUTHOR, Properties.Resources.STR_SORTBYAUTHOR));
            _sortComboboxItemsList.Add(new SortComboboxItem(Properties.Resources.STR_LASTREAD, Properties.Resources.STR_SORTBYLASTREAD));
            _sortComboboxItemsList.Add(new SortComboboxItem(Properties.Resources.STR_DATEADDED, Properties.Resources.STR_SORTBYDATEADDED));

            _sortComboboxItems = new CollectionView(_sortComboboxItemsList);

            // Subscribes first and then fills the list once, so it covers both the devices already
            // present and later changes.
            _mainDataProxy.DeviceList.CollectionChanged += OnDeviceListChanged;
            RefreshComputerDevices();

			// Sets the initial images; the subscription below keeps them in step with later
			// high-contrast switches.
			UpdateHighContrast();

			HighContrastDetector.Instance.HighContrastStatusChanged += HighContrastChanged;
        }
		private void HighContrastChanged(object sender, HighContrastEventArgs e)
		{
			UpdateHighContrast();
		}
		/// <summary>
		/// Only the unchecked images differ between the high-contrast modes; the checked ones are
		/// the same in all three cases. A status outside these three leaves the images as they
		/// were.
		/// </summary>
		private void UpdateHighContrast()
		{
			switch (HighContrastDetector.Instance.Status)
			{
				case HIGH_CONTRAST_STATUS.NONE:
					UnCheckedThumbnailViewButtonImage = "/Assets/ThumbnailView_N.png";
					CheckedThumbnailViewButtonImage = "/Assets/ThumbnailView_S.png";
					UnCheckedListViewButtonImage = "/Assets/ListView_N.png";
					CheckedListViewButtonImage = "/Assets/ListView_S.png";
					break;

				case HIGH_CONTRAST_STATUS.BLACK:
					UnCheckedThumbnailViewButtonImage = "/Assets/ThumbnailViewWht_HC.png";
					CheckedThumbnailViewButtonImage = "/Assets/ThumbnailView_S.png";
					UnCheckedListViewButtonImage = "/Assets/ListViewWht_HC.png";
					CheckedListViewButtonImage = "/Assets/ListView_S.png";
					break;

				case HIGH_CONTRAST_STATUS.WHITE:
					UnCheckedThumbnailViewButtonImage = "/Assets/ThumbnailViewBlk_HC.png";
					CheckedThumbnailViewButtonImage = "/Assets/ThumbnailView_S.png";
					UnCheckedListViewButtonImage = "/Assets/ListViewBlk_HC.png";
					CheckedListViewButtonImage = "/Assets/ListView_S.png";
					break;

			}
		}
        public CollectionView SortComboboxItems
        {
            get { return _sortComboboxItems; }
        }

        /// <summary>
        /// Starts the load only; results arrive asynchronously through the proxy's LibraryLoaded
        /// event into OnLibraryLoaded.
        /// </summary>
        public void Init()
        {
            CreateAllBooks();
        }

        public void CleanUp()
        {
            _mainDataProxy.CleanUp();
        }

        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged, unlike the image
        /// properties below.
        /// </summary>
        public string AllDataProperty
        {
            get { return _allDataProperty; }

            set
            {
                _allDataProperty = value;

                OnPropertyChanged("AllDataProperty");
            }
        }

        public string NextTagName
        {
            get { return _nextTagName; }

            set 
            {
                _nextTagName = value;

                OnPropertyChanged("NextTagName");
            }
        }

        /// <summary>
        /// The image properties raise PropertyChanged only when the path actually changes, so
        /// re-running UpdateHighContrast with the same status does not notify bindings.
        /// </summary>
        public string UnCheckedThumbnailViewButtonImage
        {
            get { return _unCheckedThumbnailViewButtonImage; }

            set
            {
                if (_unCheckedThumbnailViewButtonImage != value)
                {
                    _unCheckedThumbnailViewButtonImage = value;
                    OnPropertyChanged("UnCheckedThumbnailViewButtonImage");
                }
            }
        }

        public string CheckedThumbnailViewButtonImage
        {
            get { return _checkedThumbnailViewButtonImage; }

            set
            {
                if (_checkedThumbnailViewButtonImage != value)
                {
                    _checkedThumbnailViewButtonImage = value;
                    OnPropertyChanged("CheckedThumbnailViewButtonImage");
                }
            }
        }

        public string UnCheckedListViewButtonImage
        {
            get { return _unCheckedListViewButtonImage; }

            set
            {
                if (_unCheckedListViewButtonImage != value)
                {
                    _unCheckedListViewButtonImage = value;
                    OnPropertyChanged("UnCheckedListViewButtonImage");
                }
            }
        }

        public string CheckedListViewButtonImage
        {
            get { return _checkedListViewButtonImage; }

            set
            {
                if (_checkedListViewButtonImage != value)
                {
                    _checkedListViewButtonImage = value;
                    OnPropertyChanged("CheckedListViewButtonImage");
                }
            }
        }

        public bool IsLastReadBookVisible
        {
            get { return _isLastReadBookVisible; }
            
            set
            {
                _isLastReadBookVisible = value;
                OnPropertyChanged("IsLastReadBookVisible");
            }
        }

        public bool IsReadRecentEnabled
        {
            get { return _isReadRecentEnabled; }

            set { 
                _isReadRecentEnabled = value; 
                OnPropertyChanged("IsReadRecentEnabled");
            }
        }

        /// <summary>
        /// Built from the settings on each read and never notified, so a changed setting shows only
        /// when the binding re-reads it.
        /// </summary>
        public GridLength LeftColumnWidth
        {
          get { return new GridLength(ConfigurableWindowSettings.Instance.LibraryLeftColumnWidth, GridUnitType.Pixel); }
        }
        /// <summary>
        /// Funcion que actualiza las expiraciones de los libros en prestamo
        /// </summary>
        public void UpdateExpiration()
        {
            // Runs over every book in LibraryBooks, which means the device's books when a tethered
            // library is shown.
            foreach (var book in LibraryBooks)
            {
                //Si el book no es VALIDO (el estado de los permisos es ERROR), no lo actualizamos
                if (book.Book.Status.Permission == BOOK_STATUS_PERMISSION.ERROR) continue;
                
                // A zero tick count is the default DateTime, meaning the book has no expiration,
                // so only books with an expiration date are recomputed.
                if (book.Book.Expiration.Ticks != 0)
                    book.Book.UpdateExpiration();
            }
        }

        /// <summary>
        /// Loads all books from the library
        /// </summary>
        private void CreateAllBooks()
        {
            // Results are delivered through the proxy's LibraryLoaded event, handled in
            // OnLibraryLoaded.
            _mainDataProxy.LoadLibrary();
        }

        /// <summary>
        /// Completion handler for the sync started in StartSyncToDeviceWorkflow; on a sender
        /// mismatch it only logs and then carries on with the stored workflow.
        /// </summary>
        private void OnACSMSyncToDeviceResult(object cloudSyncWorkflow, EventArgs e)
        {
            if (_cloudSyncWorkflow != cloudSyncWorkflow)
            {
                Console.WriteLine("Error: CloudSyncWorkflow object mismatch");
            }
                
            // Save the current time to the settings
            if(!_cloudSyncWorkflow.WasSyncFailed)
                MainWindow.Instance._settings.setLastSyncToDeviceTime(CloudSyncWorkflow.getDefaultAccount(), DateTime.Now.ToString("yyyy-MM-ddTHH:mm:sszzz"));

            // Auto-finalize the event handler
            _cloudSyncWorkflow.ACSMSyncToDeviceResult -= OnACSMSyncToDeviceResult;

            // Finalize our reference. Helps to release the object while debugging
            _cloudSyncWorkflow = null;
        }

        /// <summary>
        /// Only one sync runs at a time; a call made while _cloudSyncWorkflow is set is logged and
        /// dropped.
        /// </summary>
        public void StartSyncToDeviceWorkflow()
        {
            if (_cloudSyncWorkflow != null)
            {
                Console.WriteLine("A CloudSyncWorkflow is already in Progress. Ignoring this one");
            }
            else
            {
                _cloudSyncWorkflow = new CloudSyncWorkflow(MainDataProxy.Instance.CloudSyncDataProxy);
                _cloudSyncWorkflow.ACSMSyncToDeviceResult += OnACSMSyncToDeviceResult;

                // Passes the last successful sync time for the default account, an empty string
                // and the auto-download setting; the return value tells whether the workflow
                // actually started.
                bool bStarted = _cloudSyncWorkflow.StartSyncToDeviceWorkflow(MainWindow.Instance._settings.getLastSyncToDeviceTime(CloudSyncWorkflow.getDefaultAccount())
                                                                              , String.Empty
                                                                              , MainWindow.Instance._settings.AutomaticDownloadForSyncedBooks
                                                                              );
                // Prevent memory leak
                if (!bStarted)
                {
                    // If the workflow did not start, no result event will arrive to unsubscribe
                    // and clear the field, so both are done here; otherwise later calls would be
                    // refused forever.
                    _cloudSyncWorkflow.ACSMSyncToDeviceResult -= OnACSMSyncToDeviceResult;
                    _cloudSyncWorkflow = null; // Prevent memory leak
                }
            }
        }

        /// <summary>
        /// Non-tethered libraries get their tag lists rebuilt; a tethered device library instead
        /// saves the primary books once into PrimaryLibraryBooks and clears LibraryBooks for the
        /// device's books. Both paths then fill LibraryBooks, set _deviceLibraryVO and refresh the
        /// last-read and recent-read lists from the primary library.
        /// </summary>
        private void OnLibraryLoaded(object sender, DeviceLibraryEventArgs e)
        {
            if (e.DeviceLibrary.Type != "tethered")
            {
                // Subscribed before the tags are added, so RefreshUserbookshelf rebuilds the
                // bookshelf menu on each added tag.
                LibraryTags.CollectionChanged += OnLibraryTagsChanged;

                List<TagVO> lTags = (from tag in _mainDataProxy.CurrentLibrary.TagList
                                     select (TagVO)tag).ToList();
                // User tags are ordered by name with String.CompareTo, which compares using the
                // current culture.
                lTags.Sort(CompareTag);

                // System bookshelves go in before the sorted user tags, so they always lead the
                // list.
                AddSystemBookshelves();
                
                foreach (TagVO tag in lTags)
                    LibraryTags.Add(tag);

                // Subscribed before the books are added below, so each addition re-runs the
                // caption or filter update in OnLibraryBooksChanged.
                LibraryBooks.CollectionChanged += OnLibraryBooksChanged;
            }
            else
            {
                // The snapshot is taken only when none exists yet, so switching between device
                // libraries keeps the original primary list instead of capturing device books.
                if (PrimaryLibraryBooks == null)
                {
                    PrimaryLibraryBooks = new ObservableCollection<BookViewModel>();

                    foreach (var libro in LibraryBooks)
                    {
                        PrimaryLibraryBooks.Add(libro);
                    }
                }

                LibraryBooks.Clear();
            }

            // Wrapped into view models before the splash closes, so the splash stays up during the
            // conversion.
            var libros = _mainDataProxy.CurrentLibrary.BookList.Select(book => new BookViewModel(book)).ToList();

            if (READER.View.Splasher.Splash != null)
            {
                READER.View.Splasher.CloseSplash();
            }
            foreach (var libro in libros)
            {
                LibraryBooks.Add(libro);
            }

            // For a device library the filter is cleared and the caption shows the device name and
            // book count.
            if (e.DeviceLibrary.Type == "tethered") NoFiltering(e.DeviceLibrary.Name);

            _deviceLibraryVO = e.DeviceLibrary;
            // Insertar las etiquetas Borrowed y Purchased que también son TagVO
            _deviceLibraryVO.TagList.Insert(0, BorrowedTagVO);
            // Uses the TagVOs from the most recent AddSystemBookshelves call; UpdateBookTagList is
            // run after the insert so the books' tag lists can include Borrowed and Purchased.
            _deviceLibraryVO.TagList.Insert(1, PurchasedTagVO);
            // Update book tag list. Necessary now because it has borrowed, purchased or both

            _deviceLibraryVO.UpdateBookTagList();

            // Lets OnLibraryPropertyChanged refresh the last-read and recent lists when
            // RecentReadBookList changes.
            _deviceLibraryVO.PropertyChanged += OnLibraryPropertyChanged;

            LastReadBook.Clear();
            // Last-read and recent-read data always come from the primary library, even when a
            // device library is the current one.
            if (_mainDataProxy.GetPrimaryLibrary().LastReadBook != null)
            {
                LastReadBook.Add(new BookViewModel(_mainDataProxy.GetPrimaryLibrary().LastReadBook));
                IsLastReadBookVisible = true;
            }
            else
            {
                IsLastReadBookVisible = false;
            }
        
			RecentReadBooks.Clear();
			foreach (BookRecordVO book in _mainDataProxy.GetPrimaryLibrary().RecentReadBookList)
				RecentReadBooks.Add(new BookViewModel(book));

			// The recent menu is enabled only when at least one recently read book exists.
			if (RecentReadBooks.Count == 0)
				IsReadRecentEnabled = false;
			else
				IsReadRecentEnabled = true;

            // Atenti: Invoka al último para que primero se carguen los libros recientes que son los que
            // se muestran al principio.
            LibraryLoaded();
        }

        /// <summary>
        /// Adds six entries, all with the SYSTEM_BOOKSHELF ID: all items, not read, borrowed,
        /// purchased, recently read and recently added.
        /// </summary>
        private void AddSystemBookshelves()
        {
            // The order we use to add this elements is important, because is the order they will be showed

            LibraryTags.Add(new TagVO(MainWindowViewModel.SYSTEM_BOOKSHELF, READER.Properties.Resources.STR_ALLITEMS));

            LibraryTags.Add(new TagVO(MainWindowViewModel.SYSTEM_BOOKSHELF, READER.Properties.Resources.STR_NOTREAD));

            // Nuevo para añadir las dos etiquetas del sistem Borrowed y Purchased

            BorrowedTagVO = new TagVO(MainWindowViewModel.SYSTEM_BOOKSHELF, READER.Properties.Resources.STR_BORROWED);
            // The Borrowed and Purchased entries are backed by real native tags of the current
            // library, unlike the other four, which carry no handle.
            BorrowedTag = RMSDK_API.library_getBorrowedTag(_mainDataProxy.CurrentLibrary.Handle);
            BorrowedTagVO.Handle = BorrowedTag;
            LibraryTags.Add(BorrowedTagVO);


            PurchasedTagVO = new TagVO(MainWindowViewModel.SYSTEM_BOOKSHELF, READER.Properties.Resources.STR_PURCHASED);
            PurchasedTag = RMSDK_API.library_getPurchasedTag(_mainDataProxy.CurrentLibrary.Handle);
            PurchasedTagVO.Handle = PurchasedTag;
            LibraryTags.Add(PurchasedTagVO);


            LibraryTags.Add(new TagVO(MainWindowViewModel.SYSTEM_BOOKSHELF, READER.Properties.Resources.STR_RECENTLYREAD));

            LibraryTags.Add(new TagVO(MainWindowViewModel.SYSTEM_BOOKSHELF, READER.Properties.Resources.STR_RECENTLYADDED));
            
        }

        /// <summary>
        /// Orders tags by name with a culture-aware comparison; used only to sort user tags at load
        /// time.
        /// </summary>
        private static int CompareTag(TagVO x, TagVO y)
        {
            return x.Name.CompareTo(y.Name);
        }

        /// <summary>
        /// Only asks the primary library to create the tag; the new tag reaches LibraryTags through
        /// the TagAdded event handled in OnTagAddedToLibrary.
        /// </summary>
        public void AddBookshelf()
        {
            _mainDataProxy.GetPrimaryLibrary().CreateTag();
        }

        public void SetNextTagName()
        {
            NextTagName = _mainDataProxy.GetPrimaryLibrary().GetNextTagName();
        }

        /// <summary>
        /// Removal from LibraryTags likewise happens in OnTagRemovedToLibrary when the proxy raises
        /// TagRemoved.
        /// </summary>
        public void RemoveBookshelf(TagVO tag)
        {
            _mainDataProxy.GetPrimaryLibrary().RemoveTag(tag);
        }

        /// <summary>
        /// Re-applies the tag filter so the view and its count drop the detached book; FilterTag
        /// reads selectedTag, so a bookshelf must be selected.
        /// </summary>
        public void RemoveFromBookshelf(BookViewModel bvm, TagVO tag)
        {
            bvm.Book.DetachTag(tag);
            FilterTag();
        }

        /// <summary>
        /// Renames through the tag's native handle; the result reports whether the library accepted
        /// the name.
        /// </summary>
        public bool RenameBookshelf(TagVO tag, String name)
        {
            return _mainDataProxy.GetPrimaryLibrary().SetTagName(tag.Handle, name);
        }

        public bool IsValidTagName(String name)
        {
            return _mainDataProxy.GetPrimaryLibrary().isValidTagName(name);
        }

       /// <summary>
       /// With C# precedence the test is (Returnable is the string "true") or (type is FINDAWAY):
       /// Returnable "false" with type FINDAWAY is borrowed, while Returnable null with another
       /// type is not.
       /// </summary>
       public bool IsBorrowedItem(BookViewModel item) {
           if (item == null) return false;
            if (item.Book.Returnable != null && item.Book.Returnable == "true" || item.Book.Type == RECORD_TYPE.FINDAWAY)
                return true;
            else
                return false;
        }

       /// <summary>
       /// First throws InvalidOperationException when no view model wraps the record, so the item
       /// must belong to LibraryBooks; the match is kept in libro for wf_ReturnDone.
       /// </summary>
       public void ReturnBorrowedItem(BookRecordVO item) {

           libro = LibraryBooks.First(x => x.Book == item);
            ReturnItemWorkflow wf = new ReturnItemWorkflow(item, _deviceLibraryVO);
            wf.ReturnDone += wf_ReturnDone;
            wf.StartReturnItemWorkflow();

            
      
       }

       //Workflow que ejecuta el borrado del libro
       private void wf_ReturnDone(object sender, EventArgs e) {
           // The handler detaches itself so that a finished workflow keeps no reference back to
           // this view model.
           ReturnItemWorkflow wf = sender as ReturnItemWorkflow;            
           wf.ReturnDone -= wf_ReturnDone;


            // When the borrowed filter is active it is re-applied so the view and count reflect
            // the return.
            if (AllDataProperty.Contains(READER.Properties.Resources.STR_BORROWED))
                FilterBorrowed();

            if(libro != null)
            {
                // Deletion and the progress-bar update are queued on the window's dispatcher, and
                // libro is cleared only inside that queued action.
                ventana.Dispatcher.BeginInvoke(new Action(() => { 
                    ventana.BorrarLibros(null, libro, false);
                    libro = null;
				    ventana.barraProgreso.Visibility = Visibility.Collapsed;
                }));
            } 
       }


        /// <summary>
        /// Reacts only to RecentReadBookList changes, rebuilding the same last-read and recent
        /// collections that OnLibraryLoaded fills.
        /// </summary>
        private void OnLibraryPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("RecentReadBookList"))
            {
                LastReadBook.Clear();
                if (_mainDataProxy.GetPrimaryLibrary().LastReadBook != null)
                {
                    LastReadBook.Add(new BookViewModel(_mainDataProxy.GetPrimaryLibrary().LastReadBook));
                    IsLastReadBookVisible = true;
                }
                else
                {
                    IsLastReadBookVisible = false;
                }

				RecentReadBooks.Clear();
				foreach (BookRecordVO book in _mainDataProxy.GetPrimaryLibrary().RecentReadBookList)
					RecentReadBooks.Add(new BookViewModel(book));

				if (RecentReadBooks.Count == 0)
					IsReadRecentEnabled = false;
				else
					IsReadRecentEnabled = true;

            }
        }

        /// <summary>
        /// Routes a new record by library: for the primary library while it is shown, to
        /// LibraryBooks and to the snapshot if one exists; for the primary library while a device
        /// is shown, to the snapshot only; for a shown device library, to LibraryBooks with a
        /// device caption. A record for any other library is not added to the collections.
        /// </summary>
        async void OnBookAddedToLibrary(object sender, BookRecordEventArgs e)
        {
            var bvm = new BookViewModel(e.BookRecord);

            if (e.DeviceLibrary == _mainDataProxy.GetPrimaryLibrary())
            {
                // Primary library not shown means a device is current, and the snapshot then holds
                // the primary list.
                if (_mainDataProxy.GetPrimaryLibrary() != _mainDataProxy.CurrentLibrary)
                    PrimaryLibraryBooks.Add(bvm);
                else
                {
                    this.LibraryBooks.Add(bvm);
                    if (PrimaryLibraryBooks != null)
                        this.PrimaryLibraryBooks.Add(bvm);
                }

                // LastAddedBooks grows only with primary-library additions and is never cleared in
                // this class.
                this.LastAddedBooks.Add(bvm);

                // A selected bookshelf is attached to the new book and the tag filter is
                // re-applied, so the book appears in the shelf the user is viewing.
                if (selectedTag != null)
                {
                    bvm.Book.AttachTag(selectedTag);
                    FilterTag();
                }

                BookAdded();

                // Purchased is tested before Borrowed, so at most one of these filters is
                // re-applied.
                if (AllDataProperty.Contains(READER.Properties.Resources.STR_PURCHASED))
                    FilterPurchased();
                else
                    if (AllDataProperty.Contains(READER.Properties.Resources.STR_BORROWED))
                        FilterBorrowed();

                // The checkout ID is handed to exactly one record and then cleared, so it is
                // consumed by the next primary-library book added.
                if (MainWindow.Instance._checkoutID != null)
                {
                    e.BookRecord.CheckoutID = MainWindow.Instance._checkoutID;
                    MainWindow.Instance._checkoutID = null;
                }

                // The database insert completes before the next queued book is started.
                Libro l = await Funciones.InsertarLibro(bvm);

                // Continues the dialog queue: a tick adds one book, the proxy raises
                // BookRecordAdded, and this handler starts the timer for the next.
                if (BooksToAdded.Count > 0)
                    StartAddBook();
            }
            else
            if (e.DeviceLibrary == _mainDataProxy.CurrentLibrary)
            {
                LibraryBooks.Add(bvm);
                NoFiltering(_mainDataProxy.CurrentLibrary.Name);

                if (BooksToAdded.Count > 0)
                    StartAddBook();
            }

            // Runs for every record, whichever library branch matched; non-ACSM books with invalid
            // permissions are marked ERROR, which UpdateExpiration then skips.
            if (!bvm.Book.IsACSM && !bvm.Book.getPermissions().IsValid)
                bvm.Book.Status.Permission = BOOK_STATUS_PERMISSION.ERROR;
        }

        /// <summary>
        /// Schedules or reschedules a toast one day before the loan expires; nothing happens when
        /// Funciones.SoyUWP is true.
        /// </summary>
        private async Task ComprobarNotificacion(BookRecordVO libro)
        {
            //Notificamos que se va a prestar el libro en las proximas 24h
            if (!Funciones.SoyUWP)
            {
                //Primero habrá que programar la notificación si ya no estaba programada 
                if (!Funciones.notificador.GetScheduledToastNotifications().Any(x => libro.ResourceID.EndsWith(x.Id)))
                {
                    Funciones.ProgramarNotificacion(libro, false);
                }
                else
                {
                    ScheduledToastNotification noti = Funciones.notificador.GetScheduledToastNotifications().First(x => libro.ResourceID.EndsWith(x.Id));
                    DateTime fecha = libro.Expiration.AddDays(-1);
                    // The toast is only moved later, never earlier: if expiration moves from day
                    // 10 to day 14, delivery moves from day 9 to day 13; a shorter loan leaves the
                    // old time.
                    if (fecha > noti.DeliveryTime)
                    {
                        // Scheduled toasts cannot be moved in place, so a copy with the same
                        // content and Id is scheduled and the old one removed.
                        ScheduledToastNotification notiNueva = new ScheduledToastNotification(noti.Content, fecha);
                        notiNueva.Id = noti.Id;
                        Funciones.notificador.RemoveFromSchedule(noti);
                        Funciones.notificador.AddToSchedule(notiNueva);
                    }
                }
            }
        }

        /// <summary>
        /// Stopping and detaching first means each StartAddBook call yields exactly one tick and
        /// one handler, so a later start does not stack handlers.
        /// </summary>
        void Timer_OnTick(object sender, EventArgs e)
        {
            Timer.Stop();
            Timer.Tick -= Timer_OnTick;

            if (BooksToAdded.Count > 0)
            {
                // The file is copied into App.CarpetaApp under its own name, overwriting any file
                // of that name; a path already in that folder is used as it is.
                String fname = Path.Combine(App.CarpetaApp, ModelUtils.GetFileName(BooksToAdded[0]));
                if (fname != BooksToAdded[0])
                    File.Copy(BooksToAdded[0], fname, true);
                BooksToAdded.RemoveAt(0);
                // A false result raises no BookRecordAdded, so the queue is continued here; on
                // success OnBookAddedToLibrary continues it.
                if (!_mainDataProxy.AddBookRecord(_deviceLibraryVO, fname))
                {
                    if (BooksToAdded.Count > 0)
                        StartAddBook();
                }
            }

            // The window disabled by AddBook is re-enabled once the queue is empty.
            if (!(BooksToAdded.Count > 0))
                MainWindow.Instance.IsEnabled = true;
        }
        /// <summary>
        /// One shared timer serves the whole queue; StartAddBook only re-arms it.
        /// </summary>
        private DispatcherTimer Timer = new DispatcherTimer();

        /// <summary>
        /// A 50 ms delay on the dispatcher gives the UI a chance to update between books.
        /// </summary>
        private void StartAddBook()
        {
            Timer.Interval = new TimeSpan(0, 0, 0, 0, 50);
            Timer.Tick += Timer_OnTick;
            Timer.Start();
        }

        /// <summary>
        /// Removes the record's view model from the shown list and from the snapshot, refreshes a
        /// device caption, then deletes the stored Libro data.
        /// </summary>
        async void OnBookRemovedToLibrary(object sender, BookRecordEventArgs e)
        {
            foreach (BookViewModel bvm in LibraryBooks)
            {
                if (bvm.Book == e.BookRecord)
                {
                    LibraryBooks.Remove(bvm);
                    // Breaking right after Remove is required: continuing the foreach over the
                    // modified collection would throw InvalidOperationException.
                    break;
                }
            }

            // Only a device caption is recomputed here; other captions rely on
            // OnLibraryBooksChanged or on the caller, as RemoveBook does.
            if (AllDataProperty.Contains(READER.Properties.Resources.STR_DEVICES))
                NoFiltering(_mainDataProxy.CurrentLibrary.Name);

            if (PrimaryLibraryBooks != null)
            {
                foreach (BookViewModel bvm in PrimaryLibraryBooks)
                {
                    if (bvm.Book == e.BookRecord)
                    {
                        PrimaryLibraryBooks.Remove(bvm);
                        break;
                    }
                }
            }

            // When the primary library is shown and now empty, every stored Libro row is deleted.
            // Otherwise only the row for this record is deleted.
            if (LibraryBooks.Count == 0 && _mainDataProxy.CurrentLibrary == _mainDataProxy.GetPrimaryLibrary())
            {
                bool cuenta = await Funciones.BorrarTodos<Libro>(App.conexion);
            }
            else
            {
                Libro libro = await Funciones.BuscarLibro(e.BookRecord);
                if (libro != null) await App.conexion.DeleteAsync(libro);
            }
        }

        /// <summary>
        /// Forwards the proxy event after updating LibraryTags; the TagAdded listener runs with the
        /// new tag already in place.
        /// </summary>
        private void OnTagAddedToLibrary(object sender, TagEventArgs e)
        {
            LibraryTags.Add(e.Tag);
            TagAdded(this, e);
        }

        private void OnTagRemovedToLibrary(object sender, TagEventArgs e)
        {
            LibraryTags.Remove(e.Tag);
            TagRemoved(this, e);
        }

        /// <summary>
        /// A rename changes names but not membership, so only the bookshelf menu is rebuilt.
        /// </summary>
        private void OnTagChanged(object sender, TagEventArgs e)
        {
            RefreshUserbookshelf();

            TagChanged(this, e);
        }

        /// <summary>
        /// Copies the closed book's last-read time, page and status onto its view model, matched by
        /// reference, then recomputes all expirations, since reading may have changed license
        /// state.
        /// </summary>
        private void OnBookClosed(object sender, ReaderEventArgs e)
        {
            foreach (BookViewModel bvm in LibraryBooks)
            {
                if (bvm.Book == e.Reader.CurrentBook)
                {
                    bvm.LastRead = e.Reader.CurrentBook.LastReadTime;
                    bvm.LastPageRead = new PageRead(e.Reader.CurrentBook);
                    bvm.Status = e.Reader.CurrentBook.Status.DisplayValue;
                    break;
                }
            }

            UpdateExpiration();
        }

        /// <summary>
        /// The filter methods work on the default view of this instance, so replacing it through
        /// the public setter would leave earlier filter state with the old collection.
        /// </summary>
        public  ObservableCollection<BookViewModel> LibraryBooks { get; set; }

        public ObservableCollection<TagVO> LibraryTags { get; private set; }

        public ObservableCollection<BookViewModel> RecentReadBooks { get; private set; }

        public ObservableCollection<BookViewModel> LastReadBook { get; private set; }

        public ObservableCollection<BookViewModel> LastAddedBooks { get; private set; }

        public ObservableCollection<Object> Userbookshelves { get; private set; }

        public ObservableCollection<Object> ComputerDevices { get; private set; }

        /// <summary>
        /// Keeps the caption consistent after each add or remove: the all-items count is
        /// reformatted, and the not-read, recently-read and recently-added filters are re-applied.
        /// Borrowed, purchased, tag and device captions are not updated here.
        /// </summary>
        private void OnLibraryBooksChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (AllDataProperty.Contains(READER.Properties.Resources.STR_ALLITEMS))
                AllDataProperty = String.Format(READER.Properties.Resources.STR_012, READER.Properties.Resources.STR_BOOKSHELVES,
                                              READER.Properties.Resources.STR_ALLITEMS,
                                              Convert.ToString(LibraryBooks.Count));
            else
                if (AllDataProperty.Contains(READER.Properties.Resources.STR_NOTREAD))
                    FilterNotRead();
                else
                    if (AllDataProperty.Contains(READER.Properties.Resources.STR_RECENTLYREAD))
                        FilterRecentlyRead();
                    else
                        if (AllDataProperty.Contains(READER.Properties.Resources.STR_RECENTLYADDED))
                            FilterRecentlyAdded();
        }

        private void OnLibraryTagsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RefreshUserbookshelf();
        }

        private void OnDeviceListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RefreshComputerDevices();
        }

        /// <summary>
        /// Builds the bookshelf menu: user tag names, a separator only when at least one exists,
        /// then the new-bookshelf entry. Tags "A" and "B" give A, B, separator, new; no user tags
        /// give only the new entry.
        /// </summary>
        private void RefreshUserbookshelf()
        {
            Userbookshelves.Clear();
            foreach (TagVO tag in LibraryTags)
            {
                if (tag.ID != MainWindowViewModel.SYSTEM_BOOKSHELF)
                    Userbookshelves.Add(tag.Name);
            }
            if (Userbookshelves.Count != 0)
                Userbookshelves.Add(new Separator());
            Userbookshelves.Add(READER.Properties.Resources.STR_NEWBOOKSHELF);
        }

        /// <summary>
        /// The computer header is added only when at least one device exists, followed by the
        /// device names in list order.
        /// </summary>
        private void RefreshComputerDevices()
        {
            ComputerDevices.Clear();
            if (_mainDataProxy.DeviceList.Count != 0)
            {
                ComputerDevices.Add(READER.Properties.Resources.STR_COMPUTER);
            }
            foreach (DeviceVO device in _mainDataProxy.DeviceList)
            {
                ComputerDevices.Add(device.Name);
            }
        }

       /// <summary>
       /// Device-view variant: clears any filter and captions the device name with the full book
       /// count.
       /// </summary>
       private void NoFiltering(string name) {
            ICollectionView view = System.Windows.Data.CollectionViewSource.GetDefaultView(LibraryBooks);
            view.Filter = null;
            AllDataProperty = String.Format(READER.Properties.Resources.STR_012, READER.Properties.Resources.STR_DEVICES, name,
                                               Convert.ToString(LibraryBooks.Count));
        }

        /// <summary>
        /// Shelf-view variant: clears any filter and shows the all-items caption, using
        /// LibraryBooks.Count directly, since no callback runs.
        /// </summary>
        public void NoFiltering()
        {
            ICollectionView view = System.Windows.Data.CollectionViewSource.GetDefaultView(LibraryBooks);
            view.Filter = null;
            AllDataProperty = String.Format(READER.Properties.Resources.STR_012, READER.Properties.Resources.STR_BOOKSHELVES,
                                               READER.Properties.Resources.STR_ALLITEMS,
                                               Convert.ToString(LibraryBooks.Count));
        }

        /// <summary>
        /// Each Filter method follows one pattern: reset the counter, assign the callback to the
        /// default view, then caption with the counter.
        /// </summary>
        public void FilterRecentlyRead()
        {
            _libraryViewCount = 0;
            ICollectionView view = System.Windows.Data.CollectionViewSource.GetDefaultView(LibraryBooks);
            view.Filter = FilterRecentlyReadCallBack;
            AllDataProperty = String.Format(READER.Properties.Resources.STR_012, READER.Properties.Resources.STR_BOOKSHELVES,
                                             READER.Properties.Resources.STR_RECENTLYREAD, 
                                             Convert.ToString(_libraryViewCount));
        }

        public bool FilterRecentlyReadCallBack(Object obj)
        {
            var book = obj as BookViewModel;

            if (book == null)
                return false;

            // Uses whole elapsed days from the last-read time; a book never read keeps whatever
            // LastReadTime the record holds.
            if ((DateTime.Now - book.Book.LastReadTime).Days < RECENTLY_DAYS_NUMBER)
            {
                _libraryViewCount++;
                return true;
            }

            return false;
        }

        public void FilterBorrowed()
        {
            _libraryViewCount = 0;
            ICollectionView view = System.Windows.Data.CollectionViewSource.GetDefaultView(LibraryBooks);
            view.Filter = FilterBorrowedCallBack;
            AllDataProperty = String.Format(READER.Properties.Resources.STR_012, READER.Properties.Resources.STR_BOOKSHELVES,
                                             READER.Properties.Resources.STR_BORROWED,
                                             Convert.ToString(_libraryViewCount));
        }

        public void FilterPurchased()
        {
            _libraryViewCount = 0;
            ICollectionView view = System.Windows.Data.CollectionViewSource.GetDefaultView(LibraryBooks);
            view.Filter = FilterPurchasedCallBack;
            AllDataProperty = String.Format(READER.Properties.Resources.STR_012, READER.Properties.Resources.STR_BOOKSHELVES,
                                             READER.Properties.Resources.STR_PURCHASED,
                                             Convert.ToString(_libraryViewCount));
        }

       /// <summary>
       /// A book shows as purchased when any of its tags carries the native Purchased handle; the
       /// counter rises once per matching book.
       /// </summary>
       public bool FilterPurchasedCallBack(Object obj) {

            var book = obj as BookViewModel;

            if (book == null)
                return false;
            else
            { // Si el libro tiene la etiqueta Purchased lo mostramos
                foreach (TagVO tag in book.Book.TagList)
                {
                    if (tag.Handle == PurchasedTag)
                    {
                        _libraryViewCount++;
                        return true;
                    }
                }
                return false;
            }


        }

        /// <summary>
        /// Same test as the purchased callback, against the Borrowed handle.
        /// </summary>
        public bool FilterBorrowedCallBack(Object obj)
        {

            var book = obj as BookViewModel;

            if (book == null)
                return false;
            else
            { // Si el libro tiene la etiqueta Borrowed lo mostramos
                foreach (TagVO tag in book.Book.TagList)
                {
                    if (tag.Handle == BorrowedTag)
                    {
                        _libraryViewCount++;
                        return true;
                    }
                }
                return false;
            }            
        }

        public void FilterRecentlyAdded()
        {
            _libraryViewCount = 0;
            ICollectionView view = System.Windows.Data.CollectionViewSource.GetDefaultView(LibraryBooks);
            view.Filter = FilterRecentlyAddedCallBack;
            AllDataProperty = String.Format(READER.Properties.Resources.STR_012, READER.Properties.Resources.STR_BOOKSHELVES,
                                             READER.Properties.Resources.STR_RECENTLYADDED,
                                             Convert.ToString(_libraryViewCount));
        }

        public bool FilterRecentlyAddedCallBack(Object obj)
        {
            var book = obj as BookViewModel;

            if (book == null)
                return false;

            // Recently added is measured from the record's CreationTime, with the same 7-day
            // whole-day rule.
            if ((DateTime.Now - book.Book.CreationTime).Days < RECENTLY_DAYS_NUMBER)
            {
                _libraryViewCount++;
                return true;
            }

            return false;
        }

        public void FilterNotRead()
        {
            _libraryViewCount = 0;
            ICollectionView view = System.Windows.Data.CollectionViewSource.GetDefaultView(LibraryBooks);
            view.Filter = FilterNotReadCallBack;
            AllDataProperty = String.Format(READER.Properties.Resources.STR_012, READER.Properties.Resources.STR_BOOKSHELVES,
                                             READER.Properties.Resources.STR_NOTREAD,
                                             Convert.ToString(_libraryViewCount));
        }

        public bool FilterNotReadCallBack(Object obj)
        {
            var book = obj as BookViewModel;

            if (book == null)
                return false;

            // Only books whose progress is NEW count as not read; any started book is hidden.
            if (book.Book.Status.Progress == BOOK_STATUS_PROGRESS.NEW)
            {
                _libraryViewCount++;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Caption uses the selected tag's name, so selectedTag must be set before calling.
        /// </summary>
        public void FilterTag()
        {
            _libraryViewCount = 0;
            ICollectionView view = System.Windows.Data.CollectionViewSource.GetDefaultView(LibraryBooks);
            view.Filter = FilterTagCallBack;
            AllDataProperty = String.Format(READER.Properties.Resources.STR_012, READER.Properties.Resources.STR_BOOKSHELVES,
                                             selectedTag.Name,
                                             Convert.ToString(_libraryViewCount));
        }

        /// <summary>
        /// Both lookups run against the current library, even the one named for the primary
        /// library.
        /// </summary>
        public TagVO FindTag(String name)
        {
            return MainDataProxy.Instance.CurrentLibrary.FindTag(name);
        }

        public TagVO FindPrimaryLibTag(String name)
        {
            return MainDataProxy.Instance.CurrentLibrary.FindPrimaryLibTag(name);
        }

        public bool FilterTagCallBack(Object obj)
        {
            var book = obj as BookViewModel;

            if (book == null)
                return false;

            // Membership uses the TagList's own equality check for TagVO.
            if (book.Book.TagList.Contains(selectedTag))
            {
                _libraryViewCount++;
                return true;
            }

            return false;
        }

		/// <summary>
		/// Ignores anything that is not a BookViewModel. Removal goes through the proxy, so the
		/// view model leaves LibraryBooks via OnBookRemovedToLibrary, and the active filter is then
		/// re-applied here.
		/// </summary>
		public void RemoveBook(object bvm)
		{
			if (bvm is BookViewModel)
			{
				_mainDataProxy.RemoveBookRecord(_deviceLibraryVO, ((BookViewModel)bvm).Book);

				if(_mainDataProxy.CurrentLibrary != _mainDataProxy.GetPrimaryLibrary())// Solo si no estamos en la biblioteca personal eliminar el libro físico
					ModelUtils.RemoveFile(ModelUtils.GetRawPath(((BookViewModel)bvm).Book.ContentURL));

				// Checked in order (not read, recently read, purchased, borrowed, device) and the
				// first caption match wins; the all-items and tag views are handled by
				// OnLibraryBooksChanged.
				if (AllDataProperty.Contains(READER.Properties.Resources.STR_NOTREAD))
					FilterNotRead();
				else
					if (AllDataProperty.Contains(READER.Properties.Resources.STR_RECENTLYREAD))
						FilterRecentlyRead();
					else
						if (AllDataProperty.Contains(READER.Properties.Resources.STR_PURCHASED))
							FilterPurchased();
						else
							if (AllDataProperty.Contains(READER.Properties.Resources.STR_BORROWED))
								FilterBorrowed();
							else
								if (AllDataProperty.Contains(READER.Properties.Resources.STR_DEVICES))
									NoFiltering(_mainDataProxy.CurrentLibrary.Name);
			}
		}

        /// <summary>
        /// Shows a multi-select file dialog and sorts the chosen files by type: ACSM into
        /// window.fnames for fulfillment, audio and video into cargarMedia, everything else into
        /// BooksToAdded.
        /// </summary>
        public void AddBook()
        {
            Dialogs.AddBookDialogViewModel.isShowDialog = true;

            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Title = READER.Properties.Resources.STR_ADDFILETOLIBRARY;
            dialog.FileName = "";
            dialog.DefaultExt = ".epub";
            // The WinForms filter has the form label|patterns, with the patterns separated by
            // semicolons.
            dialog.Filter = READER.Properties.Resources.STR_DOCUMENTS + @"|*.epub;*.pdf;*.acsm;*.mp3;*.mp4;*.wma;*.wmv";
            dialog.Multiselect = true;

            // Both lists are cleared even if the dialog is cancelled; window.fnames is not cleared
            // here.
            BooksToAdded.Clear();
            cargarMedia.Clear();
			

			// If the user selects a file and click OK

			// Process the file
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                MainWindow window = MainWindow.Instance;

                foreach (string fname in dialog.FileNames)
                {
                    FILE_TYPE tipo = ModelUtils.GetFileType(fname);
                    if (tipo == FILE_TYPE.ACSM)
                        window.fnames.Add(fname);
                    else
                        if (tipo == FILE_TYPE.MP3 || tipo == FILE_TYPE.MP4 || tipo == FILE_TYPE.WMA || tipo == FILE_TYPE.WMV)
                            cargarMedia.Add(fname);
                        else
                            BooksToAdded.Add(fname);
                }

                // We are reporting we will be fulfilling more elements than fnames.count.
                // So we need to notify the fulfillmentCount so we will not have problems
                // when calling "Fulfill" method. 
                window.fulfillmentCount = window.fnames.Count;

                // Dispatcher.Invoke is synchronous, so Fulfill runs at Background priority before
                // AddBook continues to the queued books.
                if (window.fnames.Count > 0)
                {
                    // Start the fulfillment workflow
                    window.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action
                    (
                        delegate
                        {
                            window.Fulfill(false);
                        }
                    ));
                }

                if (BooksToAdded.Count > 0)
                {
                    // The window stays disabled until Timer_OnTick finds the queue empty.
                    MainWindow.Instance.IsEnabled = false;
                    StartAddBook();
                }

                if (cargarMedia.Count > 0)
                {
                    // Only the last picked media file is loaded into the player; the full list
                    // stays in cargarMedia for ComprobarReproductor and AgregarMultimedia.
                    READER.View.Reproductor r = window.AbrirReproductor();
                    r.repro.URL = cargarMedia.Last();
                }
                
			}
            // Runs also after a cancelled dialog, since cargarMedia was cleared above.
            if (cargarMedia.Count == 0) MainWindow.Instance.listView.Focus();
        }

        /// <summary>
        /// Copies each picked media file into App.multimediaCarpeta and records it, skipping names
        /// that already exist there; the message reports only new items, so three picks with one
        /// already present report 2.
        /// </summary>
        public async Task AgregarMultimedia(bool avisar = true)
        {
            int i = 0; int contador = 0;
            foreach (string media in cargarMedia)
            {
                string nombre = ModelUtils.GetFileName(media);
                string ruta = Path.Combine(App.multimediaCarpeta,nombre);

                if (!File.Exists(ruta)) 
                {
                    File.Copy(media, ruta, true);
                    // The stored name drops the extension, while Url points to the copied file.
                    Multimedia multi = new Multimedia { Nombre = Funciones.nombreSinExt(nombre), Url = ruta, Enlinea=false };
                    await App.conexion.InsertAsync(multi);
                    READER.View.Reproductor.multimedia.Add(multi);
                    contador++;
                }
                i++;
            }

            if (avisar) System.Windows.MessageBox.Show(LocalResources.MainWindowRes.elementosMultimedia + " " + contador, RecursosApp.nombreApp, MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }
		/// <summary>
		/// Adding from Drag'n'Drop
		/// </summary>
		/// <param name="files"></param>
		public async void AddBook(String[] files)
		{
            // Drag-and-drop variant: EPUB and PDF files are added immediately rather than through
            // the timer queue, ACSM files may join the fulfillment list, media go to the player,
            // and other types are ignored.
            Dialogs.AddBookDialogViewModel.isShowDialog = true;

            MainWindow window = MainWindow.Instance;

            // Remembers whether a fulfillment was already queued; the check below uses it so
            // Fulfill is not started a second time.
            int originalCount = window.fnames.Count;

			cargarMedia.Clear();
            
            foreach (string fileName in files)
            {
                FILE_TYPE tipo = ModelUtils.GetFileType(fileName);
                if (tipo == FILE_TYPE.ACSM)
                {
                    // An ACSM file is queued when Funciones.numVentanas returns 1 or when fnames
                    // already holds entries; otherwise it is skipped.
                    if (Funciones.numVentanas(Application.Current) == 1 || window.fnames.Count > 0) window.fnames.Add(fileName);
                }
                else
                if (tipo == FILE_TYPE.EPUB || tipo == FILE_TYPE.PDF)
                {
                    String fname = Path.Combine(App.CarpetaApp, ModelUtils.GetFileName(fileName));

                    if (fname != fileName)
                        File.Copy(fileName, fname, true);

                    // A failed add raises BookAddedFailed; a successful one reaches
                    // OnBookAddedToLibrary through the proxy event.
                    if (!_mainDataProxy.AddBookRecord(_deviceLibraryVO, fname))
                    {
                        BookAddedFailed();
                    }
                }
                else
                if (tipo == FILE_TYPE.MP3 || tipo == FILE_TYPE.MP4 || tipo == FILE_TYPE.WMA || tipo == FILE_TYPE.WMV)
                    cargarMedia.Add(fileName);
            }

            // We are reporting we will be fulfilling more elements than fnames.count.
            // So we need to notify the fulfillmentCount so we will not have problems
            // when calling "Fulfill" method. 
            window.fulfillmentCount = window.fnames.Count;

			// Fulfill is started only when this drop created the queue; files added to an existing
			// queue get no new Fulfill call here, only the updated fulfillmentCount.
			if (originalCount == 0 && window.fnames.Count > 0)
			{
				// Start the fulfillment workflow
				window.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action
				(
					delegate
					{
						window.Fulfill(false);
					}
				));
			}
            if (cargarMedia.Count > 0)
            {
                READER.View.Reproductor r = window.AbrirReproductor();
                r.repro.URL = cargarMedia.Last();
            }
        }

        /// <summary>
        /// With one media file, or with uno set, the player plays cargarMedia[0] (unless uno) and
        /// its list is hidden; with several files the list is shown, and when already visible its
        /// click handler runs twice.
        /// </summary>
        public void ComprobarReproductor(READER.View.Reproductor r, bool uno = false)
        {
            // The non-short-circuit | evaluates both operands, but on bools gives the same result
            // as ||.
            if (cargarMedia.Count == 1 | uno)
            {
                if (!uno) r.repro.URL = cargarMedia[0];
                if (r.listaMultimedia.Visible) r.mostrarLista_Click(r, new EventArgs());
            }
            else
            {
                if (!r.listaMultimedia.Visible) r.mostrarLista_Click(r, new EventArgs());
                else
                {
                    r.mostrarLista_Click(r, new EventArgs());
                    r.mostrarLista_Click(r, new EventArgs());
                }
            }
            
        }
        
        public void OpenExplorer(object bvm)
        {
            if (bvm is BookViewModel)
            {
                // Explorer's /select switch opens the containing folder with the book's file
                // highlighted; the path is quoted so spaces survive.
                Process.Start("explorer.exe", "/select,\"" + ModelUtils.GetRawPath(((BookViewModel)bvm).Book.ContentURL) + "\"");
            }
        }
        private string _autoContent;
        /// <summary>
        /// Raises PropertyChanged on every set, whether or not the text changed.
        /// </summary>
        public string AutomationContent 
        {
            get
            {
                return _autoContent;
            }
            set
            {
                _autoContent = value;
                base.OnPropertyChanged("AutomationContent");
            }
        }
        /// <summary>
        /// Holds the latest fulfillment workflow so it stays referenced while it runs; each Fulfill
        /// call replaces it.
        /// </summary>
        private FulfillmentWorkflow ws;
        /// <summary>
        /// Disables the main window and starts the workflow; nothing in this method re-enables the
        /// window.
        /// </summary>
        internal void Fulfill(String fname, bool isLibSyncRec)
        {
            MainWindow.Instance.IsEnabled = false;

            // Start the fulfillment workflow
            ws = new FulfillmentWorkflow(MainDataProxy.Instance.FulfillmentDataProxy, fname, isLibSyncRec);
            ws.StartFulfillmentWorkflow();
        }

        /// <summary>
        /// Both overloads only set dst_lib, which is read when CopyBook creates a new CopyWorkflow,
        /// so set it before the first book of a batch.
        /// </summary>
        internal void SetDestLibrary(string libraryName)
        {
            dst_lib = _mainDataProxy.ApplicationVO.FindLibraryHandle(libraryName);
        }
        internal void SetDestLibrary(IntPtr libHandle)
        {
            dst_lib = libHandle;
        }
        /// <summary>
        /// A batch of copies shares one CopyWorkflow, created only for the first book; each book's
        /// copy, the first included, is queued at Background priority, so copies start in call
        /// order after pending UI work.
        /// </summary>
        internal void CopyBook(BookViewModel recordVO, IntPtr tagHandle)
        {
            MainWindow.Instance.IsEnabled = false;

            // Start the copy workflow
            if (MainWindow.Instance.copyBooks.Count == MainWindow.Instance.copyBookCount)//SI ES EL PRIMER LIBRO QUE SE VA A COPIAR, CREAR EL WORKFLOW
            {
                cs = new CopyWorkflow(MainDataProxy.Instance.CopyDataProxy, dst_lib);
                cs.InitWorkflow();
            }

            MainWindow.Instance.Dispatcher.BeginInvoke(DispatcherPriority.Background, new System.Threading.ThreadStart(delegate
            {
                cs.StartCopyWorkflow(recordVO, tagHandle);
            }));
        }

        private IntPtr dst_lib;
        /// <summary>
        /// Copy workflow shared by every book in the current batch; replaced when the next batch
        /// starts.
        /// </summary>
        public CopyWorkflow cs;
    }
}
