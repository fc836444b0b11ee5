/*
 * Keeps a message box's text, caption, buttons and icon, shows the box over a given window and
 * stores the user's choice in Result.
 */
using System.Windows;

namespace DLReader.Views.DialogHelpers
{
    public class MessageBoxHelper : ModalityHelper
    {
        private readonly string text;
        private readonly string caption;
        private readonly MessageBoxButton button;
        private readonly MessageBoxImage icon;

        public MessageBoxHelper(string text, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            this.text = text;
            this.caption = caption;
            this.button = button;
            this.icon = icon;
        }

        public MessageBoxResult Result
        {
            get;
            private set;
        }

        public void ShowModal(Window owner)
        {
            // The default result is None. An owner with right-to-left flow gets RtlReading, so the
            // text reads right to left.
            Result = MessageBox.Show(
                owner, text, caption, button, icon, MessageBoxResult.None,
                (owner.FlowDirection == FlowDirection.RightToLeft)
                    ? MessageBoxOptions.RtlReading
                    : MessageBoxOptions.None);
        }
    }

}
