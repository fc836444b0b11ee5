using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Dalrifen.BookEngine
{
    // <summary>
    // Renderer notification for screen change
    // </summary>
    [ComVisible(false)]
    public delegate void _IRendererEvents_OnScreenChangedEventHandler();
}
