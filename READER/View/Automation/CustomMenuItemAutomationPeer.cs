/*
 * Builds the screen-reader name for a CustomMenuItem. It takes the item's header text and removes
 * every underscore. It then appends "Unavailable" when the item's IsDisable flag is set, or the
 * item's input gesture text otherwise.
 */
using System;
using System.Windows.Controls;
using System.Windows.Automation.Peers;
using READER.View.Utils;

namespace READER.View.Automation
{
    /// <summary>
    /// Automation for CustomMenuItem
    /// </summary>
    public class CustomMenuItemAutomationPeer : MenuItemAutomationPeer
    {

        private string _header;
        private string _name;

        public CustomMenuItemAutomationPeer(CustomMenuItem owner) : base((MenuItem) owner)
        {
        }

        protected override string GetNameCore()
        {
            // Assigning through the Name setter strips the underscores, so a header of "_Open"
            // becomes "Open".
            Name = (Owner as CustomMenuItem).Header.ToString();
            
            if ((Owner as CustomMenuItem).IsDisable)
            {
                // Nothing is inserted between the parts, and a disabled item's gesture text is
                // left out, giving e.g. "OpenUnavailable".
                return Name + "Unavailable";
            }
            return Name + (Owner as CustomMenuItem).InputGestureText;
        }

        /// <summary>
        /// To get clear name from the header for the screen reader
        /// </summary>
        private string Name
        {
            get { return _name; }
            set
            {
                // _header keeps the raw header so that an unchanged header skips the Replace call
                // and keeps the cached _name.
                if (_header == value)
                {
                    return;
                }
                _header = value;
                _name = _header.Replace("_", "");
            }
        }
    }
}
