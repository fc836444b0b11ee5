using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Dalrifen.BookEngine
{
    // <summary>
    // Renderer notification for scroll change
    // </summary>
    [ComVisible(false)]
    public delegate void _IRendererEvents_OnScrollChangedEventHandler([In] double documentSize, [In] double newScroll, [In] double newScreenExtent);
}
