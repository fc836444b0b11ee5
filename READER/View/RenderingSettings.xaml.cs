using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using READER.ViewModel;
using READER.Utils;
using READER.Model.Utils;
using READER.Model;

namespace READER.View
{
    /// <summary>
    /// This class is the the control for the user control RenderingSettings.xaml
    /// </summary>
    public partial class RenderingSettings : UserControl
    {
        public bool esPDF;
        public bool esEPUB3;
        private Libro libro;
        /// <summary>
        /// Brush for the selected buttons
        /// </summary>
        private SolidColorBrush brocha = Funciones.BrochaConColor(RecursosApp.color3);

        /// <summary>
        /// Brush for the normal buttons
        /// </summary>
        private SolidColorBrush brocha1 = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#D5D5D5"));

        /// <summary>
        /// List with the system fonts
        /// </summary>
        private List<String> fuentes = null;
        /// <summary>
        /// List with the system fonts names to translate
        /// </summary>
        private List<String> fuentesTexto = Recursos.FuentesTexto.Split('|').ToList();

        /// <summary>
        /// Reading mode
        /// </summary>
        private static String modo;

        /// <summary>
        /// Line height (percentage)
        /// </summary>
        private static String interlineado;

        /// <summary>
        /// Font type
        /// </summary>
        private static String fuente;

        /// <summary>
        /// WebBrowser for the reading
        /// </summary>
        private WebBrowser explorador = null;

        private int margenes = -1;

        private int[] valores = { 10, 12, 2, 12 };

        /// <summary>
        /// Constructor
        /// </summary>
        public RenderingSettings()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// This method checks the brightness level and set it to the bar
        /// </summary>
        private void comprobarBrillo()
        {
            int valorActual = Brillo.GetBrightness();
            int indice = System.Array.IndexOf(App.niveles, (byte)valorActual);
            // A brightness not found among the levels falls back to index 1.
            if (indice < 0) indice = 1;
            this.brillo.Value = indice;
        }

