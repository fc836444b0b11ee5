using System.ComponentModel;
using System.Windows.Input;
using DLReader.Presentation;

namespace DLReader.ViewModels
{
    /// <summary>
    /// The reader's top toolbar: the book title and the bookmark of the page on screen, which the
    /// bookmark list keeps up to date and the bookmark button adds or removes.
    /// </summary>
    internal sealed class BookToolbarViewModel : INotifyPropertyChanged
    {
        private readonly BookmarkListPresenter bookmarkPresenter;
        private bool isBookmarkPresent;
        private RelayCommand toggleBookmarkCommand;

        public BookToolbarViewModel(BookmarkListPresenter bookmarkPresenter)
        {
            this.bookmarkPresenter = bookmarkPresenter;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Title { get; set; }

        public bool IsBookmarkPresent
        {
            get { return isBookmarkPresent; }
            set { isBookmarkPresent = value; RaisePropertyChanged("IsBookmarkPresent"); }
        }

        /// <summary>
        /// Removes the bookmark of the page on screen, or adds one when the page has none.
        /// </summary>
        public ICommand ToggleBookmarkCommand
        {
            get
            {
                return toggleBookmarkCommand ?? (toggleBookmarkCommand = new RelayCommand(a =>
                {
                    var bookmark = bookmarkPresenter.GetBookmarkForCurrentPage();
                    if (bookmark != null)
                        bookmarkPresenter.DeleteBookmark(bookmark);
                    else
                        bookmarkPresenter.AddBookmark();
                    // The toggle button flips itself when clicked; the presenter's answer wins.
                    RaisePropertyChanged("IsBookmarkPresent");
                }));
            }
        }

        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
