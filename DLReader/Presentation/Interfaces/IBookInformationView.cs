/*
 * View given a BookPresentation through a write-only property; it exposes nothing to read.
 */
using DLReader.Presentation.Books;

namespace DLReader.Presentation.Interfaces
{
    public interface IBookInformationView
    {
        BookPresentation Book { set; }
    }
}
