using System.Windows;

namespace DLReader.Views
{
    /// <summary>
    /// Lógica de interacción para SplashScreen.xaml
    /// </summary>
    public partial class SplashScreen : Window
    {
        public SplashScreen()
        {
            // Loads the XAML; recuadro, texto, texto2 and tbWait stay null until then.
            InitializeComponent();
            texto.Text = Properties.Resources.nombreApp;
            tbWait.Text = Localization.Localizer.GetTranslation("waiting");
        }
    }
}
