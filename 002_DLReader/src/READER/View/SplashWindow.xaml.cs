using System.Windows;

namespace READER.View
{
    /// <summary>
    /// Lógica de interacción para SplashWindow.xaml
    /// </summary>
    public partial class SplashWindow : Window
    {
        public SplashWindow()
        {
            // Loads the XAML; recuadro, texto, texto2 and tbWait stay null until then.
            InitializeComponent();
        }
    }
}
