using System.Drawing;

namespace DLReader.Presentation.Interfaces
{
    /// <summary>
    /// Fallback values used for a downloaded book whose own metadata is not available yet.
    /// </summary>
    public interface IDefaults
    {
        /// <summary>
        /// Thumbnail for a downloaded book.
        /// </summary>
        Bitmap Thumbnail { get; }
        /// <summary>
        /// Author for a downloaded book.
        /// </summary>
        string Author { get; }
        /// <summary>
        /// Title for a downloaded book.
        /// </summary>
        string Title { get; }
    }
}
