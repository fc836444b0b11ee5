using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using DLReader.Presentation;

namespace DLReader.Views
{
    /// <summary>
    /// Side panel with the reading settings of the open book: fit for PDF, font size for EPUB,
    /// and the PDF page colour. The presenter answers every change through Fit and BookFontSize.
    /// </summary>
    public partial class RenderingSettings : UserControl
    {
        public RenderingSettings()
        {
            InitializeComponent();
            // Hooked after InitializeComponent, so the values set from XAML reach no presenter.
            ajuste.SelectionChanged += ajuste_SelectionChanged;
            tamanoLetra.ValueChanged += tamanoLetra_ValueChanged;
        }

        public BookReaderPresenter BookReaderPresenter { get; set; }

        /// <summary>
        /// The combo box lists the fit types in their declared order.
        /// </summary>
        public FitTypes Fit
        {
            set { ajuste.SelectedIndex = (int)value; }
        }

        public double BookFontSize
        {
            set { tamanoLetra.Value = value; }
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only the settings of the open book's format are shown.
            if (IsVisible)
            {
                pdfSettings.Visibility = BookReaderPresenter.IsPdf ? Visibility.Visible : Visibility.Collapsed;
                epubSettings.Visibility = BookReaderPresenter.IsEpub ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void ajuste_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            BookReaderPresenter.SetFit((FitTypes)ajuste.SelectedIndex);
        }

        private void tamanoLetra_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            BookReaderPresenter.ChangeFontSize(tamanoLetra.Value);
        }

        private void ColorPagina_Click(object sender, RoutedEventArgs e)
        {
            // The colour is kept in the configuration, which the presenter applies to every PDF
            // it opens.
            Color color = BookReaderPresenter.MainView.Dialogs.ColorPickerDialog(Color.FromArgb(BookReaderPresenter.Configuration.BackgroundColor));
            BookReaderPresenter.Configuration.BackgroundColor = color.ToArgb();
            BookReaderPresenter.ChangeBkColor(color);
        }
    }
}
