using System;
using System.Windows;
using System.Windows.Controls;

namespace DLReader.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for AboutDialog.xaml
    /// </summary>
    public partial class AboutDialog : Window
    {
        public AboutDialog()
        {
            InitializeComponent();

            //reemplazamos el a_o, por el a_o actual, lo hacemos aqui desde codigo, para
            //no preocuparnos en modificar el a_o en varios idiomas
            acercaGalvovio.Text = acercaGalvovio.Text.Replace("2015", ""+ DateTime.Now.Year);
            //y ponemos la versión de ZentaDex dinamicamente(sale del proj properties)
            appName.Text = string.Format("{0} {1}", Properties.Resources.nombreApp
                , System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(3));//4 decimales salen de proj properties

            this.Vendor.Text = string.Format("{0}",DLReader.Localization.Localizer.GetTranslation("company_name"));           
                       
            // All coloured labels share one brush taken from the Vendor label.
            Vendor.Foreground = DLReader.Common.Functions.BrochaDeColor(Properties.Resources.color2);
            appName.Foreground = Vendor.Foreground;
            contribuidores.Foreground = Vendor.Foreground;
        }
    }
}