        /// <summary>
        /// This method is called when the user control is loaded
        /// </summary>
        /// <param name="sender">Where the event came from</param>
        /// <param name="e">Event's information</param>
        private async void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control is re-shown; a book already set means
            // setup is done and only the handlers removed in Unloaded are attached again.
            if (this.libro != null)
            {
                if (!this.esPDF)
                {
                    this.ComboFuentes.SelectionChanged += this.ComboFuentes_SelectionChanged;
                    this.BarraInterlineado.ValueChanged += this.BarraInterlineado_ValueChanged;
                    this.TamanoLetra.ValueChanged += this.TamanoLetra_ValueChanged;
                }
                else this.opcionesPDF.SelectionChanged += this.opcionesPDF_SelectionChanged;
                if (App.niveles != null) this.brillo.ValueChanged += this.brillo_ValueChanged;
                return;
            }
            //buscar este libro
            this.libro = await Funciones.BuscarLibro(MainDataProxy.Instance.MainReaderDataProxy.ReaderVO.CurrentBook);
            if (this.libro == null)
            {
                BookViewModel lib = new BookViewModel(MainDataProxy.Instance.MainReaderDataProxy.ReaderVO.CurrentBook);
                // A book not yet in the database is inserted here so later updates always have a
                // row to save into.
                this.libro = await Funciones.InsertarLibro(lib);
            }
            //comprobar el tipo de libro
            if(MainWindow.Instance.ReadingView == null) return;
            this.esPDF = MainWindow.Instance.ReadingView.IsPDF;
            this.esEPUB3 = MainWindow.Instance.ReadingView._readerDataProxy.ReaderVO.IsReadiumBased;
            //si es electronico o simple, mostrar las opciones pertinentes
            if (!esPDF)
            {
                //modo de lectura
                modo = libro.Modo != null ? libro.Modo : Properties.Settings.Default.modo; 
                // Any mode other than "white" or "black", including an unknown one, is shown as
                // sepia.
                if (modo == "white") this.Normal.BorderBrush = this.brocha;
                else if (modo == "black") this.Noche.BorderBrush = this.brocha;
                else this.Sepia.BorderBrush = this.brocha;
                //interlineado
                interlineado = libro.Interlineado != null ? libro.Interlineado : Properties.Settings.Default.interlineado;
                // Stored line height is a percent 50, 100 or 150; (p - 50) / 50 maps it to slider
                // ticks 0, 1, 2, for example 150 gives (150 - 50) / 50 = 2. A stored value outside
                // these three lands off the ticks and is snapped by the slider.
                double inter = (double.Parse(interlineado) - 50) / 50;
                this.BarraInterlineado.Value = inter;
                fuente = libro.Fuente != null ? libro.Fuente : Properties.Settings.Default.fuente;
                
                //margenes
                int margen = libro.Margenes.HasValue ? libro.Margenes.Value : Properties.Settings.Default.margenes;
                // Margins are applied by simulating a click, which runs RadioButton_Click and so
                // also pushes them to the renderer and saves them when the book has no value yet.
                // Any value other than 0 or 1 falls to large.
                if (margen == 0) Funciones.PerformClick(this.peque);
                else if (margen == 1) Funciones.PerformClick(this.normal);
                else Funciones.PerformClick(this.grande);
                
                //si es epub3
                if (esEPUB3)
                {
                    fuentes = Recursos.FuentesSistema.Split('|').ToList();
                    // "default" stands for the first system font in the list, so the combo has a
                    // real entry to select.
                    if (fuente == "default") fuente = fuentes[0];
                    this.ComboFuentes.ItemsSource = fuentes;
                    // IndexOf gives -1 for a font not in the list, which leaves the combo with no
                    // selection.
                    this.ComboFuentes.SelectedIndex = fuentes.IndexOf(fuente); 
                    //obtener el explorador web
                    this.explorador = MainDataProxy.Instance.MainReaderDataProxy.ReaderVO.CurrentBook.Webview as WebBrowser;
                    this.explorador.PreviewKeyDown += Explorador_PreviewKeyDown;
                    //mostrar fila "Vista de dos páginas", y ver si mantiene el modo o no
                    this.VistaDosPaginas.Visibility = System.Windows.Visibility.Visible;
                    bool dosPaginas = libro.VistaDosPaginas.HasValue ? libro.VistaDosPaginas.Value : READER.Properties.Settings.Default.vistaDosPaginas;
                    // Set only when different, so the stored value is applied without touching an
                    // already matching box.
                    if (dosPaginas != VistaDosPaginas.IsChecked) VistaDosPaginas.IsChecked = dosPaginas;
                    //hacer los cambios pertinentes en el libro
                    CambiarColor((modo == "sepia" ? Recursos.ResourceManager.GetString("sepia") : modo), (modo == "black" ? "white" : "black"));
                    CambiarInterlineado(interlineado + "%");
                    CambiarFuente(fuente);
                }
                else //si es epub legacy
                {
                    fuentes = Recursos.Fuentes.Split('|').ToList();
                    this.ComboFuentes.ItemsSource = fuentes;
                    // In legacy books the stored font is the untranslated name, so it is looked up
                    // in fuentesTexto, whose positions match the display list fuentes.
                    this.ComboFuentes.SelectedIndex = this.fuentesTexto.IndexOf(fuente); 
                    CambiarCSS();
                }
                //añadir event handlers para los comboboxes, sliders...
                this.ComboFuentes.SelectionChanged += this.ComboFuentes_SelectionChanged;
                this.BarraInterlineado.ValueChanged += this.BarraInterlineado_ValueChanged;
                // The font size is set before its handler is attached for the same reason; the
                // slider range 1 to 5 is later shifted to 0-based TEXT_SIZE.
                this.TamanoLetra.Value = libro.TamanoLetra != null ? int.Parse(libro.TamanoLetra) : Properties.Settings.Default.tamanoLetra;
                this.TamanoLetra.ValueChanged += this.TamanoLetra_ValueChanged;
                // Hidden instead of Collapsed keeps the grid rows at their size, so the layout
                // does not shift between book types.
                this.opcionesPDF.Visibility = System.Windows.Visibility.Hidden;
                this.etiquetaPDF.Visibility = System.Windows.Visibility.Hidden;                
            }
            else //si es electrónico, mostrar las opciones de PDF
            {
                //ocultar opciones de epub
                this.textoFuente.Visibility = System.Windows.Visibility.Hidden;
                this.ComboFuentes.Visibility = System.Windows.Visibility.Hidden;
                this.textoInterlineado.Visibility = System.Windows.Visibility.Hidden;
                this.BarraInterlineado.Visibility = System.Windows.Visibility.Hidden;
                this.textoFondo.Visibility = System.Windows.Visibility.Hidden;
                this.botonesFondo.Visibility = System.Windows.Visibility.Hidden;
                this.valoresInterlineado.Visibility = System.Windows.Visibility.Hidden;
                this.mostrarNumeros.Visibility = System.Windows.Visibility.Hidden;
                this.etiquetaTamano.Visibility = System.Windows.Visibility.Hidden;
                this.TamanoLetra.Visibility = System.Windows.Visibility.Hidden;
                this.margen.Visibility = System.Windows.Visibility.Hidden;
                this.valoresMargen.Visibility = System.Windows.Visibility.Hidden;
                //mostrar las opciones de PDF
                foreach (var i in this.opcionesPDF.Items) //quitar barras bajas de los nombres
                {
                    (i as ComboBoxItem).Content = ((i as ComboBoxItem).Content as String).Replace("_", "");
                }
                // The saved index is set before the handler is attached, so opening the panel does
                // not re-apply or re-save the view option.
                this.opcionesPDF.SelectedIndex =  libro.OpcionesPDF != null ? int.Parse(libro.OpcionesPDF) : Properties.Settings.Default.opcionesPDF;
                this.opcionesPDF.SelectionChanged += this.opcionesPDF_SelectionChanged;
            }
            if (App.niveles == null)
            {
                this.brillo.Visibility = System.Windows.Visibility.Hidden;
                this.etiquetaBrillo.Visibility = System.Windows.Visibility.Hidden;
            }
            else //añadir los controles del brillo y comprobarlo
            {
                // The slider has one tick per entry in App.niveles, so its value is used directly
                // as an index into that array.
                this.brillo.Maximum = App.niveles.Length - 1;
                this.brillo.UpdateLayout();
                this.comprobarBrillo();
                this.brillo.ValueChanged += this.brillo_ValueChanged;
            }
                 
        }

