/*
 * A modeless download progress window that only code can close. Show resets the window and
 * disables its owner. Progress updates the bar and the title. Close allows closing and enables the
 * owner again. OnClosing cancels every close attempted before Close is called, and the load
 * handler removes the system menu.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using DLReader.Presentation.Interfaces;

namespace DLReader.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for DownloadDialog.xaml
    /// </summary>
    public partial class DownloadDialog : Window, IProgressDialog
    {

        const int GWL_STYLE = -16;
        const int WS_SYSMENU = 0x00080000;

        [DllImport("user32.dll", SetLastError = true)]
        static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
        public DownloadDialog()
        {
            InitializeComponent();
            this.closingIsAllowed = false;
        }

        public bool Canceled
        {
            get;
            private set;
        }

        /// <summary>
        /// Hides Window.Show, so calling Show through a Window reference skips this reset. Owner
        /// must be set here because it gets disabled.
        /// </summary>
        public void Show()
        {
            this.progressBar.Value = 0;
            this.Title = Localization.Localizer.GetTranslation("pending");
            base.Show();
            this.UpdateLayout();
            this.Owner.IsEnabled = false;
        }

        public void Progress(int value)
        {
            
            this.Title = Localization.Localizer.GetTranslation("downloading");
            this.progressBar.Value = value;          
        }

        private bool closingIsAllowed;

        /// <summary>
        /// The flag is set first, because otherwise OnClosing would cancel this close.
        /// </summary>
        public new void Close()
        {
            closingIsAllowed = true;
            base.Close();
            this.Owner.IsEnabled = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Canceled = true;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            var hwnd = new WindowInteropHelper(this).Handle;
            // Clearing WS_SYSMENU removes the title bar's system menu and its close button.
            SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~WS_SYSMENU);
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            e.Cancel = !closingIsAllowed;
        }
    }
}
