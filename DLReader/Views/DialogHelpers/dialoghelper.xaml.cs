/*
 * Shows a wrapped dialog modally over a caller's window. It first opens a helper window of its
 * own, which copies the caller's flow direction. Once that window has loaded, it runs the wrapped
 * dialog with itself as owner and then closes.
 */
using System.Windows;
using System.Windows.Controls;

namespace DLReader.Views.DialogHelpers
{
    /// <summary>
    /// Interaction logic for DialogHelper.xaml
    /// </summary>
    public partial class DialogHelper : Window
    {
        private readonly ModalityHelper modalityHelper;

        private DialogHelper(ModalityHelper modalityHelper)
        {
            InitializeComponent();
            this.modalityHelper = modalityHelper;
        }

        public static void Show(Window owner, ModalityHelper modalityHelper)
        {
            var helper = new DialogHelper(modalityHelper);
            if (owner.IsLoaded)
            {
                helper.Owner = owner;
            }
            helper.FlowDirection = owner.FlowDirection;
            helper.ShowDialog();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // ShowDialog in Show returns only after the Close below, so the wrapped helper already
            // holds its result when Show returns.
            modalityHelper.ShowModal(this);
            Close();
            // Owner is null when the caller passed an unloaded window.
            if (Owner != null)
                Owner.Activate();
        }
    }
}
