/*
 * Wraps another IProgressDialog and flushes pending dispatcher work before and after each Show,
 * Progress and Close call, so the window can repaint while long work runs on the UI thread.
 */
using DLReader.Presentation.Interfaces;

namespace DLReader.Views.Dialogs
{
    public class ProgressDialog : IProgressDialog
    {
        private readonly IProgressDialog dialog;

        internal ProgressDialog(IProgressDialog dialog)
        {
            this.dialog = dialog;
        }

        public bool Canceled
        {
            get { return dialog.Canceled; }
        }

        public void Show()
        {
            // The first flush lets queued UI work finish, and the second renders the change.
            EventPump.DoEvents();
            dialog.Show();
            EventPump.DoEvents();
        }

        public void Progress(int value)
        {
            EventPump.DoEvents();
            dialog.Progress(value);
            EventPump.DoEvents();
        }

        public void Close()
        {
            EventPump.DoEvents();
            dialog.Close();
            EventPump.DoEvents();
        }
    }
}
