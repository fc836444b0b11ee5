using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Dalrifen.BookEngine
{
    // <summary>
    // Renderer notification for selection change
    // </summary>
    [ComVisible(false)]
    public delegate void _IRendererEvents_OnSelectionChangedEventHandler();
}
