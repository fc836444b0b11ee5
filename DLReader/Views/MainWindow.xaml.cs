using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using DLReader.Extensions;
using DLReader.Presentation;
using DLReader.Presentation.Interfaces;
using DLReader.ViewModels;

namespace DLReader.Views
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml: creates the views, the dialogs and the view models,
    /// hands them to the presenters, and shows the library, the book, the store or the browser.
    /// </summary>
    public partial class MainWindow : Window, IMainWindow, INavigationProvider
    {
        /// <summary>
        /// Drive of the e-reader that LibraryPresenter.CopiarLibro copies the books to.
        /// </summary>
        public static string unidad;

        /// <summary>
        /// The view on screen; SetViewType keeps it.
        /// </summary>
        public static ApplicationViewType tipoVista;

        public DLReaderApplication application;

        private readonly IDialogs dialogs;
        private readonly LibraryView libraryView;
        private readonly BookReader bookReader;
        private readonly WebStoreControl webStore;
        private readonly InternalBrowserControl browser;
        private readonly BookToolbarViewModel bookToolbarViewModel;
        private readonly BookSideToolbarViewModel sideToolbarViewModel;
        private readonly LibraryBottomToolbarViewModel libraryToolbarViewModel;
        private readonly DispatcherTimer temporizador;
        private ApplicationViewType vistaAnterior;

        private RelayCommand gotoStoreViewCommand;
        private RelayCommand gotoLibraryViewCommand;
        private RelayCommand gotoReaderViewCommand;
        private RelayCommand gotoInternalBrowserCommand;

        public MainWindow(DLReaderApplication application)
        {
            InitializeComponent();
            this.application = application;
            Title = Properties.Resources.nombreApp;
            App.presenter = application.LibraryPresenter;

            dialogs = new DLReader.Views.Dialogs.Dialogs(this, application);

            // The reader page and its toolbars share the presenters of the application.
            BookReaderPresenter readerPresenter = application.BookReaderPresenter;
            bookToolbarViewModel = new BookToolbarViewModel(application.BookmarkList);
            sideToolbarViewModel = new BookSideToolbarViewModel(application.SearchPresenter, application.BookmarkList, readerPresenter) { BookToolbar = bookToolbarViewModel };
            BookReaderViewModel bookReaderViewModel = new BookReaderViewModel(readerPresenter)
            {
                ToolbarViewModel = bookToolbarViewModel,
                SideToolbarViewModel = sideToolbarViewModel,
                BottomToolbarViewModel = new BookReaderBottomToolbarViewModel(readerPresenter, dialogs),
                ContextMenuViewModel = new ContextMenuViewModel(application.BookmarkList, readerPresenter, dialogs)
            };
            readerPresenter.BookReaderView = bookReaderViewModel;
            bookReader = new BookReader { DataContext = bookReaderViewModel };

            libraryToolbarViewModel = new LibraryBottomToolbarViewModel(dialogs, application.Activation) { LibraryPresenter = application.LibraryPresenter };
            libraryView = new LibraryView();
            libraryView.bottomToolbar.DataContext = libraryToolbarViewModel;

            // The store is built last: its toolbar's back button is the one the statics of
            // StoreToolbarControl keep (ActivationManager.Deactivate clicks it).
            browser = new InternalBrowserControl(this);
            webStore = new WebStoreControl(this) { WebStorePresenter = application.WebStore };

            // The frame keeps no history: the views are switched only through SetViewType.
            contenido.Navigated += (sender, args) => contenido.ClearHistory();

            // The engine does its background work only when the host asks for it.
            temporizador = new DispatcherTimer(TimeSpan.FromMilliseconds(100), DispatcherPriority.Background, (sender, args) => application.ProcessRequests(), Dispatcher);
        }

        /// <summary>
        /// The Closed handlers (App restores the activation keys) run before the engine is released.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            temporizador.Stop();
            application.Deinit();
        }

        public void ProcessArguments(string[] args)
        {
            application.ProcessArguments(args);
        }

        /// <summary>
        /// Called right after ProcessArguments has added the file given to the program: clears
        /// App.abrirLibro so that neither this nor a later AddBook(false) adds it again.
        /// </summary>
        public void AbrirLibro()
        {
            App.abrirLibro = null;
        }

        private void Window_Drop(object sender, DragEventArgs e)
        {
            application.LibraryPresenter.AddBooks(e.Data.GetData(DataFormats.FileDrop) as string[]);
        }

        #region IMainWindow Members

        public ILibraryView LibraryView
        {
            get { return libraryView; }
        }

        public ITOCView TOCView
        {
            get { return sideToolbarViewModel.TOCView; }
        }

        public IBookmarkListView BookmarkListView
        {
            get { return sideToolbarViewModel.BookmarkListView; }
        }

        public ISearchView SearchView
        {
            get { return sideToolbarViewModel.SearchView; }
        }

        public IDialogs Dialogs
        {
            get { return dialogs; }
        }

        public IWebStoreView WebStoreView
        {
            get { return webStore; }
        }

        public IActivationView ActivationView
        {
            get { return libraryToolbarViewModel; }
        }

        public ICloudServiceView CloudServiceView
        {
            get { return libraryToolbarViewModel; }
        }

        public bool DragAndDropEnabled
        {
            // The library view is shown in a Frame, whose content inherits nothing from the window.
            set { AllowDrop = value; libraryView.AllowDrop = value; }
        }

        public LibraryViewType LibraryViewType
        {
            set { libraryView.ViewType = value; }
        }

        public string BookTitle
        {
            set { bookToolbarViewModel.Title = value; }
        }

        /// <summary>
        /// The reader's toolbar shows only the title.
        /// </summary>
        public string BookAuthor
        {
            set { }
        }

        public BookReader BookReader
        {
            get { return bookReader; }
        }

        public void ActivateWindow()
        {
            Show();
            if (WindowState == WindowState.Minimized)
                WindowState = WindowState.Normal;
            Activate();
        }

        public void Shutdown()
        {
            Application.Current.Shutdown();
        }

        public void SetViewType(ApplicationViewType viewType, object parameter)
        {
            if (viewType != tipoVista)
                vistaAnterior = tipoVista;
            tipoVista = viewType;

            switch (viewType)
            {
                case ApplicationViewType.Library:
                    contenido.Content = libraryView;
                    break;
                case ApplicationViewType.Book:
                    contenido.Content = bookReader;
                    break;
                case ApplicationViewType.Store:
                    contenido.Content = webStore;
                    break;
                case ApplicationViewType.Browser:
                    browser.Url = (string)parameter;
                    contenido.Content = browser;
                    browser.TryNavigateToCurrent();
                    break;
            }
        }

        #endregion

        #region INavigationProvider Members

        public ICommand GotoStoreViewCommand
        {
            get { return gotoStoreViewCommand ?? (gotoStoreViewCommand = new RelayCommand(a => application.GotoStoreView())); }
        }

        public ICommand GotoLibraryViewCommand
        {
            get { return gotoLibraryViewCommand ?? (gotoLibraryViewCommand = new RelayCommand(a => application.GotoLibView())); }
        }

        public ICommand GotoReaderViewCommand
        {
            get { return gotoReaderViewCommand ?? (gotoReaderViewCommand = new RelayCommand(a => application.GotoBookView(), a => application.BookReaderPresenter.HasRenderer)); }
        }

        public ICommand GotoInternalBrowserCommand
        {
            get { return gotoInternalBrowserCommand ?? (gotoInternalBrowserCommand = new RelayCommand(url => application.GotoBrowserView((string)url))); }
        }

        /// <summary>
        /// Returns to the view shown before the current one.
        /// </summary>
        public void GoBack()
        {
            switch (vistaAnterior)
            {
                case ApplicationViewType.Book:
                    application.GotoBookView();
                    break;
                case ApplicationViewType.Store:
                    application.GotoStoreView();
                    break;
                default:
                    application.GotoLibView();
                    break;
            }
        }

        #endregion
    }
}
