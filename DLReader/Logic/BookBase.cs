using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Dalrifen.BookEngine;
using System.ComponentModel;
using System.Windows;


namespace DLReader.Logic
{
  /// <summary>
  /// Abstract book wrapper which describes obligatory book functionality 
  /// </summary>
  public abstract class BookBase
  {
    /// <summary>
    /// Gets errors description. 
    /// </summary>
    public abstract BookError Error { get; }

    /// <summary>
    /// Gets or sets book state
    /// </summary>
    public BookState State 
    { 
      get { return state; }
      // Setting the same state does nothing. A change that IsStateChangeValid rejects is dropped
      // without notice. Only accepted changes raise PropertiesChanged.
      protected set
      {
        if (state == value) 
          return;
        
        if (IsStateChangeValid(state, value))
        {
          state = value;
          RaisePropertiesChanged();
        }
      } 
    }


    /// <summary>
    /// Determine can current book state be changed on new one
    /// </summary>
    /// <param name="oldState">Current state</param>
    /// <param name="newState">A new state</param>
    /// <returns>True if book state can be changed in another case is false</returns>
    protected virtual bool IsStateChangeValid(BookState oldState, BookState newState)
    {
      // The base accepts every transition. Subclasses override this to restrict it.
      return true;
    }

    /// <summary>
    /// Gets a flag which indicates is a book opened o not.
    /// Can be used to check if it possible to call Description method (ot not).
    /// </summary>
    public abstract bool IsOpened { get; }

    /// <summary>
    /// Gets Book description
    /// </summary>
    public abstract BookDescription Description { get;}


    /// <summary>
    /// Gets a flag which indicates is the book have errors/warning or not
    /// </summary>
    public bool HasErrors
    {
      get
      { 
        BookError error = Error;
        // An error counts only when both its severity and its code say so (not Silence, not NO_ERRORS). Error must not
        // return null.
        return (error.Severity != ErrorSeverity.Silence) 
          && (error.Code != Errors.NO_ERRORS);
      }
    }


    /// <summary>
    /// Loads a book.
    /// </summary>
    public abstract void Load();

    /// <summary>
    /// Closes a book
    /// </summary>
    public abstract void Close();

    /// <summary>
    /// Loads book thumbnail, which can be saved
    /// </summary>
    /// <returns>An instance of book thumbnail</returns>
    public Bitmap LoadRealThumbnail()
    {

      // A zero handle yields null. Close runs in finally, so it also runs when the conversion
      // throws.
      IntPtr ptr = new IntPtr(Description.Thumbnail.Load());
      try
      {
        return ptr != IntPtr.Zero ? Image.FromHbitmap(ptr) : null;
      }
      finally
      {
         Description.Thumbnail.Close();
      }
    }

    /// <summary>
    /// Removes thumbnail from the book description. 
    /// </summary>
    /// <returns>True if thumbnail was removed successfullyy, or 
    /// thumbnails does not exists. Otherwise -- false.</returns>
    public bool RemoveThumbnail()
    {
      return Description.Thumbnail.Remove();
    }

    /// <summary>
    /// Sets the book thumbnail
    /// </summary>
    /// <param name="thumbnailBitmap">Valid thumbnail instance</param>
    /// <returns>True if thumbnail was set successfully.
    /// Otherwise, if thumbnail can't be set, returns false.</returns>
    public bool SetThumbnail(Bitmap thumbnailBitmap)
    {
      // GetHbitmap creates a GDI bitmap owned here. It is deleted after Set returns, whatever Set
      // reports, so the handle is only usable during that call.
      IntPtr ptr = thumbnailBitmap.GetHbitmap();
      try
      {
        return Description.Thumbnail.Set(ptr.ToInt32());
      }
      finally
      {
        DeleteObject(ptr);
      }
    }


    /// <summary>
    /// Generates book thumbnail based on book content
    /// </summary>
    /// <param name="book">Book to generate thumbnail from</param>
    /// <returns>If thumbnail already exist, or cannot be generated, returns false.
    /// Otherwise, if thumbnail was generated seccessfully -- true</returns>
    public bool GenerateThumbnail(Book book)
    {
      // An existing thumbnail is kept; one is generated only when none exists.
      if (Description.Thumbnail.IsExist)
        return false;
      return Description.Thumbnail.Generate(book);
    }



    public event DelBookLoadReport LoadReport;
    public event BookChangedHandler ThumbnailChanged;
    public event BookChangedHandler PropertiesChanged;
    public event BookErrorHandler ErrorReport;

    protected void RaiseThumbnailChanged() 
    {
      if (ThumbnailChanged != null)
      {
        ThumbnailChanged(this);
      }
    }

    protected void RaisePropertiesChanged()
    {
      if (PropertiesChanged != null)
      {
        PropertiesChanged(this);
      }
    }

    protected void RaiseLoadReport(BookLoadState state)
    {
      if (LoadReport != null)
      {
        LoadReport(this, state);
      }
    }

    protected void RaiseErrorReport()
    {
      // The handler is copied to a local so that an unsubscribe between the check and the call
      // cannot null it. Nothing is raised while there are no errors.
      var handler = ErrorReport;
      if (HasErrors && null != handler)
      {
        handler(this, Error);
      }
    }


    /// <summary>
    /// Frees the GDI bitmap handle created by GetHbitmap.
    /// </summary>
    [DllImport("gdi32.dll")]
    private static extern bool DeleteObject(IntPtr @object);

  
    /// <summary>
    /// Books start in Ok, so setting Ok first raises nothing.
    /// </summary>
    private BookState state = BookState.Ok;

  }
}
