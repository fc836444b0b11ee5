using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using DLReader.Presentation;
using DLReader.Presentation.Interfaces;
using DLReader.ViewModels;
using DLReader.Resources;
using DLReader.Localization;

using SHDocVw;

using System.ComponentModel;
using System.Net;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows.Controls.Primitives;
using Microsoft.Win32;

using System.Windows.Media.Effects;
using DLReader.Logic;
using WebBrowser = System.Windows.Forms.WebBrowser;
using System.IO;
using System.Windows.Threading;
using System.Security.Permissions;
using System.Web;

namespace DLReader.Views
{
    /// <summary>
    /// Interaction logic for WebStoreControl.xaml
    /// </summary>
    public partial class WebStoreControl : Page, IWebStoreView,INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the URL of the first new-window request that was let through. Empty means none is
        /// pending; it is cleared when a second request is cancelled or when the navigation handler
        /// has used it.
        /// </summary>
        private String urlNuevaVentana = "";

        /// <summary>
        /// Writes into the WinINet cookie store that the hosted WebBrowser control reads, so
        /// cookies set here go out with the browser's requests.
        /// </summary>
        [DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool InternetSetCookie(String lpszUrlName, String lpszCookieName, String lpszCookieData);

        public WebStoreControl(INavigationProvider mainWindow)
        {
            InitializeComponent();

            // browser exists only after InitializeComponent, so this assignment must come after
            // it.
            App.navegador = browser;
            this.mainWindow = mainWindow;
            toolbar.DataContext = this;
            // The catalogue pages' scripts call window.external.GuardarColor.
            browser.ObjectForScripting = new Common.HtmlInteropClass();
            browser.Navigating += browser_Navigating;
            // The CancelEventArgs overload of browser_Navigating handles new-window requests.
            browser.NewWindow += browser_Navigating;
            browser.DocumentCompleted += browser_DocumentCompleted;
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// Lending-type URLs pass untouched. Any other URL alternates: one request is allowed and
        /// remembered, the next is cancelled and clears the memory. So requests 1, 3 and 5 open and
        /// 2 and 4 are blocked.
        /// </summary>
        private void browser_NewWindow3(ref object ppDisp, ref bool Cancel, uint dwFlags, string bstrUrlContext, string bstrUrl)
        {
            //Camino Feliz
            if (bstrUrl.Contains("type=TIPO_EBOOK") || bstrUrl.Contains("type=TIPO_AUDIO") || bstrUrl.Contains("type=TIPO_VIDEO") || bstrUrl.Contains("type=TIPO_STREAMING_EPUB") || bstrUrl.Contains("preview=&ninf="))
            {
                return;
            }
            //Si se intenta capar el primer click ya se ha comprobado la url
            if(urlNuevaVentana == "")
            {
                urlNuevaVentana = bstrUrl;
            }
            else
            {
                Cancel = true;
                urlNuevaVentana = "";
            }
        }

        #region IWebStoreView Members

        /// <summary>
        /// Zero or more pages in your window can implement the IWebStoreView 
        /// interface to participate in Visual BookReader's online catalog 
        /// integration.
        /// 
        /// This property should return the current title of your web store.  
        /// This data will be displayed both on the BookReader's publisher menu
        /// as well as the window title of your class's window.
        /// </summary>
        public string PageTitle
        {
            get
            {
                // Falls back to the localized catalogue title while the document has no title of
                // its own.
                if (browser.DocumentTitle == string.Empty)
                {
                    return Localizer.GetTranslation("catalogo");
                }
                else
                {
                    return browser.DocumentTitle;
                }
            }
        }

        /// <summary>
        /// This is a reference to the Visual BookReader's Online Catalog 
        /// presenter class.  The BookReader assigns the value of this 
        /// property automatically when you call the BookReaderContext.InitPage
        /// method.
        /// 
        /// You should not attempt to alter the value of this property in your 
        /// own code.
        /// </summary>
        public IWebStore WebStorePresenter
        {
            get { return presenter; }
            set { presenter = value; }
        }

        /// <summary>
        /// This method is called whenever the Visual BookReader moves the 
        /// customer elsewhere within the BookReader application.  You should
        /// use this method to suspend any actions you are taking and put 
        /// yourself in a state that is appropriate for a non-visible page.
        /// </summary>
        public void Stop()
        {
            browser.Stop();
        }

        #endregion

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Cookies go in before Navigate so the first catalogue request already carries them.
            if ((bool)e.NewValue)
            {
                //Insertamos las cookies manualmente en el contenedor de cookies con InternetSetCookie
                if(App.galleta != null)
                {
                    foreach (Cookie cookies in App.galleta)
                    {
                        InternetSetCookie(presenter.HomePage, null, cookies.ToString());
                    }
                }

                // The first character of puntoEntrada is skipped and the rest parsed as an int;
                // "x12" looks up 12 in App.seccionWeb. An empty or non-numeric string throws. A
                // number missing from seccionWeb gives index -1, which is cast to App.Menu as is.
                toolbar.cambioSeccion(((App.Menu)Array.IndexOf(App.seccionWeb,int.Parse(App.puntoEntrada.Substring(1)))).ToString(),true);
                App.estadoNav = App.puntoEntrada;
                // The three parts are joined with no separator, so each must already carry its own
                // slashes or query marks.
                browser.Navigate(presenter.HomePage + App.cliente + App.puntoEntrada);
                
                // The browser's COM object exists once it has navigated; NewWindow3 is hooked once
                // per COM object.
                if (navegadorCom != browser.ActiveXInstance)
                {
                    navegadorCom = (SHDocVw.WebBrowser)browser.ActiveXInstance;
                    navegadorCom.NewWindow3 += browser_NewWindow3;
                }
            }
            else
            {
                this.Stop();
            }
        }

        private RelayCommand goBackCommand = null;
        public ICommand GoBackCommand
        {
            get
            {
                if (this.goBackCommand == null)
                    this.goBackCommand = new RelayCommand(a => this.GoBack());

                return this.goBackCommand;
            }
        }

        public bool CanGoBack
        {
            get
            {
                return browser.CanGoBack;
            }
        }

        /// <summary>
        /// pila holds section numbers pushed when a player view opens. If it is empty, the view
        /// returns to the library. Otherwise only the top entry is dropped and the browser is not
        /// navigated.
        /// </summary>
        public void GoBack()
        {
            if (StoreToolbarControl.pila.Count == 0)
            {
                GotoLibViewCommand.Execute(null);
            }
            else StoreToolbarControl.pila.RemoveAt(StoreToolbarControl.pila.Count - 1);
        }

        private RelayCommand gotoLibViewCommand = null;
        public ICommand GotoLibViewCommand
        {
            get
            {
                if (this.gotoLibViewCommand == null)
                    this.gotoLibViewCommand = new RelayCommand(a => mainWindow.GotoLibraryViewCommand.Execute(null), p => true);

                return this.gotoLibViewCommand;
            }
        }

        private INavigationProvider mainWindow;
        private SHDocVw.WebBrowser navegadorCom;
        private IWebStore presenter;//Si esto no existe tampoco se ejecutan los comandosde la barra de herramientas que instancian mi objeto

        /// <summary>
        /// Paths containing .mp3 or .mp4 load in the browser. Everything else goes to the presenter
        /// first. Any result but UnsupportedType, including AlreadyDownloadingBook and
        /// FailedUnknown, cancels the navigation and blanks the page.
        /// </summary>
        private void browser_Navigating(object sender, WebBrowserNavigatingEventArgs args)
        {
            if ((args.Url.LocalPath.Contains(".mp3") || args.Url.LocalPath.Contains(".mp4")) == false)
            {
                DownloadAttemptResult downloadStatus = WebStorePresenter.DownloadAttempt(args.Url.ToString());
                
                args.Cancel = downloadStatus != DownloadAttemptResult.UnsupportedType;
                if (args.Cancel)
                    browser.DocumentText = "";
            }
        }

        private void browser_Navigating(object sender, CancelEventArgs args)
        {
            WebBrowser webBrowser = (WebBrowser)sender;
            // HtmlElement.GetAttribute returns an empty string when the attribute is absent. So
            // each fallback tests for "": first the active element, then its parent, then the
            // pending new-window URL.
            string urlBase = webBrowser.Document.ActiveElement.GetAttribute("href");
            if (urlBase == "") urlBase = webBrowser.Document.ActiveElement.Parent.GetAttribute("href");
            if (urlBase == "" && !String.IsNullOrEmpty(urlNuevaVentana)) urlBase = urlNuevaVentana;

            // Player links are resolved by a separate request to find where they redirect.
            if (urlBase.Contains("TIPO_STREAMING_EPUB") || urlBase.Contains("TIPO_AUDIO") || urlBase.Contains ("TIPO_VIDEO") || urlBase.Contains("TIPO_FINDAWAY") || urlBase.Contains("preview=&ninf="))
            {
                // The request reuses the catalogue cookies so the server answers as it would the
                // signed-in browser. ResponseUri then holds the address after redirects.
                // GetResponse runs synchronously; a failed request lets the browser navigate on its own.
                HttpWebRequest hreq = WebRequest.Create(urlBase) as HttpWebRequest;
                HttpWebResponse hres = null;
                if (App.galleta != null)
                {
                    hreq.CookieContainer = new CookieContainer();
                    hreq.CookieContainer.Add(App.galleta);
                }
                try
                {
                using (hres = hreq.GetResponse() as HttpWebResponse)
                {
                    args.Cancel = true;//En lugar de fijar el parámetro Url, cancelo esto para forzar el cambio de URL debido a una redirección.
                    urlBase = hres.ResponseUri.AbsoluteUri;
                    browser.Navigate(urlBase);
                    //Cambio el título de la toolbar
                    if (urlBase.Contains("TIPO_AUDIO") || urlBase.Contains("TIPO_VIDEO") || urlBase.Contains("TIPO_FINDAWAY"))
                    {
                        toolbar.findaway = true;
                        toolbar.titulo.Text = Recursos.findaway;
                    }
                    else
                    {
                        //Le pongo el título nubereader al libro y la variable true
                        toolbar.titulo.Text = Recursos.nubereader;
                        toolbar.nubereader = true;
                        toolbar.menu.Visibility = Visibility.Visible;
                    }

                    // The current section number, estadoNav minus its first character, is pushed
                    // so GoBack can pop it when leaving the player.
                    StoreToolbarControl.pila.Add(Convert.ToInt32(App.estadoNav.Substring(1)));
                    // Section buttons are hidden while a player is shown; full screen is the one
                    // added.
                    toolbar.catalogo.Visibility = Visibility.Collapsed;
                    toolbar.reservas.Visibility = Visibility.Collapsed;
                    toolbar.prestamos.Visibility = Visibility.Collapsed;
                    toolbar.GotoLibButton.Visibility = Visibility.Collapsed; //Para los demás he anulado el botón que lleva a Mis eBooks
                    toolbar.cuenta.Visibility = Visibility.Collapsed;
                    toolbar.pantCompleta.Visibility = Visibility.Visible;
                }
                }
                catch (WebException)
                {
                    urlNuevaVentana = "";
                }
            }
            //Else por si hosts adicionales de pep4 deberian funcionar con mi gestion de los epubs
            else if (urlBase.Contains(presenter.HomePage.Split('/')[2]))
            {
                string lastPartUrl;
                try
                {
                   // The extension is the text after the first dot of the last path segment,
                   // lowercased. "libro.EPUB" gives "epub", "a.tar.gz" gives "tar" and
                   // "b.acsm?id=1" gives "acsm?id=1". A segment without a dot throws; the
                   // navigation then proceeds and the pending URL is cleared.
                   lastPartUrl = urlBase.Split('/')[urlBase.Split('/').Length - 1];
                   lastPartUrl = lastPartUrl.Split('.')[1].ToLowerInvariant();
                }
                catch(Exception)
                {
                    urlNuevaVentana = "";
                    return;
                }

                // The URL is handled here only when it has no query, or has the host before its
                // '?'. It must also be marked TIPO_EBOOK or end in pdf, epub or acsm.
                if (!((urlBase.Contains("?") && !urlBase.Split('?')[0].Contains(presenter.HomePage.Split('/')[2])) || (!urlBase.Contains("TIPO_EBOOK") && lastPartUrl != "pdf" && lastPartUrl != "epub" && lastPartUrl != "acsm")))
                {
                    args.Cancel = true;//En lugar de fijar el parámetro Url, cancelo esto para forzar el cambio de URL debido a una redirección.
                    // The navigation stays cancelled and the page is blanked for every result
                    // except UnsupportedType.
                    if(WebStorePresenter.DownloadAttempt(urlBase) == DownloadAttemptResult.UnsupportedType)
                    {
                        browser.Navigate(urlBase);//Navego manualmente porque comprueba si la URL está disponible cuando no está realmente disponible y se queda en Mis libros
                    }
                    else browser.DocumentText = "";
                }
                else urlNuevaVentana = "";
            }
        }

        private void browser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs args)
        {
            // Puedes actualizar la interfaz del usuario ya que el documento
            // correspondiente a la URL relativa se ha cargado.
            if(App.irAdescargas && args.Url.AbsoluteUri == "about:blank")
            {
                GotoLibViewCommand.Execute(null);
                App.irAdescargas = false;
            }
            else
            {
                //Si es quickreader hay que cambiar manualmente el título
                if (toolbar.nubereader && toolbar.titulo.Text == Recursos.nubereader)
                {
                    // Each handler is wrapped in quotes so it can be spliced into setAttribute as
                    // a JavaScript string. The number passed to GuardarColor matches the button
                    // index below: white 0, #fef0db 1, grey 2, black 3.
                    string colorSepia = "\"document.getElementsByClassName('ng-scope layout-row')[0].style.backgroundColor = '#fef0db'; window.external.GuardarColor(1)\"";
                    string colorGris = "\"document.getElementsByClassName('ng-scope layout-row')[0].style.backgroundColor = '#aaaaaa'; window.external.GuardarColor(2)\"";
                    string colorNegro = "\"document.getElementsByClassName('ng-scope layout-row')[0].style.backgroundColor = 'black'; window.external.GuardarColor(3)\"";
                    string colorWhite = "\"document.getElementsByClassName('ng-scope layout-row')[0].style.backgroundColor = 'white'; window.external.GuardarColor(0)\"";
                    // The stored choice defaults to 0 and must be 0 to 3 to index botones.
                    // Clicking that button reapplies the colour and saves it again.
                    int x = (int)Microsoft.Win32.Registry.GetValue(App.keyName, "colorNub", 0);
                    HtmlDocument doc = (sender as WebBrowser).Document;

                    // The script hides the bar's first and last children and returns the first
                    // child's text as the book title. A null result keeps the placeholder.
                    object titulo = doc.InvokeScript("eval", new object[]{ 
                                  @"(function() { 
                                  var barra = document.getElementsByClassName('ng-scope layout-row')[0];
                                  barra.style.backgroundColor = 'white';                                 
                                  var elemento = barra.firstElementChild;
                                  var texto = elemento.firstElementChild.innerText;                                  
                                  elemento.lastElementChild.style.display = 'none'
                                  elemento.firstElementChild.style.display = 'none'; 
                                  barra = document.getElementsByClassName('md-theme-light layout-align-start-center layout-row')[0];
                                  barra.style.backgroundColor = 'whitesmoke';    
                                  var botones = [document.getElementsByName('backgroundColor.white')[0], document.getElementsByName('backgroundColor.yellow')[0], 
                                    document.getElementsByName('backgroundColor.grey')[0], document.getElementsByName('backgroundColor.black')[0]];
                                  botones[0].setAttribute('onclick', "+colorWhite+ @");
                                  botones[1].setAttribute('onclick', "+colorSepia+ @");
                                  botones[2].setAttribute('onclick', "+colorGris+ @");
                                  botones[3].setAttribute('onclick', "+colorNegro+ @");
                                  botones[" + x +@"].click();                                                 
                                  return texto;
                              })()" });

                    if(titulo != null)
                        toolbar.titulo.Text = titulo as string;
                }
                else if (toolbar.findaway && toolbar.titulo.Text == Recursos.findaway)
                {
                    // The title is read from the 'title-item' element first. If that throws or
                    // returns null, the 'js-player-title' element is tried.
                    bool inner = false;
                    object titulo = "";
                    try
                    {
                        HtmlDocument doc = (sender as WebBrowser).Document;
                        titulo = doc.InvokeScript("eval", new object[]{ 
                                      @"(function() { 
                                      var titulo = document.getElementsByClassName('title-item')[0].firstElementChild.innerText;                                              
                                      return titulo;
                                  })()" });
                        if (titulo == null) inner = true;
                    }
                    catch(Exception ex)
                    {
                        inner = true;
                    }

                    if (inner)
                    {
                        try { 
                            HtmlDocument doc = (sender as WebBrowser).Document;
                            titulo = doc.InvokeScript("eval", new object[]{ 
                                      @"(function() { 
                                      var titulo = document.getElementsByClassName('js-player-title col-lg-12 col-xs-12')[0].innerText;                                              
                                      return titulo;
                                  })()" });
                        }
                        catch(Exception ex)
                        { 
                        }

                    }

                    // If the first read throws and the second fails too, titulo is still "" and
                    // the title becomes empty. A null from the second read keeps the placeholder.
                    if (titulo != null)
                        toolbar.titulo.Text = titulo as string;
                }

            }
        }
      
    }
}
