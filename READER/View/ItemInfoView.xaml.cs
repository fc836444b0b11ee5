/*
 * Shows a details window for one book record, bound to an ItemInfoViewModel built from that
 * record. The constructor sets which panels and buttons are visible from the record type, its
 * existence status, the permission-error flag, whether the book is already open and whether it is
 * borrowed. The window matches its resource dictionary to the system high-contrast state: it
 * subscribes to the shared detector in the constructor, and on close it unsubscribes and cleans up
 * the view model. Read raises ClosedToReadBook with the view model's book and then closes, Return
 * closes and then runs the return command, and the location button opens Explorer on the displayed
 * path.
 */
using READER.View.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Diagnostics;
using READER.Model.Utils;
using READER.ViewModel;
using READER.Model;
using READER.Model.Events;
using READER.Model.VO;
using IOPath = System.IO.Path;


namespace READER.View
{
    /// <summary>
    /// Interaction logic for ItemInfoView.xaml
    /// </summary>
    public partial class ItemInfoView : Window
    {
        #region +++++ Events +++++

        /// <summary>
        /// Raised only from readBtn_Click, and only when the book was not already open; handlers
        /// get the view model's Book and run before the window closes.
        /// </summary>
        public event EventHandler<READER.View.Events.ItemInfoViewCloseEventArgs> ClosedToReadBook;

        #endregion

        #region +++++ Instance data +++++
        private READER.ViewModel.ItemInfoViewModel _viewModel;
        /// <summary>
        /// Shared singleton, so the subscription added in the constructor must be removed in
        /// Window_Closed, or the detector keeps calling into a closed window.
        /// </summary>
        private HighContrastDetector _highContrastDetector = HighContrastDetector.Instance;
        /// <summary>
        /// Checked again in readBtn_Click even though the button is hidden, and it also decides
        /// whether the return button appears.
        /// </summary>
        private bool isBookOpen = false;
        #endregion

        #region +++++ External data +++++
        #endregion

        #region +++++ Constructor +++++
        public ItemInfoView(BookRecordVO book, bool isBookOpen, Boolean isBorrowed)
        {
            InitializeComponent();
            _viewModel = new READER.ViewModel.ItemInfoViewModel(book);
            this.DataContext = _viewModel;

            this.isBookOpen = isBookOpen;

            // A permission error hides Read even when the book is not open.
            if (isBookOpen || _viewModel.IsPermissionError)
            {
                hideReadBtn();
            }

            if (book.Type == READER.Model.Utils.RECORD_TYPE.FINDAWAY)
            {
                LocationBtn.Visibility = Visibility.Hidden;

                //For Findaway
                book.Status.Exist = READER.Model.Utils.BOOK_STATUS_EXIST.FOUND;
                // These writes change the record object passed in, after the view model has
                // already been built from it.
                book.Status.Permission = READER.Model.Utils.BOOK_STATUS_PERMISSION.BORROWED;

                //Hide Card disc Field
                MediumGrid.Visibility = Visibility.Collapsed;
                BottomGrid.Visibility = Visibility.Collapsed;
                Findaway.Visibility = Visibility.Visible;
                
                //Init fields
                capitulos.Text = book.PageCount;
                duracion.Text = book.Duracion;
                expiracion.Text = book.Expiration.ToLongDateString();
                // Takes only the first space-separated word of the "until" message; for example, a
                // message "Until the date" adds " Until" after the heading.
                hasta.Text = READER.LocalResources.ItemInfoViewRes.STR_DISPLAY_PERMISSIONS_HEADING + " " + READER.LocalResources.ItemInfoViewRes.STR_PERMISSIONS_UNTIL_MSG.Split(' ')[0];
            }
            else if (book.Status.Exist == BOOK_STATUS_EXIST.MISSING)
            {
                hideReadBtn();
                LocationBtn.IsEnabled = false;
                LocationBtn.Visibility = Visibility.Hidden;
                BookMissingGrid.Visibility = Visibility.Visible;
                // For a missing book, the medium row takes the medium grid's declared height and
                // the permission row shrinks to zero, so the missing-book notice replaces the
                // permission area.
                MediumGridRow.Height = new System.Windows.GridLength(MediumGrid.Height); 
                PermissionGridRow.Height = new System.Windows.GridLength(0); 
                BottomGrid.Visibility = Visibility.Collapsed;
            }

            // Exactly one of the two permission panels is left visible.
            if (_viewModel.IsPermissionError)
            {
                PermissionDetailGrid.Visibility = Visibility.Collapsed;
            }
            else
            {
                PermissionErrorGrid.Visibility = Visibility.Collapsed;
            }


            // Applied once before subscribing so the first render already uses the right
            // dictionary; later changes arrive through HighContrastChanged.
            UpdateHighContrast();
            _highContrastDetector.HighContrastStatusChanged += HighContrastChanged;

            // Return is offered only for a borrowed item that is not currently open.
            if (isBorrowed && !isBookOpen)
                returnBtn.Visibility = Visibility.Visible;
            else
                returnBtn.Visibility = Visibility.Hidden;
        }
        #endregion

