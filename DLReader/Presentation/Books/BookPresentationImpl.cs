/*
 * Base presentation for a library book. It turns the book's description into display values for
 * title, author, dates, path and thumbnail, and it fills the properties dialog. It also keeps a
 * linked thumbnail view updated when the book's thumbnail changes. Activate and Deactivate attach
 * and detach the load and thumbnail handlers plus the subclass's own through Subscribe and
 * Unsubscribe, so each Activate needs a matching Deactivate. Subclasses decide how a book opens
 * and closes, which renderer it has, and how load results and errors are shown.
 */
namespace DLReader.Presentation.Books
{
  using System;
  using System.Drawing;
  using System.IO;
  using DLReader.Common;
  using DLReader.Logic;
  using DLReader.Presentation.Interfaces;
  using Dalrifen.BookEngine;

  /// <summary>
  /// Summary description for BookPresentationImpl.
  /// </summary>
  internal abstract class BookPresentationImpl
  {
    private readonly BookBase book;

    private readonly IApplication application;

    private Interfaces.IBookThumbnail bookThumbnailView;

    internal BookPresentationImpl(BookBase book, IApplication application)
    {
      this.book = book;
      this.application = application;
    }

    internal abstract BookRendererPresentation Renderer { get; }

    public string ShownAuthor
    {
      get
      {
        // A null or empty author becomes an empty string instead of going through CleanProperty.
        return !string.IsNullOrEmpty(book.Description.Author) ?
          CleanProperty(book.Description.Author) :
          string.Empty;
      }
    }

    public string RealAuthor
    {
      get { return CleanProperty(book.Description.Author); }
    }

    public string ShownTitle
    {
      get
      {
        string title;
        if (!string.IsNullOrEmpty(book.Description.Title))
        {
          title = CleanProperty(book.Description.Title);
        }
        else
        {
          Uri uri = new Uri(book.Description.Url);
          string last = uri.Segments[uri.Segments.Length - 1];
          title = Uri.UnescapeDataString(last);
        }
        return title;
      }
    }

    public string RealTitle
    {
      get { return CleanProperty(book.Description.Title); }
    }

    public DateTime RealLastOpenDate
    {
        get 
        {
          return book.Description.LastOpenDate;
        }
    }

    public DateTime ShownLastOpenDate
    {
      get
      {
          // A last-open date in the future is shown as DateTime.MinValue.
          return(book.Description.LastOpenDate > DateTime.Now ?
          DateTime.MinValue :
          book.Description.LastOpenDate);
      }
    }

    public DateTime DateAdded
    {
      get 
      { 
        return (book.Description.AdditionDate);
      }
    }

    public string Path
    {
      get
      {
        string path = book.Description.Url;
        // For remote books the path comes from the cloud metadata; if the metadata is invalid or
        // has no path, an empty string is shown.
        if (book.Description.StorageType == BookStorageType.Remote)
        {
            CloudBookMetadata cbm = new CloudBookMetadataClass();
            cbm.Init(book.Description);
            if (cbm.IsValid == true && !string.IsNullOrEmpty(cbm.BookPath))
          {
              path = cbm.BookPath;
          }
          else
          {
            path = string.Empty;
          }
        }
        return (FormPrettyUrl(path));
      }
    }

    public string RealPath
    {
      get { return book.Description.Url; }
    }

    internal BookBase Book
    {
      get { return this.book; }
    }

    public Bitmap Thumbnail
    {
      get
      {
        // Falls back to the application's default thumbnail when the book has none.
        return book.LoadRealThumbnail() ?? application.Defaults.Thumbnail;
      }
    }

    internal Interfaces.IBookThumbnail View
    {
      get {return this.bookThumbnailView;}
      set
      {
	bookThumbnailView = value;

	// Linking a view fills it immediately with author, title and thumbnail.
	UpdateThumbnail();
      }
    }

    internal void ShowProperties()
    {
      IBookPropertiesDialog dialog = application.View.Dialogs.GetBookPropertiesDialog();
      BookDescription description = book.Description;

      dialog.Title = ShownTitle;
      dialog.Author = ShownAuthor;
      dialog.Format = FormFormatString(description);
      dialog.Description = Common.Functions.QuitarEtiquetas(description.Description);
      dialog.Publisher = description.Publisher;
      dialog.CreationDate = description.CreationDate;
      dialog.Language = description.Language;
      dialog.Url = Path;
      // A future last-open date is shown as no date.
      if (description.LastOpenDate > DateTime.Now)
      {
          dialog.LastReadDate = null;
      }
      else
      {
          dialog.LastReadDate = description.LastOpenDate;
      }

      dialog.ShowDialog();
    }

    internal abstract void Open();
    internal abstract void Close();

    internal void Activate()
    {
      SubscribeBook(book);
    }

    internal void Deactivate()
    {
      UnsubscribeBook(book);
    }

    protected abstract void OnLoad(BookBase book, BookLoadState state);
    protected abstract void Subscribe(BookBase book);
    protected abstract void Unsubscribe(BookBase book);
    protected abstract void OnBookError(BookBase sender, Logic.BookError error);

    protected void OpenBook()
    {
      book.Load();
    }

    protected string CleanProperty(string property)
    {
      // Line-break characters are stripped from both ends first, then whitespace.
      return property.Trim(Environment.NewLine.ToCharArray()).Trim();
    }

    private string FormFormatString(BookDescription description)
    {
      switch (description.Type)
      {
        case BookTypes.Pdf:
          return "PDF";
        case BookTypes.Epub:
          return "ePub";
        default:
          // Books of any other type are labelled "ACSM" only if the URL is an ACSM file; otherwise
          // the label is empty.
          return Logic.Library.IsAcsmFile(description.Url) ?
            "ACSM" :
            string.Empty;
      }
    }

    private string FormPrettyUrl(string url)
    {
      string result;

      try
      {
        Uri uri = new Uri(url);
        result = uri.IsFile ? uri.LocalPath : url;
      }
      catch (UriFormatException)
      {
        // Strings that are not URIs, including the empty path of a remote book, are returned
        // unchanged.
        result = url;
      }

      return result;
    }

    private void SubscribeBook(BookBase book)
    {
      book.LoadReport += OnLoad;
      book.ThumbnailChanged += OnThumbnailChanged;

      Subscribe(book);
    }

    private void OnThumbnailChanged(BookBase book)
    {
      UpdateThumbnail();
    }

    private void UnsubscribeBook(BookBase book)
    {
      book.LoadReport -= OnLoad;
      book.ThumbnailChanged -= OnThumbnailChanged;

      Unsubscribe(book);
    }

    private void UpdateThumbnail()
    {
      // Does nothing until a view is linked.
      if (this.bookThumbnailView != null && this.application != null)
      {
        this.bookThumbnailView.Author = this.ShownAuthor;
        this.bookThumbnailView.Title = this.ShownTitle;

        this.bookThumbnailView.Thumbnail = this.Thumbnail;
      }
    }
  }
}
