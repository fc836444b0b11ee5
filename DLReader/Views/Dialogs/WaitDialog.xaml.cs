/*
 * A message window that cannot be cancelled, ignores progress values, and disables its owner while
 * shown. The user cannot close it; only its own Close sets the flag that lets OnClosing through.
 */
using System.ComponentModel;
using System.Windows;
using DLReader.Presentation.Interfaces;

namespace DLReader.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for WaitDialog.xaml
    /// </summary>
    public partial class WaitDialog : IProgressDialog
    {
        /// <summary>
        /// Stays false until Close, so OnClosing cancels any close from the title bar or keyboard.
        /// </summary>
        private bool closingIsAllowed;

        public WaitDialog(string message)
        {
            InitializeComponent();
            messageLabel.Content = message;
            closingIsAllowed = false;
        }

        public bool Canceled
        {
            get { return false; }
        }

        public new void Show()
        {
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            base.Show();
            // The owner is disabled after showing, so it cannot be used until Close re-enables it.
            if (Owner != null) Owner.IsEnabled = false;
        }

        public void Progress(int value)
        {
        }

        public new void Close()
        {
            closingIsAllowed = true;
            base.Close();
            if (Owner != null) Owner.IsEnabled = true;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // This is set after the base call, so the flag always decides the outcome.
            e.Cancel = !closingIsAllowed;
        }
    }
}
