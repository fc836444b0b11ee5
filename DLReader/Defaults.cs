using DLReader.Localization;
using DLReader.Presentation.Interfaces;
using DLReader.Properties;
using System.Drawing;

namespace DLReader
{

  /// <summary>
  /// Client defaults for books 
  /// </summary>
  public class Defaults : IDefaults
  {
    /// <summary>
    /// Client default thumbnail for books. May be localized
    /// </summary>
    public Bitmap Thumbnail
    {
      get
      {
        return Properties.Resources.Book;
      }
    }

    /// <summary>
    /// Client default book author. May be localized
    /// </summary>
    public string Author
    {
      get
      {
        // These values follow the current Translations dictionary. A missing key gives
        // "__NOT_LOC__", not null.
        return Localizer.GetTranslation("author");
      }
    }

    /// <summary>
    /// Client default book title. May be localized
    /// </summary>
    public string Title
    {
      get
      {
        return Localizer.GetTranslation("title");
      }
    }
  }
}
