/*
 * Hosts a WebBrowser declared in XAML inside a user control and hands it out to callers.
 */
using System.Windows;
using System.Windows.Controls;

namespace READER.View.Utils
{
    /// <summary>
    /// Lógica de interacción para RDMWebBrowser.xaml
    /// </summary>
    public partial class RDMWebBrowser : UserControl
    {
        public RDMWebBrowser()
        {
            InitializeComponent();
        }

        public WebBrowser getBrowser()
        {
            // The constructor's InitializeComponent call sets this field.
            return this.wb;
        }
    }
}
