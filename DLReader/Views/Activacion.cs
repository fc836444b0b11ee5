/*
 * Shows an account activation form that downloads three JSON lists: libraries, partner libraries
 * and credential layouts. It fills two combo boxes from them and, for the chosen library, decides
 * which text boxes appear and what hint each shows. Activar_Click builds a clientId:user login
 * from the selection and fields, moves the claveWin registry subtree to claveAux, and calls
 * ActivationManager.Activate. The manager's ActivationChanged event deletes that backup, saves the
 * activation, user, encrypted password and selections under App.keyName, and closes the form.
 * ActivationError copies claveWin back from claveAux and reports the failure. DownloadLibraries
 * must run after InitializeComponent, because it uses control handles and fills the lists that
 * every selection handler reads.
 */
using System;
using System.Windows.Forms;
using DLReader.Logic;
using DLReader.Views.Dialogs;
using Dalrifen.BookEngine;
using DLReader.Presentation;
using Microsoft.Win32;
using System.Collections.Generic;
using DLReader.Common;
using System.Security;
using DLReader.Localization;
using Newtonsoft.Json;
using DLReader.Resources;

namespace DLReader.Views
{
    /// <summary>
    /// Both constructors attach OnActivationError and OnActivationChanged to the manager, so
    /// activation results reach this form only through those events.
    /// </summary>
    public class Activacion : Form
    {
        /// <summary>
        /// Activate is called on this instance, and its two events drive the success and failure
        /// paths below.
        /// </summary>
        ActivationManager activationManager;
        /// <summary>
        /// Progress window opened in Activar_Click and closed in OnActivationError; being static,
        /// it is shared by every instance of this form.
        /// </summary>
        public static ProgressDialog result;
        WaitDialog dialog;

        /// <summary>
        /// Wait text for the progress window, loaded by DownloadLibraries before any click can use
        /// it.
        /// </summary>
        string men_activacion;
        bool nuevo;
        /// <summary>
        /// biblios, LibAsociadas and CredencialesBibliotecas come from downloaded JSON and stay
        /// null until DownloadLibraries runs.
        /// </summary>
        List<LibraryDownloaded> biblios;
        List<PartnerLibrary> LibAsociadas;
        List<CredentialsLibrary> CredencialesBibliotecas;
        /// <summary>
        /// Partner index waiting to be restored after the partner list is refilled; -1 means
        /// nothing is waiting. DownloadLibraries sets it and bibliotecas_SelectionChangeCommitted
        /// uses it and then resets it.
        /// </summary>
        int selecAsociada = -1;

        private System.ComponentModel.IContainer components = null;
        private TextBox usuario;
        private TextBox contrasena;
        private Label label3;
        private Button Activar;
        private ComboBox bibliotecas;
        private ComboBox asociadas;
        private TextBox usuario2;
        private PictureBox Logo;
        private CheckBox TerminosAceptar;
        private LinkLabel TerminosEnlace;
        private CheckBox Recordar;
        private Label RecordarTexto;
        private Button Registro;
        private LinkLabel Politica;
        private LinkLabel AcercaDe;

        /* Llamada a la función nativa de Win32 SendMessage con EM_SETCUEBANNER */
        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private static extern Int32 SendMessage(IntPtr hWnd, int msg, Int32 wParam, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] String lParam);
        /// <summary>
        /// Win32 edit message that shows a grey hint in an empty text box; a wParam of 0 hides the
        /// hint while the box has focus.
        /// </summary>
        private const int EM_SETCUEBANNER = 0x1501;

        /// <summary>
        /// Creates its own manager; the JSON downloads run synchronously here, so the form cannot
        /// be shown before all three lists are fetched.
        /// </summary>
        public Activacion()
        {
            InitializeComponent();

            activationManager = new ActivationManager();
            activationManager.ActivationError += OnActivationError;
            activationManager.ActivationChanged += OnActivationChanged;

            nuevo = true;
            Text = Localizer.GetTranslation("cuenta");
            CentrarControles();

            DownloadLibraries();
        }

        /// <summary>
        /// Same setup as the default constructor, but activates through the caller's manager and
        /// sets nuevo to false.
        /// </summary>
        public Activacion(ActivationManager acti)
        {
            InitializeComponent();

            activationManager = acti;
            activationManager.ActivationError += OnActivationError;
            activationManager.ActivationChanged += OnActivationChanged;

            nuevo = false;
            Text = Localizer.GetTranslation("cuenta");
            CentrarControles();

            DownloadLibraries();
        }

