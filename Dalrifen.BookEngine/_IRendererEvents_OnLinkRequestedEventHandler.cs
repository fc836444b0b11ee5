using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Dalrifen.BookEngine
{
    // <summary>
    // Renderer notification for link request
    // </summary>
    [ComVisible(false)]
    public delegate void _IRendererEvents_OnLinkRequestedEventHandler([In][MarshalAs(UnmanagedType.BStr)] string Url);
}
