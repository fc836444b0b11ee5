/*
 * A Windows Forms window that hosts a media player for the entries in a shared static Multimedia
 * list. The list sits in a list box that can be shown or hidden: a double-click plays an entry,
 * and the Delete key or the delete button removes entries and their files. The fit-width checkbox
 * stays in step with a saved user setting. When the form is shown it asks the system to keep the
 * display on. On closing, if bvm is set, GuardarEstado saves the chapter and position locally and
 * then posts them in the background, so both findaway and bvm must be assigned by then.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;

namespace READER.View
{
    public class Reproductor : Form
    {
        /// <summary>
        /// Static, so every Reproductor shares it; mostrarLista_Click treats null the same as
        /// empty.
        /// </summary>
        public static List<Multimedia> multimedia;
        public AxWMPLib.AxWindowsMediaPlayer repro;
        public ListBox listaMultimedia;
        public Button mostrarLista;
        private ToolTip toolTip1;
        private Label etiqueta;
        private Button borrar;
        private Label tituloLista;
        private CheckBox ajustar;
        public Libro findaway = null;
        public ViewModel.BookViewModel bvm = null;
        /// <summary>
        /// A new worker is created on each GuardarEstado call and is disposed and cleared by its
        /// completion handler.
        /// </summary>
        private BackgroundWorker segundoPlano = null;
        private IContainer components = null;

        public Reproductor()
        {
            InitializeComponent();
            if(!string.IsNullOrEmpty(RecursosApp.nombreLargo))
                Text = RecursosApp.nombreLargo + " - " + LocalResources.MainWindowRes.reproductor;
            else
                Text = RecursosApp.nombreApp + " - " + LocalResources.MainWindowRes.reproductor;
            toolTip1.SetToolTip(mostrarLista, LocalResources.MainWindowRes.mostrarArchivos);
            toolTip1.SetToolTip(listaMultimedia, LocalResources.MainWindowRes.dobleClic);
            toolTip1.SetToolTip(borrar, LocalResources.MainWindowRes.STR_REMOVEFROMLIBRARY_HOTKEY);

            etiqueta.Text = LocalResources.MainWindowRes.sinDescargas;
            tituloLista.Text = LocalResources.MainWindowRes.listaMultimedia;
            // If the resource text contains a space, underscores are dropped; otherwise they
            // become spaces, so "Fit_Width" and "Fit _Width" both end up as "Fit Width".
            ajustar.Text = LocalResources.MainWindowRes.STR_FITWIDTH.Contains(" ") ? 
                            LocalResources.MainWindowRes.STR_FITWIDTH.Replace("_", "") : LocalResources.MainWindowRes.STR_FITWIDTH.Replace("_", " ");

            // Restores the saved stretch setting and mirrors it in the checkbox, so the two start
            // out agreeing.
            repro.stretchToFit = Properties.Settings.Default.ajustarAnchura;
            ajustar.Checked = repro.stretchToFit;
        }

        public void mostrarLista_Click(object sender, EventArgs e)
        {
            listaMultimedia.Visible = !listaMultimedia.Visible;
            tituloLista.Visible = listaMultimedia.Visible;
            if (listaMultimedia.Visible)
            {
                if (multimedia != null && multimedia.Count > 0)
                {
                    // Clearing DataSource first forces a rebind, because assigning the same list
                    // instance again would not refresh the items.
                    listaMultimedia.DataSource = null;
                    listaMultimedia.DataSource = multimedia;
                    listaMultimedia.DisplayMember = "Nombre";
                    borrar.Visible = true;
                }
                else
                    etiqueta.Visible = true;
            }
            else
            {
                etiqueta.Visible = false;
                borrar.Visible = false;
            }
        }

        private void listaMultimedia_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // IndexFromPoint returns NoMatches when the double-click lands outside any item, such
            // as below the last one.
            int index = listaMultimedia.IndexFromPoint(e.Location);
            if (index != System.Windows.Forms.ListBox.NoMatches)
            {
                repro.Ctlcontrols.stop();
                // The list box is bound directly to multimedia, so a list index is also an index
                // into multimedia.
                repro.URL = multimedia[index].Url;
                // Toggles the list closed after an entry is chosen.
                mostrarLista_Click(sender, new EventArgs());
            }
        }

        private void ajustar_Click(object sender, EventArgs e)
        {
            // Click fires after Checked has already flipped, so this reads the new state.
            repro.stretchToFit = ajustar.Checked;
            Properties.Settings.Default.ajustarAnchura = repro.stretchToFit;
            Properties.Settings.Default.Save();
        }

        private void listaMultimedia_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete && listaMultimedia.SelectedIndices.Count > 0)
                borrar_Click(sender, new EventArgs());
        }

        private void Reproductor_Shown(object sender, EventArgs e)
        {
            // ES_CONTINUOUS with ES_DISPLAY_REQUIRED keeps the display on until the state is reset
            // in Reproductor_FormClosing.
            App.SetThreadExecutionState(App.EXECUTION_STATE.ES_CONTINUOUS | App.EXECUTION_STATE.ES_DISPLAY_REQUIRED);
        }

        public async Task GuardarEstado()
        {
            // The current media name must parse as an int, or this throws before anything is
            // saved.
            findaway.Capitulo = int.Parse(repro.currentMedia.name);
            findaway.Posicion = repro.Ctlcontrols.currentPosition;
            findaway.UltimaLectura = DateTime.Now;
            await App.conexion.UpdateAsync(findaway);

            bvm.Book.LastReadPage = findaway.Capitulo + "";
            bvm.LastPageRead = bvm.LastPageRead;
            bvm.Posicion = findaway.Posicion;
            bvm.Book.LastReadTime = findaway.UltimaLectura;
            bvm.LastRead = findaway.UltimaLectura;

            // The upload runs on a worker thread, so the returned task completes before the POST
            // finishes.
            segundoPlano = new BackgroundWorker();
            segundoPlano.DoWork += SegundoPlano_DoWork;
            segundoPlano.RunWorkerCompleted += SegundoPlano_RunWorkerCompleted;
            segundoPlano.RunWorkerAsync();
        }

        private void SegundoPlano_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // DoWork failures, such as a bad chapter index, are only written to the console.
            if (e.Error != null)
                Console.WriteLine(e.Error.Message);
            if (segundoPlano != null)
            {
                segundoPlano.Dispose();
                segundoPlano = null;
            }
        }

        private void SegundoPlano_DoWork(object sender, DoWorkEventArgs e)
        {
            if (string.IsNullOrEmpty(App.token))
                App.token = Funciones.ObtenerToken(null);

            // The device id is loaded once from Activation.xml: the trimmed "device" value under
            // the activationToken node.
            if (string.IsNullOrEmpty(Funciones.deviceId))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(Path.Combine(App.rutaDatos, "Activation.xml"));
                XmlNode rootNode = Funciones.TryGetXMLNode(doc.DocumentElement, "activationToken");
                Funciones.deviceId = Funciones.GetXMLValue(rootNode, "device", "").Trim();
            }

            // Milliseconds from the Unix epoch to the last read time in UTC; a time one second
            // past the epoch gives 1000.
            long timeLong = long.Parse(Math.Round((findaway.UltimaLectura.ToUniversalTime() -
                           new DateTime(1970, 1, 1)).TotalMilliseconds).ToString());

            // The second '|' segment of PartesCapitulos is split on '-', and the part at the
            // chapter index becomes the prefix. For "x|a-b-c" with Capitulo 1 and Posicion
            // 12.3456, the result is "b/1/12345", because the position is truncated to whole
            // milliseconds.
            string[] cuentaCapitulos = findaway.PartesCapitulos.Split('|');
            cuentaCapitulos = cuentaCapitulos[1].Split('-');
            string currentTocReferenceUri = cuentaCapitulos[findaway.Capitulo] + "/" +
                findaway.Capitulo + "/" + (int)(findaway.Posicion * 1000);
            // The device name falls back to the machine name when the library name is null.
            UltimaLectura datos = new UltimaLectura(App.UserId, Properties.Settings.Default.clientId, bvm.Book.CheckoutID,
                timeLong, currentTocReferenceUri, double.Parse(bvm.Book.LastReadPage), int.Parse(bvm.Book.PageCount),
                      Funciones.deviceId, MainWindow.Instance.ViewModel._deviceLibraryVO.Name != null ?
                      MainWindow.Instance.ViewModel._deviceLibraryVO.Name : Environment.MachineName);

            // At most two attempts: after the first failure the token is refreshed, and a second
            // failure is silently dropped.
            for (int i = 0; i < 2; i++)
            {
                try
                {
                    Funciones.HacerPOST_PUT(Recursos.ultimaPagina, datos, App.token, "POST");
                    break;
                }
                catch (Exception)
                {
                    if (i < 1)
                        App.token = Funciones.ObtenerToken(null);
                    continue;
                }
            }
        }

        private async void Reproductor_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (bvm != null)
                await GuardarEstado();

            // Setting ES_CONTINUOUS alone clears the display requirement, unless a reading view is
            // still open and needs it.
            if (MainWindow.Instance.ReadingView == null)
                App.SetThreadExecutionState(App.EXECUTION_STATE.ES_CONTINUOUS);
        }

        private async void borrar_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(LocalResources.MainWindowRes.borrarConfir + " " + listaMultimedia.SelectedIndices.Count,
                RecursosApp.nombreApp, MessageBoxButtons.OKCancel, MessageBoxIcon.Question)
                == DialogResult.OK)
            {
                repro.Ctlcontrols.stop();
                // When every item is selected, all Multimedia rows are deleted and every file in
                // the multimedia folder is removed, including files not in the list.
                if (listaMultimedia.SelectedIndices.Count == listaMultimedia.Items.Count)
                {
                    await Funciones.BorrarTodos<Multimedia>(App.conexion);
                    multimedia.Clear();
                    borrar.Visible = false;
                    etiqueta.Visible = true;
                    string[] dir = System.IO.Directory.GetFiles(App.multimediaCarpeta);
                    foreach (string s in dir)
                    {
                        File.Delete(s);
                    }
                }
                else
                {
                    // Walks the ascending SelectedIndices from last to first, so each RemoveAt
                    // leaves the lower indices still to be processed unchanged.
                    int i = listaMultimedia.SelectedIndices.Count;

                    while (i > 0)
                    {
                        try
                        {
                            Multimedia multi = multimedia[listaMultimedia.SelectedIndices[i - 1]];
                            // Online entries have no local file, so only offline ones are deleted
                            // from disk.
                            if (!multi.Enlinea)
                                File.Delete(multi.Url);
                            await App.conexion.DeleteAsync(multi);
                        }
                        catch (Exception)
                        {
                        }
                        // Runs even when the file or database delete failed, so the entry leaves
                        // the list either way.
                        multimedia.RemoveAt(listaMultimedia.SelectedIndices[i - 1]);
                        i--;
                    }
                }
                listaMultimedia.DataSource = null;
                listaMultimedia.DataSource = multimedia;
                listaMultimedia.DisplayMember = "Nombre";
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The list box overlays the player with the same anchors. The list, its title, the
        /// empty-list label and both buttons all start hidden.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Reproductor));
            repro = new AxWMPLib.AxWindowsMediaPlayer();
            listaMultimedia = new ListBox();
            mostrarLista = new Button();
            toolTip1 = new ToolTip(components);
            etiqueta = new Label();
            borrar = new Button();
            tituloLista = new Label();
            ajustar = new CheckBox();
            ((ISupportInitialize)repro).BeginInit();
            SuspendLayout();

            repro.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            repro.Enabled = true;
            repro.Location = new Point(0, 0);
            repro.Name = "repro";
            repro.OcxState = (AxHost.State)resources.GetObject("repro.OcxState");
            repro.Size = new Size(1086, 613);
            repro.TabIndex = 0;

            listaMultimedia.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            listaMultimedia.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            listaMultimedia.FormattingEnabled = true;
            listaMultimedia.ItemHeight = 16;
            listaMultimedia.Location = new Point(12, 13);
            listaMultimedia.Name = "listaMultimedia";
            listaMultimedia.SelectionMode = SelectionMode.MultiExtended;
            listaMultimedia.Size = new Size(1062, 548);
            listaMultimedia.TabIndex = 2;
            listaMultimedia.Visible = false;
            listaMultimedia.KeyDown += listaMultimedia_KeyDown;
            listaMultimedia.MouseDoubleClick += listaMultimedia_MouseDoubleClick;

            mostrarLista.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            mostrarLista.Cursor = Cursors.Hand;
            mostrarLista.Image = (Image)resources.GetObject("mostrarLista.Image");
            mostrarLista.Location = new Point(220, 583);
            mostrarLista.Name = "mostrarLista";
            mostrarLista.Size = new Size(48, 23);
            mostrarLista.TabIndex = 3;
            mostrarLista.UseVisualStyleBackColor = true;
            mostrarLista.Visible = false;
            mostrarLista.Click += mostrarLista_Click;

            etiqueta.Anchor = AnchorStyles.None;
            etiqueta.AutoSize = true;
            etiqueta.BackColor = Color.White;
            etiqueta.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            etiqueta.Location = new Point(430, 275);
            etiqueta.Name = "etiqueta";
            etiqueta.Size = new Size(0, 16);
            etiqueta.TabIndex = 4;
            etiqueta.Visible = false;

            borrar.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            borrar.Cursor = Cursors.Hand;
            borrar.Image = (Image)resources.GetObject("borrar.Image");
            borrar.Location = new Point(274, 583);
            borrar.Name = "borrar";
            borrar.Size = new Size(48, 23);
            borrar.TabIndex = 5;
            borrar.UseVisualStyleBackColor = true;
            borrar.Visible = false;
            borrar.Click += borrar_Click;

            tituloLista.AutoSize = true;
            tituloLista.BackColor = Color.White;
            tituloLista.Location = new Point(12, -2);
            tituloLista.Name = "tituloLista";
            tituloLista.Size = new Size(0, 13);
            tituloLista.TabIndex = 6;
            tituloLista.Visible = false;

            ajustar.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            ajustar.AutoSize = true;
            ajustar.Cursor = Cursors.Hand;
            ajustar.Location = new Point(337, 588);
            ajustar.Name = "ajustar";
            ajustar.Size = new Size(15, 14);
            ajustar.TabIndex = 8;
            ajustar.UseVisualStyleBackColor = true;
            ajustar.Click += ajustar_Click;

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(1086, 613);
            Controls.Add(ajustar);
            Controls.Add(tituloLista);
            Controls.Add(borrar);
            Controls.Add(etiqueta);
            Controls.Add(mostrarLista);
            Controls.Add(listaMultimedia);
            Controls.Add(repro);
            Icon = (Icon)resources.GetObject("$this.Icon");
            MinimumSize = new Size(400, 200);
            Name = "Reproductor";
            StartPosition = FormStartPosition.CenterScreen;
            FormClosing += Reproductor_FormClosing;
            Shown += Reproductor_Shown;
            ((ISupportInitialize)repro).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