        /// <summary>
        /// En epub 3, deshabilitar ctrl+c para evitar coger el texto
        /// </summary>
        /// <param name="sender">Where the event came from</param>
        /// <param name="e">Event's information</param>
        private void Explorador_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.C && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// This method is called when the user changes the reading mode between: normal, night or sepia
        /// </summary>
        /// <param name="sender">Where the event came from</param>
        /// <param name="e">Event's information</param>
        private async void Modo_Click(object sender, RoutedEventArgs e)
        {
            String aux;
            if (sender == this.Normal)
            {
                Normal.BorderBrush = this.brocha;
                Noche.BorderBrush = this.brocha1;
                Sepia.BorderBrush = this.brocha1;
                aux = "white";
                //mirar si es epub3 y cambiar color
                if(this.esEPUB3) this.CambiarColor("white", "black");
            }
            else if (sender == this.Noche)
            {
                Noche.BorderBrush = this.brocha;
                Normal.BorderBrush = this.brocha1;
                Sepia.BorderBrush = this.brocha1;
                aux = "black";
                //mirar si es epub3 y cambiar color
                if (this.esEPUB3) this.CambiarColor("black", "white");
            }
            else
            {
                Sepia.BorderBrush = this.brocha;
                Normal.BorderBrush = this.brocha1;
                Noche.BorderBrush = this.brocha1;
                aux = "sepia";
                //mirar si es epub3 y cambiar color
                 if (this.esEPUB3) this.CambiarColor(Recursos.ResourceManager.GetString("sepia"), "black");
            }
            //actualizar valor en la BD
            if (modo != aux)
            {
                modo = aux;
                if (!this.esEPUB3) CambiarCSS(); //cambiar color en epub2 (en epub3 se cambia en el método anterior)
                if (libro.Modo != aux) { 
                    libro.Modo = aux;
                    await App.conexion.UpdateAsync(libro);
                }
            }                
        }

