/*
 * Signature for an internal callback that takes one BookBase.
 */
using System.Windows.Threading;
using Dalrifen.BookEngine;
using DLReader.Logic;
using DotNetBookEngine = Dalrifen.BookEngine;

namespace DLReader.Presentation.Books
{
    internal delegate void BookOpenedDelegate(BookBase book);
}
