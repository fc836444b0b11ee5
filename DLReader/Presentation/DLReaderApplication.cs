/*
 * Hosts the application. The constructor starts the book engine (working directory, log output,
 * engine initialization) and then wires up the library, store, reader, table of contents,
 * bookmark, search and activation presenters. The View property must be assigned before
 * ProcessArguments, which handles the command line and then runs LoadApplication once behind a
 * splash screen. When the library reports a newly opened book, the reader, table of contents,
 * search and bookmarks are bound to its renderer while rendering is suspended, and the book view
 * is shown. When it reports none, these are released and the library view returns. Static helpers
 * create per-product folders under Documents and common application data.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Collections.Generic;
using System.Reflection;
using System.IO;

using DLReader.Presentation.Interfaces;
using DLReader.Presentation.Startup;
using DLReader.Logic;
using DLReader.Presentation.Books;
using System.Drawing.Imaging;
using System.Collections;

namespace DLReader.Presentation
{
    using Dalrifen.BookEngine;

    public class DLReaderApplication : IApplication
    {
        // private data
        private bool isLoaded = false;

        private Initialize init;
        private IMainWindow mainWindow;
        private Engine engine;

        /// <summary>
        /// Set and cleared only by OnOpenedBookChanged. GotoBookView reads it, so that view can be
        /// shown only while a book is open.
        /// </summary>
        private BookPresentation openedBook = null;

        /// <summary>
        /// Shared static strings that LeerCredenciales fills from the registry and GotoStoreView
        /// passes to Common.Functions.UserLogin.
        /// </summary>
        public static string biblioteca = "";
        public static string usuario = "";
        public static string contrasena = "";

        // presenters
        readonly LibraryPresenter libraryPresenter;
        readonly WebStorePresenter webStorePresenter;
        readonly IAppConfiguration configuration; 
        readonly BookmarkListPresenter bookmarkList;
        readonly SearchPresenter searchPresenter;
        IDefaults defaults;
        IActivation activation;

        BookReaderPresenter bookReaderPresenter;
        TOCNodePresentation tocNode;

        /// <summary>
        /// The engine starts first, so any failure throws StartupException before any presenter is
        /// built.
        /// </summary>
        public DLReaderApplication(IAppConfiguration configuration)
        {
            this.configuration = configuration;
            InitBookEngine();

            this.libraryPresenter = new LibraryPresenter(this)
            {
                LibraryPath = GetLibraryPath()
            };
            // The library presenter drives view changes through these three events: opened book,
            // book opened and selection.
            this.libraryPresenter.OpenedBookChanged += this.OnOpenedBookChanged;
            this.libraryPresenter.BookOpened += this.OnBookOpened;
            this.libraryPresenter.SelectedBookChanged += this.OnSelectedBookChanged;

            this.webStorePresenter = new WebStorePresenter(this, GetLibraryPath());
            this.BookReaderPresenter = new BookReaderPresenter() { Configuration = configuration };

            this.TOC = new TOCNodePresentation();
            this.bookmarkList = new BookmarkListPresenter(this);
            this.searchPresenter = new SearchPresenter();

            // The activation handler is attached before the presenter is exposed through
            // Activation.
            ActivationPresenter activationPresenter = new ActivationPresenter(this);
            activationPresenter.ActivationChanged += this.OnActivationChanged;
            this.Activation = activationPresenter;

            Logger.LogInfo(this, "DLReaderApplication has been created");
        }

        /// <summary>
        /// Mirrors selection changes into the library view, removing marks before adding new ones.
        /// It dereferences mainWindow, so View must already be set.
        /// </summary>
        void OnSelectedBookChanged(IList<BookPresentation> addedBooks, IList<BookPresentation> removedBooks)
        {
            foreach (var book in removedBooks)
            {
                this.mainWindow.LibraryView.UnselectBook(book);
            }
            foreach (var book in addedBooks)
            {
                this.mainWindow.LibraryView.SelectBook(book);
            }
            var tempselectedBooks = this.libraryPresenter.SelectedBooks;
        }

        /// <summary>
        /// The setter refreshes the library and hands the window to the reader presenter.
        /// ProcessArguments and LoadApplication rely on this window being present.
        /// </summary>
        public IMainWindow View
        {
            get
            {
                return this.mainWindow;
            }
            set
            {
                this.mainWindow = value;
                this.LibraryPresenter.Refresh();                
                this.BookReaderPresenter.MainView = this.mainWindow;
            }
        }

        /// <summary>
        /// The same LibraryPresenter instance, exposed through the ILibrary interface.
        /// </summary>
        public Interfaces.ILibrary Library
        {
            get
            {
                return this.LibraryPresenter;
            }
        }

        public IDefaults Defaults
        {
            get { return this.defaults; }
            set { this.defaults = value; }
        }

        public IAppConfiguration Configuration
        {
            get { return this.configuration; }
        }

        public IActivation Activation
        {
            get { return this.activation; }
            private set { this.activation = value; }
        }

        public IWebStore WebStore
        {
            get { return this.webStorePresenter; }
        }


        /// <summary>
        /// A book-adding request loads the library, adds the book and remembers the returned id
        /// when the book should be opened; an opening request is ignored. After command processing,
        /// the application loads and the window is activated. A remembered id is then opened.
        /// </summary>
        public void ProcessArguments(string[] arguments)
        {
            string pathToOpen = null;
            StartupCommandHandler startupCommand;

            startupCommand = new StartupCommandHandler(
                PrepareAppFolderInCommonApplicationData(), 
                GetLibraryPath(),
                this.Configuration
            );
            startupCommand.ShutdownNeeded += (sender, args) => this.mainWindow.Shutdown();
            startupCommand.BookAddingRequest += delegate(object sender, BookEventArgs args)
            {
                this.LoadLibrary();
                string id = this.LibraryPresenter.AddBook(args.BookPath, false);
                // Holds the id returned by AddBook, not a file path. It is empty when the book
                // should not be opened, which skips the later open.
                pathToOpen = args.ShouldOpen ? id : string.Empty;
            };
            startupCommand.BookOpeningRequest += delegate(object sender, BookEventArgs args)
            {
            };

            // ArgumentException and InvalidOperationException are swallowed, so startup continues
            // to LoadApplication in either case.
            try
            {
                // Book Engine is initialized in constructor
                startupCommand.Process(arguments);
            }
            catch (ArgumentException)
            {
            }
            catch (InvalidOperationException)
            {
                // The startup was canceled (no activation, EULA decline, etc)
            }

            if(!this.Configuration.EulaAccepted)
            {
                this.Configuration.EulaAccepted = true;
            }

            this.LoadApplication();
            this.mainWindow.ActivateWindow();

            // Make second attempt to open file after Main Window is loaded
            if (!string.IsNullOrEmpty(pathToOpen))
            {
                // Opening waits until the main window is loaded and activated.
                this.LibraryPresenter.OpenBook(pathToOpen);
            }
        }
        
        /// <summary>
        /// Releases search, then the reader, then the library, and disposes the engine
        /// initialization object last.
        /// </summary>
        public void Deinit()
        {
            this.FreeSearch();
            this.FreeBookReader();
            this.LibraryPresenter.Unload();
            ((IDisposable)this.init).Dispose();
        }

        public LibraryPresenter LibraryPresenter
        {
            get
            {
                return this.libraryPresenter;
            }
        }

        public BookReaderPresenter BookReaderPresenter
        {
            get { return this.bookReaderPresenter; }
            private set { this.bookReaderPresenter = value; }
        }

        public BookmarkListPresenter BookmarkList
        {
            get
            {
                return this.bookmarkList;
            }
        }

        public SearchPresenter SearchPresenter
        {
            get
            {
                return this.searchPresenter;
            }
        }

        public TOCNodePresentation TOC
        {
            get { return this.tocNode; }
            private set { this.tocNode = value; }
        }

        /// <summary>
        /// Drag and drop is allowed only in the library view. Any open book is closed after the
        /// view switches.
        /// </summary>
        public void GotoLibView()
        {
            this.View.DragAndDropEnabled = true;
            this.View.SetViewType(ApplicationViewType.Library, null);
            this.CloseOpenedBook();
        }

        /// <summary>
        /// Dereferences openedBook, so it must only be called while a book is open.
        /// </summary>
        public void GotoBookView()
        {
            this.View.DragAndDropEnabled = false;
            this.View.BookTitle = this.openedBook.ShownTitle;
            this.View.BookAuthor = this.openedBook.ShownAuthor;
            this.View.SetViewType(ApplicationViewType.Book, null);
        }

        /// <summary>
        /// Runs only when a network connection is reported. Credentials are read from the registry
        /// the first time usuario is empty, and the login happens before the store view is shown.
        /// Without a connection, a localized message box appears instead.
        /// </summary>
        public void GotoStoreView()
        {
            if (Common.Functions.isConnectedToNetwork)
            {
                if (string.IsNullOrEmpty(usuario)) LeerCredenciales();
                Common.Functions.UserLogin(usuario, contrasena, biblioteca);
                this.View.DragAndDropEnabled = false;
                this.CloseOpenedBook();
                this.View.SetViewType(ApplicationViewType.Store, null);
            }
            else System.Windows.Forms.MessageBox.Show(Localization.Localizer.GetTranslation("NO_INTERNET"), Properties.Resources.nombreApp, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
        }

        public void GotoBrowserView(string url)
        {
            this.View.DragAndDropEnabled = false;
            this.View.SetViewType(ApplicationViewType.Browser, url);
        }

        /// <summary>
        /// Reads three values under App.keyName, each with an empty-string default, and passes the
        /// "buffer" value through Common.Functions.DesEncriptar. biblioteca is read only while it
        /// is still empty.
        /// </summary>
        private void LeerCredenciales(){
            usuario = (string)Microsoft.Win32.Registry.GetValue(App.keyName, "user" , "");
            contrasena = Common.Functions.DesEncriptar((string)Microsoft.Win32.Registry.GetValue(App.keyName, "buffer", ""));
            if (string.IsNullOrEmpty(biblioteca))  biblioteca = (string)Microsoft.Win32.Registry.GetValue(App.keyName, "BookStoreUrl", "");
        }

        /// <summary>
        /// Runs once: later calls return at once because isLoaded is set at the end. It loads the
        /// library, shows the library view and refreshes activation information while the splash is
        /// visible.
        /// </summary>
        public void LoadApplication()
        {
            if (this.isLoaded)
            {
                return;
            }

            this.mainWindow.Dialogs.ShowSplash(1500);
            this.LoadLibrary();
            this.GotoLibView();            
            this.Activation.UpdateActivationInformation();
            this.mainWindow.Dialogs.CloseSplash();

            this.isLoaded = true;
        }

        public void LoadLibrary()
        {
            this.LibraryPresenter.Load();
        }

        /// <summary>
        /// Returns an empty string when there is no entry assembly or it carries no
        /// AssemblyProductAttribute, and otherwise the first attribute's Product.
        /// </summary>
        public static string GetProductName()
        {
            var ea = Assembly.GetEntryAssembly();
            var attributes = ea == null ? null : Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);

            if (attributes == null || attributes.Length <= 0)
            {
                return string.Empty;
            }

            return (attributes[0] as AssemblyProductAttribute).Product;
        }

        /// <summary>
        /// Hands control to the engine so it can dispatch its queued background tasks.
        /// </summary>
        public void ProcessRequests()
        {
            this.engine.DispatchBackgroundTasks();
        }
        /// <summary>
        /// CreateDirectory does nothing if the folder already exists. With an empty product name,
        /// Path.Combine returns the parent folder itself.
        /// </summary>
        private static string PrepareAppFolder(string parentFolder)
        {
            string appFolder = Path.Combine(parentFolder, DLReaderApplication.GetProductName());
            Directory.CreateDirectory(appFolder);
            return appFolder;
        }

        private static string PrepareAppFolderInDocuments()
        {
            string doc = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            return DLReaderApplication.PrepareAppFolder(doc);
        }

        private static string PrepareAppFolderInCommonApplicationData()
        {
            string doc = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            return DLReaderApplication.PrepareAppFolder(doc);
        }

        private static string PrepareLogsFolder(string appFolder)
        {
            string logsFolder = Path.Combine(appFolder, "Logs");
            Directory.CreateDirectory(logsFolder);
            return logsFolder;
        }

        /// <summary>
        /// The cast to LocalBook below means only local books can be bound here; any other book
        /// type throws InvalidCastException.
        /// </summary>
        private void OnOpenedBookChanged(BookPresentation bookOld, BookPresentation bookNew)
        {
            if (bookNew != null)
            {
                this.openedBook = bookNew;

                BookRendererPresentation renderer = this.openedBook.Renderer;
                this.BookReaderPresenter.SetBookRenderer(renderer, false);

                // Rendering stays suspended while the reader, table of contents, view, search and
                // bookmarks are set up. The finally block resumes it even if a step throws.
                try
                {
                    // Begin suspend
                    renderer.Renderer.Suspend();
                    this.BookReaderPresenter.UpdateView();

                    LocalBook localBook = (LocalBook)bookNew.Book;
                    this.LoadTOC(renderer, localBook, this.mainWindow.TOCView);

                    this.GotoBookView();

                    this.PrepareSearch(bookNew);
                    this.LoadBookmarks(bookNew);
                }
                finally
                {
                    // End suspend
                    renderer.Renderer.Resume();
                }
            }
            else
            {
                // Bookmarks and search are released before openedBook is cleared and the renderer
                // is detached.
                this.FreeBookmarks();
                this.FreeSearch();
                this.openedBook = null;
                this.BookReaderPresenter.SetBookRenderer(null);
                this.GotoLibView();
            }
        }

        private void OnBookOpened(BookBase book)
        {
            this.GotoBookView();
        }

        /// <summary>
        /// Gaining activation triggers a cloud sync; losing it lets the library process the
        /// deactivation.
        /// </summary>
        private void OnActivationChanged(object sender, EventArgs args)
        {
            if (this.Activation.IsActivated)
            {
                // Activation.
                // Try to synchronize with cloud, as we've got device label
                this.LibraryPresenter.SyncWithCloud(true);
            }
            else
            {
                this.LibraryPresenter.ProcessDeactivation();
            }
        }



        /// <summary>
        /// The TOC presenter is initialized from the renderer and the book's TOC root before it is
        /// attached to the view, and the view is then reset to show it.
        /// </summary>
        private void LoadTOC(BookRendererPresentation renderer, LocalBook localBook, ITOCView tocView)
        {
            this.TOC.Init(renderer.Renderer, localBook.TOCRoot);
            this.TOC.View = tocView;
            tocView.Reset(this.TOC);
        }

        /// <summary>
        /// Only local books get bookmarks. The renderer comes from the reader presenter, which
        /// OnOpenedBookChanged has already bound.
        /// </summary>
        private void LoadBookmarks(BookPresentation book)
        {
            LocalBook lb = book.Book as LocalBook;
            if (lb != null)
            {
                this.BookmarkList.Init(lb, this.BookReaderPresenter.BookRenderer.Renderer, this.mainWindow.BookmarkListView);
            }
        }

        private void PrepareSearch(BookPresentation book)
        {
            LocalBook lb = book.Book as LocalBook;
            if (lb != null)
            {
                this.searchPresenter.Init(lb, this.BookReaderPresenter.BookRenderer.Renderer, this.mainWindow.SearchView);
            }
        }

        private void FreeBookmarks()
        {
            BookmarkList.Deinit();
        }

        private void FreeSearch()
        {
            this.SearchPresenter.Deinit();
        }


        private void FreeBookReader()
        {
            this.BookReaderPresenter.Deinit();
        }

        /// <summary>
        /// The working directory and log output are configured before the engine is initialized.
        /// Missing, broken or unregistered COM components are turned into StartupException values
        /// carrying a specific StartupFailure.
        /// </summary>
        private void InitBookEngine()
        {
            bool result = false;
            try
            {
                this.ConfigureWorkingDir();
                this.ConfigureLogOutput();

                this.init = new InitializeClass();

                // Restricts the engine to the PDF and EPUB book types, combined as flags.
                this.init.BookTypes = BookTypes.Pdf | BookTypes.Epub;
                this.init.Product = GetProductName();
                // Falls back to an empty string when there is no entry assembly.
                this.init.ClientVersion = Assembly.GetEntryAssembly()?.GetName().Version.ToString() ?? string.Empty;
                this.init.ClientOS = "Windows";
                this.init.ClientLocale = "EN";
                this.init.LibraryPath = GetLibraryPath();

                // The EngineClass instance below is created even when Init returns false; the
                // false result is only checked after the try block.
                result = this.init.Init();
                
                this.engine = new EngineClass();
            }
            catch (FileNotFoundException ex)
            {
                throw new StartupException("COM dll is absent! Cannot load Engine classes!", ex, StartupFailure.ComModuleAbsent);
            }
            catch (AccessViolationException exAccess)
            {
                throw new StartupException("COM dll has wrong binary code!", exAccess, StartupFailure.ComClassVersionWrong);
            }
            catch (COMException comex)
            {
                throw new StartupException("COM dll is not registered!", comex, StartupFailure.ComNotRegistered);
            }

            if (!result)
            {
                throw new StartupException("Book Engine library is failed to be initialized!", StartupFailure.EngineInitFailed);
            }
        }

        /// <summary>
        /// Asks the library to close its last opened book, and only when a book is currently open.
        /// </summary>
        private void CloseOpenedBook()
        {
            if (this.openedBook != null)
            {
                this.LibraryPresenter.CloseLastOpenedBook();
            }
        }

        /// <summary>
        /// Creates the "library" folder under the product folder in Documents on every call and
        /// returns its path.
        /// </summary>
        private static string GetLibraryPath()
        {
            string libFolder = Path.Combine(PrepareAppFolderInDocuments(), "library");
            Directory.CreateDirectory(libFolder);
            return libFolder;
        }

        /// <summary>
        /// Keeps at most four older logs before starting a new one. When five or more exist, they
        /// are sorted newest first by creation time and the files from index 4 on are deleted. For
        /// example, seven logs lose the three oldest. Failed deletions and folder access errors are
        /// ignored.
        /// </summary>
        private void ConfigureLogOutput()
        {
            var logsFolder = PrepareLogsFolder(PrepareAppFolderInCommonApplicationData());
            try
            {
                var logsFiles = Directory.GetFiles(logsFolder, "*.log");
                if (logsFiles.Length >= 5)
                {
                    Array.Sort<string>(logsFiles, (one, two) => File.GetCreationTimeUtc(two).CompareTo(File.GetCreationTimeUtc(one)));
                    for (int i = 4; i < logsFiles.Length; i++)
                    {
                        try
                        {
                            File.Delete(logsFiles[i]);
                        }
                        catch (IOException)
                        {
                        }
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (DirectoryNotFoundException)
            {
            }
            catch (IOException)
            {
            }
            
            // Spaces in the product name become hyphens, so a name "A B" gives files named "A-B-"
            // followed by a yyyy-MM-dd_HH-mm-ss timestamp and ".log".
            var logFilePrefix = GetProductName().Replace(' ', '-') + "-";
            Logger.Init(this.configuration.MaxLogSeverity, Path.Combine(logsFolder, logFilePrefix) + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".log");
        }

        /// <summary>
        /// Makes the folder of the entry assembly the current directory, falling back to this
        /// class's assembly when there is no entry assembly. Argument and missing-directory errors
        /// leave the current directory unchanged.
        /// </summary>
        private void ConfigureWorkingDir()
        {
            try
            {
                Assembly assembly = Assembly.GetEntryAssembly();
                if (assembly == null)
                {
                    assembly = Assembly.GetAssembly(this.GetType());
                }

                // CodeBase is a URI, so it is converted to a local file path before the directory
                // part is taken.
                string localPath = new Uri(assembly.CodeBase).LocalPath;
                Directory.SetCurrentDirectory(Path.GetDirectoryName(localPath));
            }
            catch (ArgumentException)
            {
            }
            catch (DirectoryNotFoundException)
            {
            }
        }
    }
    //------------------------------------------------------------------------

    public class EulaDeclinedException : ApplicationException
    {
        public EulaDeclinedException()
            : base("User didn't accept EULA.")
        {
        }
    }
}
