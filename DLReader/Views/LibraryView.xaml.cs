using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Input;
using DLReader.Presentation;
using DLReader.Presentation.Books;
using DLReader.Presentation.Interfaces;
using DLReader.ViewModels;

namespace DLReader.Views
{
    /// <summary>
    /// Library view: the BookItem list under LibToolbar. The presenter inserts, removes and selects
    /// the items; the list's own selection and commands go back to App.presenter.
    /// </summary>
    public partial class LibraryView : UserControl, ILibraryView
    {
        private readonly ObservableCollection<BookItem> libros = new ObservableCollection<BookItem>();

        public LibraryView()
        {
            InitializeComponent();
            books.ItemsSource = libros;
        }

        public BookSortProperty SortProperty
        {
            set { toolbar.BookSortBox.SelectedItem = value; }
        }

        public LibraryViewType ViewType
        {
            set
            {
                books.ItemsPanel = (ItemsPanelTemplate)Resources[value.ToString()];
                toolbar.ThumbnailViewButton.IsChecked = value == LibraryViewType.Thumbnail;
                toolbar.ListViewButton.IsChecked = value == LibraryViewType.List;
            }
        }

        public IBookThumbnail InsertBook(int index, BookPresentation book)
        {
            BookItem item = new BookItem(book);
            libros.Insert(index, item);
            return item;
        }

        public void RemoveBook(IBookThumbnail book)
        {
            libros.Remove((BookItem)book);
        }

        public void ClearBooks()
        {
            libros.Clear();
        }

        public void SelectBook(BookPresentation book)
        {
            if (!books.SelectedItems.Contains(book.View))
                books.SelectedItems.Add(book.View);
        }

        public void UnselectBook(BookPresentation book)
        {
            books.SelectedItems.Remove(book.View);
        }

        private void books_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            foreach (BookItem item in e.AddedItems)
                App.presenter.SelectBook(item.BookPresentation);
            foreach (BookItem item in e.RemovedItems)
                App.presenter.UnselectBook(item.BookPresentation);
        }

        private void books_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            App.presenter.ReadSelectedBook();
        }

        private void books_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter) App.presenter.ReadSelectedBook();
            if (e.Key == Key.Delete) App.presenter.RemoveSelectedBooks();
        }

        private void abrir_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            App.presenter.ReadSelectedBook();
        }

        private void propiedades_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            App.presenter.ShowBookProperties();
        }

        private void devolver_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            App.presenter.ReturnLoan();
        }

        private void eliminar_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            App.presenter.RemoveSelectedBooks();
        }
    }
}
