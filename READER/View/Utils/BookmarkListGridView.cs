/*
 * Supplies a GridView for the bookmark list whose UI Automation peer is the custom
 * BookmarkListGridViewAutomationPeer.
 */
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using READER.View.Automation;

namespace READER.View.Utils
{
    public class BookmarkListGridView:GridView
    {
        protected override IViewAutomationPeer GetAutomationPeer(ListView parent)
        {
            return new BookmarkListGridViewAutomationPeer(this, parent);
        }
    }
}
