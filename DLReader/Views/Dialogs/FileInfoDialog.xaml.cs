/*
 * Shows a book's properties in labels: callers set each value through IBookPropertiesDialog, then
 * call ShowDialog to display the window modally.
 */
namespace DLReader.Views.Dialogs
{
  using System.Windows;
  using System.Windows.Controls;
  using DLReader.Localization;
  using DLReader.Presentation.Interfaces;

  public partial class FileInfoDialog : Window, IBookPropertiesDialog
  {
    public FileInfoDialog()
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// Writes only the title label. Because this hides Window.Title, setting it through this type
    /// leaves the window caption unchanged.
    /// </summary>
    public string Title
    {
      set { this.titleLabel.Content = value; }
    }

    public string Author
    {
      set { this.authorLabel.Content = value; }
    }

    public System.DateTime? LastReadDate
    {
      set
      {
        // A null date means the book was never opened, so the localized text under the key
        // new_book is shown instead.
        if (value == null)
          this.lastOpenDateLabel.Content = Localizer.GetTranslation("new_book");
        else
          this.lastOpenDateLabel.Content = value.ToString();
      }
    }

    public string Format
    {
      set { this.formatLabel.Content = value; }
    }

    public string Url
    {
      set { this.urlLabel.Content = value; }
    }

    public string Description
    {
      set { this.descriptionLabel.Content = value; }
    }

    public string Publisher
    {
      set { this.publisherLabel.Content = value; }
    }

    public string CreationDate
    {
      set { this.creationDateLabel.Content = value; }
    }

    public string Language
    {
      set { this.languageLabel.Content = value; }
    }

    public void ShowDialog()
    {
      base.ShowDialog();
    }
  }
}
