/*
 * Manages the library's books and the online audio/video player inside the main window.
 * BorrarLibros deletes a single book or a selection: it removes the book's files from disk and the
 * record from the view model and database, and keeps any path it cannot delete in a
 * newline-separated setting. When the hidden browser explorador2 finishes a page, the handler
 * either reads a Findaway audiobook's playlist and metadata out of its Angular scope or pulls a
 * media source to play. For an audiobook it creates the book's folder and Libro record, then hands
 * the playlist to the secundarioFindaway worker. For other media it opens Reproductor with the
 * source, or falls back to the online viewer in explorador3. The remaining handlers toggle the top
 * bar's buttons, switch full screen and open a row's options.
 */
using READER.LocalResources;
using SQLite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using READER.View;
using READER.ViewModel;
using READER.Utils;

namespace READER
{
    /// <summary>
    /// Lógica de interacción para MainWindow.xaml
    /// </summary>
    public partial class MainWindow : System.Windows.Window, System.Windows.Forms.IMessageFilter
    {
        /// <summary>
        /// Deletes either the book given in bvm or every item in lista, then refreshes the view
        /// through comprobarElementos. The user is asked to confirm, with the item count, only when
        /// neither confirmar nor bvm is set. Cancelling leaves everything untouched.
        /// </summary>
        public async Task BorrarLibros(dynamic lista, BookViewModel bvm = null, Boolean confirmar = false)
        {
            bool continuar;
            if (!(continuar = confirmar || bvm != null) && MessageBox.Show(MainWindowRes.borrarConfir + " " + lista.Count, RecursosApp.nombreApp, MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK) // Eliminar los elementos seleccionados o el que indique parámetro
                continuar = true;

            if (continuar)
            {

                // A null list or a book passed in bvm means a single book.
                int total = (lista == null || bvm != null ? 1 : lista.Count);
                // The loop walks from the last index down to 0. If removing a book also removes it
                // from lista, the lower indices still point to the same items. When bvm is given,
                // total is 1, so the loop runs once with i = 0.
                for (int i = total - 1; i >= 0; i--) // De abajo a arriba
                {
                    // Each book has its own try/catch. An error shows its message and stack trace,
                    // and the loop goes on with the next book.
                    try
                    {
                        // On the first pass bvm may be the caller's book. Both branches set bvm
                        // back to null after deleting, so each later pass takes lista[i].
                        if (bvm == null)
                            bvm = lista[i];
                        Model.VO.BookRecordVO lib = bvm.Book; // Objeto del libro completo en la BBDD.

                        if (lib.Type == READER.Model.Utils.RECORD_TYPE.FINDAWAY)
                        {
                            // An audiobook's files live in a folder under App.multimediaCarpeta
                            // named after the record's Title, and the whole folder is deleted
                            // recursively.
                            String ruta = Path.Combine(App.multimediaCarpeta, lib.Title);

                            if (Directory.Exists(ruta))
                            {
                                try
                                {
                                    Directory.Delete(ruta, true);
                                }
                                catch (Exception)
                                {
                                    // A folder that cannot be deleted is appended, with a trailing
                                    // newline, to the carpetasBorrar setting and saved. The book
                                    // is still removed from the list and the database.
                                    Properties.Settings.Default.carpetasBorrar += ruta + "\n";
                                    Properties.Settings.Default.Save();
                                }
                            }

                            _viewModel.LibraryBooks.Remove(bvm);

                            // The stored Libro row is looked up from the view-model record, and
                            // that row is what gets deleted.
                            Libro lb = await Funciones.BuscarLibro(lib);
                            // Eliminar de la BBDD
                            await App.conexion.DeleteAsync(lb);
                            bvm = null; lib = null;
                        }
                        else
                        {

                            // The content URL is URL-decoded, and its first eight characters are
                            // dropped to leave the local file path that is tested with
                            // File.Exists.
                            string aux = HttpUtility.UrlDecode(lib.ContentURL);
                            aux = aux.Substring(8);
                            if (File.Exists(aux))
                            {
                                try
                                {
                                    File.Delete(aux);
                                }
                                catch (Exception)
                                {
                                    // As with folders, a file that cannot be deleted is saved,
                                    // newline-terminated, in ficherosBorrar.
                                    Properties.Settings.Default.ficherosBorrar += aux + "\n";
                                    Properties.Settings.Default.Save();
                                }
                            }

                            if (File.Exists(lib._thumbnailURL))
                                File.Delete(lib._thumbnailURL);

                            if (File.Exists(lib.AnnotationURL))
                                File.Delete(lib.AnnotationURL);
                            // Builds the path of the book's .acsm file in a temp subfolder next to
                            // it, keeping the name only up to its first dot. For example,
                            // "C:/lib/book.v2.epub" becomes "C:/lib/temp/book.acsm".
                            int slashIndex = aux.LastIndexOf('/');
                            String[] auxi = (aux.Substring(slashIndex + 1)).Split(new char[] { '.' });
                            aux = aux.Substring(0, slashIndex) + @"/temp/" + auxi[0] + ".acsm";
                            if (File.Exists(aux))
                                File.Delete(aux);

                            if (lib != null)
                            {
                                // Non-audiobook books leave the collection through
                                // ViewModel.RemoveBook rather than by a direct Remove.
                                this.ViewModel.RemoveBook(bvm);
                                lib = null;
                                bvm = null;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message + "\n" + ex.StackTrace);
                    }
                }
                comprobarElementos();
            }
        }

        /// <summary>
        /// Opens the player window with no media set.
        /// </summary>
        private void reproductor_Click(object sender, RoutedEventArgs e)
        {
            AbrirReproductor();
        }

        /// <summary>
        /// Runs each time explorador2 finishes a page. Loading about:blank only hides the progress
        /// bar, and the about:blank navigation made below also ends up here.
        /// </summary>
        async private void explorador2_DocumentCompleted(object sender, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e)
        {
            if (e.Url.AbsoluteUri != "about:blank")
            {
                if (urlNubeplayer.Contains("FINDAWAY"))
                {
                    // The player's scope is polled for up to 4 tries, waiting 2 seconds before
                    // each, so about 8 seconds at most. A try fails when the script result is null
                    // or when JSON.stringify gave the text "null".
                    int intentos = 0;
                    string listaArchivos = null;
                    while (intentos < 4)
                    {
                        await Task.Delay(2000);
                        listaArchivos = explorador2.Document.InvokeScript("eval", new object[] {
                                @"var appElement = document.querySelector('[ng-app=nubeplayer]');
                                var appScope = angular.element(appElement).scope();
                                var listaRepro = appScope.$$childHead.$$childHead.$ctrl.bookInstance.playlist;
                                JSON.stringify(listaRepro);"
                        }) as string;
                        
                        if (listaArchivos != null && !listaArchivos.StartsWith("null"))
                            break;

                        intentos++;
                    }

                    if (intentos == 4)
                    {
                        System.Windows.MessageBox.Show(SystemDialogRes.STR_DOWNLOADERROR_TITLE + ": audio", RecursosApp.nombreApp, MessageBoxButton.OK, MessageBoxImage.Warning);

                        // After a failed read, the first entry is dropped from the
                        // newline-separated audiosDescargar queue. Every entry ends with "\n". For
                        // example, "a\n" splits into ["a",""], which leaves one item and clears
                        // the setting. "a\nb\n" leaves two items, and the setting keeps "b\n".
                        List<string> audios = Properties.Settings.Default.audiosDescargar.Split(new char[] { '\n' }).ToList();
                        audios.RemoveAt(0);
                        if (audios.Count - 1 == 0) Properties.Settings.Default.audiosDescargar = "";
                        else
                        {
                            Properties.Settings.Default.audiosDescargar = Properties.Settings.Default.audiosDescargar.Substring(Properties.Settings.Default.audiosDescargar.IndexOf('\n') + 1);
                        }
                        Properties.Settings.Default.Save();
                        barraProgreso.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        // The metadata comes back as one '|'-joined string. Index 0 is the cover,
                        // then 1 title, 2 author, 3 published, 4 synopsis and 5 duration. These
                        // indices are used below.
                        String[] auxi = (explorador2.Document.InvokeScript("eval", new object[] {
                                @"var appElement = document.querySelector('[ng-app=nubeplayer]');
                                var appScope = angular.element(appElement).scope();
                                var cover = appScope.$$childHead.$$childHead.$ctrl.cover;
                                var titulo = appScope.$$childHead.$$childHead.$ctrl.metadata.title;
                                var autor = appScope.$$childHead.$$childHead.$ctrl.metadata.author;
                                var editorial = appScope.$$childHead.$$childHead.$ctrl.metadata.published;
                                var descripcion = appScope.$$childHead.$$childHead.$ctrl.metadata.synopsis;
                                var duracion = appScope.$$childHead.$$childHead.$ctrl.metadata.duration;
                                cover + '|' + titulo + '|' + autor + '|' + editorial + '|' + descripcion + '|' + duracion;"
                        }) as string).Split(new char[] { '|' });

                        barraProgreso.Visibility = Visibility.Collapsed;
                        
                        iconoNotificacion.BalloonTipTitle = SystemDialogRes.descargaEnCurso;
                        iconoNotificacion.BalloonTipText = auxi[1];
                        iconoNotificacion.Visible = true;
                        iconoNotificacion.ShowBalloonTip(1000);
                        
                        String caratula = auxi[0];
                        System.Web.Script.Serialization.JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();
                        // The playlist JSON is deserialized into ArchivoFindaway items. The same
                        // JSON text is also saved unchanged as Capitulos.json.
                        List<ArchivoFindaway> lista = js.Deserialize<List<ArchivoFindaway>>(listaArchivos);

                        String nombre = Funciones.CleanFileName(auxi[1]);
                        // The book folder is named after the cleaned title and marked hidden and
                        // system. The same cleaned title becomes the database Titulo used in the
                        // duplicate check below.
                        String tit = Path.Combine(App.multimediaCarpeta, nombre);
                        if (!Directory.Exists(tit))
                        {
                            DirectoryInfo di = Directory.CreateDirectory(tit);
                            di.Attributes |= FileAttributes.Hidden | FileAttributes.System;
                        }

                        String info = Path.Combine(tit, "Capitulos.json");
                        if (File.Exists(info)) File.Delete(info);
                        File.WriteAllText(info, listaArchivos);
                        File.SetAttributes(info, File.GetAttributes(info) | FileAttributes.System | FileAttributes.Hidden);

                        // The cover is downloaded only when the page gives one that is not
                        // default_cover.png and caratula.png is not already complete.
                        if (!string.IsNullOrEmpty(caratula) && !caratula.EndsWith("default_cover.png"))
                        {
                            String cara = Path.Combine(tit, "caratula.png");
                            if (!Funciones.FicheroCompleto(cara))
                            {
                                Funciones.DescargarLibroSimple(caratula, cara, true, false);
                                File.SetAttributes(cara, File.GetAttributes(cara) | FileAttributes.System | FileAttributes.Hidden);
                            }
                        }

                        // Reads the value of the first query parameter whose name starts with
                        // "checkout". For example, "...?x=1&checkoutId=42" yields "42".
                        String checkoutId = (urlNubeplayer.Split(new char[] { '?' })[1].Split(new char[] { '&' })).FirstOrDefault(x => x.StartsWith("checkout")).Split(new char[] { '=' })[1];
                        String autor = auxi[2];

                        // An existing audiobook record with the same cleaned title and author is
                        // reused, so reopening a book adds no second row.
                        findaway = (await App.conexion.Table<Libro>().Where(x => x.Tipo == READER.Model.Utils.RECORD_TYPE.FINDAWAY && x.Titulo == nombre && x.Autor == autor).FirstOrDefaultAsync());

                        if (findaway == null) {

                            // Chapter and part numbers are joined with trailing dashes and stored
                            // as "chapters|parts". For two tracks of chapters 1 and 2 in part 1,
                            // this gives "1-2-|1-1-".
                            String capis = "";
                            String partes = "";
                            foreach (ArchivoFindaway l in lista)
                            {
                                capis += l.chapter_number + "-";
                                partes += l.part_number + "-";
                            }
                            DateTime fechaExpi = new DateTime();
                            // If fechaExpiracion does not parse, the expiry keeps DateTime's
                            // default value.
                            DateTime.TryParse(fechaExpiracion, out fechaExpi);

                            findaway = new Libro
                            {
                                Titulo = nombre,
                                Autor = autor,
                                Editorial = auxi[3],
                                Descripcion = auxi[4],
                                Capitulo = 1,
                                Posicion = 0,
                                Duracion = auxi[5],
                                URL = tit,
                                Tipo = READER.Model.Utils.RECORD_TYPE.FINDAWAY,
                                Fecha = DateTime.Now,
                                UltimaLectura = DateTime.Now,
                                FechaExpiracion = fechaExpi,
                                FulfillmentID = null,
                                ResourceID = null,
                                CheckoutID = checkoutId,
                                OperatorURL = null,
                                URL_OTK = urlNubeplayer,
                                NumCapitulos = lista.Count,
                                Completo = false,
                                DRM = false,
                                PartesCapitulos = capis + "|" + partes
                            };
                            await App.conexion.InsertAsync(findaway);
                        }

                        // The worker receives the playlist whether the record was just inserted or
                        // already existed.
                        secundarioFindaway.RunWorkerAsync(lista);
                    }
                }
                else
                {
                    // For other media, a one-shot timer at Send priority waits 1.5 seconds before
                    // reading the page. Its Tick handler stops the timer before doing anything
                    // else.
                    DispatcherTimer dt = new DispatcherTimer(DispatcherPriority.Send);
                    dt.Tick += (s, b) =>
                    {
                        dt.Stop();
                        // The script returns the src of the first video element. If the page has
                        // no video, it returns the src of the first audio element.
                        var url = explorador2.Document.InvokeScript("eval",
                        new object[] { @"(function() { 
                           var url;
                           var ele = document.getElementsByTagName('video');
                           if(ele.length > 0) url = ele[0].src;
                           else url = document.getElementsByTagName('audio')[0].src;                                      
                           return url;
                        })()" });

                        // Blanking explorador2 frees the hidden page. The resulting
                        // DocumentCompleted for about:blank hides the progress bar.
                        explorador2.Url = new Uri("about:blank");

                        if (!string.IsNullOrEmpty(url as string))
                        {
                            Reproductor repro = AbrirReproductor();
                            repro.repro.URL = url as string;
                            barraProgreso.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            // With no playable source found, the page is shown in the visible
                            // online viewer instead.
                            AbrirNubeplayer();
                        }
                    };
                    dt.Interval = TimeSpan.FromMilliseconds(1500);
                    dt.Start();
                }
            }
            else barraProgreso.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Sets the title text to the uppercase Findaway name. OcultarBarra compares against that
        /// text to pick its branch, so this must happen before OcultarBarra is called.
        /// </summary>
        private void AbrirNubeplayer()
        {
            visorEnLinea = true;
            titulo.Text = Recursos.findaway.ToUpperInvariant();
            AbrirExplorador3(urlNubeplayer);
            pantCompleta.Visibility = Visibility.Visible;
            OcultarBarra();
        }

        private void AbrirExplorador3(string url)
        {
            // Sets the main browser's location hash to "#5" before explorador3 is shown in place
            // of contenedor.
            explorador.Document.InvokeScript("eval", new object[] { "location.hash='#5'" });
            contenedor3.Visibility = Visibility.Visible;
            contenedor.Visibility = Visibility.Collapsed;
            explorador3.Navigate(url);
            // The current section is pushed onto pila before navigating away.
            pila.Add(seccion);
            // ES_CONTINUOUS with ES_DISPLAY_REQUIRED keeps the display from turning off while the
            // online viewer is open.
            App.SetThreadExecutionState(App.EXECUTION_STATE.ES_CONTINUOUS | App.EXECUTION_STATE.ES_DISPLAY_REQUIRED);
        }

        /// <summary>
        /// Picks the first case that holds: show a hidden top bar, else re-show the buttons if the
        /// catalogue is hidden, else hide the buttons while in the Findaway viewer, else hide the
        /// whole bar.
        /// </summary>
        private void OcultarBarra()
        {
            if (barraSuperior.Visibility == Visibility.Collapsed)
                barraSuperior.Visibility = Visibility.Visible;
            else if (catalogo.Visibility == Visibility.Collapsed) OcultarBotones(Visibility.Visible);
            else if (titulo.Text == Recursos.findaway.ToUpperInvariant()) OcultarBotones(Visibility.Collapsed);
            else barraSuperior.Visibility = Visibility.Collapsed;
        }

        public void OcultarBotones(Visibility visi)
        {
            catalogo.Visibility = visi;
            cuenta.Visibility = visi;
            prestamos.Visibility = visi;
            reservas.Visibility = visi;
            descargas.Visibility = visi;
            // The history and statistics buttons are only changed when their features are enabled
            // in settings.
            if (READER.Properties.Settings.Default.historialHabilitado) historial.Visibility = visi;
            if (READER.Properties.Settings.Default.estadisticasHabilitadas) estadisticas.Visibility = visi;
        }

        /// <summary>
        /// Toggles full screen and swaps the button icon to match the new state.
        /// </summary>
        private void pantallaCompleta_Click(object sender, RoutedEventArgs e)
        {
            if (FullScreenHelper.IsFullScreen)
            {
                FullScreenHelper.ExitFullScreen();
                iconoPantalla.Source = new BitmapImage(new Uri("Assets/pantCompleta.png", UriKind.Relative));
            }
            else
            {
                FullScreenHelper.EnterFullScreen();
                iconoPantalla.Source = new BitmapImage(new Uri("Assets/salirPantCompleta.png", UriKind.Relative));
            }
        }

        /// <summary>
        /// Escape only leaves full screen and never enters it.
        /// </summary>
        private void AppWindow_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                if (FullScreenHelper.IsFullScreen)
                {
                    FullScreenHelper.ExitFullScreen();
                }
            }
        }

        /// <summary>
        /// Selects the list row whose button was clicked, using the button's DataContext. It then
        /// calls mouse_event with the current screen cursor position.
        /// </summary>
        private void opciones_Click(object sender, RoutedEventArgs e)
        {
            BookViewModel vm = (sender as System.Windows.Controls.Button).DataContext as BookViewModel;
            listView.SelectedItem = vm;
            int x = System.Windows.Forms.Cursor.Position.X;
            int y = System.Windows.Forms.Cursor.Position.Y;
            mouse_event(24, x, y, 0, 0);
        }
    }
}
