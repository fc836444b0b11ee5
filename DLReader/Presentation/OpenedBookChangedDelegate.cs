/*
 * Internal callback taking the previous BookPresentation first, then the new one.
 */
using DLReader.Presentation.Books;

namespace DLReader.Presentation
{
    internal delegate void OpenedBookChangedDelegate(BookPresentation bookOld, BookPresentation bookNew);
}
