using Dalrifen.BookEngine;
using DLReader.Logic;
using DotNetBook = Dalrifen.BookEngine.Document;

namespace DLReader.ViewModels
{
    /// <summary>
    /// Handlers get every detail of the change through SelectionChangedArgs.
    /// </summary>
    public delegate void SelectionChangedHandler(SelectionChangedArgs args);
}
