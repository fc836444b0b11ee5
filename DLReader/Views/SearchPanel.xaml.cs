namespace DLReader.Views
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using Dalrifen.BookEngine;
    using DLReader.Controls;
    using DLReader.Presentation;
    using DLReader.Presentation.Interfaces;
    using DLReader.ViewModels;

    /// <summary>
    /// Side panel for searching the open book: the presenter fills the results as the engine
    /// reports them, and choosing one navigates the book to it.
    /// </summary>
    public partial class SearchPanel : INotifyPropertyChanged, ISearchView
    {
        private readonly ObservableCollection<SearchResultItem> items = new ObservableCollection<SearchResultItem>();
        private SearchStage stage;
        private bool selectingFromPresenter;

        public SearchPanel()
        {
            this.InitializeComponent();

            this.results.ItemsSource = this.items;
            this.DataContext = this;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public SearchPresenter Presenter { get; set; }

        public SearchStage Stage
        {
            get
            {
                return this.stage;
            }

            private set
            {
                this.stage = value;
                this.RaisePropertyChanged("Stage");
            }
        }

        public void Reset()
        {
            this.ClearResults();
            this.queryBox.Text = string.Empty;
            this.progress.Value = 0;
            this.Stage = SearchStage.Startup;
        }

        public void ClearResults()
        {
            this.items.Clear();
        }

        public void AddSearchResult(SearchResult result, int index)
        {
            this.items.Insert(index, new SearchResultItem(result, this.queryBox.Text));
        }

        public void ReportSearchProgress(double progress)
        {
            this.progress.Value = progress;
        }

        public void SelectResult(int index)
        {
            // The presenter's choice is only shown; the book is moved when the user picks a result.
            this.selectingFromPresenter = true;
            this.results.SelectedIndex = index;
            this.selectingFromPresenter = false;
        }

        private void StartSearch()
        {
            if (string.IsNullOrEmpty(this.queryBox.Text))
            {
                return;
            }

            this.Stage = SearchStage.Results;
            this.Presenter.StartSearch(this.queryBox.Text);
        }

        private void SearchButtonClick(object sender, RoutedEventArgs e)
        {
            this.StartSearch();
        }

        private void QueryBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                this.StartSearch();
                e.Handled = true;
            }
        }

        private void StopButtonClick(object sender, RoutedEventArgs e)
        {
            if (this.Presenter.IsInSearch)
            {
                this.Presenter.StopSearch();
            }
        }

        private void HighlightAllClick(object sender, RoutedEventArgs e)
        {
            this.Presenter.HighlightAll = this.highlightAll.IsChecked == true;
        }

        private void ResultsSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var item = this.results.SelectedItem as SearchResultItem;
            if (item == null || this.selectingFromPresenter)
            {
                return;
            }

            this.Presenter.NavigateToResult(item.Result);
        }

        private void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// One row of the results: the page of the match, with the searched text shown in bold.
        /// </summary>
        internal sealed class SearchResultItem
        {
            internal SearchResultItem(SearchResult result, string query)
            {
                this.Result = result;
                this.Text = string.Format("Página {0}: {1}{2}{3}", result.PageIndex + 1,
                    FormattedStringToXamlConverter.BeginBoldSequence, query, FormattedStringToXamlConverter.EndBoldSequence);
            }

            public SearchResult Result { get; private set; }

            public string Text { get; private set; }
        }
    }
}