        /// <summary>
        /// Change the background and the letter color for Epub 3
        /// </summary>
        /// <param name="fondo">Background color</param>
        /// <param name="colorLetra">Letter color</param>
        private void CambiarColor(String fondo, String colorLetra = "black")
        {
            try
            {
                // Colors are inserted inside a JSON string within a JavaScript string, so they
                // must not contain quotes.
                String code = "ReadiumSDK.reader.setBookStyles(JSON.parse('[{\"selector\": \"body\", \"declarations\": { \"backgroundColor\": \"" + fondo + "\", \"color\": \"" + colorLetra + "\"}}]'))";
                this.explorador.InvokeScript("eval", "(function() {" + code + "})()");
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Change the font type for Epub 3
        /// </summary>
        /// <param name="tipoLetra">Font type</param>
        private void CambiarFuente(String tipoLetra)
        {
            // "original" maps to an empty font-family so the book's own fonts apply again instead
            // of an override.
            if (tipoLetra.ToLowerInvariant() == "original") tipoLetra = "";
            try
            {
                String code = @"var bookStyles = [
                    {
                        selector: 'p, span, h1, h2, h3, h4, h5, h6, li, blockquote, td, pre',
			            declarations:
                                {
                                    'font-family': '" + tipoLetra + @"'
                        }
                    }
	            ];
                ReadiumSDK.reader.setBookStyles(bookStyles);
                ReadiumSDK.reader.getCurrentView().applyStyles(); ";               
                this.explorador.InvokeScript("eval", "(function() {" + code + "})()");
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Change the text line height for Epub 3
        /// </summary>
        /// <param name="inter">Line height (percentage)</param>
        private void CambiarInterlineado(String inter)
        {
            //convertir el porcentaje a un factor (100% = 1)
            double factor = int.Parse(inter.Substring(0, inter.Length-1)) / 100d;
            // The factor is computed before the "100%" check, so at 100% the
            // data-original-line-height values are still multiplied by 1 and left as they are,
            // while the empty declaration clears the line-height override.
            if (inter == "100%") inter = "";
            try
            {
                String code = @"
                    var etiquetas = ['p', 'span', 'h1', 'h2', 'h3', 'h4', 'h5', 'h6', 'li', 'blockquote', 'td', 'pre' ];
                    for(var i = 0; i< etiquetas.length; i++)
                    {
	                    var lista = document.getElementsByTagName(etiquetas[i]);
	                    for(var j = 0; j< lista.length ; j++)
	                    {
		                    if(lista[j].hasAttribute('data-original-line-height'))
		                    {
			                    var original = lista[j].getAttribute('data-original-line-height');
			                    lista[j].setAttribute('data-original-line-height', original * " + factor.ToString(System.Globalization.CultureInfo.InvariantCulture) + @");
		                    }
	                    }                   
                    }

                    var bookStyles = [
                        {
                            selector: 'p, span, h1, h2, h3, h4, h5, h6, li, blockquote, td, pre',
                            declarations:
                            {
                                'line-height': '" + inter + @"'
                            }
                        }
                    ];
                    ReadiumSDK.reader.setBookStyles(bookStyles);
                    ReadiumSDK.reader.getCurrentView().applyStyles();";
                this.explorador.InvokeScript("eval", "(function() {" + code + "})()");
            }
            catch (Exception) { }
        }

        /// <summary>
        /// This method is called when the user changes the font type
        /// </summary>
        /// <param name="sender">Where the event came from</param>
        /// <param name="e">Event's information</param>
        private async void ComboFuentes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            String aux;
            // For legacy books the display index is turned back into the untranslated name,
            // relying on FuentesTexto and Fuentes having the same order and length.
            if(!esEPUB3) aux = Recursos.FuentesTexto.Split('|')[this.ComboFuentes.SelectedIndex];
            else aux = this.ComboFuentes.SelectedItem as String;
            if(fuente != aux)
            {
                fuente = aux;
                if (!esEPUB3) CambiarCSS();
                else CambiarFuente(aux);
                if (libro.Fuente != aux)
                {
                    libro.Fuente = aux;
                    await App.conexion.UpdateAsync(libro);
                }
            }
        }

        
        

        /// <summary>
        /// This method is called when the user changes the line height
        /// </summary>
        /// <param name="sender">Where the event came from</param>
        /// <param name="e">Event's information</param>
        private async void BarraInterlineado_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Inverse of the load mapping: tick 0, 1, 2 becomes "50", "100", "150". The string
            // form must match what load parses and what CambiarCSS concatenates, so the format
            // must stay a plain integer.
            String aux = (BarraInterlineado.Value * 50 + 50).ToString();
            if (interlineado != aux)
            {
                interlineado = aux;
                if (!esEPUB3) CambiarCSS();
                else CambiarInterlineado(interlineado + "%");
                if (libro.Interlineado != aux)
                {
                    libro.Interlineado = aux;
                    await App.conexion.UpdateAsync(libro);
                }
                       
            }
        }

        /// <summary>
        /// Change the CSS for Epub 2
        /// </summary>
        private void CambiarCSS()
        {
            // The legacy renderer gets mode, font and line height joined as one media type string,
            // so all three statics must be set before this runs.
            RMSDK_API.reader_setCSSMediaType(MainDataProxy.Instance.MainReaderDataProxy.ReaderVO.Handle, modo + fuente + interlineado);
            MainDataProxy.Instance.MainReaderDataProxy.ContentChanged();
        }

        /// <summary>
        /// This method is called when the user changes the PDF options
        /// </summary>
        /// <param name="sender">Where the event came from</param>
        /// <param name="e">Event's information</param>
        private async void opcionesPDF_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            String aux = this.opcionesPDF.SelectedIndex + "";
            switch (this.opcionesPDF.SelectedIndex)
            {
                case 0: //Fit page
                    Funciones.PerformClick(MainWindow.Instance.ReadingView.FitPage);
                    break;
                case 1: //Fit width
                    Funciones.PerformClick(MainWindow.Instance.ReadingView.FitWidth);
                    break;
                case 2: //Actual size
                    Funciones.PerformClick(MainWindow.Instance.ReadingView.ActualSize);
                    break;
                case 3: //1.5x zoom
                    Funciones.PerformClick(MainWindow.Instance.ReadingView.Zoom1_5);
                    break;
                case 4: //2x
                    Funciones.PerformClick(MainWindow.Instance.ReadingView.Zoom2);
                    break;
                case 5: //4x
                    Funciones.PerformClick(MainWindow.Instance.ReadingView.Zoom4);
                    break;
            }
            if(libro.OpcionesPDF != aux)
            {                
                libro.OpcionesPDF = aux;
                await App.conexion.UpdateAsync(libro);
            }
        }

