/*
 * Top toolbar of the reader. It toggles the shared side toolbar, switches the main window in and
 * out of borderless full screen, and returns to the library. Full-screen state lives in public
 * fields that BookReader reads for the Escape key.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DLReader.Resources;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DLReader.Common;
using Microsoft.Win32;
using Window = System.Windows.Window;

namespace DLReader.Views
{
    /// <summary>
    /// Interaction logic for BookToolbar.xaml
    /// </summary>
    public partial class BookToolbar : UserControl
    {
        /// <summary>
        /// Highlight background for the options button while the side toolbar is shown.
        /// </summary>
        private SolidColorBrush brocha = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#EEEEEE"));
        /// <summary>
        /// True while the main window is in borderless full screen. BookReader checks it before
        /// Escape leaves full screen.
        /// </summary>
        public Boolean pantallaCompleta = false;
        /// <summary>
        /// Window state saved on entering full screen and restored on leaving it.
        /// </summary>
        public WindowState estadoVentana = WindowState.Normal;

        public BookToolbar()
        {
            InitializeComponent();
        }

        private void opciones_Click(object sender, RoutedEventArgs e)
        {
            // Depends on BookReader having been constructed, because that is what sets
            // BookReader.barra.
            if (BookReader.barra.Visibility == Visibility.Collapsed)
            {
                BookReader.barra.Visibility = Visibility.Visible;
                opciones.Background = brocha;
            }
            else
            {
                BookReader.barra.Visibility = Visibility.Collapsed;
                opciones.Background = null;
            }
        }

        private void pantCompleta_Click(object sender, RoutedEventArgs e)
        {
            MainWindow main = (MainWindow)Application.Current.MainWindow;
            // WindowStyle.None is used as the full-screen flag. Any other style enters full
            // screen.
            if (main.WindowStyle != WindowStyle.None)
            {
                main.WindowStyle = WindowStyle.None;
                // The state is saved before maximizing, so a window that was already maximized or
                // normal returns to that same state.
                estadoVentana = main.WindowState;
                main.WindowState = WindowState.Maximized;
                main.ResizeMode = ResizeMode.NoResize;
                pantallaCompleta = true;
                iconoPantalla.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Icons/ico_expand_more_24.png"));
            }
            else
            {
                main.WindowStyle = WindowStyle.SingleBorderWindow;
                // Restores the saved state and fixes the window style to SingleBorderWindow,
                // whatever style the window had before.
                main.WindowState = estadoVentana;
                main.ResizeMode = ResizeMode.CanResize;
                pantallaCompleta = false;
                iconoPantalla.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Icons/ico_expand_less_24.png"));
            }
        }

        private void volver_Click(object sender, RoutedEventArgs e)
        {
            // Leaves full screen before going back to the library.
            if(pantallaCompleta) pantCompleta_Click(sender, e);
            ((MainWindow)Application.Current.MainWindow).GotoLibraryViewCommand.Execute(null);
        }
    }
}
