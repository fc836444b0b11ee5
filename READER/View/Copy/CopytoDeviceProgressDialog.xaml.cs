/*
 * Progress step of the copy-to-device workflow, built the same way as the copy-to-computer step.
 * Next does nothing and CanNext returns false, while Cancel sets isCanceled on the passed
 * CopyWorkflow. AutomationText returns the localized copy-to-device label.
 */
using READER.LocalResources;
using READER.Model.Copy;
using System;
using System.Windows;
using System.Windows.Controls;

namespace READER.View.Copy
{
    /// <summary>
    /// Interaction logic for CopytoDeviceProgressDialog.xaml
    /// </summary>
    public partial class CopytoDeviceProgressDialog : UserControl, ICopyDialog
    {
        public event EventHandler UIStatusChanged;
        public CopytoDeviceProgressDialog()
        {
            InitializeComponent();
        }

        public void Next(CopyWorkflow cw)
        {
        }

        public void Cancel(CopyWorkflow cw)
        {
            // Cancel only sets the flag on the workflow; nothing in this class halts the transfer
            // directly.
            cw.isCanceled = true;
        }

        public bool CanNext()
        {
            return false;
        }

        public bool CanCancel()
        {
            return true;
        }

        public string NextButtonText()
        {
            // The empty label matches CanNext returning false, since this step has no forward
            // action.
            return "";
        }

        public String AutomationText()
        {
            return CopyRes.STR_COPY_TO_DEVICE;
        }
    }
}
