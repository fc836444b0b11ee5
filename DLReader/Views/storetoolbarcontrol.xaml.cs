using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;

namespace DLReader.Views
{
    /// <summary>
    /// Lógica de interacción para StoreToolbarControl.xaml
    /// </summary>
    public partial class StoreToolbarControl : UserControl
    {

        public SolidColorBrush brocha = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#EEEEEE"));
        public static List<int> pila;   // Inicializada en el constructor
        public bool ShowLibViewButton
        {
            set
            {
                GotoLibButton.Visibility = value == true ? Visibility.Visible : Visibility.Hidden;
            }
        }

        private string url_biblioteca = "";
        public static Button atras;
        public bool volviendo_atras = false;
        public bool pantallaCompleta = false;
        public bool nubereader = false;
        public bool findaway = false;
        public WindowState estadoVentana = WindowState.Normal;

        public StoreToolbarControl()
        {
            InitializeComponent();

            if (string.IsNullOrEmpty(url_biblioteca)) url_biblioteca = Presentation.DLReaderApplication.biblioteca;
            pila = new List<int>();
            atras = volver;
            AcercaDe.Foreground = Common.Functions.BrochaDeColor(Properties.Resources.color);
            privacidad.Foreground=  AcercaDe.Foreground;
            terminos.Foreground=  AcercaDe.Foreground;
            desactivar.Background = Common.Functions.BrochaDeColorHex(Properties.Resources.color3);
        }

        private void catalogo_Click(object sender, RoutedEventArgs e)
        {
            url_biblioteca = Presentation.DLReaderApplication.biblioteca;
            string url = url_biblioteca;
            cambioSeccion((sender as Button).Name,false);
            App.puntoEntrada = "#" + App.seccionWeb[(int)Enum.Parse(typeof(App.Menu), (sender as Button).Name)];
            url += App.cliente + App.puntoEntrada;

            if (App.puntoEntrada != App.estadoNav)
            {
                if (!volviendo_atras) pila.Add(Convert.ToInt32(App.estadoNav.Substring(1)));
                else volviendo_atras = false;
                App.estadoNav = App.puntoEntrada;
            }
                
            App.navegador.Navigate(url);
            Thread hilo = new Thread(cambiarEstado);
            hilo.Start(sender);
        }

        public void cambioSeccion(string seccion, bool poner)
        {
            foreach (Button boton in new Button[] { catalogo, prestamos, historial, reservas })
            {
                if (boton.Name == seccion)
                {
                    if (poner) boton.Background = brocha;
                }
                else boton.Background = null;
            }
            if (poner) titulo.Text = Localization.Localizer.GetTranslation(seccion).ToUpperInvariant();
        }

        private void cambiarEstado(object sender)
        {
            Thread.Sleep(1500);
            this.Dispatcher.Invoke(new System.Windows.Forms.MethodInvoker(delegate()
            {
                (sender as Button).Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#EEEEEE"));
                titulo.Text = ((((sender as Button).Content as StackPanel).Children[1]) as TextBlock).Text.ToUpperInvariant();
            }));
        }

        private void cuenta_Click(object sender, RoutedEventArgs e)
        {
            privacidad.Inlines.Clear();
            privacidad.Inlines.Add(Localization.Localizer.GetTranslation("politica"));
            currentAccountName.Text = ViewModels.LibraryBottomToolbarViewModel.NombreUsuario;
            Biblioteca.Text = (string) Microsoft.Win32.Registry.GetValue(App.keyName, "Bib", "");
            double verticalSpace = ((Panel)Application.Current.MainWindow.Content).ActualHeight;
            popup.VerticalOffset = verticalSpace/2;
            popup.IsOpen = true;
        }
        
        private void Deactivate_Click(object sender, RoutedEventArgs e)
        {
            ViewModels.LibraryBottomToolbarViewModel.desactivar.Execute(null);
        }

        private void GotoBack_Click(object sender, RoutedEventArgs e)
        {
            if (pila.Count > 0)
            {
                volviendo_atras = true;
                int aux = pila[pila.Count - 1];
                Button b;
                if (aux == 1) b = catalogo;
                else if (aux == 2) b = prestamos;
                else if (aux == 3) b = reservas;
                else b = historial;
                if (nubereader || findaway)
                {
                    catalogo.Visibility = Visibility.Visible;
                    reservas.Visibility = Visibility.Visible;
                    prestamos.Visibility = Visibility.Visible;
                    GotoLibButton.Visibility = Visibility.Visible;
                    cuenta.Visibility = Visibility.Visible;
                    pantCompleta.Visibility = Visibility.Collapsed;
                    menu.Visibility = Visibility.Collapsed;

                    if (pantallaCompleta) pantCompleta_Click(sender, e);
                    nubereader = false;
                    findaway = false;
                }
                Common.Functions.PerformClick(b);
            }
        }

        private void GotoLibButton_Click(object sender, RoutedEventArgs e)
        {
            pila.Clear();
            App.irAdescargas = true;
            App.navegador.DocumentText = "";
        }

        private void pantCompleta_Click(object sender, RoutedEventArgs e)
        {
            MainWindow mainWin = (MainWindow)System.Windows.Application.Current.MainWindow;
            if (mainWin.WindowStyle != WindowStyle.None)
            {
                mainWin.WindowStyle = WindowStyle.None;
                estadoVentana = mainWin.WindowState;
                mainWin.WindowState = WindowState.Maximized;
                mainWin.ResizeMode = ResizeMode.NoResize;
                pantallaCompleta = true;
                iconoPantalla.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Resources/Icons/ico_expand_more_24.png", UriKind.Absolute));
            }
            else
            {
                mainWin.WindowStyle = WindowStyle.SingleBorderWindow;
                mainWin.WindowState = estadoVentana;
                mainWin.ResizeMode = ResizeMode.CanResize;
                pantallaCompleta = false;
                iconoPantalla.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Resources/Icons/ico_expand_less_24.png", UriKind.Absolute));
            }
        }

        private void menu_Click(object sender, RoutedEventArgs e)
        {
            App.navegador.Document.InvokeScript("eval", new object[] {@"var botones = document.getElementsByClassName('md-icon-button md-button md-ink-ripple');
                  if(botones.length > 1) botones[1].click();" });
        }

        private void privacidad_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            e.Handled = true;
            Terminos.politica = true;
            Terminos t = new Terminos();
            t.Show();
            popup.IsOpen = false;
        }

        private void AcercaDe_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ViewModels.LibraryBottomToolbarViewModel.acercaDe.Execute(null);
        }

        private void terminos_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Terminos t = new Terminos();
            t.Show();
            popup.IsOpen = false;
        }
    }
}
