/*
 * A handler signature whose argument type carries no data.
 */
using Dalrifen.BookEngine;
using DLReader.Logic;

namespace DLReader.ViewModels
{
    public delegate void SelectionChangedHandler(SelectionChangedArgs args);

    public class SelectionChangedArgs : System.EventArgs
    {
    }
}
