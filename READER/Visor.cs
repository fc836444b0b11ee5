/*
 * Shows a list of image files one at a time in a scrollable panel, with previous and next buttons,
 * keyboard navigation, auto-zoom, background colour and full-screen toggling. Callers fill
 * listaArchivos and set Total, then call CargarImagen. CargarImagen loads the file at index numero
 * and updates the counter label. The navigation handlers wrap that index around before reloading.
 * The panel's mouse handlers turn a left-button drag into Win32 scroll messages sent to the panel.
 * ComprobarBarras decides whether dragging is possible by switching both controls to the hand
 * cursor while a scroll bar is visible.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace READER
{
    public class Visor : Form
    {
        /// <summary>
        /// Dirección que tendrá el desplazamiento a realizar
        /// </summary>
        public enum Direction
        {
            /// <summary>
            /// Izquierda
            /// </summary>
            Left,
            /// <summary>
            /// Derecha
            /// </summary>
            Right,
            /// <summary>
            /// Abajo
            /// </summary>
            Down,
            /// <summary>
            /// Arriba
            /// </summary>
            Up
        }

        /// <summary>
        /// Point of the last mouse press; drag direction is measured from here, and mouse moves do
        /// not update it.
        /// </summary>
        private Int32 ultimaX;
        private Int32 ultimaY;
        private Boolean arrastrando;
        /// <summary>
        /// Window bounds saved on entering full screen, restored on leaving.
        /// </summary>
        private Rectangle limites;
        private ComponentResourceManager resources;

        /// <summary>
        /// Win32 horizontal (0x114) and vertical (0x115) scroll messages, with their line-step
        /// codes; left/up and right/down share values 0 and 1.
        /// </summary>
        private const Int32 WM_SCROLL = 0x114;
        private const Int32 WM_VSCROLL = 0x115;
        private const Int32 SB_LINELEFT = 0;
        private const Int32 SB_LINERIGHT = 1;
        private const Int32 SB_LINEUP = 0;
        private const Int32 SB_LINEDOWN = 1;

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern Int32 SendMessage(IntPtr hWnd, Int32 wMsg, IntPtr wParam, IntPtr lParam);

        public String Total
        {
            get
            {
                return total;
            }
            set
            {
                total = value;
                // A single image disables both navigation buttons; this setter re-enables neither
                // for any other value.
                if (this.total == "1")
                {
                    this.anterior.Enabled = false;
                    this.posterior.Enabled = false;
                }
            }
        }

        public List<String> listaArchivos = new List<String>();
        private Int32 numero = 0;
        private MemoryStream memoryStream = null;
        private Image imagen = null;
        private Boolean pantallaCompleta = false;
        public Boolean tituloPuesto = false;
        private String total = null;

        private System.Windows.Forms.Button anterior;
        private System.Windows.Forms.Button posterior;
        public System.Windows.Forms.CheckBox agrandar;
        private System.Windows.Forms.Button pantCompleta;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ColorDialog selector;
        private System.Windows.Forms.Button color;
        private System.Windows.Forms.PictureBox contenido;
        private PanelEspecial panel1;
        private System.Windows.Forms.Label contador;

        private System.ComponentModel.IContainer components = null;

        public Visor()
        {
            InitializeComponent();
            if (!String.IsNullOrEmpty(RecursosApp.nombreLargo))
                this.Text = RecursosApp.nombreLargo + " - " + LocalResources.MainWindowRes.visor;
            else
                this.Text = RecursosApp.nombreApp + " - " + LocalResources.MainWindowRes.visor;
            toolTip1.SetToolTip(pantCompleta, LocalResources.MainWindowRes.STR_FULLSCREEN);

            resources = new ComponentResourceManager(typeof(Visor));
        }

        /// <summary>
        /// Carga la imagen en función del número de la misma dentro de la lista.
        /// </summary>
        public void CargarImagen()
        {
            try
            {
                // The PictureBox is cleared before the old stream and image are disposed, so it
                // never holds a disposed image. GDI+ needs the source stream to stay open while
                // the Image is alive, which is why both are kept as fields and disposed together.
                if (memoryStream != null)
                {
                    contenido.Image = null;
                    memoryStream.Dispose();
                    if (imagen != null) imagen.Dispose();
                }

                //Carga la imagen y la muestra
                memoryStream = new MemoryStream(File.ReadAllBytes(listaArchivos[numero]));
                imagen = Image.FromStream(memoryStream);
                contenido.Image = imagen;

                // Only the natural-size mode needs manual centring; Zoom fills the panel.
                if (contenido.SizeMode == PictureBoxSizeMode.AutoSize)
                    CentrarImagen();

                // Shows the 1-based position, e.g. numero 2 with total "5" gives "3 - 5"; empty
                // for a single image.
                contador.Text = (this.total == "1") ? "" : (numero + 1) + " - " + this.total;

                ComprobarBarras();
            }
            catch (Exception exception)
            {
                // Any load failure is only written to the console, and the image shown stays
                // cleared.
                Console.WriteLine("Falla al cargar la imagen: " + exception.GetType() + Environment.NewLine + exception.Message);
            }
        }

        #region Manejadores de eventos
        private void Visor_FormClosing(Object sender, FormClosingEventArgs e)
        {
            if (memoryStream != null)
            {
                memoryStream.Dispose();
                if (imagen != null) imagen.Dispose();
            }

            // Clears the image list held by the main window.
            MainWindow.Instance.listaImagenes.Clear();
        }

        private void posterior_Click(Object sender, EventArgs e)
        {
            numero++;
            // Wraps past the end: with 3 files, index 2 becomes 3, then resets to 0.
            if (numero == listaArchivos.Count) numero = 0;
            CargarImagen();
        }

        private void agrandar_CheckedChanged(Object sender, EventArgs e)
        {
            if (agrandar.Checked)
            {
                // Auto zoom docks the picture to fill the panel and scales it, so no scroll bars
                // are needed; unchecking returns to natural size and re-centres.
                contenido.Dock = DockStyle.Fill;
                contenido.SizeMode = PictureBoxSizeMode.Zoom;
            }
            else
            {
                contenido.Dock = DockStyle.None;
                contenido.SizeMode = PictureBoxSizeMode.AutoSize;
                CentrarImagen();
            }

            ComprobarBarras();
        }

        /// <summary>
        /// Returns the text after the last '/', e.g. "a/b/c.png" gives "c.png"; a string without
        /// '/' comes back whole.
        /// </summary>
        private String nombreFichero(String url)
        {
            String[] nombre = url.Split('/');
            return nombre[nombre.Length - 1];
        }

        private void anterior_Click(Object sender, EventArgs e)
        {
            numero--;
            // Wraps before the start: index 0 becomes -1, then the last index.
            if (numero < 0) numero = listaArchivos.Count - 1;
            CargarImagen();
        }

        private void pantCompleta_Click(Object sender, EventArgs e)
        {
            if (!pantallaCompleta)
            {
                // Normal state is set first so the new Bounds apply to a restored, borderless
                // window covering the primary screen; the previous bounds are saved for the way
                // back.
                WindowState = FormWindowState.Normal;
                FormBorderStyle = FormBorderStyle.None;
                limites = Bounds;
                Bounds = Screen.PrimaryScreen.Bounds;
                pantCompleta.Image = READER.Recursos.SalirPantCompleta;
            }
            else
            {
                Bounds = limites;
                WindowState = FormWindowState.Normal;
                FormBorderStyle = FormBorderStyle.Sizable;
                // Restores the designer's original full-screen icon from the form's resources.
                pantCompleta.Image = ((System.Drawing.Image)(resources.GetObject("pantCompleta.Image")));
            }

            pantallaCompleta = !pantallaCompleta;
        }

        private void color_Click(object sender, EventArgs e)
        {
            if (selector.ShowDialog() == DialogResult.OK)
            {
                // Both controls get the colour so the area around the image matches.
                contenido.BackColor = selector.Color;
                panel1.BackColor = selector.Color;
            }
        }

        private void Visor_SizeChanged(object sender, EventArgs e)
        {
            CentrarImagen();
            ComprobarBarras();
        }

        private void CentrarImagen()
        {
            // Centres within the form, with 80 taken off the height before halving. E.g. width
            // 1120 and picture width 600 give Left 260. Negative results clamp to 0, so an
            // oversized image starts at the top-left and is reached by scrolling.
            Int32 eje_x = (Width - contenido.Width) / 2;
            Int32 eje_y = (Height - contenido.Height - 80) / 2;
            contenido.Left = eje_x < 0 ? 0 : eje_x;
            contenido.Top = eje_y < 0 ? 0 : eje_y;
        }

        /// <summary>
        /// Permite habilitar las teclas de sistema para mover el objeto seleccionado.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Arrow and page keys navigate only when the matching button is enabled; returning
            // true consumes the key so it does not move focus. F11 toggles full screen and Escape
            // only leaves it; both still go on to the base handler.
            if ((keyData == Keys.Left || keyData == Keys.PageUp) && anterior.Enabled)
                anterior_Click(null, null);
            else if ((keyData == Keys.Right || keyData == Keys.PageDown) && posterior.Enabled)
                posterior_Click(null, null);
            else
            {
                if (keyData == Keys.F11)
                    pantCompleta_Click(null, null);
                else if (keyData == Keys.Escape && pantallaCompleta)
                    pantCompleta_Click(null, null);

                return base.ProcessDialogKey(keyData);
            }

            return true;
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            // Repaints the form after scrolling.
            Invalidate();
            base.OnScroll(se);
        }

        private void Visor_Shown(object sender, EventArgs e)
        {
            // Gives the next button initial focus.
            posterior.Focus();
        }
        #endregion

        #region PanelEspecial
        /// <summary>
        /// Se pasa el mensaje de click hacia el panel especial.
        /// </summary>
        private void contenido_MouseDown(object sender, MouseEventArgs e)
        {
            // Forwards picture events to the panel handlers. Coordinates stay relative to the
            // picture, which is fine because only differences from the press point are used.
            this.panel1_MouseDown(null, e);
        }

        private void contenido_MouseMove(object sender, MouseEventArgs e)
        {
            this.panel1_MouseMove(null, e);
        }

        private void contenido_MouseUp(object sender, MouseEventArgs e)
        {
            this.panel1_MouseUp(null, null);
        }

        private void panel1_MouseDown(object sender, MouseEventArgs e)
        {
            ultimaX = e.X;
            ultimaY = e.Y;
            arrastrando = true;
        }

        private void panel1_MouseUp(object sender, MouseEventArgs e)
        {
            arrastrando = false;
        }

        private void panel1_MouseMove(object sender, MouseEventArgs e)
        {
            // Dragging works only while ComprobarBarras has set the hand cursor, i.e. when a
            // scroll bar is visible. Each move event sends one line-scroll opposite to the drag,
            // so the content follows the hand: dragging down scrolls up, dragging left scrolls
            // right.
            if (arrastrando && e.Button == MouseButtons.Left && panel1.Cursor == Cursors.Hand)
            {
                Direction direccion = CalcularDireccion(e);
                if (direccion == Direction.Down)
                {
                    SendMessage(panel1.Handle, WM_VSCROLL, (IntPtr)SB_LINEUP, IntPtr.Zero);
                }
                else if (direccion == Direction.Up)
                {
                    SendMessage(panel1.Handle, WM_VSCROLL, (IntPtr)SB_LINEDOWN, IntPtr.Zero);
                }
                else if (direccion == Direction.Left)
                    SendMessage(panel1.Handle, WM_SCROLL, (IntPtr)SB_LINERIGHT, IntPtr.Zero);
                else
                    SendMessage(panel1.Handle, WM_SCROLL, (IntPtr)SB_LINELEFT, IntPtr.Zero);
            }
        }

        private Direction CalcularDireccion(MouseEventArgs e)
        {
            Direction direccion;
            // The larger axis wins; ties go vertical. E.g. dx 5, dy -3 gives Right; dx 0, dy 0
            // gives Up.
            Int32 x = e.X - ultimaX;
            Int32 y = e.Y - ultimaY;
            if (Math.Abs(x) > Math.Abs(y))
                direccion = x > 0 ? Direction.Right : Direction.Left;
            else
                direccion = y > 0 ? Direction.Down : Direction.Up;

            return direccion;
        }

        private void ComprobarBarras()
        {
            // Checked after every load, zoom change and resize, since each can show or hide the
            // scroll bars.
            if (panel1.HorizontalScroll.Visible || panel1.VerticalScroll.Visible)
            {
                panel1.Cursor = Cursors.Hand;
                contenido.Cursor = Cursors.Hand;
            }
            else
            {
                panel1.Cursor = Cursors.Default;
                contenido.Cursor = Cursors.Default;
            }
        }
        #endregion

        private void Visor_Load(object sender, EventArgs e)
        {
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer components such as the tooltip when disposing managed resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Visor));
            this.anterior = new System.Windows.Forms.Button();
            this.posterior = new System.Windows.Forms.Button();
            this.agrandar = new System.Windows.Forms.CheckBox();
            this.pantCompleta = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.selector = new System.Windows.Forms.ColorDialog();
            this.color = new System.Windows.Forms.Button();
            this.contador = new System.Windows.Forms.Label();
            this.panel1 = new READER.PanelEspecial();
            this.contenido = new System.Windows.Forms.PictureBox();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.contenido)).BeginInit();
            this.SuspendLayout();
            // 
            // anterior
            // 
            this.anterior.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.anterior.Cursor = System.Windows.Forms.Cursors.Hand;
            this.anterior.Image = ((System.Drawing.Image)(resources.GetObject("anterior.Image")));
            this.anterior.Location = new System.Drawing.Point(12, 613);
            this.anterior.Name = "anterior";
            this.anterior.Size = new System.Drawing.Size(75, 29);
            this.anterior.TabIndex = 1;
            this.anterior.UseVisualStyleBackColor = true;
            this.anterior.Click += new System.EventHandler(this.anterior_Click);
            // 
            // posterior
            // 
            this.posterior.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.posterior.Cursor = System.Windows.Forms.Cursors.Hand;
            this.posterior.Image = ((System.Drawing.Image)(resources.GetObject("posterior.Image")));
            this.posterior.Location = new System.Drawing.Point(93, 613);
            this.posterior.Name = "posterior";
            this.posterior.Size = new System.Drawing.Size(81, 29);
            this.posterior.TabIndex = 2;
            this.posterior.UseVisualStyleBackColor = true;
            this.posterior.Click += new System.EventHandler(this.posterior_Click);
            // 
            // agrandar
            // 
            this.agrandar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.agrandar.AutoSize = true;
            this.agrandar.Cursor = System.Windows.Forms.Cursors.Hand;
            this.agrandar.Location = new System.Drawing.Point(908, 619);
            this.agrandar.Name = "agrandar";
            this.agrandar.Size = new System.Drawing.Size(84, 19);
            this.agrandar.TabIndex = 3;
            this.agrandar.Text = "Auto zoom";
            this.agrandar.UseVisualStyleBackColor = true;
            this.agrandar.CheckedChanged += new System.EventHandler(this.agrandar_CheckedChanged);
            // 
            // pantCompleta
            // 
            this.pantCompleta.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pantCompleta.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pantCompleta.Image = ((System.Drawing.Image)(resources.GetObject("pantCompleta.Image")));
            this.pantCompleta.Location = new System.Drawing.Point(1056, 613);
            this.pantCompleta.Name = "pantCompleta";
            this.pantCompleta.Size = new System.Drawing.Size(52, 29);
            this.pantCompleta.TabIndex = 6;
            this.pantCompleta.UseVisualStyleBackColor = true;
            this.pantCompleta.Click += new System.EventHandler(this.pantCompleta_Click);
            // 
            // color
            // 
            this.color.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.color.Cursor = System.Windows.Forms.Cursors.Hand;
            this.color.Location = new System.Drawing.Point(998, 613);
            this.color.Name = "color";
            this.color.Size = new System.Drawing.Size(52, 29);
            this.color.TabIndex = 4;
            this.color.Text = "Color";
            this.color.UseVisualStyleBackColor = true;
            this.color.Click += new System.EventHandler(this.color_Click);
            // 
            // contador
            // 
            this.contador.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.contador.AutoSize = true;
            this.contador.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.contador.ForeColor = System.Drawing.Color.DarkBlue;
            this.contador.Location = new System.Drawing.Point(189, 619);
            this.contador.Name = "contador";
            this.contador.Size = new System.Drawing.Size(15, 16);
            this.contador.TabIndex = 7;
            this.contador.Text = "1";
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.AutoScroll = true;
            this.panel1.Controls.Add(this.contenido);
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1114, 604);
            this.panel1.TabIndex = 5;
            this.panel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseDown);
            this.panel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseMove);
            this.panel1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseUp);
            // 
            // contenido
            // 
            this.contenido.Cursor = System.Windows.Forms.Cursors.Default;
            this.contenido.Location = new System.Drawing.Point(3, 3);
            this.contenido.Name = "contenido";
            this.contenido.Size = new System.Drawing.Size(98, 82);
            this.contenido.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.contenido.TabIndex = 0;
            this.contenido.TabStop = false;
            this.contenido.MouseDown += new System.Windows.Forms.MouseEventHandler(this.contenido_MouseDown);
            this.contenido.MouseMove += new System.Windows.Forms.MouseEventHandler(this.contenido_MouseMove);
            this.contenido.MouseUp += new System.Windows.Forms.MouseEventHandler(this.contenido_MouseUp);
            // 
            // Visor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1120, 648);
            this.Controls.Add(this.contador);
            this.Controls.Add(this.color);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pantCompleta);
            this.Controls.Add(this.agrandar);
            this.Controls.Add(this.posterior);
            this.Controls.Add(this.anterior);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(450, 230);
            this.Name = "Visor";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Visor";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Visor_FormClosing);
            this.Shown += new System.EventHandler(this.Visor_Shown);
            this.SizeChanged += new System.EventHandler(this.Visor_SizeChanged);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.contenido)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
