/*
 * Hosts a table-of-contents tree; assigning TOCTree both stores it and shows it as the content of
 * TOCTreeControl.
 */
using System.Windows;
using System.Windows.Controls;

using System.Collections.Concurrent;

namespace DLReader.Views
{
    /// <summary>
    /// Interaction logic for BookNavigator.xaml
    /// </summary>
    public partial class BookNavigator : UserControl
    {
        private TOCTree tocTree;

        public TOCTree TOCTree
        {
            get { return tocTree; }
            set
            {
                // Assigning null also clears the displayed content.
                tocTree = value;
                TOCTreeControl.Content = value;
            }
        }

        public BookNavigator()
        {
            InitializeComponent();
        }
    }
}
