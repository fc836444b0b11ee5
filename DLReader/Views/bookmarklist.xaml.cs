/*
 * Shows a list of bookmark presentations in a WPF view and passes user actions on to a presenter.
 * The presenter fills and changes the view through Clear, AddBookmark, UpdateBookmark and
 * RemoveBookmark, and all but Clear then scroll to, focus and select a bookmark. Clicks,
 * context-menu items and the Enter and Delete keys act on the clicked or selected item by calling
 * NavigateToBookmark, EditBookmark or DeleteBookmark on Presenter, so Presenter must be set before
 * the user interacts. NoItemsMessageConverter turns a BookmarkType into a localized empty-list
 * message.
 */
namespace DLReader.Views
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;

    using DLReader.Presentation.Extensions;

    using DLReader.Localization;
    using DLReader.Presentation;
    using DLReader.ViewModels;
    using DLReader.Presentation.Interfaces;

    public partial class BookmarkList : INotifyPropertyChanged, IBookmarkListView
    {
        /// <summary>
        /// Set as the list's ItemsSource in the constructor, so changes made to this collection
        /// show in the list without further calls.
        /// </summary>
        private readonly ObservableCollection<BookmarkPresentation> bookmarks = new ObservableCollection<BookmarkPresentation>();
        private BookmarkType itemsType;

        public BookmarkList()
        {
            this.InitializeComponent();

            this.list.ItemsSource = this.bookmarks;
            // Pointing DataContext at the view itself lets XAML bindings reach properties such as
            // ItemsType, whose changes are announced through PropertyChanged.
            this.DataContext = this;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public BookmarkListPresenter Presenter { get; set; }

        internal BookToolbarViewModel BookToolbar { private get; set; }

        public bool IsBookmarkPresentOnPage
        {
            // Forwards to BookToolbar, so BookToolbar must be set before this setter runs.
            set { this.BookToolbar.IsBookmarkPresent = value; }
        }

        internal Predicate<object> Filter
        {
            set
            {
                // Filters only the list's item view; the bookmarks collection keeps every item, so
                // the indices that AddBookmark receives refer to the unfiltered collection.
                this.list.Items.Filter = value;
            }
        }

        public BookmarkType ItemsType
        {
            private get
            {
                return this.itemsType;
            }

            set 
            {
                this.itemsType = value;
                this.RaisePropertyChanged("ItemsType");
            }
        }

        public void Clear() 
        {
            this.bookmarks.Clear();
        }

        public void AddBookmark(BookmarkPresentation bookmark, int index)
        {
            this.bookmarks.Insert(index, bookmark);
            this.EnsureAccessibility(bookmark);
        }

        public void UpdateBookmark(BookmarkPresentation bookmark)
        {
            // The bookmark must already be in the list. Removing it and inserting it again at the
            // same index raises remove and add notifications, so the list redraws the item after
            // its properties have changed.
            int insertIndex = this.bookmarks.IndexOf(bookmark);
            this.bookmarks.Remove(bookmark);
            this.bookmarks.Insert(insertIndex, bookmark);
            this.EnsureAccessibility(bookmark);
        }

        public void RemoveBookmark(BookmarkPresentation bookmark)
        {
            // The neighbour is chosen before the removal so that selection can move to the item it
            // returns once this one is gone.
            var selectBookmark = this.bookmarks.ChooseItemNeighbour(bookmark);
            this.bookmarks.Remove(bookmark);
            this.EnsureAccessibility(selectBookmark);
        }

        private void EnsureAccessibility(BookmarkPresentation bookmark)
        {
            this.list.ScrollIntoView(bookmark);
            this.list.Focus();
            this.list.SelectedItem = bookmark;
        } 

        private void ListMouseClick(object sender, MouseButtonEventArgs e)
        {
            var o = sender as DependencyObject;
            if (o == null)
            {
                return;
            }
            // Maps the clicked container back to its data item; a sender that is not a container
            // of a bookmark in this list gives null, and the click is ignored.
            var book = this.list.ItemContainerGenerator.ItemFromContainer(o) as BookmarkPresentation;
            if (book == null)
            {
                return;
            }

            this.Presenter.NavigateToBookmark(book);
        }

        private void RightMouseClick(object sender, MouseButtonEventArgs e) 
        {
            var item = (ListBoxItem)sender;
            // Selecting the item first makes the context-menu commands, which act on SelectedItem,
            // target the row that was right-clicked.
            item.IsSelected = true;
            item.ContextMenu.IsOpen = true;
        }

        private void DeleteBookmarkItemClick(object sender, RoutedEventArgs e)
        {
            this.DeleteSelectedBookmark();
        }

        private void ListKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Enter:
                    this.NavigateToSelectedBookmark();
                    // Marking the key as handled keeps it from reaching other handlers; keys other
                    // than Enter and Delete pass through untouched.
                    e.Handled = true;
                    break;
                case Key.Delete:
                    this.DeleteSelectedBookmark();
                    e.Handled = true;
                    break;
            }
        }

        private void EditBookmarkItemClick(object sender, RoutedEventArgs e)
        {
            this.EditSelectedBookmark();
        }

        private void NavigateBookmarkItemClick(object sender, RoutedEventArgs e)
        {
            this.NavigateToSelectedBookmark();
        }

        private void NavigateToSelectedBookmark()
        {
            // SelectedIndex is -1 when nothing is selected; without this check, the cast would
            // hand null to the presenter.
            if (this.list.SelectedIndex == -1)
            {
                return;
            }
            this.Presenter.NavigateToBookmark((BookmarkPresentation)this.list.SelectedItem);
        }

        private void EditSelectedBookmark()
        {
            if (this.list.SelectedIndex == -1)
            {
                return;
            }
            var bookmark = (BookmarkPresentation)this.list.SelectedItem;
            this.Presenter.EditBookmark(bookmark);
        }

        private void DeleteSelectedBookmark()
        {
            if (this.list.SelectedIndex == -1)
            {
                return;
            }
            var bookmark = (BookmarkPresentation)this.list.SelectedItem;
            this.Presenter.DeleteBookmark(bookmark);
        }

        private void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    internal class NoItemsMessageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value other than Bookmark gives the highlights message; value must be a boxed
            // BookmarkType, or the unboxing cast throws.
            if ((BookmarkType)value == BookmarkType.Bookmark)
            {
                return Localizer.GetTranslation("no_bookmarks");
            }
            return Localizer.GetTranslation("no_highlights");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter works one way only, because a message cannot be mapped back to a type.
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Groups a mouse position with its modifier state as a value type.
    /// </summary>
    struct MouseEventArguments 
    {
        public Point Position { get; set; }

        public MouseEventModifiers Modifiers { get; set; }
    }
}
