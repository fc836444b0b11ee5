using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace DLReader.Views
{
    public class Terminos : Form
    {
        public static string url;
        private WebBrowser navegador;
        private bool primeraVez = true;
        private bool cancelar = true;
        private bool tratar = false;
        private bool lanzarProceso = true;
        private System.ComponentModel.IContainer components = null;
        public static bool politica = false;
        public static bool registro = false;

        public Terminos()
        {
            InitializeComponent();
            if (politica)
            {
                cancelar = false;
                lanzarProceso = false;
                navegador.Navigate(new Uri(Resources.Recursos.urlGoogleDocs + Resources.Recursos.privacy_policy_link));
                politica = false;
            }
            else if (registro)
            {
                cancelar = false;
                lanzarProceso = false;
                tratar = true;
                navegador.Navigate(url + "/?client=app#4");
                registro = false;
            }
            else
            {
                //comprobar idioma actual del programa
                if (System.Threading.Thread.CurrentThread.CurrentCulture.Name.Contains("en"))
                    navegador.Navigate(new Uri(Resources.Recursos.urlTerminosEN));
                else
                    navegador.Navigate(new Uri(Resources.Recursos.urlTerminosES));
            }
        }

        private void navegador_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            if (primeraVez) primeraVez = false;
            else
            {
                if (lanzarProceso)
                {
                    e.Cancel = true;
                    if (EsEnlaceExterno(e.Url))
                        new System.Diagnostics.Process() { StartInfo = { FileName = e.Url.AbsoluteUri } }.Start();
                }
                else if (cancelar) e.Cancel = true;
            }
        }

        private static bool EsEnlaceExterno(Uri enlace)
        {
            return enlace != null && enlace.IsAbsoluteUri &&
                (enlace.Scheme == Uri.UriSchemeHttp || enlace.Scheme == Uri.UriSchemeHttps || enlace.Scheme == Uri.UriSchemeMailto);
        }

        private void navegador_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (tratar)
            {
                try
                {
                    navegador.Document.InvokeScript("eval", new object[] { @"(function() { 
                                var cabecera = document.getElementById('head02');
                                cabecera.style.display = 'none';
                            })()" });
                }
                catch (Exception) { }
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

        private void InitializeComponent()
        {
            this.navegador = new WebBrowser();
            this.SuspendLayout();
            // 
            // navegador
            // 
            this.navegador.AllowWebBrowserDrop = false;
            this.navegador.Dock = DockStyle.Fill;
            this.navegador.Location = new Point(0, 0);
            this.navegador.MinimumSize = new Size(20, 20);
            this.navegador.Name = "navegador";
            this.navegador.ScriptErrorsSuppressed = true;
            this.navegador.Size = new Size(795, 636);
            this.navegador.TabIndex = 0;
            this.navegador.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.navegador_DocumentCompleted);
            this.navegador.Navigating += new WebBrowserNavigatingEventHandler(this.navegador_Navigating);
            // 
            // Terminos
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Window;
            this.ClientSize = new Size(795, 636);
            this.Controls.Add(this.navegador);
            this.Icon = Properties.Resources.App;
            this.Name = "Terminos";
            this.Text = Properties.Resources.nombreApp;
            this.ResumeLayout(false);
        }
    }
}
