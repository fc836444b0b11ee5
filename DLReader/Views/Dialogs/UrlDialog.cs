/*
 * A WPF Window for the URL dialog; its parameterless constructor has an empty body.
 */
using System.Windows;
using System.Windows.Controls;
using DLReader.Resources;
using DLReader.Localization;
using DLReader.Presentation;

namespace DLReader.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for UrlDialog.xaml
    /// </summary>
    public partial class UrlDialog : Window
    {
        public UrlDialog()
        {
        }
    }
}