        /// <summary>
        /// This method is called when the user selects a radio button
        /// </summary>
        /// <param name="sender">Where the event came from</param>
        /// <param name="e">Event's information</param>
        private async void RadioButton_Click(object sender, RoutedEventArgs e)
        {           
            // Radio buttons in one group can be unchecked by a programmatic click path; forcing
            // IsChecked keeps the shown choice in step with margenes.
            if (!(sender as RadioButton).IsChecked.Value)(sender as RadioButton).IsChecked = true;
            if (sender == this.peque)
            {
                // margenes starts at -1, so the first click during load always applies the
                // margins, while repeated clicks on the same option are ignored.
                if (this.margenes == 0) return;
                this.margenes = 0;
            }
            else if (sender == this.normal)
            {
                if (this.margenes == 1) return;
                this.margenes = 1;
            }
            else
            {
                if (this.margenes == 2) return;
                this.margenes = 2;
            }
            // Each margin step adds 20 to the second and fourth values only: small adds 0, normal
            // 20, large 40, so with valores {10, 12, 2, 12} large sends 10, 52, 2, 52.
            int sumar = this.margenes * 20;
            RMSDK_API.reader_setMargins(MainDataProxy.Instance.MainReaderDataProxy.ReaderVO.Handle, valores[0], valores[1] + sumar, valores[2], valores[3] + sumar);
            MainDataProxy.Instance.MainReaderDataProxy.ContentChanged();
            //guardar margen en la BD
            if (!libro.Margenes.HasValue || libro.Margenes.Value != this.margenes)
            {
                libro.Margenes = this.margenes;
                await App.conexion.UpdateAsync(libro);
            }          
            
        }

