/*
 * A preferences window bound to the PreferencesViewModel held by MainWindow.Instance, so its
 * controls read and write that object; the button closes it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using READER.Base;
using READER.ViewModel;
using System.Speech.Synthesis;

namespace READER.View {
    /// <summary>
    /// Interaction logic for PreferencesDialog.xaml
    /// </summary>
    public partial class PreferencesDialog : Window {

        public PreferencesDialog() {
            InitializeComponent();
            // MainWindow.Instance must exist before this dialog is constructed.
            this.ViewModel = MainWindow.Instance.PreferencesViewModel;
        }

        #region Binding Variables

        /// <summary>
        /// The DataContext typed as PreferencesViewModel; assigning the current value again does
        /// nothing.
        /// </summary>
        public new PreferencesViewModel ViewModel {
            get { return DataContext as PreferencesViewModel; }
            set {
                if (DataContext == value)
                    return;

                DataContext = value;
            }
        }

        #endregion

        private void Button_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }

        private void HandleCheck(object sender, RoutedEventArgs e) {
        }

        private void HandleUnchecked(object sender, RoutedEventArgs e) {
        }
    }
}
