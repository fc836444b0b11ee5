/*
 * Library toolbar control that forwards sorting, view-type, add-book, download and store-section
 * clicks to the shared App.presenter or the main window. It also runs a manual loan sync: it logs
 * in with credentials stored in the registry and fetches the loan list as JSON, trying several
 * response shapes in turn. For each ebook loan, it downloads an .acsm file into a temp folder and
 * adds the new ones to the library. A click on the account button fills and positions a popup that
 * lives on the bottom toolbar.
 */
using DLReader.Common;
using DLReader.Logic;
using DLReader.Resources;
using DLReader.Views.Dialogs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Xml;

namespace DLReader.Views
{
    /// <summary>
    /// Lógica de interacción para libtoolbarcontrol.xaml
    /// </summary>
    public partial class LibToolbar : System.Windows.Controls.UserControl
    {
        ProgressDialog result;
        WaitDialog dialog;
        /// <summary>
        /// Static handles to this control's sort box and sync button so other code can reach them;
        /// they are reassigned in every constructor call, so they point at the most recently built
        /// toolbar.
        /// </summary>
        public static System.Windows.Controls.ComboBox comboOrdenar;
        public static System.Windows.Controls.Button sincronizar;


        /// <summary>
        /// Wires the static handles after InitializeComponent, because the named elements only
        /// exist once the XAML has loaded.
        /// </summary>
        public LibToolbar()
        {
            InitializeComponent();
            comboOrdenar = BookSortBox;
            sincronizar = botonSincronizar;
            titulo.Text = DLReader.Localization.Localizer.GetTranslation("library_title").ToUpperInvariant();
            // The sort box lists every BookSortProperty value, so SelectedItem can be cast
            // straight back to that enum when the selection changes.
            BookSortBox.ItemsSource = Enum.GetValues(typeof(Presentation.BookSortProperty));
        }

        private void catalogo_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The clicked button's Name must match an App.Menu member, or Enum.Parse throws; that
            // member's integer value indexes App.seccionWeb, and the result is stored with a
            // leading "#" before the store view opens.
            App.puntoEntrada = "#" + App.seccionWeb[(int)Enum.Parse(typeof(App.Menu), ((sender as System.Windows.Controls.Button).Name))];
            ((MainWindow)System.Windows.Application.Current.MainWindow).GotoStoreViewCommand.Execute(null);
        }