        /// <summary>
        /// Centers each listed control horizontally using integer division, e.g. (532 - 300) / 2 =
        /// 116 for a 300-pixel box in the 532-pixel client area, then loads the localized captions.
        /// </summary>
        private void CentrarControles()
        {
            label3.Left = (this.ClientSize.Width - label3.Width) / 2;
            usuario.Left = (this.ClientSize.Width - usuario.Width) / 2;
            usuario2.Left = (this.ClientSize.Width - usuario2.Width) / 2;
            contrasena.Left = (this.ClientSize.Width - contrasena.Width) / 2;
            bibliotecas.Left = (this.ClientSize.Width - bibliotecas.Width) / 2;
            asociadas.Left = (this.ClientSize.Width - asociadas.Width) / 2;
            Logo.Left = (this.ClientSize.Width - Logo.Width) / 2;
            TerminosEnlace.Text = Localizer.GetTranslation("terminos_mensa");
            RecordarTexto.Text = Localizer.GetTranslation("recordar");
            Activar.Text = Localizer.GetTranslation("activate");
            Registro.Text = Localizer.GetTranslation("registro");
            Politica.Text = Localizer.GetTranslation("politica");
            AcercaDe.Text = Localizer.GetTranslation("about");
        }

        /// <summary>
        /// Raw, untrimmed text of the main user box, not the login id built for activation.
        /// </summary>
        public string nombreusuario
        {
            get { return usuario.Text; }
        }