        private void hideReadBtn()
        {
            //Hide readBtn for Locked Book, or opened Book
            readBtn.IsEnabled = false;
            readBtn.Visibility = Visibility.Hidden;
        }
        

        #region +++++ On HighContrastChange +++++
        private void HighContrastChanged(object sender, HighContrastEventArgs e)
        {
            UpdateHighContrast();
        }
        #endregion

        #region +++++ UpdateHighContrast +++++
        /// <summary>
        /// Replaces the window's whole Resources dictionary instead of merging into it. If the
        /// status matches none of the three cases, the dictionary has no Source and the window gets
        /// an empty one.
        /// </summary>
        private void UpdateHighContrast()
        {

            ResourceDictionary dict = new ResourceDictionary();
            switch (_highContrastDetector.Status)
            {
                case HIGH_CONTRAST_STATUS.NONE:
                    dict.Source = new Uri("View\\Resources\\ItemInfoViewResourcesNormal.xaml", UriKind.Relative);
                    break;

                case HIGH_CONTRAST_STATUS.BLACK:
                    dict.Source = new Uri("View\\Resources\\ItemInfoViewResourcesHCBlack.xaml", UriKind.Relative);
                    break;

                case HIGH_CONTRAST_STATUS.WHITE:
                    dict.Source = new Uri("View\\Resources\\ItemInfoViewResourcesHCWhite.xaml", UriKind.Relative);
                    break;
            }


            this.Resources = dict;
        }
        #endregion

        #region +++++ Close Button Handler +++++
        private void closeBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region +++++ On Window Closed +++++
        private void Window_Closed(object sender, EventArgs e)
        {
            _highContrastDetector.HighContrastStatusChanged -= HighContrastChanged;
            // Runs on every close path (close button, Escape, Read, Return), so the detector is
            // always detached here.
            _viewModel.CleanUp();
        }
        #endregion

        #region +++++ Navigate to Location Button Handle +++++
        private void navBtn_Click(object sender, RoutedEventArgs e)
        {
            // Quotes inside the label text are removed before the path is wrapped in one pair of
            // quotes, so /select gets a single argument and Explorer opens the folder with that
            // item selected.
            Process.Start("explorer.exe", "/select,\"" + locationLabel.Text.Replace("\"", "") + "\"");
        }
        #endregion

        /// <summary>
        /// Returns everything before the last '/', e.g. "a/b/c.epub" gives "a/b". The path needs at
        /// least one '/': with none, LastIndexOf returns -1 and Remove throws.
        /// </summary>
        private string getFolderPath(string filePath)
        {
            int lastPos = filePath.LastIndexOf('/');
            return filePath.Remove(lastPos);
        }

        private void readBtn_Click(object sender, RoutedEventArgs e)
        {            
            if (isBookOpen)
                return;

            // The null check covers the case where nothing subscribed; the window still closes.
            if (ClosedToReadBook != null)
            {
                var eventArg = new ItemInfoViewCloseEventArgs(_viewModel.Book);
                ClosedToReadBook(this, eventArg);
            }
            this.Close();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }

        private void locationLabel_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selects the whole path when the field gains focus, so it can be copied in one step.
            locationLabel.Select(0, locationLabel.Text.Length);
        }

        private void returnBtn_Click(object sender, RoutedEventArgs e)
        {
            // The window closes first; then the command runs with no parameter and no target.
            Close();
            READER.Commands.ReturnBorrowedItem.Execute(null, null);
        }
    }
}
