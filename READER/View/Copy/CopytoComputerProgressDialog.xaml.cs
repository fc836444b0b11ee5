/*
 * Progress step of the copy-to-computer workflow that offers no forward action and allows only
 * cancelling. Cancel sets isCanceled on the passed CopyWorkflow, and AutomationText supplies the
 * localized copy-to-computer label.
 */
using READER.LocalResources;
using READER.Model.Copy;
using System;
using System.Windows;
using System.Windows.Controls;

namespace READER.View.Copy
{
    /// <summary>
    /// Interaction logic for CopytoComputerProgressDialog.xaml
    /// </summary>
    public partial class CopytoComputerProgressDialog : UserControl, ICopyDialog
    {
        public event EventHandler UIStatusChanged;

        public CopytoComputerProgressDialog()
        {
            InitializeComponent();
        }

        public void Next(CopyWorkflow cw)
        {
        }

        public void Cancel(CopyWorkflow cw)
        {
            // Cancelling only raises the workflow's flag; this dialog does not stop any copy
            // itself.
            cw.isCanceled = true;
        }

        public bool CanNext()
        {
            // With no next step, Next is left empty and NextButtonText returns an empty label.
            return false;
        }

        public bool CanCancel()
        {
            return true;
        }

        public string NextButtonText()
        {
            return "";
        }

        public String AutomationText()
        {
            return CopyRes.STR_COPY_TO_COMPUTER;
        }
    }
}
