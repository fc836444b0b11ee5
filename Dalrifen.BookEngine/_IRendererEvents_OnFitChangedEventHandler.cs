using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Dalrifen.BookEngine
{
    // <summary>
    // Renderer notification for view fit change
    // </summary>
    [ComVisible(false)]
    public delegate void _IRendererEvents_OnFitChangedEventHandler([In] int newFit);
}
