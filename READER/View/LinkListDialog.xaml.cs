/*
 * Shows the current document's links in linkList, filled by its Init call in the constructor. The
 * user can move the selection to a link's range through the shared ReaderDataProxy, or activate
 * the link by index through RMSDK_API. Either action closes the dialog before acting.
 * Double-click, Enter and Space all lead to activation; Escape and Cancel only close. A custom
 * automation peer represents the window to accessibility clients.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Automation.Peers;

using READER.Model;
using READER.Model.Utils;
using READER.Model.VO;
using READER.View.Automation;

namespace READER.View
{
    /// <summary>
    /// Interaction logic for LinkListDialog.xaml
    /// </summary>
    public partial class LinkListDialog : Window
    {
        #region +++++ Instance data +++++
        /// <summary>
        /// Read once from the MainDataProxy singleton when the dialog is created.
        /// </summary>
        private ReaderDataProxy _readerDataProxy = MainDataProxy.Instance.MainReaderDataProxy;
        #endregion

        #region +++++ External data +++++
        #endregion


        #region +++++ Constructor +++++
        public LinkListDialog()
        {
            InitializeComponent();
            linkList.Init();
        }
        #endregion

        #region +++++ Event Handlers +++++
        private void LinkList_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Passes nulls because the activate handler reads neither sender nor event args.
            ActivateLinkBtn_Click(null, null);
        }


        private void LinkList_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Space)
            {
                ActivateLinkBtn_Click(null, null);
            }
        }
        
        private void MoveToLinkBtn_Click(object sender, RoutedEventArgs e)
        {
            // With no selection nothing happens and the dialog stays open.
            if (linkList.SelectedItem != null)
            {               
                Close();
                _readerDataProxy.SelectRange(linkList.SelectedItem.LinkRange);
            }
        }
        
        private void ActivateLinkBtn_Click(object sender, RoutedEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected; otherwise the list position is passed
            // unchanged as the link index to the native call.
            if( linkList.SelectedIndex < 0 )
                return;

            this.Close();
            //reader_activateLinkByIndex ignores the "followInternalLinkWithR2Player" / readiumCopyFragmentUrlIndicatorString functionality that reader_selectRange implements!
            RMSDK_API.reader_activateLinkByIndex(_readerDataProxy.ReaderVO.Handle, linkList.SelectedIndex);
        }
        
        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }
        #endregion
        
        #region +++++ custom automation peer +++++
        // To create custom automation for this type of window (LinkListDialog)
        // we need to override the OnCreateAutomationPeerMethod and return the custom automation peer object.
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            // Returns a LinkListDialogAutomationPeer that wraps this window.
            LinkListDialogAutomationPeer automationpeer = new LinkListDialogAutomationPeer(this);
            return automationpeer;
        }
        #endregion

    }
}
