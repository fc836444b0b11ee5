using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;

namespace DLReader.Views
{
    /// <summary>
    /// Interaction logic for LibraryBottomToolbarControl.xaml: the library's bottom toolbar and its
    /// account popup, over LibraryBottomToolbarViewModel.
    /// </summary>
    public partial class LibraryBottomToolbarControl : UserControl
    {
        /// <summary>
        /// The account popup's privacy link, library name and the popup itself, which the library
        /// toolbar's account button fills and places before toggling the popup. Each new control
        /// overwrites them.
        /// </summary>
        public static Hyperlink priv;
        public static TextBlock bib;
        public static Popup emergente;

        public LibraryBottomToolbarControl()
        {
            InitializeComponent();
            priv = privacidad;
            bib = biblioteca;
            emergente = popup;
        }

        private void privacidad_Click(object sender, RoutedEventArgs e)
        {
            Terminos.politica = true;
            Terminos t = new Terminos();
            t.Show();
            popup.IsOpen = false;
        }
    }
}