        private void BookSortBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            App.presenter.UpdateSort((Presentation.BookSortProperty)BookSortBox.SelectedItem);
        }

        private void ThumbnailViewButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            App.presenter.UpdateViewType(Presentation.LibraryViewType.Thumbnail);
        }

        private void ListViewButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            App.presenter.UpdateViewType(Presentation.LibraryViewType.List);
        }

        private void addLocalButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            App.presenter.AddBook(false);
        }

        private void descargas_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            App.presenter.DownloadSelectedBooks();
        }

        /// <summary>
        /// Sync runs in order: network check, login, JSON fetch, format detection, then a download
        /// and dedup pass per ebook loan; each failure closes the progress dialog before it
        /// returns.
        /// </summary>
        public void botonSincronizar_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!Functions.isConnectedToNetwork)
                System.Windows.Forms.MessageBox.Show(DLReader.Localization.Localizer.GetTranslation("STREAM_ERROR"), Properties.Resources.nombreApp, MessageBoxButtons.OK, MessageBoxIcon.Error);
            else
            {
                int error;
                // A missing registry value reads as an empty string; the password value is passed
                // through Functions.DesEncriptar before login.
                string user = (string)Microsoft.Win32.Registry.GetValue(App.keyName, "user", "");
                string password = Functions.DesEncriptar((string)Microsoft.Win32.Registry.GetValue(App.keyName, "buffer", ""));
                string url = (string)Microsoft.Win32.Registry.GetValue(App.keyName, "BookStoreUrl", "");
                error = Functions.UserLogin(user, password, url);

                // A negative login result aborts before any dialog is shown, so nothing needs
                // closing here.
                if (error < 0)
                {
                    System.Windows.Forms.MessageBox.Show(DLReader.Localization.Localizer.GetTranslation("STREAM_ERROR"), Properties.Resources.nombreApp, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                dialog = new WaitDialog(DLReader.Localization.Localizer.GetTranslation("sync_in_progress"));
                // Once this dialog is shown, every later return path calls result.Close().
                result = new ProgressDialog(dialog);
                result.Show();

                string respuesta;
                try
                {
                    respuesta = Functions.DescargarJSON(url + Recursos.synchronizeLoanUrl);
                    // An empty body is turned into an exception so it takes the same
                    // close-and-report path as a failed download.
                    if (respuesta == "")
                        throw new Exception();
                }
                catch (Exception)
                {
                    result.Close();
                    System.Windows.Forms.MessageBox.Show(DLReader.Localization.Localizer.GetTranslation("sync_failed"), Properties.Resources.nombreApp, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                object responseData;
                List<Loan> fondo = null;
                List<Loan2> fondo1 = null;
                List<Loan3> fondo2 = null;
                // Each parse attempt either sets correcto or throws into an empty catch, which
                // passes control to the next shape. If a shape parses but its loan field is null,
                // the dialog closes and sync ends without a message. Only the last shape reports
                // sync_failed.
                bool correcto = false;
                try
                {

                    responseData = JsonConvert.DeserializeObject<Respuesta5>(respuesta);
                    fondo2 = (responseData as Respuesta5).response.loan;
                    if (fondo2 == null)
                    {
                        result.Close();
                        return;
                    }
                    correcto = true;
                }
                catch (Exception) { }
                if (!correcto)
                {
                    try
                    {

                        responseData = JsonConvert.DeserializeObject<Respuesta>(respuesta);
                        fondo = (responseData as Respuesta).response.loan;
                        if (fondo == null)
                        {
                            result.Close();
                            return;
                        }
                        correcto = true;
                    }
                    catch (Exception) { }
                }
                if (!correcto)
                {
                    try
                    {

                        responseData = JsonConvert.DeserializeObject<Respuesta2>(respuesta);
                        // This shape carries a single Loan rather than a list, so it is wrapped in
                        // a one-item list and handled like the list shape.
                        fondo = new System.Collections.Generic.List<Common.Loan>() { (responseData as Respuesta2).response.loan };
                        if (fondo == null)
                        {
                            result.Close();
                            return;
                        }
                        correcto = true;
                    }
                    catch (Exception) { }
                }
                if (!correcto)
                {
                    try
                    {
                        responseData = JsonConvert.DeserializeObject<Respuesta3>(respuesta);
                        fondo1 = (responseData as Respuesta3).response.loan;
                        if (fondo1 == null)
                        {
                            result.Close();
                            return;
                        }
                        correcto = true;
                    }
                    catch (Exception) { }
                }
                if (!correcto)
                {
                    try
                    {
                        responseData = JsonConvert.DeserializeObject<Respuesta4>(respuesta);
                        // Single Loan2 shape, wrapped the same way so the Loan2 loop below can
                        // handle it.
                        fondo1 = new System.Collections.Generic.List<Common.Loan2>() { (responseData as Respuesta4).response.loan };
                        if (fondo1 == null)
                        {
                            result.Close();
                            return;
                        }
                        correcto = true;
                    }
                    catch (Exception)
                    {
                        result.Close();
                        System.Windows.Forms.MessageBox.Show(DLReader.Localization.Localizer.GetTranslation("sync_failed"), Properties.Resources.nombreApp, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                List<string[]> nuevos_ids = new List<string[]>();

                UrlDownload uri;
                // The list that ended up non-null shows which shape parsed; fondo2 is used only
                // when the Respuesta5 attempt succeeded and the other lists stayed null.
                if (fondo != null)
                {
                    foreach (Loan loan in fondo)
                    {
                        // Contains looks for an element exactly equal to TIPO_EBOOK. Item 0 is
                        // then taken as the download URL and item 1 as an id.
                        if (loan.urlsDownload.item.Contains("TIPO_EBOOK"))
                        {
                            nuevos_ids.Add(new string[] { loan.urlsDownload.item[0], loan.urlsDownload.item[1] });
                        }
                    }
                }
                else if (fondo1 != null)
                {
                    foreach (Loan2 loan in fondo1)
                    {
                        // Only the first urlsDownload entry of each Loan2 is checked.
                        if (loan.urlsDownload[0].Contains("TIPO_EBOOK"))
                        {
                            nuevos_ids.Add(new string[] { loan.urlsDownload[0][0], loan.urlsDownload[0][1] });
                        }
                    }
                }
                else
                {
                    foreach (Loan3 loan in fondo2)
                    {
                        // Find returns the first download entry holding TIPO_EBOOK, or null when
                        // the loan has none, and such loans are skipped.
                        uri = loan.urlsDownload.Find(x => x.item.Contains("TIPO_EBOOK"));
                        if (uri != null)
                        {
                            nuevos_ids.Add(new string[] { uri.item[0], uri.item[1] });
                        }
                    }
                }

                if (nuevos_ids.Count > 0)
                {
                    List<string> afegir = new List<string>();
                    foreach (string[] id in nuevos_ids)
                    {
                        // The URL's query part is split into parameters, and a URL with no "?"
                        // throws here. Substring(6) drops "resid=", and only %3A is decoded, so
                        // "resid=urn%3Aid%3A7" gives "urn:id:7".
                        string[] ur = id[0].Split('?')[1].Split('&');
                        foreach (string sdk in ur)
                            if (sdk.StartsWith("resid")) id[1] = sdk.Substring(6).Replace("%3A", ":");

                        string temporal = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\" + DLReader.Properties.Resources.nombreApp + "\\temp";
                        if (!System.IO.Directory.Exists(temporal))
                            System.IO.Directory.CreateDirectory(temporal);
                        // Every loan downloads to the same URLLink.acsm path, so the file must be
                        // moved or deleted before the next iteration.
                        Functions.DescargarLibro(id[0], temporal + "\\URLLink.acsm");

                        XmlElement xml = Functions.AbrirXML(temporal + "\\URLLink.acsm");
                        XmlElement metadata = Functions.TryGetXMLNode(xml, "metadata");
                        if (metadata == null) throw new XmlException("Fake exception");
                        String nombreArchivo = Functions.GetXMLValue(metadata, "dc:title", "") + ".acsm";
                        // Invalid filename characters are removed by splitting at them and joining
                        // the pieces, so a title "A/B: C" becomes "AB C.acsm" on Windows.
                        String nombreLibro = temporal + "\\" + String.Concat(nombreArchivo.Split(Path.GetInvalidFileNameChars()));
                        // The duplicate check below uses the resource value read from the
                        // downloaded XML.
                        String resid = Functions.GetXMLValue(xml, "resource", "");

                        if (nombreLibro != "")
                        {
                            bool existeixAix = false;
                            // Any book that is not an ACSMBook is read as a LocalBook to get its
                            // ResourceId.
                            foreach (BookBase bu in App.presenter.Library.Books)
                            {
                                string recurs;
                                if (bu is ACSMBook)
                                    recurs = (bu as ACSMBook).ResourceId;
                                else
                                    recurs = (bu as LocalBook).ResourceId;

                                if (recurs == resid) { existeixAix = true; break; }
                            }
                            // A file is kept only when no file of that title exists in temp and no
                            // library book shares its resource. Otherwise the download is deleted,
                            // so the fixed temp name is free again.
                            if (!File.Exists(nombreLibro) && !existeixAix)
                            {
                                File.Move(temporal + "\\URLLink.acsm", nombreLibro);
                                afegir.Add(nombreLibro);
                            }
                            else
                                File.Delete(temporal + "\\URLLink.acsm");
                        }

                    }
                    // New files are handed to the presenter in one AddBooks call after the loop.
                    if (afegir.Count > 0)
                        App.presenter.AddBooks(afegir.ToArray());
                }

                result.Close();
            }
        }

        private void cuenta_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Fills static elements owned by LibraryBottomToolbarControl: the privacy text is
            // replaced and the library name is read from the registry.
            LibraryBottomToolbarControl.priv.Inlines.Clear();
            LibraryBottomToolbarControl.priv.Inlines.Add(DLReader.Localization.Localizer.GetTranslation("politica"));
            LibraryBottomToolbarControl.bib.Text = (string)Microsoft.Win32.Registry.GetValue(App.keyName, "Bib", "");
            double alto = ((System.Windows.Controls.Panel)System.Windows.Application.Current.MainWindow.Content).ActualHeight;
            // The popup is placed 50 units above the main window's vertical middle; with a
            // 700-high content panel, VerticalOffset becomes 300.
            LibraryBottomToolbarControl.emergente.VerticalOffset = (alto / 2) - 50;
            ViewModels.LibraryBottomToolbarViewModel.cambiarPopup.Execute(null);
        }
    }

}