        /// <summary>
        /// This method is called when the user control is unloaded
        /// </summary>
        /// <param name="sender">Where the event came from</param>
        /// <param name="e">Event's information</param>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            //quitar event handlers
            if (!this.esPDF)
            {
                // Handlers are removed in the same split as they were added in Loaded, by book
                // type and by whether brightness levels exist.
                this.ComboFuentes.SelectionChanged -= this.ComboFuentes_SelectionChanged;
                this.BarraInterlineado.ValueChanged -= this.BarraInterlineado_ValueChanged;
                this.TamanoLetra.ValueChanged -= this.TamanoLetra_ValueChanged;
            }
            else this.opcionesPDF.SelectionChanged -= this.opcionesPDF_SelectionChanged;
            if (App.niveles != null) this.brillo.ValueChanged -= this.brillo_ValueChanged;
        }

        /// <summary>
        /// This method is called when the user changes the text font size
        /// </summary>
        /// <param name="sender">Where the event came from</param>
        /// <param name="e">Event's information</param>
        private async void TamanoLetra_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Slider value 1..5 becomes the enum member 0..4 by name or number through Enum.Parse;
            // the size is saved only when it differs from the current view size.
            TEXT_SIZE tamano = (TEXT_SIZE) Enum.Parse(typeof(TEXT_SIZE), (TamanoLetra.Value - 1)+"");
            if (MainWindow.Instance.ReadingView.ViewModel.FontSize != tamano)
            {
                MainWindow.Instance.ReadingView.ViewModel.FontSize = tamano;
                this.libro.TamanoLetra = this.TamanoLetra.Value + "";
                await App.conexion.UpdateAsync(this.libro);
            }
        }

        /// <summary>
        /// This method is called when the user changes the two-page view
        /// </summary>
        /// <param name="sender">Where the event came from</param>
        /// <param name="e">Event's information</param>
        private async void VistaDosPaginas_Click(object sender, RoutedEventArgs e)
        {
            this.libro.VistaDosPaginas = this.VistaDosPaginas.IsChecked.Value;
            await App.conexion.UpdateAsync(this.libro);
        }

        /// <summary>
        /// This method is called when the user changes the brightness
        /// </summary>
        /// <param name="sender">Where the event came from</param>
        /// <param name="e">Event's information</param>
        private void brillo_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider is snapped to whole ticks, so the value converts to a valid index from 0
            // to App.niveles.Length - 1.
            Brillo.SetBrightness((byte)(App.niveles[System.Convert.ToInt32(this.brillo.Value)]));
        }
    }
}
