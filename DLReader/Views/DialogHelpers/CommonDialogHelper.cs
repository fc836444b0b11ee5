/*
 * Wraps a Win32 common dialog so that DialogHelper can show it modally. Result holds ShowDialog's
 * value and stays null until the dialog has been shown.
 */
using Microsoft.Win32;
using System.Windows;

namespace DLReader.Views.DialogHelpers
{
    public class CommonDialogHelper : ModalityHelper
    {
        private readonly CommonDialog dialog;

        public CommonDialogHelper(CommonDialog dialog)
        {
            this.dialog = dialog;
        }

        public bool? Result
        {
            get;
            private set;
        }

        public void ShowModal(Window owner)
        {
            Result = dialog.ShowDialog(owner);
        }
    }
}