        /// <summary>
        /// Checks run in order: network, terms accepted, then required fields, each with its own
        /// message. A user box must hold text only when it is visible, so a one-credential layout
        /// needs only contrasena.
        /// </summary>
        private void Activar_Click(object sender, EventArgs e)
        {
            if (Functions.isConnectedToNetwork)
                if (TerminosAceptar.Checked)
                    if ((usuario.Visible && !string.IsNullOrEmpty(usuario.Text) || !usuario.Visible) && !string.IsNullOrEmpty(contrasena.Text) && ((usuario2.Visible && !string.IsNullOrEmpty(usuario2.Text)) || !usuario2.Visible))
                    {
                        // show activation dialog here
                        dialog = new WaitDialog(men_activacion);

                        // Shown non-modally so this handler continues on into Activate;
                        // OnActivationError is what closes it.
                        result = new ProgressDialog(dialog);

                        result.Show();

                        // The password is passed to Activate as a SecureString built from the
                        // trimmed text.
                        var passwd = new System.Security.SecureString();
                        String conpwd = contrasena.Text.Trim();
                        foreach (char c in conpwd)
                        {
                            passwd.AppendChar(c);
                        }

                        // clientId belongs to the downloaded library whose name matches the
                        // selected combo text.
                        string sel = bibliotecas.SelectedItem as string;
                        string clientId = biblios.Find(x => x.name == sel).clientId.ToString();

                        // The credential layout is looked up for the main library first, and for
                        // the selected partner only when the main library has none and the partner
                        // combo is shown.
                        CredentialsLibrary cl = CredencialesBibliotecas.Find(x => x.clientId == clientId);
                        if (cl == null && asociadas.Visible)
                        {
                            string biblio_Asociada = LibAsociadas.Find(x => x.name == asociadas.SelectedItem).clientId.ToString();
                            cl = CredencialesBibliotecas.Find(x => x.clientId == biblio_Asociada);
                        }

                        // Nueva lógica de identificación de usuarios
                        string us = usuario.Text.Trim().ToUpper();
                        // With three credentials whose first entry has forUserId set, the id comes
                        // from usuario2. With one credential, the id is the trimmed contrasena
                        // text, not uppercased. For example, clientId 42 with a one-field code ABC
                        // sends "42:ABC" and password ABC. Otherwise the uppercased usuario text
                        // is used.
                        if (cl != null)
                        {
                            if (cl.credentials.Count == 3)
                            {
                                if (cl.credentials[0].forUserId) // En el caso de basic auth
                                    us = usuario2.Text.Trim().ToUpper();
                            }
                            else if (cl.credentials.Count == 1)
                            {
                                us = conpwd;
                            }
                        }

                        // Guardar claveWin en claveAux.
                        RegistryKey claveOri = Registry.CurrentUser.OpenSubKey(App.claveWin);
                        // claveWin is copied to claveAux and then deleted, but only when it has
                        // subkeys. The success handler discards this copy; the error handler
                        // copies it back.
                        if (claveOri != null && claveOri.SubKeyCount > 0)
                        {
                            RegistryKey claveDest = Registry.CurrentUser.CreateSubKey(App.claveAux);
                            Functions.CopyTo(claveOri, claveDest);
                            try
                            {
                                Registry.CurrentUser.DeleteSubKeyTree(App.claveWin);
                            }
                            catch (Exception)
                            {
                                //No se puede eliminar. Puede que solo tenga el valor por defecto y ya se haya eliminado
                            }
                            finally
                            {
                                // Both keys are closed whether or not the delete succeeded.
                                claveOri.Close();
                                claveDest.Close();
                            }
                        }

                        // activate and wait for result
                        App.enActivacion = true;
                        // The account string is clientId, a colon and the chosen id, e.g. 42:JDOE;
                        // App.enActivacion is set only around this call.
                        activationManager.Activate(clientId + ":" + us, passwd, Localizer.GetTranslation("company_name"));
                        App.enActivacion = false;
                    }
                    else
                        MessageBox.Show(Localizer.GetTranslation("AUTH_FAILED"), Properties.Resources.nombreApp, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                else
                    MessageBox.Show(Localizer.GetTranslation("aceptar_terminos"), Properties.Resources.nombreApp, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            else
                MessageBox.Show(Localizer.GetTranslation("NO_INTERNET"), Properties.Resources.nombreApp, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        /// <summary>
        /// Success path. It discards the claveAux backup, saves state under App.keyName, then calls
        /// Close, which raises Activacion_FormClosed. Because App.activada is already true by then,
        /// the claveOriginal restore there is skipped.
        /// </summary>
        private void OnActivationChanged()
        {
            try
            {
                Registry.CurrentUser.DeleteSubKeyTree(App.claveAux);
            }
            catch (Exception)
            {
                //No se puede eliminar. Puede que solo tenga el valor por defecto y ya se haya eliminado
            }

            App.activada = true;

            Registry.SetValue(App.keyName, "activada", 1);
            // user is stored only when non-blank, so a blank box keeps the previously stored name,
            // while DLReaderApplication.usuario still takes the raw text.
            if (usuario.Text.Trim() != "")
                Registry.SetValue(App.keyName, "user", usuario.Text);
            DLReaderApplication.usuario = usuario.Text;
            DLReaderApplication.contrasena = contrasena.Text;

            // Se guarda la contraseña del usuario en HKEY_CURRENT_USER encriptada.
            Registry.SetValue(App.keyName, "buffer", Functions.Encriptar(contrasena.Text));

            // library_index, Bib and partner_library are read back later to reselect the same
            // entries. partner_library holds "main/partner" indexes, e.g. "2/0".
            Registry.SetValue(App.keyName, "library_index", bibliotecas.SelectedIndex);
            Registry.SetValue(App.keyName, "Bib", bibliotecas.SelectedItem as string);
            DLReaderApplication.biblioteca = biblios.Find(x => x.name == bibliotecas.SelectedItem).url;
            Registry.SetValue(App.keyName, "BookStoreUrl", DLReaderApplication.biblioteca);
            if (asociadas.Visible)
                Registry.SetValue(App.keyName, "partner_library", bibliotecas.SelectedIndex.ToString() + "/" + asociadas.SelectedIndex.ToString());
            // When recordar is 1, DownloadLibraries refills the user and decrypted password on the
            // next opening.
            if (Recordar.Checked)
                Registry.SetValue(App.keyName, "recordar", 1);
            else
                Registry.SetValue(App.keyName, "recordar", 0);

            // A missing id_recursos value comes back as an empty string, which is still passed to
            // actualizarTokens.
            string uniqueId = (string)Registry.GetValue(App.keyName, "id_recursos", "");
            Functions.actualizarTokens(uniqueId, activationManager);
            Close();
        }

        /// <summary>
        /// Failure path. It copies the claveAux backup back to claveWin when the backup has
        /// subkeys, deletes the backup, closes the progress window, and leaves the form open for
        /// another attempt. It relies on result having been set by Activar_Click before Activate
        /// was called.
        /// </summary>
        public void OnActivationError(Errors error)
        {
            RegistryKey claveOri = Registry.CurrentUser.OpenSubKey(App.claveAux);
            if (claveOri != null && claveOri.SubKeyCount > 0)
            {
                RegistryKey claveDest = Registry.CurrentUser.CreateSubKey(App.claveWin);
                Functions.CopyTo(claveOri, claveDest);
                try
                {
                    Registry.CurrentUser.DeleteSubKeyTree(App.claveAux);
                }
                catch (Exception)
                {
                    //No se puede eliminar. Puede que solo tenga el valor por defecto y ya se haya eliminado
                }
                finally
                {
                    claveOri.Close();
                    claveDest.Close();
                }
            }
            result.Close();
            MessageBox.Show(Localizer.GetTranslation("AUTH_FAILED"), Properties.Resources.nombreApp, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        /// <summary>
        /// Sets the hints, refills a remembered login, downloads the three lists and selects a
        /// library. It then lays out the fields by calling the selection handler directly.
        /// </summary>
        private void DownloadLibraries()
        {
            men_activacion = Localizer.GetTranslation("activating");

            SendMessage(usuario.Handle, EM_SETCUEBANNER, 0, Localizer.GetTranslation("username"));
            SendMessage(contrasena.Handle, EM_SETCUEBANNER, 0, Localizer.GetTranslation("password"));
            label3.Text = Localizer.GetTranslation("account_type");
            // GetValue returns the default 0 when the value is missing, so the cast to int works
            // on a first run.
            if ((int)Registry.GetValue(App.keyName, "recordar", 0) == 1) // Si está marcado el recordar contraseña..
            {
                usuario.Text = (string)Registry.GetValue(App.keyName, "user", "");
                contrasena.Text = Functions.DesEncriptar((string)Registry.GetValue(App.keyName, "buffer", ""));
                Recordar.Checked = true;
            }

            string json = Functions.DescargarJSON(Recursos.libraryUrl);
            biblios = JsonConvert.DeserializeObject<List<LibraryDownloaded>>(json);

            // The current selections are saved before Items.Clear so that a reload keeps them;
            // selecAsociada carries the partner index into the selection handler.
            object item = bibliotecas.SelectedItem;
            if (asociadas.Visible) selecAsociada = asociadas.SelectedIndex;
            bibliotecas.Items.Clear();
            foreach (LibraryDownloaded l in biblios)
            {
                // Only libraries whose appsId list contains this application's id are offered.
                if (l.appsId.Contains(Properties.Resources.appsId))
                {
                    bibliotecas.Items.Add(l.name);
                }
            }
            // A single library leaves no choice, so the combo is hidden, but it is still selected
            // and drives the layout.
            if (bibliotecas.Items.Count == 1)
                bibliotecas.Visible = false;

            //Set the appropriate DropDownWidth
            int width = DropDownWidth(bibliotecas);
            if (width > bibliotecas.DropDownWidth)
                bibliotecas.DropDownWidth = width;

            json = Functions.DescargarJSON(Recursos.libreriasAsociadas);
            LibAsociadas = JsonConvert.DeserializeObject<List<PartnerLibrary>>(json);

            json = Functions.DescargarJSON(Recursos.credencialesLibreria);
            CredencialesBibliotecas = JsonConvert.DeserializeObject<List<CredentialsLibrary>>(json);

            // Selection priority: the item already selected, then the stored library_index, then
            // the first entry.
            if (item != null)
            {
                bibliotecas.SelectedItem = item;
            }
            else
            {
                if ((int)Registry.GetValue(App.keyName, "library_index", -1) != -1)
                    bibliotecas.SelectedIndex = (int)Registry.GetValue(App.keyName, "library_index", -1);
                else
                    bibliotecas.SelectedIndex = 0;
            }
            // Setting SelectedIndex in code does not raise SelectionChangeCommitted, so the
            // handler is called explicitly to lay out the fields.
            bibliotecas_SelectionChangeCommitted(bibliotecas, new System.EventArgs());
        }

        /// <summary>
        /// When the library has partners, shows the partner combo and lays out fields from the
        /// partner's credentials. Otherwise it lays out fields from the library's own credentials,
        /// or a plain user and password layout when it has none. Finally it shows Registro only for
        /// clientIds listed in Autorregistro.
        /// </summary>
        private void bibliotecas_SelectionChangeCommitted(object sender, EventArgs e)
        {
            string sel = (sender as ComboBox).SelectedItem as string;
            string clientId = biblios.Find(x => x.name == sel).clientId.ToString();

            // FindAll returns an empty list rather than null when nothing matches, so the count
            // test is the check that decides.
            List<PartnerLibrary> found = LibAsociadas.FindAll(x => x.partnerOf == clientId);

            if (found != null && found.Count > 0) // Si tiene asociadas..
            {
                asociadas.Visible = true;
                // The partner list is refilled when it is empty or holds another library's
                // partners. Otherwise later calls keep the existing items and selection.
                bool mismas = asociadas.Items.Count == found.Count;
                for (int i = 0; mismas && i < found.Count; i++)
                    mismas = (asociadas.Items[i] as string) == found[i].name;
                if (!mismas)
                    asociadas.Items.Clear();
                if (asociadas.Items.Count == 0)
                {
                    foreach (PartnerLibrary p in found)
                    {
                        asociadas.Items.Add(p.name);
                    }

                    //Set the appropriate DropDownWidth
                    int width = DropDownWidth(asociadas);
                    if (width > asociadas.DropDownWidth)
                        asociadas.DropDownWidth = width;

                    // Partner selection priority: a pending selecAsociada, then a stored
                    // partner_library whose main index matches the current one, else index 0. For
                    // example, "3/1" selects partner 1 when library 3 is selected, and partner 0
                    // when library 2 is.
                    if (selecAsociada >= 0)
                    {
                        asociadas.SelectedIndex = selecAsociada;
                        selecAsociada = -1;
                    }
                    else
                    {
                        string partneLibrary = (string)Registry.GetValue(App.keyName, "partner_library", "");
                        if (!string.IsNullOrEmpty(partneLibrary))
                        {
                            string[] pla = partneLibrary.Split('/');

                            if (bibliotecas.SelectedIndex == Convert.ToInt32(pla[0]))
                                asociadas.SelectedIndex = int.Parse(pla[1]);
                            else
                                asociadas.SelectedIndex = 0;
                        }
                        else
                            asociadas.SelectedIndex = 0;
                    }
                }
                // Runs even when the list was kept, so the credential layout always follows the
                // current partner; that handler does not use sender.
                asociadas_SelectionChangeCommitted(sender, e);
            }
            else
            {
                asociadas.Visible = false;
                CredentialsLibrary cred = CredencialesBibliotecas.Find(x => x.clientId == clientId);
                if (cred != null)
                    EstablecerDatosPedir(cred.credentials);
                else
                {
                    usuario.Visible = true;
                    usuario2.Visible = false;
                    contrasena.UseSystemPasswordChar = true;
                    SendMessage(usuario.Handle, EM_SETCUEBANNER, 0, Localizer.GetTranslation("username"));
                    SendMessage(contrasena.Handle, EM_SETCUEBANNER, 0, Localizer.GetTranslation("password"));
                };
            }

            // Autorregistro is a '|'-separated list of clientIds compared without regard to case;
            // with no match, Registro stays hidden.
            char[] cs = new char[] { '|' };
            string[] lista_registro = Recursos.Autorregistro.Split(cs);

            bool visible_reg = false;
            foreach (string s in lista_registro)
            {
                if (s.ToUpperInvariant() == clientId.ToUpperInvariant()) {
                    visible_reg = true;
                    break;
                }
            }
            Registro.Visible = visible_reg;
        }

        /// <summary>
        /// Returns the pixel width of the widest item in the combo's font plus 10, so an empty list
        /// yields 10.
        /// </summary>
        private int DropDownWidth(ComboBox myCombo)
        {
            int maxWidth = 0;
            int temp = 0;
            foreach (var obj in myCombo.Items)
            {
                temp = TextRenderer.MeasureText(obj.ToString(), myCombo.Font).Width;
                if (temp > maxWidth)
                {
                    maxWidth = temp;
                }
            }
            return maxWidth+10;
        }

        /// <summary>
        /// When the selected partner has no credential layout, the current layout is left
        /// unchanged.
        /// </summary>
        private void asociadas_SelectionChangeCommitted(object sender, EventArgs e)
        {
            string biblio_Asociada = LibAsociadas.Find(x => x.name == asociadas.SelectedItem).clientId.ToString();
            CredentialsLibrary cred = CredencialesBibliotecas.Find(x => x.clientId == biblio_Asociada);
            if (cred != null)
                EstablecerDatosPedir(cred.credentials);
        }

        /// <summary>
        /// A count of 1 shows only contrasena, unmasked, with entry 0 as its hint key. A count of 3
        /// uses entry 1 for usuario, 0 for usuario2 and 2 for contrasena, matching Activar_Click's
        /// use of usuario2 when entry 0 has forUserId. Any other count uses entries 0 and 1 for
        /// user and password.
        /// </summary>
        private void EstablecerDatosPedir(List<Credentials> credenciales)
        {
            if (credenciales.Count == 1)
            {
                usuario.Visible = false;
                usuario2.Visible = false;
                contrasena.UseSystemPasswordChar = false;
                  SendMessage(contrasena.Handle, EM_SETCUEBANNER, 0, Localizer.GetTranslation(credenciales[0].type));
      }
            else if (credenciales.Count == 3)
            {
                usuario.Visible = true;
                usuario2.Visible = true;
                contrasena.UseSystemPasswordChar = true;
                SendMessage(usuario.Handle, EM_SETCUEBANNER, 0, Localizer.GetTranslation(credenciales[1].type));
                SendMessage(usuario2.Handle, EM_SETCUEBANNER, 0, Localizer.GetTranslation(credenciales[0].type));
                SendMessage(contrasena.Handle, EM_SETCUEBANNER, 0, Localizer.GetTranslation(credenciales[2].type));
            }
            else
            {
                usuario.Visible = true;
                usuario2.Visible = false;
                contrasena.UseSystemPasswordChar = true;
                SendMessage(usuario.Handle, EM_SETCUEBANNER, 0, Localizer.GetTranslation(credenciales[0].type));
                SendMessage(contrasena.Handle, EM_SETCUEBANNER, 0, Localizer.GetTranslation(credenciales[1].type));
            }
        }

        /// <summary>
        /// Opens the terms window modally, so the checkbox can be ticked only after it is closed.
        /// </summary>
        private void TerminosEnlace_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DLReader.Views.Terminos term = new DLReader.Views.Terminos();
            term.ShowDialog();
        }

        /// <summary>
        /// Runs on every close. When this is not the first opening and activation did not succeed,
        /// claveWin is replaced by a copy of claveOriginal, if that key exists.
        /// </summary>
        private void Activacion_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (!App.primeraApertura && !App.activada)
            {
                RegistryKey claveOri = Registry.CurrentUser.OpenSubKey(App.claveOriginal);
                if (claveOri != null)
                {
                    try
                    {
                        Registry.CurrentUser.DeleteSubKeyTree(App.claveWin);
                    }
                    catch (Exception)
                    {
                        //No se puede eliminar. Puede que solo tenga el valor por defecto y ya se haya eliminado
                    }
                    RegistryKey claveDest = Registry.CurrentUser.CreateSubKey(App.claveWin);
                    Functions.CopyTo(claveOri, claveDest);
                    claveOri.Close();
                    claveDest.Close();
                }
            }
        }

        /// <summary>
        /// Terminos reads the static url and registro fields, so they are set before it is
        /// constructed; the title becomes the button text, " - " and the library name.
        /// </summary>
        private void Registro_Click(object sender, EventArgs e)
        {
            DLReader.Views.Terminos.url = biblios.Find(x => x.name == bibliotecas.SelectedItem).url;
            DLReader.Views.Terminos.registro = true;
            DLReader.Views.Terminos term = new DLReader.Views.Terminos();
            term.Text = Registro.Text + " - " + bibliotecas.SelectedItem;
            term.ShowDialog();
        }

        /// <summary>
        /// Sets the static politica flag before constructing the window, which is shown
        /// non-modally.
        /// </summary>
        private void Politica_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DLReader.Views.Terminos.politica = true;
            DLReader.Views.Terminos term = new DLReader.Views.Terminos();
            term.Show();
        }

        private void AcercaDe_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AboutDialog ad = new AboutDialog();
            ad.ShowDialog();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout in a 532 by 502 client area. AcceptButton makes Enter run Activar_Click, and
        /// asociadas, usuario2 and Registro start hidden until a library's layout shows them.
        /// </summary>
        private void InitializeComponent()
        {
            this.usuario = new System.Windows.Forms.TextBox();
            this.contrasena = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.Activar = new System.Windows.Forms.Button();
            this.bibliotecas = new System.Windows.Forms.ComboBox();
            this.asociadas = new System.Windows.Forms.ComboBox();
            this.usuario2 = new System.Windows.Forms.TextBox();
            this.Logo = new System.Windows.Forms.PictureBox();
            this.TerminosAceptar = new System.Windows.Forms.CheckBox();
            this.TerminosEnlace = new System.Windows.Forms.LinkLabel();
            this.Recordar = new System.Windows.Forms.CheckBox();
            this.RecordarTexto = new System.Windows.Forms.Label();
            this.Registro = new System.Windows.Forms.Button();
            this.Politica = new System.Windows.Forms.LinkLabel();
            this.AcercaDe = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.Logo)).BeginInit();
            this.SuspendLayout();
            // 
            // usuario
            // 
            this.usuario.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.usuario.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.usuario.Location = new System.Drawing.Point(108, 248);
            this.usuario.Name = "usuario";
            this.usuario.Size = new System.Drawing.Size(300, 29);
            this.usuario.TabIndex = 1;
            // 
            // contrasena
            // 
            this.contrasena.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.contrasena.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.contrasena.Location = new System.Drawing.Point(108, 292);
            this.contrasena.Name = "contrasena";
            this.contrasena.Size = new System.Drawing.Size(300, 29);
            this.contrasena.TabIndex = 2;
            this.contrasena.UseSystemPasswordChar = true;
            // 
            // label3
            // 
            this.label3.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(185, 115);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(147, 24);
            this.label3.TabIndex = 5;
            this.label3.Text = "Tipo de cuenta1";
            // 
            // Activar
            // 
            this.Activar.BackColor = System.Drawing.Color.White;
            this.Activar.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Activar.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Activar.Location = new System.Drawing.Point(424, 446);
            this.Activar.Name = "Activar";
            this.Activar.Size = new System.Drawing.Size(96, 44);
            this.Activar.TabIndex = 6;
            this.Activar.UseVisualStyleBackColor = false;
            this.Activar.Click += new System.EventHandler(this.Activar_Click);
            // 
            // bibliotecas
            // 
            this.bibliotecas.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.bibliotecas.BackColor = System.Drawing.SystemColors.Window;
            this.bibliotecas.Cursor = System.Windows.Forms.Cursors.Hand;
            this.bibliotecas.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.bibliotecas.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bibliotecas.FormattingEnabled = true;
            this.bibliotecas.Location = new System.Drawing.Point(108, 151);
            this.bibliotecas.Name = "bibliotecas";
            this.bibliotecas.Size = new System.Drawing.Size(300, 32);
            this.bibliotecas.TabIndex = 7;
            this.bibliotecas.SelectionChangeCommitted += new System.EventHandler(this.bibliotecas_SelectionChangeCommitted);
            // 
            // asociadas
            // 
            this.asociadas.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.asociadas.BackColor = System.Drawing.SystemColors.Window;
            this.asociadas.Cursor = System.Windows.Forms.Cursors.Hand;
            this.asociadas.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.asociadas.DropDownWidth = 300;
            this.asociadas.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.asociadas.FormattingEnabled = true;
            this.asociadas.Location = new System.Drawing.Point(108, 198);
            this.asociadas.Name = "asociadas";
            this.asociadas.Size = new System.Drawing.Size(300, 32);
            this.asociadas.TabIndex = 8;
            this.asociadas.Visible = false;
            this.asociadas.SelectionChangeCommitted += new System.EventHandler(this.asociadas_SelectionChangeCommitted);
            // 
            // usuario2
            // 
            this.usuario2.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.usuario2.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.usuario2.Location = new System.Drawing.Point(108, 335);
            this.usuario2.Name = "usuario2";
            this.usuario2.Size = new System.Drawing.Size(300, 29);
            this.usuario2.TabIndex = 10;
            this.usuario2.Visible = false;
            // 
            // Logo
            // 
            this.Logo.Image = Properties.Resources.Logo_Galvovio;
            this.Logo.Location = new System.Drawing.Point(130, 12);
            this.Logo.Name = "Logo";
            this.Logo.Size = new System.Drawing.Size(266, 87);
            this.Logo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.Logo.TabIndex = 11;
            this.Logo.TabStop = false;
            // 
            // TerminosAceptar
            // 
            this.TerminosAceptar.AutoSize = true;
            this.TerminosAceptar.Cursor = System.Windows.Forms.Cursors.Hand;
            this.TerminosAceptar.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TerminosAceptar.Location = new System.Drawing.Point(144, 381);
            this.TerminosAceptar.Name = "TerminosAceptar";
            this.TerminosAceptar.Size = new System.Drawing.Size(15, 14);
            this.TerminosAceptar.TabIndex = 12;
            this.TerminosAceptar.UseVisualStyleBackColor = true;
            // 
            // TerminosEnlace
            // 
            this.TerminosEnlace.AutoSize = true;
            this.TerminosEnlace.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TerminosEnlace.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.TerminosEnlace.LinkColor = System.Drawing.Color.FromName(Properties.Resources.color2);
            this.TerminosEnlace.Location = new System.Drawing.Point(165, 380);
            this.TerminosEnlace.Name = "TerminosEnlace";
            this.TerminosEnlace.Size = new System.Drawing.Size(0, 15);
            this.TerminosEnlace.TabIndex = 13;
            this.TerminosEnlace.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.TerminosEnlace_LinkClicked);
            // 
            // Recordar
            // 
            this.Recordar.AutoSize = true;
            this.Recordar.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Recordar.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Recordar.Location = new System.Drawing.Point(144, 413);
            this.Recordar.Name = "Recordar";
            this.Recordar.Size = new System.Drawing.Size(15, 14);
            this.Recordar.TabIndex = 14;
            this.Recordar.UseVisualStyleBackColor = true;
            // 
            // RecordarTexto
            // 
            this.RecordarTexto.AutoSize = true;
            this.RecordarTexto.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.RecordarTexto.Location = new System.Drawing.Point(165, 413);
            this.RecordarTexto.Name = "RecordarTexto";
            this.RecordarTexto.Size = new System.Drawing.Size(0, 15);
            this.RecordarTexto.TabIndex = 15;
            // 
            // Registro
            // 
            this.Registro.BackColor = System.Drawing.Color.White;
            this.Registro.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Registro.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Registro.Location = new System.Drawing.Point(12, 446);
            this.Registro.Name = "Registro";
            this.Registro.Size = new System.Drawing.Size(90, 44);
            this.Registro.TabIndex = 16;
            this.Registro.UseVisualStyleBackColor = false;
            this.Registro.Visible = false;
            this.Registro.Click += new System.EventHandler(this.Registro_Click);
            // 
            // Politica
            // 
            this.Politica.AutoSize = true;
            this.Politica.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Politica.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.Politica.LinkColor = System.Drawing.Color.FromName(Properties.Resources.color2);
            this.Politica.Location = new System.Drawing.Point(165, 446);
            this.Politica.Name = "Politica";
            this.Politica.Size = new System.Drawing.Size(0, 15);
            this.Politica.TabIndex = 18;
            this.Politica.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.Politica_LinkClicked);
            // 
            // AcercaDe
            // 
            this.AcercaDe.AutoSize = true;
            this.AcercaDe.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AcercaDe.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.AcercaDe.LinkColor = System.Drawing.Color.FromName(Properties.Resources.color2);
            this.AcercaDe.Location = new System.Drawing.Point(165, 478);
            this.AcercaDe.Name = "AcercaDe";
            this.AcercaDe.Size = new System.Drawing.Size(0, 15);
            this.AcercaDe.TabIndex = 19;
            this.AcercaDe.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.AcercaDe_LinkClicked);
            // 
            // Activacion
            // 
            this.AcceptButton = this.Activar;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(532, 502);
            this.Controls.Add(this.AcercaDe);
            this.Controls.Add(this.Politica);
            this.Controls.Add(this.Registro);
            this.Controls.Add(this.RecordarTexto);
            this.Controls.Add(this.Recordar);
            this.Controls.Add(this.TerminosEnlace);
            this.Controls.Add(this.TerminosAceptar);
            this.Controls.Add(this.Logo);
            this.Controls.Add(this.usuario2);
            this.Controls.Add(this.asociadas);
            this.Controls.Add(this.bibliotecas);
            this.Controls.Add(this.Activar);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.contrasena);
            this.Controls.Add(this.usuario);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = Properties.Resources.App;
            this.MaximizeBox = false;
            this.Name = "Activacion";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Activacion_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.Logo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
