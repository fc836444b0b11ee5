using System.Windows;

namespace DLReader.Views.DialogHelpers
{
    // Helper interface for showing a dialog modally.
    public interface ModalityHelper
    {
        /// <summary>
        /// Shows the dialog modally, with owner as the window it sits over.
        /// </summary>
        void ShowModal(Window owner);
    }
}
