using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Dalrifen.BookEngine
{
    // <summary>
    // Renderer notification for page change
    // </summary>
    [ComVisible(false)]
    public delegate void _IRendererEvents_OnPageChangedEventHandler([In] int newPage);
}
