/*
 * Builds the main window's whole visual tree in code and keeps each named control in a field for
 * the rest of the partial class to use. InitializeComponent hooks window events and window-level
 * command bindings, then calls the Build methods. Each Build method creates the controls for one
 * region, wires their handlers and fills the fields. It then nests the controls through the
 * AddToPanel and AddMenuItems helpers. The root grid stacks the top bar, the menu and the content
 * area, with a canvas on top of all three.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Forms.Integration;
using READER.View.Utils;

namespace READER
{
    public partial class MainWindow : System.Windows.Window, System.Windows.Forms.IMessageFilter
    {
        #region Layout

        /// <summary>
        /// Set to this in InitializeComponent, so code that reaches the window through this field
        /// gets the same instance.
        /// </summary>
        internal MainWindow AppWindow;

        /// <summary>
        /// Top bar controls, created in BuildTopBar; they stay null until InitializeComponent has
        /// run.
        /// </summary>
        internal Grid barraSuperior;
        internal Button volver;
        internal TextBlock titulo;
        internal StackPanel barraNavegacion;
        internal Button catalogo;
        internal TextBlock catalog;
        internal Button prestamos;
        internal Button historial;
        internal Button reservas;
        internal Button descargas;
        internal Button estadisticas;
        internal Button cuenta;
        internal Button audio;
        internal Image iconoAudio;
        internal Button pantCompleta;
        internal Image iconoPantalla;
        internal Button menuLector;
        internal Button marcador;
        internal Image iconoMarcador;
        internal Button configuracion;
        internal StackPanel separador;
        internal StackPanel buscador;
        /// <summary>
        /// Search box; it sits with the previous, next and search buttons and the notice text
        /// inside the buscador panel, which is itself nested in barraNavegacion.
        /// </summary>
        internal CustomTextBox textoBuscador;
        internal Button anterior;
        internal Button siguiente;
        internal Button botonBuscar;
        internal TextBlock avisoBuscador;
        internal ProgressBar barraProgreso;

        /// <summary>
        /// Main menu controls, created in BuildMenuPanel and placed in the second row of the root
        /// grid.
        /// </summary>
        internal Grid MenuPanel;
        internal MenuItem volverMenu;
        internal MenuItem archivoMenu;
        internal MenuItem mainMenuBookshelf;
        internal MenuItem mainMenuComputerDevice;
        internal MenuItem libraryMenu;
        internal CustomMenuItem menuViewasThumbnail;
        internal CustomMenuItem menuViewasList;
        internal MenuItem editMenu;
        internal MenuItem menuApp;
        internal MenuItem readingMenu;
        internal MenuItem HelpMenu;
        internal MenuItem pantallaCompleta;

        /// <summary>
        /// Library, browser and statistics controls, created by BuildContentArea and the methods it
        /// calls, and placed in the root grid's last row.
        /// </summary>
        internal Grid contentArea;
        internal Grid libArea;
        /// <summary>
        /// Kept as a field because it is the only sized column of libArea; code that resizes the
        /// left pane works through it.
        /// </summary>
        internal ColumnDefinition leftCol;
        internal Grid gridLeftColumn;
        internal ListView gridLastRead;
        internal GridViewColumn lastReadCol;
        internal ScrollViewer svBookshelf;
        internal Grid gridBookshelf;
        internal READER.View.Devices viewDevices;
        internal Grid gridOptions;
        internal CustomMenuItem AddNewBookshelfMenuItem;
        internal CustomMenuItem RenameBookshelfMenuItem;
        internal CustomMenuItem DeleteBookshelfMenuItem;
        internal BookshelfListBox listBoxBookshelves;

        internal Grid gridRightColumn;
        internal TextBlock lblAllItems;
        internal SortComboBox comboBoxSort;
        internal Button botonAutorizar;
        internal TextBlock nombreLibro;
        internal TextBlock cuentaLibro;
        internal TextBlock enlaceLibro;
        internal Button addBook;
        internal Button sincronizar;
        internal Button reproductor;
        internal ToggleButton btnTileView;
        internal ToggleButton btnListView;
        internal Button botonRejilla;
        internal Button botonLista;
        internal TextBlock sinLibros;
        internal MyListView listView;
        internal MenuItem menuBookshelf;
        internal MenuItem menuComputerDevice;
        internal MenuItem menuCopiar;
        internal MenuItem menuEstadisticas;

        /// <summary>
        /// Each of the three WinForms browsers has its own WindowsFormsHost and its own Navigating
        /// and DocumentCompleted handlers.
        /// </summary>
        internal Border ventanaSincronizando;
        internal TextBlock textoVentana;
        internal WindowsFormsHost contenedor;
        internal System.Windows.Forms.WebBrowser explorador;
        internal WindowsFormsHost contenedor2;
        internal System.Windows.Forms.WebBrowser explorador2;
        internal WindowsFormsHost contenedor3;
        internal System.Windows.Forms.WebBrowser explorador3;

        /// <summary>
        /// Statistics view; its text blocks and chart are filled in by other members of this class.
        /// </summary>
        internal ScrollViewer estadisticasPanel;
        internal TextBlock ultLecEstadisticas;
        internal TextBlock tituloLibro;
        internal TextBlock primeLectura1;
        internal TextBlock primeLectura2;
        internal TextBlock ultiLectura1;
        internal TextBlock ultiLectura2;
        internal TextBlock tiempLectura;
        internal TextBlock pagHorasLibro;
        internal TextBlock totalLibros;
        internal TextBlock totalHoras;
        internal TextBlock paginasHora;
        internal System.Windows.Forms.DataVisualization.Charting.Chart grafico;

        /// <summary>
        /// Spans every row of the root grid and is added last, so it is drawn above the bar, the
        /// menu and the content.
        /// </summary>
        internal Canvas adornerLayer;

        /// <summary>
        /// Builds the main window: window events, command bindings and all named controls
        /// </summary>
        private void InitializeComponent()
        {
            AppWindow = this;
            SizeChanged += MainWindow_OnSizeChanged;
            Closing += WindowClose_Click;
            Loaded += OnLoad;
            Deactivated += AppDeactivated;
            Activated += AppActivated;
            StateChanged += Window_StateChanged;
            KeyDown += AppWindow_KeyDown;
            LocationChanged += Window_LocationChanged;

            CommandBindings.Add(CreateCommandBinding(Commands.AddBook, AddBook_CanExecute, AddBook_Executed));
            CommandBindings.Add(CreateCommandBinding(Commands.ReadRecentBook, AddBook_CanExecute, ReadRecentBook_Executed));
            CommandBindings.Add(CreateCommandBinding(Commands.SortBookByTitle, AddBook_CanExecute, SortBookByTitle_Executed));
            CommandBindings.Add(CreateCommandBinding(Commands.SortBookByAuthor, AddBook_CanExecute, SortBookByAuthor_Executed));
            CommandBindings.Add(CreateCommandBinding(Commands.SortBookByPublisher, AddBook_CanExecute, SortBookByPublisher_Executed));
            CommandBindings.Add(CreateCommandBinding(Commands.SortBookByLastRead, AddBook_CanExecute, SortBookByLastRead_Executed));
            CommandBindings.Add(CreateCommandBinding(Commands.SortBookByPages, AddBook_CanExecute, SortBookByPages_Executed));
            CommandBindings.Add(CreateCommandBinding(Commands.SortBookByStatus, AddBook_CanExecute, SortBookByStatus_Executed));
            CommandBindings.Add(CreateCommandBinding(Commands.SortBookByDateAdded, AddBook_CanExecute, SortBookByDateAdded_Executed));
            CommandBindings.Add(CreateCommandBinding(Commands.CloseBook, CloseBook_CanExecute, CloseBook_Executed));
            CommandBindings.Add(CreateCommandBinding(Commands.ExitApp, All_CanExecute, ExitApp_Executed));
            CommandBindings.Add(CreateCommandBinding(Commands.OpenItemInfo, OpenItemInfo_CanExecute, OpenItemInfo_Executed));
            CommandBindings.Add(CreateCommandBinding(Commands.ViewasList, ViewLibrary_CanExecute, ViewasList_Executed));
            CommandBindings.Add(CreateCommandBinding(Commands.ViewasThumbnail, ViewLibrary_CanExecute, ViewasThumbnail_Executed));
            CommandBindings.Add(CreateCommandBinding(Commands.ActivateComputer, ActivateComputer_CanExecute, ActivateComputer_Executed));
            CommandBindings.Add(CreateCommandBinding(Commands.ShowActivations, ShowActivations_CanExecute, ShowActivations_Executed));
            CommandBindings.Add(CreateCommandBinding(Commands.DeactivateComputer, DeactivateComputer_CanExecute, DeactivateComputer_Executed));
            CommandBindings.Add(CreateCommandBinding(Commands.AddBookshelf, AddBookshelf_CanExecute, AddBookshelf_Executed));
            CommandBindings.Add(CreateCommandBinding(Commands.RenameBookshelf, RemoveBookshelf_CanExecute, RenameBookshelf_Executed));
            CommandBindings.Add(CreateCommandBinding(Commands.Print, Print_CanExecute, Print_Executed));
            CommandBindings.Add(CreateCommandBinding(Commands.ShowAbout, All_CanExecute, ShowAbout_Executed));
            CommandBindings.Add(CreateCommandBinding(Commands.ShowPreferences, All_CanExecute, ShowPreferences_Executed));
            CommandBindings.Add(CreateCommandBinding(Commands.SyncToDevice, All_CanExecute, SyncToDevice_Executed));
            CommandBindings.Add(CreateCommandBinding(Commands.LaunchHelp, LaunchHelp_CanExecute, LaunchHelp_Executed));
            CommandBindings.Add(CreateCommandBinding(Commands.SwitchToReadingView, SwitchToReadingView_CanExecute, SwitchToReadingView_Executed));
            CommandBindings.Add(CreateCommandBinding(Commands.SwitchToLibraryView, SwitchToLibraryView_CanExecute, SwitchToLibraryView_Executed));
            CommandBindings.Add(CreateCommandBinding(Commands.CopyAndAddBookToLibrary, CopyAndAddBookToLibrary_CanExecute, CopyAndAddBookToLibrary_Executed));
            CommandBindings.Add(CreateCommandBinding(Commands.GoToBookListView, GoToBookListView_CanExecute, GoToBookListView_Executed));
            CommandBindings.Add(CreateCommandBinding(Commands.OpenExplorerInReading, OpenExplorerInReading_CanExecute, OpenExplorerInReading_Executed));

            Grid root = new Grid();
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            root.RowDefinitions.Add(new RowDefinition());

            BuildTopBar();
            BuildMenuPanel();
            BuildContentArea();
            adornerLayer = new Canvas();

            Grid.SetRow(MenuPanel, 1);
            Grid.SetRow(contentArea, 2);
            Grid.SetRowSpan(adornerLayer, 3);
            AddToPanel(root, barraSuperior, MenuPanel, contentArea, adornerLayer);

            Content = root;
        }

        /// <summary>
        /// Top bar: back button, title, navigation buttons and the search box
        /// </summary>
        private void BuildTopBar()
        {
            // No rows or columns are defined on this grid here, so where its four children go
            // depends on alignment or positions set outside this method.
            barraSuperior = new Grid();

            // The back button and the volverMenu menu item both use volverMenu_Click.
            volver = new Button();
            volver.Click += volverMenu_Click;
            titulo = new TextBlock();

            catalog = new TextBlock();
            // The catalog text block is created first so it can be the button's content and still
            // be changed later through its own field.
            catalogo = new Button { Content = catalog };
            // Five navigation buttons share CustomMenuItem_Click, so the handler gets the clicked
            // button as sender to tell them apart. The five App menu items in BuildMenuPanel use
            // the same handler.
            catalogo.Click += CustomMenuItem_Click;
            prestamos = new Button();
            prestamos.Click += CustomMenuItem_Click;
            historial = new Button();
            historial.Click += CustomMenuItem_Click;
            reservas = new Button();
            reservas.Click += CustomMenuItem_Click;
            descargas = new Button();
            descargas.Click += CustomMenuItem_Click;
            estadisticas = new Button();
            estadisticas.Click += estadisticas_Click;
            // No click handler is attached to this button in this method.
            cuenta = new Button();
            iconoAudio = new Image();
            audio = new Button { Content = iconoAudio };
            audio.Click += audio_Click;
            iconoPantalla = new Image();
            pantCompleta = new Button { Content = iconoPantalla };
            pantCompleta.Click += pantallaCompleta_Click;
            menuLector = new Button();
            menuLector.Click += navPaneButton_Click;
            iconoMarcador = new Image();
            marcador = new Button { Content = iconoMarcador };
            marcador.Click += marcador_Click;
            configuracion = new Button();
            configuracion.Click += configuracion_Click;
            separador = new StackPanel();

            textoBuscador = new CustomTextBox();
            anterior = new Button();
            anterior.Click += anterior_Click;
            siguiente = new Button();
            siguiente.Click += siguiente_Click;
            botonBuscar = new Button();
            botonBuscar.Click += botonBuscar_Click;
            avisoBuscador = new TextBlock();
            buscador = new StackPanel { Orientation = Orientation.Horizontal };
            AddToPanel(buscador, textoBuscador, anterior, siguiente, botonBuscar, avisoBuscador);

            // Horizontal row of navigation and tool buttons, ending with the separator and the
            // nested search panel.
            barraNavegacion = new StackPanel { Orientation = Orientation.Horizontal };
            AddToPanel(barraNavegacion, catalogo, prestamos, historial, reservas, descargas, estadisticas, cuenta,
                audio, pantCompleta, menuLector, marcador, configuracion, separador, buscador);

            // Added last to barraSuperior, so where it overlaps the other children it is drawn
            // above them.
            barraProgreso = new ProgressBar();

            AddToPanel(barraSuperior, volver, titulo, barraNavegacion, barraProgreso);
        }

        /// <summary>
        /// Main menu
        /// </summary>
        private void BuildMenuPanel()
        {
            // Holds one Menu whose top-level items are added in the order they appear in the menu
            // bar.
            MenuPanel = new Grid();

            volverMenu = new MenuItem();
            volverMenu.Click += volverMenu_Click;

            archivoMenu = new MenuItem();
            // The File submenu runs FileMenuItem_SubmenuOpened each time it opens. The delete item
            // is only a local, so it is reachable only through archivoMenu.Items.
            archivoMenu.SubmenuOpened += FileMenuItem_SubmenuOpened;
            mainMenuBookshelf = new MenuItem();
            mainMenuComputerDevice = new MenuItem();
            MenuItem eliminarMenu = new MenuItem();
            eliminarMenu.Click += Eliminar_Click;
            AddMenuItems(archivoMenu, mainMenuBookshelf, mainMenuComputerDevice, eliminarMenu);

            libraryMenu = new MenuItem();
            menuViewasThumbnail = new CustomMenuItem();
            menuViewasList = new CustomMenuItem();
            AddMenuItems(libraryMenu, menuViewasThumbnail, menuViewasList);

            editMenu = new MenuItem();

            menuApp = new MenuItem();
            // Five unnamed items with the same handler as the top-bar navigation buttons, followed
            // by the player item. Code elsewhere reaches them only by index in menuApp.Items.
            for (int i = 0; i < 5; i++)
            {
                MenuItem item = new MenuItem();
                item.Click += CustomMenuItem_Click;
                menuApp.Items.Add(item);
            }
            MenuItem reproductorMenu = new MenuItem();
            reproductorMenu.Click += reproductor_Click;
            menuApp.Items.Add(reproductorMenu);

            readingMenu = new MenuItem();

            HelpMenu = new MenuItem();
            // The full-screen item sits under HelpMenu and shares pantallaCompleta_Click with the
            // top-bar full-screen button.
            pantallaCompleta = new MenuItem();
            pantallaCompleta.Click += pantallaCompleta_Click;
            HelpMenu.Items.Add(pantallaCompleta);

            Menu menu = new Menu();
            AddMenuItems(menu, volverMenu, archivoMenu, libraryMenu, editMenu, menuApp, readingMenu, HelpMenu);
            MenuPanel.Children.Add(menu);
        }

        /// <summary>
        /// Library, browsers and statistics
        /// </summary>
        private void BuildContentArea()
        {
            // All six children share the one cell of this grid, and later ones are drawn above
            // earlier ones. The visible view therefore depends on which children are shown or
            // hidden. WindowsFormsHost content is drawn above WPF content in the same area
            // whatever the order.
            contentArea = new Grid();

            // Must run before the AddToPanel call below, which reads libArea; BuildStatisticsPanel
            // likewise fills estadisticasPanel first.
            BuildLibraryArea();

            textoVentana = new TextBlock();
            ventanaSincronizando = new Border { Child = textoVentana };

            // Only this first browser handles NewWindow and FileDownload; the other two handle
            // just Navigating and DocumentCompleted.
            explorador = new System.Windows.Forms.WebBrowser();
            explorador.NewWindow += explorador_NewWindow;
            explorador.Navigating += explorador_Navigating;
            explorador.FileDownload += explorador_FileDownload;
            explorador.DocumentCompleted += explorador_DocumentCompleted;
            contenedor = new WindowsFormsHost { Child = explorador };

            explorador2 = new System.Windows.Forms.WebBrowser();
            explorador2.DocumentCompleted += explorador2_DocumentCompleted;
            explorador2.Navigating += explorador2_Navigating;
            contenedor2 = new WindowsFormsHost { Child = explorador2 };

            explorador3 = new System.Windows.Forms.WebBrowser();
            explorador3.Navigating += explorador3_Navigating;
            explorador3.DocumentCompleted += explorador3_DocumentCompleted;
            contenedor3 = new WindowsFormsHost { Child = explorador3 };

            BuildStatisticsPanel();

            AddToPanel(contentArea, libArea, ventanaSincronizando, contenedor, contenedor2, contenedor3, estadisticasPanel);
        }

        /// <summary>
        /// Splits the library into a left column (recent books over the bookshelves) and a right
        /// column (book list). A GridSplitter sits between them.
        /// </summary>
        private void BuildLibraryArea()
        {
            // leftCol is added first, so it is column 0; the second, star-sized column holds the
            // right grid and the splitter.
            libArea = new Grid();
            leftCol = new ColumnDefinition();
            libArea.ColumnDefinitions.Add(leftCol);
            libArea.ColumnDefinitions.Add(new ColumnDefinition());

            gridLeftColumn = new Grid();
            // Two star rows of equal height: recent books in row 0, the scrollable bookshelf area
            // in row 1.
            gridLeftColumn.RowDefinitions.Add(new RowDefinition());
            gridLeftColumn.RowDefinitions.Add(new RowDefinition());

            gridLastRead = new ListView();
            // Double-click, focus changes and the context menu's delete item are wired here. The
            // command bindings below make the recent-books list answer commands raised from inside
            // it.
            gridLastRead.MouseDoubleClick += GridLastRead_MouseDoubleClick;
            gridLastRead.GotFocus += GridLastRead_GotFocus;
            gridLastRead.LostFocus += GridLastRead_LostFocus;
            MenuItem eliminarLastRead = new MenuItem();
            eliminarLastRead.Click += Eliminar2_Click;
            gridLastRead.ContextMenu = new ContextMenu();
            gridLastRead.ContextMenu.Items.Add(eliminarLastRead);
            // These bindings sit on the list itself, so a command raised from inside it is handled
            // here before the window-level binding of the same command. All except
            // ReturnBorrowedItem are always enabled through All_CanExecute.
            gridLastRead.CommandBindings.Add(CreateCommandBinding(Commands.OpenBook, All_CanExecute, OpenBook_Executed));
            gridLastRead.CommandBindings.Add(CreateCommandBinding(Commands.OpenItemInfo, All_CanExecute, OpenItemInfo_Executed));
            gridLastRead.CommandBindings.Add(CreateCommandBinding(Commands.RemoveBook, All_CanExecute, RemoveBook_Executed));
            gridLastRead.CommandBindings.Add(CreateCommandBinding(Commands.OpenExplorer, All_CanExecute, OpenExplorer_Executed));
            gridLastRead.CommandBindings.Add(CreateCommandBinding(Commands.ReturnBorrowedItem, ReturnLastRead_CanExecute, ReturnBorrowedItem_Executed));
            // A single-column GridView; lastReadCol is kept as a field so its cell content or
            // width can be set elsewhere.
            lastReadCol = new GridViewColumn();
            GridView lastReadView = new GridView();
            lastReadView.Columns.Add(lastReadCol);
            gridLastRead.View = lastReadView;

            svBookshelf = new ScrollViewer();
            svBookshelf.Loaded += instScroll_Loaded;
            gridBookshelf = new Grid();
            // RemoveBookshelf is bound only on this grid, so the command is handled only when it
            // is routed from an element inside the bookshelf area.
            gridBookshelf.CommandBindings.Add(CreateCommandBinding(Commands.RemoveBookshelf, RemoveBookshelf_CanExecute, RemoveBookshelf_Executed));
            viewDevices = new READER.View.Devices();
            gridOptions = new Grid();
            AddNewBookshelfMenuItem = new CustomMenuItem();
            RenameBookshelfMenuItem = new CustomMenuItem();
            DeleteBookshelfMenuItem = new CustomMenuItem();
            // Add, rename and delete bookshelf items sit in their own Menu inside gridOptions,
            // separate from the main menu.
            Menu bookshelfMenu = new Menu();
            AddMenuItems(bookshelfMenu, AddNewBookshelfMenuItem, RenameBookshelfMenuItem, DeleteBookshelfMenuItem);
            gridOptions.Children.Add(bookshelfMenu);
            listBoxBookshelves = new BookshelfListBox();
            AddToPanel(gridBookshelf, viewDevices, gridOptions, listBoxBookshelves);
            svBookshelf.Content = gridBookshelf;
            Grid.SetRow(svBookshelf, 1);

            AddToPanel(gridLeftColumn, gridLastRead, svBookshelf);

            // Placed in column 1 but aligned left, so its 5-unit strip lies on the boundary with
            // the left column. It is added after gridRightColumn, so it is drawn on top of that
            // column's left edge; DragDelta reports the drags.
            GridSplitter splitter = new GridSplitter { Width = 5, HorizontalAlignment = HorizontalAlignment.Left };
            splitter.DragDelta += GridSplitter_DragDelta;
            Grid.SetColumn(splitter, 1);

            BuildRightColumn();
            Grid.SetColumn(gridRightColumn, 1);

            AddToPanel(libArea, gridLeftColumn, gridRightColumn, splitter);
        }

        /// <summary>
        /// Builds the book list side: a header panel of labels and buttons, an empty-library
        /// message and the book list itself. Both of the last two sit in row 1.
        /// </summary>
        private void BuildRightColumn()
        {
            gridRightColumn = new Grid();
            gridRightColumn.SizeChanged += GridRightColumn_SizeChanged;
            // Row 0 sizes to the header panel; row 1 takes the rest for the list or the empty
            // message.
            gridRightColumn.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gridRightColumn.RowDefinitions.Add(new RowDefinition());

            GridView booksView = new GridView();
            // Seven sortable columns. Every header raises SortClick, so the handler tells the
            // columns apart by the clicked header.
            for (int i = 0; i < 7; i++)
            {
                GridViewColumnHeader header = new GridViewColumnHeader();
                header.Click += SortClick;
                booksView.Columns.Add(new GridViewColumn { Header = header });
            }

            lblAllItems = new TextBlock();
            comboBoxSort = new SortComboBox();
            botonAutorizar = new Button();
            // The button and the hyperlink below share botonAutorizar_Click, so both routes start
            // the same action.
            botonAutorizar.Click += botonAutorizar_Click;
            nombreLibro = new TextBlock();
            cuentaLibro = new TextBlock();
            Hyperlink enlaceAutorizar = new Hyperlink();
            enlaceAutorizar.Click += botonAutorizar_Click;
            TextBlock textoAutorizar = new TextBlock(enlaceAutorizar);
            enlaceLibro = new TextBlock();
            addBook = new Button();
            sincronizar = new Button();
            sincronizar.Click += sincronizar_Click;
            reproductor = new Button();
            reproductor.Click += reproductor_Click;
            // The toggle buttons and the plain buttons below both go to the tile and list
            // handlers, giving two controls for each view mode.
            btnTileView = new ToggleButton();
            btnTileView.Click += BtnTileView_Click;
            btnListView = new ToggleButton();
            btnListView.Click += BtnListView_Click;
            botonRejilla = new Button();
            botonRejilla.Click += BtnTileView_Click;
            botonLista = new Button();
            botonLista.Click += BtnListView_Click;

            // A StackPanel with no orientation set lays its children out vertically in the order
            // given below.
            StackPanel cabecera = new StackPanel();
            AddToPanel(cabecera, lblAllItems, comboBoxSort, botonAutorizar, nombreLibro, cuentaLibro, textoAutorizar,
                enlaceLibro, addBook, sincronizar, reproductor, btnTileView, btnListView, botonRejilla, botonLista);

            sinLibros = new TextBlock();

            listView = new MyListView();
            listView.View = booksView;
            // Book-list commands are bound on the list, so they take precedence over the window
            // bindings while focus is inside it. OpenItemInfo here reuses OpenBook_CanExecute, and
            // DeselectAll reuses RemoveBook_CanExecute.
            listView.CommandBindings.Add(CreateCommandBinding(Commands.OpenBook, OpenBook_CanExecute, OpenBook_Executed));
            listView.CommandBindings.Add(CreateCommandBinding(Commands.OpenItemInfo, OpenBook_CanExecute, OpenItemInfo_Executed));
            listView.CommandBindings.Add(CreateCommandBinding(Commands.RemoveBook, RemoveBook_CanExecute, RemoveBook_Executed));
            listView.CommandBindings.Add(CreateCommandBinding(Commands.RemoveFromBookshelf, RemoveFromBookshelf_CanExecute, RemoveFromBookshelf_Executed));
            listView.CommandBindings.Add(CreateCommandBinding(Commands.OpenExplorer, OpenExplorer_CanExecute, OpenExplorer_Executed));
            listView.CommandBindings.Add(CreateCommandBinding(Commands.DeselectAll, RemoveBook_CanExecute, DeselectAll_Executed));
            listView.CommandBindings.Add(CreateCommandBinding(Commands.CopyToBookshelf, CopyToBookshelf_CanExecute, CopyToBookshelf_Executed));
            listView.CommandBindings.Add(CreateCommandBinding(Commands.CopyToComputerDevice, CopyToComputerDevice_CanExecute, CopyToComputerDevice_Executed));
            listView.CommandBindings.Add(CreateCommandBinding(Commands.ReturnBorrowedItem, ReturnBorrowedItem_CanExecute, ReturnBorrowedItem_Executed));

            menuBookshelf = new MenuItem();
            menuComputerDevice = new MenuItem();
            menuCopiar = new MenuItem();
            menuCopiar.Click += menuCopiar_Click;
            MenuItem eliminarLibro = new MenuItem();
            // Shares Eliminar_Click with the File menu's delete item; the context-menu statistics
            // item shares estadisticas_Click with the top-bar button.
            eliminarLibro.Click += Eliminar_Click;
            menuEstadisticas = new MenuItem();
            menuEstadisticas.Click += estadisticas_Click;
            listView.ContextMenu = new ContextMenu();
            AddMenuItems(listView.ContextMenu, menuBookshelf, menuComputerDevice, menuCopiar, eliminarLibro, menuEstadisticas);

            // The message and the list share row 1. The list is added later and is drawn above the
            // message, so showing one and hiding the other decides which appears.
            Grid.SetRow(sinLibros, 1);
            Grid.SetRow(listView, 1);
            AddToPanel(gridRightColumn, cabecera, sinLibros, listView);
        }

        /// <summary>
        /// Builds the statistics view: text blocks in order, then the WinForms chart in a
        /// WindowsFormsHost, stacked in a ScrollViewer. The panel stays in estadisticasPanel until
        /// BuildContentArea adds it to the content area.
        /// </summary>
        private void BuildStatisticsPanel()
        {
            ultLecEstadisticas = new TextBlock();
            tituloLibro = new TextBlock();
            primeLectura1 = new TextBlock();
            primeLectura2 = new TextBlock();
            ultiLectura1 = new TextBlock();
            ultiLectura2 = new TextBlock();
            tiempLectura = new TextBlock();
            pagHorasLibro = new TextBlock();
            totalLibros = new TextBlock();
            totalHoras = new TextBlock();
            paginasHora = new TextBlock();

            // The chart is a WinForms control, so it needs a host to live in the WPF tree; its
            // MouseWheel event is handled separately.
            grafico = new System.Windows.Forms.DataVisualization.Charting.Chart();
            grafico.MouseWheel += grafico_MouseWheel;

            StackPanel estadisticasContenido = new StackPanel();
            AddToPanel(estadisticasContenido, ultLecEstadisticas, tituloLibro, primeLectura1, primeLectura2,
                ultiLectura1, ultiLectura2, tiempLectura, pagHorasLibro, totalLibros, totalHoras, paginasHora,
                new WindowsFormsHost { Child = grafico });

            estadisticasPanel = new ScrollViewer { Content = estadisticasContenido };
        }

        /// <summary>
        /// Binds the command to its CanExecute and Executed handlers.
        /// </summary>
        private static CommandBinding CreateCommandBinding(ICommand command, CanExecuteRoutedEventHandler canExecute, ExecutedRoutedEventHandler executed)
        {
            // The command binding only connects handlers; the same CanExecute or Executed method
            // may back several bindings, as many of the bindings above do.
            CommandBinding binding = new CommandBinding(command);
            binding.CanExecute += canExecute;
            binding.Executed += executed;
            return binding;
        }

        /// <summary>
        /// Adds children in argument order. In a Grid this order decides which overlapping child is
        /// drawn on top; in a StackPanel it decides the position. WPF throws if an element already
        /// has another parent, so each control may be passed only once.
        /// </summary>
        private static void AddToPanel(Panel panel, params UIElement[] children)
        {
            foreach (UIElement child in children)
                panel.Children.Add(child);
        }

        /// <summary>
        /// Takes plain objects so one helper serves Menu, MenuItem and ContextMenu alike; MenuItem
        /// objects passed here act as their own containers.
        /// </summary>
        private static void AddMenuItems(ItemsControl control, params object[] items)
        {
            foreach (object item in items)
                control.Items.Add(item);
        }

        #endregion
    }
}
