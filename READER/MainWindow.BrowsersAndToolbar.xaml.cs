/*
 * Handles the main window's embedded web browsers, toolbar buttons, statistics panel and section
 * navigation. A WinForms browser, explorador, shows the library site. When a gallery page loads,
 * its images are downloaded page by page into a separate viewer window, visor. A second browser,
 * explorador3, hosts the online reader and has its page adjusted once it finishes loading. Toolbar
 * handlers mostly pass their work on to ReadingView and viewDevices. Section buttons share the
 * fields seccion, pila and volviendo_atras, which keep the highlighted section and a back stack
 * that volverMenu_Click unwinds. The descargando flag stops the progress bar from being hidden
 * while a gallery capture is running.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media;
using READER.Properties;
using READER.Utils;
using READER.ViewModel;
using Button = System.Windows.Controls.Button;
using MessageBox = System.Windows.MessageBox;

namespace READER
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, IMessageFilter
    {
        /// <summary>
        /// Runs after each library page load. On the first visit it builds the session cookies, and
        /// on gallery URLs that contain both gid= and pid= it runs one step of the image-capture
        /// loop. Each step reads the gallery counter and downloads any images not seen before. It
        /// then either clicks the right arrow so the gallery moves on, or ends the capture through
        /// MostrarNavegador.
        /// </summary>
        private void explorador_DocumentCompleted(Object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // DocumentCompleted can fire once per frame, so the handler acts only when the whole
            // document reports Complete.
            if (explorador.ReadyState == WebBrowserReadyState.Complete)
            {
                // This branch runs at most once per session, because App.primeraVez is cleared
                // inside it.
                if (App.primeraVez && e.Url.AbsoluteUri.StartsWith(Settings.Default.urlBiblioteca))
                {
                    if (App.galleta == null)
                    {
                        // The global cookies are first read for the URL with a trailing slash. If
                        // no JSESSIONID cookie is found there, they are read again for the bare
                        // URL.
                        string cookies = Funciones.ObtenerCookiesGlobales(Settings.Default.urlBiblioteca + "/");
                        if (!cookies.Contains("JSESSIONID")) cookies = Funciones.ObtenerCookiesGlobales(Settings.Default.urlBiblioteca);
                        CookieContainer myContainer = new CookieContainer();
                        // CookieContainer.SetCookies expects a comma-separated cookie header, so
                        // the semicolon-separated string is converted before parsing.
                        myContainer.SetCookies(new Uri(Settings.Default.urlBiblioteca), cookies.Replace(";", ","));
                        App.galleta = myContainer.GetCookies(new Uri(Settings.Default.urlBiblioteca));
                    }
                    App.primeraVez = false;
                }
                else if (e.Url.AbsoluteUri.Contains("gid=") && e.Url.AbsoluteUri.Contains("pid="))
                {
                    try
                    {
                        // While capturing, the browser is hidden and the window disabled so that
                        // user clicks cannot disturb the gallery. Every exit path goes through
                        // MostrarNavegador, which undoes all three settings.
                        descargando = true;
                        explorador.Visible = false;
                        this.IsEnabled = false;
                        // The counter text is split on '/', so "3 / 12" gives "3 " and " 12", and
                        // both parts are trimmed wherever they are compared. If the counter
                        // element is missing, indexing throws and the catch below restores the
                        // browser.
                        String[] pagActual = Funciones.GetElementsByClassName(explorador.Document, "div", "pswp__counter", false)[0].InnerText.Split('/');
                        var listaImg = Funciones.GetElementsByClassName(explorador.Document, "img", "pswp__img", false); // find the image
                        // Reaching the last page, such as "12 / 12", with images already collected
                        // ends the capture and closes only the gallery overlay.
                        if (pagActual[0].Trim() == pagActual[1].Trim() && listaImagenes != null && listaImagenes.Count > 0) MostrarNavegador(true);
                        else
                        {
                            // Only image sources not already in listaImagenes are kept, so an
                            // image still present after moving to the next page is not downloaded
                            // twice.
                            List<String> lista1 = listaImg.Where(p => !listaImagenes.Contains(p.GetAttribute("src"))).Select(p => p.GetAttribute("src")).ToList<String>();
                            if (listaImagenes.Count == 0 && lista1.Count > 2)
                            {
                                // Example: on the first pass, ["a","b","c"] becomes ["b","a","c"].
                                // The swap happens only when nothing has been collected yet and
                                // more than two new sources were found.
                                String aux = lista1[0]; // Descartar error de carga de dos imagenes al principio
                                lista1[0] = lista1[1];
                                lista1[1] = aux;
                            }
                            listaImagenes.AddRange(lista1);
                            if (pagActual[0].Trim() == "1" && lista1.Count == 0) MostrarNavegador(false); // Mostrar navegador al restaurar marca de páginas
                            else if (lista1.Count == 0)
                            {
                                // With no new images, the total from the counter decides what
                                // happens next. If it matches the number of sources collected, the
                                // capture ends; otherwise the arrow is clicked to try the next
                                // page.
                                if (int.Parse(pagActual[1].Trim()) == listaImagenes.Count) MostrarNavegador(true);
                                else Funciones.GetElementsByClassName(explorador.Document, "button", "pswp__button pswp__button--arrow--right", false)[0].InvokeMember("click");
                            }
                            else
                            {
                                List<String> lista2 = new List<String>(); // Descargar imágenes
                                foreach (String s in lista1)
                                {
                                    // A null result from DescargarImagen counts as a failed
                                    // download, and that file is left out of lista2.
                                    string url = DescargarImagen(s, App.rutaTemporal);
                                    if (url != null) lista2.Add(url);
                                }
                                // If even one image fails, the counts differ, so the capture stops
                                // and the viewer is closed.
                                if (lista2.Count < lista1.Count) MostrarNavegador(false); // Error de descarga
                                else
                                {
                                    if (pagActual[0].Trim() == "1")
                                    { //Abrir visor para mostrar la primera imagen y luego pasar a la siguiente.
                                        // Page 1 creates the viewer and shows its first image.
                                        // Later pages only append files to the same visor, so it
                                        // must stay open between passes.
                                        visor = AbrirVisor();
                                        visor.listaArchivos.AddRange(lista2);
                                        visor.Total = pagActual[1].Trim();
                                        visor.CargarImagen();
                                        if (visor.Total == "1") MostrarNavegador(true); // No ir a la siguiente cuando el libro solo tiene una página o pdf
                                        else Funciones.GetElementsByClassName(explorador.Document, "button", "pswp__button pswp__button--arrow--right", false)[0].InvokeMember("click");
                                    }
                                    else
                                    {
                                        // A null or disposed viewer on a later page ends the
                                        // capture without clicking further.
                                        if (visor == null || visor.IsDisposed) MostrarNavegador(true); // El usuario cierra el visor
                                        else
                                        {
                                            visor.listaArchivos.AddRange(lista2);
                                            Funciones.GetElementsByClassName(explorador.Document, "button", "pswp__button pswp__button--arrow--right", false)[0].InvokeMember("click");
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure in a step, such as a missing gallery element, is logged to
                        // the console and closes the viewer.
                        Console.WriteLine(ex.Message);
                        MostrarNavegador(false);
                    }
                }
                // The progress bar stays visible while a capture is running, because the next page
                // load is still to come.
                if (!descargando) barraProgreso.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Waits 300 ms before hiding the three elements, and skips any that are not found.
        /// volviendo is cleared only when the head03 element exists. Callers that do not await it
        /// go on at once, since the method is async void.
        /// </summary>
        private async void OcultarElementos()
        {
            await Task.Delay(300);
            HtmlElement aux = explorador.Document.GetElementById("head03");
            if (aux != null)
            {
                volviendo = false;
                aux.Style = "display:none";
            }

            aux = explorador.Document.GetElementById("usuario"); // Ocultar nombre de usuario y breadcrump
            if (aux != null) aux.Style = "display:none";

            aux = explorador.Document.GetElementById("camino");
            if (aux != null) aux.Style = "display:none";
        }

        /// <summary>
        /// Takes the text of the first fichaTitulo div as the viewer's caption and marks the title
        /// as set, so MostrarNavegador does not set it again. An empty or missing title leaves the
        /// caption unchanged. The optional delay of 500 ms goes through Funciones.Retrasar.
        /// </summary>
        private async Task PonerTitulo(bool retraso = false)
        {
            if (retraso) await Funciones.Retrasar(500);
                List<HtmlElement> elementos = Funciones.GetElementsByClassName(explorador.Document, "div", "fichaTitulo", false); // Poner título visor
                if (elementos.Count > 0 && !string.IsNullOrEmpty(elementos[0].InnerText.Trim()))
                {
                    visor.Text = RecursosApp.nombreApp + " - " + elementos[0].InnerText.Trim();
                    visor.tituloPuesto = true;
                }
        }

        /// <summary>
        /// Ends a capture in one of two ways. With true, it clicks the gallery's close button and
        /// keeps the viewer, setting the viewer's title if it has none yet. With false, it closes
        /// the viewer form. In both cases it clears descargando, shows the browser and enables the
        /// window again.
        /// </summary>
        private void MostrarNavegador(bool cerrarVisor = false)
        {
            if (cerrarVisor)
            {
                Funciones.GetElementsByClassName(explorador.Document, "button", "pswp__button pswp__button--close", false)[0].InvokeMember("click");
                if (visor != null && !visor.IsDisposed && !visor.tituloPuesto) PonerTitulo(true);
            }
            else if (visor != null && !visor.IsDisposed) visor.Close();
            descargando = false; explorador.Visible = true; this.IsEnabled = true;
        }

        /// <summary>
        /// Polls up to 8 times at 500 ms, about 4 seconds, while the cookie panel's style is
        /// exactly "display: none;". If the panel becomes visible, it clicks the first OK link.
        /// App.primeraVez is cleared whether or not a click happened.
        /// </summary>
        private async Task AceptarCookies()
        {
            int i = 0;
            HtmlElement panelGalletas = explorador.Document.GetElementById("panelCookiesInfo");
            while (panelGalletas.Style == "display: none;" && i < 8)
            {
                await Funciones.Retrasar(500);
                i++;
            }

            if (panelGalletas.Style != "display: none;")
            {
                var botones = Funciones.GetElementsByClassName(panelGalletas.Document, "a", "button02 btnOK", false);
                if (botones.Count > 0) botones[0].InvokeMember("click");
            }
            App.primeraVez = false;
        }

        /// <summary>
        /// Adjusts the online reader page after it loads. Nothing is done for about:blank, which
        /// volverMenu_Click loads when leaving the reader. Changes are applied only while
        /// visorEnLinea is set and the header shows the upper-cased Recursos.nubereader text.
        /// </summary>
        private void explorador3_DocumentCompleted(Object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (explorador3.ReadyState == WebBrowserReadyState.Complete)
            {
				if (e.Url.AbsoluteUri != "about:blank")
            	{
	                if(visorEnLinea && titulo.Text == Recursos.nubereader.ToUpperInvariant())
	                {
	                	// In PDF mode the page is left untouched. Only the full-screen button is
	                	// shown, and the toolbar buttons are collapsed while the catalogue button
	                	// is visible.
	                	if(lectorpdf)
	                	{
	                		if(catalogo.Visibility == Visibility.Visible)
	                		{
	                			pantCompleta.Visibility = Visibility.Visible;
	                			OcultarBotones(Visibility.Collapsed);
	                		}
	                	}
	                	else
	                	{
	                		lock (new Object())
				            {
				            	if(Recursos.modificarNubereader == "1")
				            	{
				            		if(barraSuperior.Visibility == Visibility.Visible) OcultarBarra();

			            			// The script recolors both toolbars. It also clones the fifth
			            			// icon button to the front of the toolbar, wired to the host's
			            			// window.external.Volver, and rewires the fourth icon button
			            			// to window.external.PantallaCompleta. It returns the text of
			            			// the first toolbar's first child, which becomes the window
			            			// title. It depends on those class names and button positions
			            			// in the page.
			            			var texto = explorador3.Document.InvokeScript("eval", new object[] { @"(function() { 
                                        var barra = document.getElementsByClassName('ng-scope layout-row')[0];
                                        barra.style.backgroundColor = 'whitesmoke';  
                                        var texto = barra.firstElementChild.firstElementChild.innerText;                               
                                        barra = document.getElementsByClassName('md-theme-light layout-align-start-center layout-row')[0];
                                        barra.style.backgroundColor = 'whitesmoke';

                                        var b = document.getElementsByClassName('md-icon-button md-button md-ink-ripple')[4];
                                        var t = document.getElementsByClassName('md-toolbar-tools')[0];

                                        var clone = b.cloneNode(true);
                                        clone.className = 'md-icon-button md-button md-ink-ripple';
                                        clone.removeAttribute('ng-hide');
                                        clone.removeAttribute('ng-transclude');
                                        clone.removeAttribute('ng-click');
                                        clone.removeAttribute('aria-hidden');
                                        clone.removeAttribute('aria-label');

                                        t.insertBefore(clone, t.firstChild);                         
                                        t.firstChild.setAttribute('onclick', 'window.external.Volver()');

                                        var c = document.getElementsByClassName('md-icon-button md-button md-ink-ripple')[3];
                                        c.className = 'md-icon-button md-button md-ink-ripple';
                                        c.removeAttribute('ng-hide');
                                        c.removeAttribute('ng-click');
                                        c.setAttribute('onclick', 'window.external.PantallaCompleta()');

                                        return texto;
                                    })()" });
				            		if (texto != null) titulo.Text = texto as String;
				            	}
				            	else if(!ocultado)
				            	{
				            		if(catalogo.Visibility == Visibility.Visible)
				            		{
				            			pantCompleta.Visibility = Visibility.Visible;
				            			OcultarBotones(Visibility.Collapsed);
				            		}

				            		// The page's own full-screen toggle is found by its ng-click
				            		// value and hidden once. The ocultado flag then blocks this
				            		// branch until volverMenu_Click resets it.
				            		List<HtmlElement> botones = Funciones.GetElementsByClassName(explorador3.Document, "button", "md-icon-button md-button md-ink-ripple", false);
				            		if(botones.Count > 0)
				            		{
					            		HtmlElement botonPantalla = botones.FirstOrDefault(x => x.GetAttribute("ng-click") == "toggleFullscreen()");
					            		if(botonPantalla.Style != "display: none;")
					            		{
					            			botonPantalla.Style = "display:none";
					            			ocultado = true;
					            		}
				            		}
				            	}
				            }
			            }
	                }

                	if (!descargando) barraProgreso.Visibility = Visibility.Hidden;
                }
            }
        }

        private void explorador3_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            // Loading about:blank, as done when leaving the reader, does not show the progress
            // bar.
            if(e.Url.AbsoluteUri != "about:blank") barraProgreso.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Opens the reading statistics panel. Clicking the estadisticas button requests the user's
        /// totals. Any other sender requests the selected book's checkout ID; if nothing is
        /// selected, the cast gives null, the access throws, and the catch reports it. Any
        /// exception shows a message box and returns before the panel is made visible, although the
        /// other areas have already been hidden.
        /// </summary>
        private void estadisticas_Click(Object sender, RoutedEventArgs e)
        {
            try
            {
                if (estadisticasPanel.Visibility == Visibility.Visible) return;
                String ID = "";
                if (sender != estadisticas)
                {
                    ID = (listView.SelectedItem as BookViewModel).Book.CheckoutID;
                }

                libArea.Visibility = Visibility.Hidden; contenedor.Visibility = Visibility.Hidden;
                titulo.Text = LocalResources.MainWindowRes.estadisticas.ToUpperInvariant();
                ultLecEstadisticas.Text = LocalResources.MainWindowRes.STR_LASTREAD_AUTO.ToUpperInvariant();

                estadisticas.Background = brocha; ColorSeccion(); seccion = 5;

                // The last five characters of the library URL are dropped before the statistics
                // path is appended. The query then carries either user or checkoutId.
                string u = biblioteca.Substring(0, biblioteca.Length - 5) + Recursos.estadisticasGET;
                if (String.IsNullOrEmpty(ID)) u = u + "?user=" + App.UserId; else u = u + "?checkoutId=" + ID;
                string json = Funciones.DescargarJSON(u);

                Estadisticas stats = Funciones.Deserializar<Estadisticas>(json);
                // Defaults for missing fields keep the code below from failing. With no hourly
                // data, the chart still gets 24 zero points labelled 00 to 23.
                if (stats.ebookTitle == null) stats.ebookTitle = "";
                if (stats.ebookSource == null) stats.ebookSource = new String[1][];
                if (stats.minutesReadByHourInLast30days == null) stats.minutesReadByHourInLast30days = new int[24];

                tituloLibro.Text = stats.ebookTitle;
                totalLibros.Text = "" + stats.totalEbooks;
                // Hours are counted in full, so a total of 25 hours shows as 25.
                totalHoras.Text = ((long)TimeSpan.FromMilliseconds(stats.totalTime).TotalHours).ToString("00") + TimeSpan.FromMilliseconds(stats.totalTime).ToString(@"\:mm\:ss");
                // Example: 300 pages in 7,200,000 ms gives aux = 2 hours and shows 150. A reading
                // time of zero shows "0" instead of dividing by zero.
                double aux = stats.totalTime / (60.0 * 60 * 1000);
                paginasHora.Text = aux == 0 ? "0" : "" + Math.Round(stats.totalPages / aux);

                DateTime prLec = Funciones.MilisegundosFecha(stats.ebookFirstDate).ToLocalTime();
                primeLectura1.Text = prLec.ToShortDateString();
                primeLectura2.Text = prLec.ToShortTimeString();
                DateTime ulLec = Funciones.MilisegundosFecha(stats.ebookLastDate).ToLocalTime();
                ultiLectura1.Text = ulLec.ToShortDateString();
                ultiLectura2.Text = ulLec.ToShortTimeString();
                // The same format as the total time applies. For example, 90,061,000 ms shows as
                // 25:01:01.
                tiempLectura.Text = ((long)TimeSpan.FromMilliseconds(stats.ebookTimeReading).TotalHours).ToString("00") + TimeSpan.FromMilliseconds(stats.ebookTimeReading).ToString(@"\:mm\:ss");
                aux = stats.ebookTimeReading / (60.0 * 60 * 1000);
                pagHorasLibro.Text = aux == 0 ? "0" : "" + Math.Round(stats.ebookPagesRead / aux);

                int difHour = ObtenerHorasDif();
                int[] datos;
                // The 24 hourly buckets are shifted by the offset from ObtenerHorasDif only when
                // it is not zero.
                if (difHour == 0) datos = stats.minutesReadByHourInLast30days; else datos = Funciones.RotarArray<int>(stats.minutesReadByHourInLast30days, difHour);

                System.Drawing.Color llineas = ColorTranslator.FromHtml("#E3E3E3");
                grafico.ChartAreas["chartArea1"].AxisX.MajorGrid.Enabled = false;
                grafico.ChartAreas["chartArea1"].AxisY.MajorGrid.LineColor = llineas;

                llineas = ColorTranslator.FromHtml("#8E8E93");
                grafico.ChartAreas["chartArea1"].AxisX.LineColor = llineas;
                grafico.ChartAreas["chartArea1"].AxisY.LineColor = System.Drawing.Color.White;
                grafico.ChartAreas["chartArea1"].AxisY.LabelStyle.ForeColor = llineas;
                grafico.ChartAreas["chartArea1"].AxisX.LabelStyle.ForeColor = llineas;
                grafico.ChartAreas["chartArea1"].AxisX.MajorTickMark.LineColor = llineas;
                grafico.ChartAreas["chartArea1"].AxisY.MajorTickMark.Enabled = false;

                // The Y axis is fixed to the range 0 to 60 with steps of 20, whatever the data.
                // Clearing the points first stops repeated visits from adding to the old series.
                grafico.ChartAreas[0].AxisY.Maximum = 60;
                grafico.ChartAreas[0].AxisY.Interval = 20;
                grafico.Series["Horario"].Points.Clear();

                for (int i = 0; i < datos.Length; i++)
                {
                    grafico.Series["Horario"].Points.AddXY(i, datos[i]);
                    // Each point's label is its hour padded to two digits, so 7 becomes "07". The
                    // tooltip shows the raw value.
                    grafico.Series["Horario"].Points[i].AxisLabel = ("" + i).PadLeft(2, '0');
                    grafico.Series["Horario"].Points[i].ToolTip = "" + datos[i];
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.Source + ": " + ex.Message + Environment.NewLine + ex.StackTrace); return; }
            estadisticasPanel.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Returns the whole-hour offset of local time from UTC and caches it as a signed string in
        /// App.horasDif. For example, UTC+2 is stored as "+2", and the "+" is stripped before
        /// parsing on later calls, while "-5" parses directly. The cast truncates, so an offset of
        /// 5.5 hours becomes 5.
        /// </summary>
        public int ObtenerHorasDif()
        {
            int x = 0;
            if (String.IsNullOrEmpty(App.horasDif))
            {
                DateTime localNow = DateTime.Now;
                DateTime utcNow = localNow.ToUniversalTime();
                TimeSpan difference = localNow - utcNow;
                x = (int)difference.TotalHours;
                if (x >= 0) App.horasDif = "+" + x; else App.horasDif = "" + x;
            }
            else
            {
                x = int.Parse(App.horasDif.Replace("+", ""));
            }
            return x;
        }

        /// <summary>
        /// Turns wheel movement over the chart into scrolling of the surrounding panel, 20 units
        /// per notch, but only when no mouse button is held and the panel's scroll bar is showing.
        /// A negative delta scrolls down.
        /// </summary>
        private void grafico_MouseWheel(Object sender, MouseEventArgs e)
        {
            if (e.Button == 0 && estadisticasPanel.ComputedVerticalScrollBarVisibility == Visibility.Visible)
            {
                if (e.Delta < 0) estadisticasPanel.ScrollToVerticalOffset(estadisticasPanel.VerticalOffset + 20);
                else estadisticasPanel.ScrollToVerticalOffset(estadisticasPanel.VerticalOffset - 20);
            }
        }

        /// <summary>
        /// When the options toggle is off, this only opens or closes the navigation panel. When it
        /// is on, it picks the tab and makes sure the panel is open. It then shows bookmarks or the
        /// table of contents, depending on TocPanelSwitch.
        /// </summary>
        private void navPaneButton_Click(Object sender, RoutedEventArgs e)
        {
            ReadingView.barraBotones.Visibility = Visibility.Visible;
            if (ReadingView.Opciones.IsChecked == false)
            {
                ReadingView.ViewModel.IsNavPanelVisible = !ReadingView.ViewModel.IsNavPanelVisible;
                ReadingView.navPaneButton_Click(sender, e);
            }
            else
            {
                ReadingView.ElegirPestana();
                if (!ReadingView.ViewModel.IsNavPanelVisible)
                {
                    ReadingView.ViewModel.IsNavPanelVisible = !ReadingView.ViewModel.IsNavPanelVisible;
                    ReadingView.navPaneButton_Click(sender, e);
                }
                if (ReadingView.TocPanelSwitch.IsChecked == false) ReadingView.bookMarkButton_Click(sender, e); else ReadingView.tocButton_Click(sender, e);
            }
        }

        private void CustomTextBox_PressEnter(Object sender, EventArgs e)
        {
            // Enter in the search box and the next-result button both run a forward search through
            // botonBuscar_Click with null event arguments.
            botonBuscar_Click(sender, null);
        }

        private void siguiente_Click(Object sender, RoutedEventArgs e)
        {
            if (textoBuscador.Text.Trim() != null)
            {
                CustomTextBox_PressEnter(sender, null);
            }
        }

        private void anterior_Click(Object sender, RoutedEventArgs e)
        {
            if (textoBuscador.Text.Trim() != null)
            {
                // A backward search reads ReadingView.SearchPanel.SearchTextBox, so the toolbar
                // text is copied there first.
                ReadingView.SearchPanel.SearchTextBox.Text = textoBuscador.Text;
                ReadingView.SearchBackward_Executed(sender, null);
            }
        }

        /// <summary>
        /// Opens the navigation panel and turns on the search tab, only where each is still off,
        /// before passing the text on and running the search. This keeps search results in a
        /// visible panel.
        /// </summary>
        private void botonBuscar_Click(Object sender, RoutedEventArgs e)
        {
            ReadingView.barraBotones.Visibility = Visibility.Visible;
            if (!ReadingView.ViewModel.IsNavPanelVisible)
            {
                ReadingView.ViewModel.IsNavPanelVisible = true;
                ReadingView.navPaneButton_Click(sender, e);
            }

            if (ReadingView.SearchSwitch.IsChecked == false)
            {
                ReadingView.SearchSwitch.IsChecked = true;
                ReadingView.searchButton_Click(sender, e);
            }

            ReadingView.SearchTextBox.Text = textoBuscador.Text;
            ReadingView.RealizarBusqueda();
        }

        private void textoBuscador_GotFocus(Object sender, RoutedEventArgs e)
        {
            // The current background is saved in the color field so LostFocus can restore it,
            // which depends on GotFocus having run first. A brush other than a SolidColorBrush is
            // saved as null.
            color = textoBuscador.Background as SolidColorBrush;
            textoBuscador.Background = new SolidColorBrush(Colors.White);
        }

        private void textoBuscador_LostFocus(Object sender, RoutedEventArgs e)
        {
            textoBuscador.Background = color;
            avisoBuscador.Visibility = Visibility.Hidden;
        }

        private void textoBuscador_TextChanged(Object sender, TextChangedEventArgs e)
        {
            // Text that is only whitespace counts as empty, so the search button stays disabled.
            if (textoBuscador.Text.Trim() != "") { botonBuscar.IsEnabled = true; }
            else { botonBuscar.IsEnabled = false; }
        }

        private void audio_Click(Object sender, RoutedEventArgs e)
        {
            ReadingView.MediaOverlay_Click(sender, e);
        }

        private void marcador_Click(Object sender, RoutedEventArgs e)
        {
            // Adds a bookmark when the current page has none. Otherwise it removes the current
            // page's bookmarks, so one button works as a toggle.
            if (ReadingView._readerDataProxy.ReaderVO.CurrentPageBookmarkList.Count == 0) ReadingView.AddBookmark_Executed(sender, null);
            else ReadingView.RemoveCurrentPageBookmark_Executed(sender, null);
        }

        private void menuCopiar_Click(Object sender, RoutedEventArgs e)
        {
            CopyToComputerDevice_Executed(sender, null);
        }

        /// <summary>
        /// Three cases are handled. With the panel closed, it opens the panel on the options tab.
        /// With the panel open on options, it closes the panel. With the panel open on another tab,
        /// it switches to options.
        /// </summary>
        private void configuracion_Click(Object sender, RoutedEventArgs e)
        {
            if (!ReadingView.ViewModel.IsNavPanelVisible)
            {
                ReadingView.ViewModel.IsNavPanelVisible = !ReadingView.ViewModel.IsNavPanelVisible;
                ReadingView.navPaneButton_Click(sender, e);
                ReadingView.Opciones.IsChecked = true;
                ReadingView.Opciones_Click(sender, e);
            }
            else
            {
                if (ReadingView.Opciones.IsChecked == true)
                {
                    ReadingView.ViewModel.IsNavPanelVisible = !ReadingView.ViewModel.IsNavPanelVisible;
                    ReadingView.navPaneButton_Click(sender, e);
                }
                else
                {
                    ReadingView.Opciones.IsChecked = true;
                    ReadingView.Opciones_Click(sender, e);
                }
            }
        }

        private void botonAutorizar_Click(Object sender, RoutedEventArgs e)
        {
            // Whether the device is activated decides which confirmation is shown and whether the
            // device is authorised or de-authorised. Cancel does nothing.
            if (!viewDevices._viewModel.lectorActivado)
            {
                if (MessageBox.Show(LocalResources.ActivationRes.autorizar_confir, RecursosApp.nombreApp, MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
                {
                    viewDevices.AuthorizeDevice_Executed(sender, null);
                }
            }
            else
            {
                if (MessageBox.Show(LocalResources.ActivationRes.desautorizar_confir, RecursosApp.nombreApp, MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
                {
                    viewDevices.EraseDeviceAuth_Executed(sender, null);
                }
            }
        }

        /// <summary>
        /// Needs a network connection and a confirmation. FINDAWAY items are returned through
        /// Funciones.DevolverLibro, and only a result of 1 removes the book from the list. Other
        /// item types go to ReturnBorrowedItem.
        /// </summary>
        private async void DevolverLibro_Click(Object sender, RoutedEventArgs e)
        {
            if (Funciones.isConnectedToNetwork)
            {
                if (MessageBox.Show(LocalResources.MainWindowRes.devolverConfir, RecursosApp.nombreApp, MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
                {
                    barraProgreso.Visibility = Visibility.Visible;
                    if (listView.SelectedItem != null)
                    {
                        var lib = (listView.SelectedItem as BookViewModel).Book;
                        if (lib.Type == Model.Utils.RECORD_TYPE.FINDAWAY)
                        {
                            Int32 res = Funciones.DevolverLibro(lib, biblioteca);
                            if (res == 1) await BorrarLibros(null, listView.SelectedItem as BookViewModel, false);
                            else MessageBox.Show(LocalResources.SystemDialogRes.STR_RETURNERROR_CONTENT, RecursosApp.nombreApp, MessageBoxButton.OK, MessageBoxImage.Warning);
                            barraProgreso.Visibility = Visibility.Hidden;
                        }
                        else ReturnBorrowedItem(lib);
                    }
                }
            }
            else MessageBox.Show(LocalResources.ActivationRes.STR_DEAUTH_NETWORK_ERROR, RecursosApp.nombreApp, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void explorador2_Navigating(Object sender, WebBrowserNavigatingEventArgs e)
        {
            barraProgreso.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Resets the button of the section currently held in seccion to the idle brush. Callers
        /// run it before assigning the new seccion. Any value outside 0 to 5, such as -1, changes
        /// no button.
        /// </summary>
        private void ColorSeccion()
        {
            switch (seccion)
            {
                case 0: catalogo.Background = brocha2; break;
                case 1: prestamos.Background = brocha2; break;
                case 2: historial.Background = brocha2; break;
                case 3: reservas.Background = brocha2; break;
                case 4: descargas.Background = brocha2; break;
                case 5: estadisticas.Background = brocha2; break;
            }
        }

        /// <summary>
        /// Switches the main area to a section. The downloads button shows the local area, clears
        /// the back stack and changes the browser hash to #5 if a page is loaded. Any other button
        /// needs the network. Its Name is parsed as a Secciones value, which gives both the index
        /// and the web hash from seccionWeb.
        /// </summary>
        public void AbrirWebBrowser(Object sender)
        {
            object[] oPar;
            if (sender == descargas)
            {
                if (libArea.Visibility == Visibility.Visible) return;
                if (explorador.Document != null) { explorador.Document.InvokeScript("eval", oPar = new object[] { "location.hash='#5'" }); }
                libArea.Visibility = Visibility.Visible;
                contenedor.Visibility = Visibility.Hidden; estadisticasPanel.Visibility = Visibility.Hidden;
                pila.Clear(); ColorSeccion(); seccion = 4; volviendo_atras = false;
                titulo.Text = LocalResources.MainWindowRes.descargas.ToUpperInvariant();
                volver.Visibility = Visibility.Hidden;

                descargas.Background = brocha;
            }
            else
            {
                if (Funciones.isConnectedToNetwork)
                {
                    libArea.Visibility = Visibility.Hidden; estadisticasPanel.Visibility = Visibility.Hidden;
                    int indice = (int)Enum.Parse(typeof(Secciones), (sender as Button).Name);
                    String hash = "#" + seccionWeb[indice];

                    if (indice != seccion)
                    {
                        // Moving to a new section pushes the old one onto pila, unless this click
                        // comes from volverMenu_Click. In that case volviendo_atras is consumed
                        // instead, so going back does not push again.
                        if (!volviendo_atras) pila.Add(seccion); else volviendo_atras = false;

                        ColorSeccion(); seccion = indice;
                        switch (indice)
                        {
                            case 0: titulo.Text = LocalResources.MainWindowRes.catalogo.ToUpperInvariant(); break;
                            case 1: titulo.Text = LocalResources.MainWindowRes.prestamos.ToUpperInvariant(); break;
                            case 2: titulo.Text = LocalResources.MainWindowRes.historial.ToUpperInvariant(); break;
                            case 3: titulo.Text = LocalResources.MainWindowRes.reservas.ToUpperInvariant(); break;
                        }
                    }

                    descargando = false;
                    // If the browser has no document or is outside the library URL, a full
                    // navigation to the client page with the hash is needed. Otherwise only
                    // location.hash is changed, and the container is shown after a short delay.
                    if (explorador.Document == null || !explorador.Url.AbsoluteUri.StartsWith(biblioteca))
                    {
                        explorador.Navigate(biblioteca + Recursos.cliente + hash);
                        contenedor.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        barraProgreso.Visibility = Visibility.Visible;
                        explorador.Document.InvokeScript("eval", oPar = new object[] { "location.hash='" + hash + "'" });
                        EsperarCargaWeb();
                    }
                    volver.Visibility = Visibility.Visible; (sender as Button).Background = brocha;
                }
                else MessageBox.Show(LocalResources.ActivationRes.STR_DEAUTH_NETWORK_ERROR, RecursosApp.nombreApp, MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// Shows the container 500 ms later from a thread-pool task, returning to the UI thread
        /// through the Dispatcher. The task is not awaited, so the caller continues at once.
        /// </summary>
        private void EsperarCargaWeb()
        {
            var t = Task.Run(async delegate
            {
                await Task.Delay(500);
                await this.Dispatcher.BeginInvoke(new Action(delegate { contenedor.Visibility = Visibility.Visible; }));
            });
        }

        public void LeerCredenciales()
        {
            // With a colon in the stored user, the second segment is used, so "a:b:c" gives "b".
            usuario = Settings.Default.Usuario.Contains(":") ? Settings.Default.Usuario.Split(':')[1] : Settings.Default.Usuario;
            contrasena = Funciones.DesEncriptar(Settings.Default.Buffer);
            biblioteca = Settings.Default.urlBiblioteca;
        }

        /// <summary>
        /// Pops the last section from pila and clicks its button. Index 0 to 3 picks the matching
        /// web section, and any other value picks downloads. If nothing is stacked and the reading
        /// view is open, it closes the navigation panel, presses the reader's back button and
        /// clears the search.
        /// </summary>
        private void volverMenu_Click(Object sender, RoutedEventArgs e)
        {
            if (pila.Count > 0)
            {
                // volviendo_atras tells AbrirWebBrowser not to push the section it is returning
                // to.
                volviendo_atras = true; Button boton;
                int v = pila[pila.Count - 1];
                if (v == 0) boton = catalogo;
                else if (v == 1) boton = prestamos;
                else if (v == 2) boton = historial;
                else if (v == 3) boton = reservas;
                else boton = descargas;

                if (visorEnLinea)
                {
                    barraProgreso.Visibility = Visibility.Visible; pantCompleta.Visibility = Visibility.Hidden;
                    if (FullScreenHelper.IsFullScreen) FullScreenHelper.ExitFullScreen();
                    visorEnLinea = false; ocultado = false;
                    // Calling SetThreadExecutionState with ES_CONTINUOUS alone clears any display
                    // or system keep-awake request made for the reader.
                    App.SetThreadExecutionState(App.EXECUTION_STATE.ES_CONTINUOUS);
                    BackgroundWorker SegPlano = new BackgroundWorker();
                    SegPlano.DoWork += new DoWorkEventHandler(SegPlano_DoWork);
                    SegPlano.RunWorkerCompleted += new RunWorkerCompletedEventHandler(SegPlano_RunWorkerCompleted);
                    // Passing a non-null argument makes the worker wait 900 ms before OcultarBarra
                    // runs on completion.
                    SegPlano.RunWorkerAsync((object)true);
                    // Setting seccion to -1 makes the restored section look new, so
                    // AbrirWebBrowser sets its title and highlight again.
                    nubereader = false; lectorpdf = false; seccion = -1;
                    explorador3.Navigate("about:blank"); contenedor3.Visibility = Visibility.Hidden;
                    EsperarCargaWeb();
                }

                // The entry is removed before the click, so the click's handler sees the stack
                // without it.
                pila.RemoveAt(pila.Count - 1);
                Funciones.PerformClick(boton);
            }
            else if (ReadingView.Visibility == Visibility.Visible)
            {
                if (ReadingView.ViewModel.IsNavPanelVisible) ReadingView.ViewModel.IsNavPanelVisible = false;
                Funciones.PerformClick(ReadingView.backBtn);
                textoBuscador.Text = ""; avisoBuscador.Visibility = Visibility.Hidden;
            }
        }

        private void SegPlano_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            OcultarBarra();
        }

        private void SegPlano_DoWork(object sender, DoWorkEventArgs e)
        {
            // A null argument waits 400 ms, and any other argument waits 900 ms. The wait runs on
            // the worker thread, so the window stays responsive until the completed handler runs.
            if (e.Argument == null) Thread.Sleep(400); else Thread.Sleep(900);
        }
    }
}
