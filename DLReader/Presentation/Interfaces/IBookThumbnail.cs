using System.Drawing;

namespace DLReader.Presentation.Interfaces
{
    /// <summary>
    /// Thumbnail of the book in the library view.
    /// </summary>
    public interface IBookThumbnail
    {
        /// <summary>
        /// Author of the book.
        /// </summary>
        string Author { set; }
        /// <summary>
        /// Title of the book.
        /// </summary>
        string Title { set; }
        /// <summary>
        /// Thumbnail of the book.
        /// </summary>
        Bitmap Thumbnail { set; }
    }
}
