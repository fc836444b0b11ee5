/*
 * A WPF Window for the privacy policy dialog, built by a constructor without arguments or code.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;

namespace DLReader.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for PrivacyPolicyDialog.xaml
    /// </summary>
    public partial class PrivacyPolicyDialog : Window
    {
        public PrivacyPolicyDialog()
        {
        }
    }
}
