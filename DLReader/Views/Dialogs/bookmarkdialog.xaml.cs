/*
 * Lets the caller set a note, an excerpt and a page number, then show the window and read the note
 * back after OK; the excerpt panel is refreshed whenever the window's visibility changes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Globalization;

namespace DLReader.Views.Dialogs
{
	/// <summary>
	/// Interaction logic for BookmarkDialog.xaml
	/// </summary>
	public partial class BookmarkDialog : Window
	{

        /// <summary>
        /// The excerpt is held only here and copied into the excerpt box on a visibility change, so
        /// set it before showing.
        /// </summary>
        private string excerptText;

		public BookmarkDialog()
		{
			this.InitializeComponent();
		}

		public string Note
		{
			get
			{
				return this.note.Text;
			}
			set
			{
				this.note.Text = value;
			}
		}

        public string Excerpt {
            get {
                return excerptText;
            }

            set {
                excerptText = value;
            }
        }

        public int PageNumber {
            set {
                this.pageNumber.Text = value.ToString(CultureInfo.CurrentUICulture);
            }
        }

        void OkButtonButtonClick(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to true closes the window and makes ShowDialog return true.
            this.DialogResult = true;
        }

        void WindowIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ( this.IsVisible && this.note.Text.Length > 0 )
            {
                // Moves the caret past any existing note text so that typing appends to it.
                this.note.SelectionStart = this.note.Text.Length;
            }

            // This runs when the window hides as well as when it shows; a null or empty excerpt
            // collapses the panel.
            if ( string.IsNullOrEmpty(this.Excerpt) ) {
                this.excerptPanel.Visibility = Visibility.Collapsed;
            } else {
                this.excerptPanel.Visibility = Visibility.Visible;
                this.excerpt.Text = this.Excerpt.Trim();
            }
        }
	}
}
