/*
 * Delegate signature for handlers that receive the BookPresentation that changed.
 */
namespace DLReader.Presentation.Books
{
    public delegate void BookChangedHandler(BookPresentation book);
}
