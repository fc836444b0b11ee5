/*
 * Main window of the reader, set up entirely in the constructor. The constructor attaches keyboard
 * and mouse-wheel gestures to the shared Commands and creates the main and preferences view
 * models. It then subscribes to their library, book and tag events, binds their collections into
 * the list view, context menus and sidebar, and restores the saved list or tile layout. The window
 * also registers itself as a Windows Forms message filter, so PreFilterMessage can consume
 * mouse-wheel messages and turn them into page scrolling while the reading view shows an EPUB3
 * book. The static Instance field gives other classes access to the most recently constructed
 * window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Data;
using READER.Model;
using READER.Model.Events;
using READER.Model.Utils;
using READER.LocalResources;
using READER.Utils;
using READER.View;
using READER.ViewModel;
using READER.View.Utils;

namespace READER
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : System.Windows.Window, System.Windows.Forms.IMessageFilter
    {
        /// <summary>
        /// Win32 mouse_event imported from user32; dwFlags takes bit flags such as the two
        /// constants below, and the other arguments are passed through as given.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern void mouse_event(int dwFlags, int dx, int dy, int cButtons, int dwExtraInfo);

        /// <summary>
        /// Right-button down (0x08) and up (0x10) flag values for mouse_event's dwFlags.
        /// </summary>
        const int MOUSEEVENTF_RIGHTDOWN = 0x08;
        const int MOUSEEVENTF_RIGHTUP = 0x10;

        /// <summary>
        /// Assigned first thing in the constructor, so it always refers to the last MainWindow
        /// constructed.
        /// </summary>
        public static MainWindow Instance;
        
        /// <summary>Loaded view model</summary>
        private MainWindowViewModel _viewModel;

        /// <summary>Loaded view model</summary>
        private PreferencesViewModel _preferencesViewModel;
        
        /// <summary>Get the view model</summary>
        public MainWindowViewModel ViewModel
        {
            get { return _viewModel; }
        }

        /// <summary>Get the preferences view model</summary>
        public PreferencesViewModel PreferencesViewModel
        {
            get { return _preferencesViewModel; }
        }

        public List<string> fnames = new List<string>();
        public List<string> librosAgregados = new List<string>();

        private IntPtr targetTag;

        public List<BookViewModel> copyBooks = new List<BookViewModel>();


        /// <summary>
        /// When we are closing we don't want to respond when a book
        /// removes itself, thus the reading view is not null.
        /// </summary>
        private bool _isCloseBookWindow = false;
        private bool _isSortColClicked = false;
        private bool credGuardados = true;
        private bool _isOpeningBook = true;
        private ReadingView _readingView;
        private BookViewModel _bvm;
        private bool visorEnLinea = false;
        private bool nubereader = false;
        private bool ocultado = false;

        public int seccion = 4;
        public string BookToOpenPath = "";
        public String urlNubeplayer = null;
        public String fechaExpiracion = null;
        public String _fulfillmentID = null;
        public String unidad = null;
        public String _checkoutID = null;
        public List<string> filenames = null;
        public List<string> listaImagenes = new List<string>();
        public int fulfillmentCount;
        public int copyBookCount;
        private bool lectorpdf = false;
        private BookViewModel bookToOpen = null;
        private bool _sizeListenerWired = false;
        private bool volviendo_atras = false;
        public string usuario;
        /// <summary>
        /// Static, so it is shared by every MainWindow; the constructor replaces it with a new
        /// empty list each time a window is built.
        /// </summary>
        public static List<int> pila;

        private SortDescription _lastSortDescription;
        private GridViewColumnHeader _CurSortCol = null;
        private SortAdorner _CurAdorner = null;
        public readonly ConfigurableWindowSettings _settings;
        private BackgroundWorker bw;
        private BackgroundWorker bw2;
        private bool totalEstatisticas = true;
        private const string LIST_VIEW = "List";
        private const string TILE_VIEW = "Tile";
        private HighContrastDetector _highContrastDetector = HighContrastDetector.Instance;

        private const int systemBookshelfLastIndex = 5;

        // Values to remember between appts
        public string contrasena;
        String WINDOW_TITLE = RecursosApp.nombreApp;
        public string biblioteca;
        public string libroAbrir;

        ListBoxItem currentEditItem = null;

        Key preKey = Key.None;

        SolidColorBrush color;

        /// <summary>
        /// Opaque light grey parsed from a hex string; the next brush parses the named colour
        /// "Transparent" through the same converter.
        /// </summary>
        SolidColorBrush brocha = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#EEEEEE"));
        SolidColorBrush brocha2 = new SolidColorBrush((Color)ColorConverter.ConvertFromString("Transparent"));

        List<BookViewModel> listaFindaway = null;

        private bool todos = false;
        private bool protegido = false;

        private bool volviendo = false;
        public bool _isBookDropped = false;
        public bool descargando = false;
        private bool _isBookFulfilled = false;
        private bool _isCopytoNewBookshelf = false;

        private bool _isLoaded;

        private bool _isFirstTryPasshashOpen = true;

        private BackgroundWorker secundarioFindaway = null;
        private BackgroundWorker secundarioEstadis = null;
        private BackgroundWorker segundoPlano;

        private Visor visor = null;
        private Libro findaway = null;
        /// <summary>
        /// Created together with the window; the constructor only sets its icon and balloon-tip
        /// style.
        /// </summary>
        private System.Windows.Forms.NotifyIcon iconoNotificacion = new System.Windows.Forms.NotifyIcon();
        private BookViewModel timerBVM;

        public READER.View.ReadingView ReadingView
        {
            get
            {
                return _readingView;
            }
        }

        /// <summary>
        /// Gestures are added to the static command objects before InitializeComponent, and
        /// view-model events are attached only after Init returns, so anything Init raises
        /// synchronously does not reach those handlers.
        /// </summary>
        public MainWindow()
        {
            // Set before anything else so code reached during construction can already find the
            // window through Instance.
            Instance = this;

            // Registers this window so PreFilterMessage is consulted for messages dispatched
            // through the Windows Forms message loop; the filter stays registered until removed.
            System.Windows.Forms.Application.AddMessageFilter(this);

            // Commands that do not exist in the Resource list due to
            // the fact we do not use the default library resources
            Commands.AddBook.InputGestures.Add(new KeyGesture(Key.O, ModifierKeys.Control));
            // These gestures live on static command objects, so they take effect wherever the
            // commands are bound, in the library view or the reading view.
            Commands.CloseBook.InputGestures.Add(new KeyGesture(Key.W, ModifierKeys.Control));
            Commands.OpenItemInfo.InputGestures.Add(new KeyGesture(Key.I, ModifierKeys.Control));
            Commands.RemoveBookshelf.InputGestures.Add(new KeyGesture(Key.Delete));
            Commands.OpenExplorer.InputGestures.Add(new KeyGesture(Key.E, ModifierKeys.Control));
            Commands.ExitApp.InputGestures.Add(new KeyGesture(Key.Q, ModifierKeys.Control));
            Commands.ViewasList.InputGestures.Add(new KeyGesture(Key.K, ModifierKeys.Control));
            Commands.ViewasThumbnail.InputGestures.Add(new KeyGesture(Key.J, ModifierKeys.Control));

            // Since we don't use the Command library defaults, we need to hookup the self-implemented
            // commands in MainWindow
            Commands.GoToDocHome.InputGestures.Add(new KeyGesture(Key.Home, ModifierKeys.Control));
            // In WPF, Key.Prior is Page Up and Key.Next is Page Down, so Ctrl+Home,
            // Ctrl+Shift+Page Up and Ctrl+Shift+Up all jump to the start of the document.
            Commands.GoToDocHome.InputGestures.Add(new KeyGesture(Key.Prior, ModifierKeys.Control | ModifierKeys.Shift));
            Commands.GoToDocHome.InputGestures.Add(new KeyGesture(Key.Up, ModifierKeys.Control | ModifierKeys.Shift));
            Commands.GoToDocEnd.InputGestures.Add(new KeyGesture(Key.End, ModifierKeys.Control));
            Commands.GoToDocEnd.InputGestures.Add(new KeyGesture(Key.Next, ModifierKeys.Control | ModifierKeys.Shift));
            Commands.GoToDocEnd.InputGestures.Add(new KeyGesture(Key.Down, ModifierKeys.Control | ModifierKeys.Shift));

            // Plain Page Down moves to the next page; Page Up and Ctrl+Space below move back.
            Commands.GoToNext.InputGestures.Add(new KeyGesture(Key.Next));

            Commands.GoToPrevious.InputGestures.Add(new KeyGesture(Key.Prior));
            Commands.GoToPrevious.InputGestures.Add(new KeyGesture(Key.Space, ModifierKeys.Control));

            // D1 to D7 are the top-row digit keys; with Ctrl+Shift they select the seven sort
            // orders, while Ctrl alone on the same digits is used for zoom further down.
            Commands.SortBookByTitle.InputGestures.Add(new KeyGesture(Key.D1, ModifierKeys.Control | ModifierKeys.Shift));
            Commands.SortBookByAuthor.InputGestures.Add(new KeyGesture(Key.D2, ModifierKeys.Control | ModifierKeys.Shift));
            Commands.SortBookByPublisher.InputGestures.Add(new KeyGesture(Key.D3, ModifierKeys.Control | ModifierKeys.Shift));
            Commands.SortBookByLastRead.InputGestures.Add(new KeyGesture(Key.D4, ModifierKeys.Control | ModifierKeys.Shift));
            Commands.SortBookByDateAdded.InputGestures.Add(new KeyGesture(Key.D5, ModifierKeys.Control | ModifierKeys.Shift));
            Commands.SortBookByPages.InputGestures.Add(new KeyGesture(Key.D6, ModifierKeys.Control | ModifierKeys.Shift));
            Commands.SortBookByStatus.InputGestures.Add(new KeyGesture(Key.D7, ModifierKeys.Control | ModifierKeys.Shift));

            Commands.DeselectAll.InputGestures.Add(new KeyGesture(Key.A, ModifierKeys.Control | ModifierKeys.Shift));

            Commands.OpenBook.InputGestures.Add(new KeyGesture(Key.Space));
            Commands.OpenBook.InputGestures.Add(new KeyGesture(Key.Return));

            Commands.AddBookshelf.InputGestures.Add(new KeyGesture(Key.N, ModifierKeys.Control));

            // Margin to view window with gestures

            Commands.ZoomToFitPage.InputGestures.Add(new KeyGesture(Key.D0, ModifierKeys.Control));
            // The NumPad variants make Ctrl+0 work from either digit row.
            Commands.ZoomToFitPage.InputGestures.Add(new KeyGesture(Key.NumPad0, ModifierKeys.Control));

            // Ctrl+2 fits the width, while Ctrl+Shift+2 sorts by author; the gestures differ only
            // by Shift.
            Commands.ZoomToFitWidth.InputGestures.Add(new KeyGesture(Key.D2, ModifierKeys.Control));
            Commands.ZoomToFitWidth.InputGestures.Add(new KeyGesture(Key.NumPad2, ModifierKeys.Control));

            Commands.ZoomToActualSize.InputGestures.Add(new KeyGesture(Key.D1, ModifierKeys.Control));
            Commands.ZoomToActualSize.InputGestures.Add(new KeyGesture(Key.NumPad1, ModifierKeys.Control));

            Commands.ToggleMediaOverlay.InputGestures.Add(new KeyGesture(Key.K, ModifierKeys.Control | ModifierKeys.Shift));

            Commands.AddBookmark.InputGestures.Add(new KeyGesture(Key.B, ModifierKeys.Control));

            // Wheel gestures are routed to the scroll-bar commands rather than bound to keys.
            Commands.ScrollUpScrollBar.InputGestures.Add(new MouseWheelGesture(MouseWheelAction.WheelUp));
            Commands.ScrollDownScrollBar.InputGestures.Add(new MouseWheelGesture(MouseWheelAction.WheelDown));

            /* Reading View Margin*/
            Commands.Search.InputGestures.Add(new KeyGesture(Key.F, ModifierKeys.Control));
            Commands.SearchForward.InputGestures.Add(new KeyGesture(Key.G, ModifierKeys.Control));
            Commands.SearchBackward.InputGestures.Add(new KeyGesture(Key.G, ModifierKeys.Control | ModifierKeys.Shift));
            Commands.CopyText.InputGestures.Add(new KeyGesture(Key.C, ModifierKeys.Control));
            Commands.Print.InputGestures.Add(new KeyGesture(Key.P, ModifierKeys.Control));
            Commands.ShowTOC.InputGestures.Add(new KeyGesture(Key.T, ModifierKeys.Control));
            Commands.ShowLinkList.InputGestures.Add(new KeyGesture(Key.F7, ModifierKeys.Control));
            Commands.ShowGoToPageWindow.InputGestures.Add(new KeyGesture(Key.P, ModifierKeys.Control | ModifierKeys.Shift));
            Commands.ActivateComputer.InputGestures.Add(new KeyGesture(Key.U, ModifierKeys.Control | ModifierKeys.Shift));
            Commands.ShowActivations.InputGestures.Add(new KeyGesture(Key.I, ModifierKeys.Control | ModifierKeys.Shift));
            Commands.DeactivateComputer.InputGestures.Add(new KeyGesture(Key.D, ModifierKeys.Control | ModifierKeys.Shift));
            Commands.LaunchHelp.InputGestures.Add(new KeyGesture(Key.F1));
            Commands.ShowPageNumbers.InputGestures.Add(new KeyGesture(Key.H, ModifierKeys.Control | ModifierKeys.Shift));
            Commands.FullScreen.InputGestures.Add(new KeyGesture(Key.F, ModifierKeys.Control | ModifierKeys.Shift));

            Commands.SwitchToLibraryView.InputGestures.Add(new KeyGesture(Key.L, ModifierKeys.Control));  // Reading View - Library View
            Commands.SwitchToReadingView.InputGestures.Add(new KeyGesture(Key.R, ModifierKeys.Control));  // Library View - Reading View
            Commands.ExpandAllTocItem.InputGestures.Add(new KeyGesture(Key.E, ModifierKeys.Alt | ModifierKeys.Control));
            Commands.CollapseAllTocItem.InputGestures.Add(new KeyGesture(Key.C, ModifierKeys.Alt | ModifierKeys.Control));
            Commands.CopyAndAddBookToLibrary.InputGestures.Add(new KeyGesture(Key.O, ModifierKeys.Control | ModifierKeys.Shift));
            Commands.HighlightText.InputGestures.Add(new KeyGesture(Key.M, ModifierKeys.Control));
            Commands.ToggleMediaOverlay.InputGestures.Add(new KeyGesture(Key.K, ModifierKeys.Control | ModifierKeys.Shift));
            Commands.GoToBookListView.InputGestures.Add(new KeyGesture(Key.L, ModifierKeys.Control | ModifierKeys.Shift));
            Commands.ToggleSyntheticPagingMode.InputGestures.Add(new KeyGesture(Key.T, ModifierKeys.Control | ModifierKeys.Shift));

            // Named elements such as lblAllItems, listView and comboBoxSort exist only after this
            // call, so every line below that touches them must stay after it.
            InitializeComponent();

            // The view model receives this window; Init is called only after DataContext is set.
            _viewModel = new MainWindowViewModel(this);
            _preferencesViewModel = new PreferencesViewModel();

            // Set the main data context to the main window view model
            DataContext = _viewModel;

            // Startup the main view model once assigned
            _viewModel.Init();

            // Both handlers are on the same event, and multicast delegates run in subscription
            // order, so Fulfill runs before LibraryLoaded.
            _viewModel.LibraryLoaded += Fulfill;
            _viewModel.LibraryLoaded += LibraryLoaded;
            _viewModel.BookAdded += BookAdded;
            _viewModel.BookAddedFailed += BookAddedFailed;

            // The label shows the view model's AllDataProperty and updates through the binding
            // rather than from code.
            Binding myBinding = new Binding("AllDataProperty");
            myBinding.Source = _viewModel;
            lblAllItems.SetBinding(TextBlock.TextProperty, myBinding);

            comboBoxSort.Opacity = 1;
            comboBoxSort.Background = Brushes.Transparent;

            // Wire partitioned books into the list view...
            listView.ItemsSource = _viewModel.LibraryBooks;


            // Wire bookshelves into the context menu
            menuBookshelf.ItemsSource = _viewModel.Userbookshelves;

            // Wire bookshelves into the main window context menu
            mainMenuBookshelf.ItemsSource = _viewModel.Userbookshelves;

            // Wire bookshelves into the left sidebar list box
            listBoxBookshelves.ItemsSource = _viewModel.LibraryTags;

            // Wire computer devices on current system into bookshelf context menu
            menuComputerDevice.ItemsSource = _viewModel.ComputerDevices;

            // Wire computer devices to the main window context menu
            mainMenuComputerDevice.ItemsSource = _viewModel.ComputerDevices;

            // Passing true as handledEventsToo makes Thumb_DragDelta run even when the column
            // header's thumb has already marked the drag as handled.
            listView.AddHandler(System.Windows.Controls.Primitives.Thumb.DragDeltaEvent, new System.Windows.Controls.Primitives.DragDeltaEventHandler(Thumb_DragDelta), true);

            // Any entries left from a previous window are dropped here.
            pila = new List<int>();

            // Get access to the singleton
            _settings = ConfigurableWindowSettings.Instance;

            // Only an exact "Tile" selects the tile layout; "List" or any other stored value falls
            // back to the list view.
            if (_settings.LibraryContentView.Equals(TILE_VIEW))
            {
                SelectTileView();
            }
            else
            {
                SelectListView();
            }

            // Listen to the collection changes for last added books
            _viewModel.LastAddedBooks.CollectionChanged += onLastAddedBooksChanged;

            _viewModel.TagAdded += onTagAdded;
            _viewModel.TagChanged += onTagChanged;
            _viewModel.TagRemoved += onTagRemoved;

            // _isLoaded becomes true only once WPF raises Loaded, after layout and rendering have
            // started.
            this.Loaded += (a, b) => {
                _isLoaded = true;
            };

            ApplySettings();

            // First run is over when we
            // close the app promptly.
            this.Closed += (a, b) => {
                // The first-run flag is cleared only when the window closes, so a run that ends by
                // other means keeps it set.
                if (ConfigurableWindowSettings.Instance.IsFirstRun)
                    ConfigurableWindowSettings.Instance.IsFirstRun = false;
            };

            // When the Windows session ends, an open reading view is asked to close so it can do
            // its own shutdown work.
            System.Windows.Application.Current.SessionEnding += (a, b) => 
            {
                if(_readingView != null)
                {
                    _readingView.requestToClose();
                }
            };

            // If a book was open when settings were last saved, the library area starts hidden;
            // otherwise keyboard focus goes to the book list.
            if (_settings.IsBookOpen)
            {
                libArea.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Focus current selection when window loads
                listView.Focus();
            }

            this.DragEnter += new System.Windows.DragEventHandler(MainWindow_DragEnter);
            this.Drop += new System.Windows.DragEventHandler(MainWindow_Drop);
            this.DragOver += new System.Windows.DragEventHandler(MainWindow_DragOver);

            // PreviewKeyDown tunnels before the list view's own KeyDown handling, so
            // MainWindow_KeyDown sees keys first and can mark them handled.
            listView.PreviewKeyDown += MainWindow_KeyDown;

            // The subscription goes on a static event of DragDropHelper rather than on any one
            // control.
            DragDropHelper.ItemDropped += ListBox_Drop;

            // Applies the current contrast state once now; the subscription below handles later
            // changes.
            UpdateHighContrast();
            _highContrastDetector.HighContrastStatusChanged += HighContrastChanged;

            // FullScreenHelper keeps a static reference to this window and raises the enter and
            // exit events handled here.
            FullScreenHelper.MainWindow = this;
            FullScreenHelper.OnEnterFullScreen += FullScreenHelper_OnEnterFullScreen;
            FullScreenHelper.OnExitFullScreen += FullScreenHelper_OnExitFullScreen;

            // The long application name is used as the title when it is non-empty; otherwise the
            // short name is used.
            if (!String.IsNullOrEmpty(RecursosApp.nombreLargo)) Title = RecursosApp.nombreLargo;
            else Title = RecursosApp.nombreApp;

            titulo.Text = MainWindowRes.descargas.ToUpperInvariant();

            // Removes underscores from the label, where WPF uses them to mark access keys, so the
            // tooltip shows plain text.
            addBook.ToolTip = MainWindowRes.STR_ADDTOLIBRARY.Replace("_", "");

            // The object assigned to ObjectForScripting is what scripts in the hosted page reach
            // as window.external.
            HtmlInteropClass scriptInterop = new HtmlInteropClass();

            explorador.ObjectForScripting = scriptInterop;

            // The worker's handlers are wired here, but the worker is not started in the
            // constructor.
            secundarioFindaway = new BackgroundWorker();
            secundarioFindaway.DoWork += SecundarioFindaway_DoWork;
            secundarioFindaway.RunWorkerCompleted += SecundarioFindaway_RunWorkerCompleted;

            // Uses the icon the shell associates with the running executable's file.
            iconoNotificacion.Icon = System.Drawing.Icon.ExtractAssociatedIcon(System.Reflection.Assembly.GetExecutingAssembly().Location);
            iconoNotificacion.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
        }

        // Turns mouse wheel messages into horizontal page scrolling while an EPUB3 book is open.
        public bool PreFilterMessage(ref System.Windows.Forms.Message m)
        {
            // While no reading view exists, every message is passed through unchanged.
            if (ReadingView != null)
            {
                if (ReadingView.panelOpciones.esEPUB3)
                {
                    // Only the wheel message is intercepted, and only for EPUB3 content; other
                    // books and all other messages continue normally.
                    if (m.Msg == 522) // WM_MOUSEWHEEL
                    {
                        // The high word of wParam is the signed wheel delta. For example, wParam
                        // 0x00780000 gives 0x0078 = 120, so the page scrolls left, while
                        // 0xFF880000 gives 0xFF88, which the short cast turns into -120, so it
                        // scrolls right. A delta of zero also scrolls right.
                        if (unchecked((short)((m.WParam.ToInt64() >> 16) & 0xFFFF)) > 0)
                            ReadingView.ContentArea.ScrollLeftCommandHandler();
                        else
                            ReadingView.ContentArea.ScrollRightCommandHandler();

                        // Returning true stops the message from being dispatched, so the control
                        // under the pointer never gets the wheel event as well.
                        return true;
                    }
                }
            }

            // False lets the message continue to its normal target.
            return false;
        }
    }
}
