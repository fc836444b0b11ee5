/*
 * A WPF Window for the URL-requested dialog, created through a parameterless constructor with an
 * empty body.
 */
using System.Windows;
using System.Windows.Controls;
using DLReader.Controls;
using DLReader.Localization;
using DLReader.Resources;

namespace DLReader.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for UrlRequestedDialog.xaml
    /// </summary>
    public partial class UrlRequestedDialog : Window
    {
        public UrlRequestedDialog()
        {
        }
    }
}
