using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Dalrifen.BookEngine
{
    // <summary>
    // DRM asynchronous operation notification - notify calling application asynchronous operation was completed
    // </summary>
    [ComVisible(false)]
    public delegate void _IDRMRequestEvents_OnRequestCompleteEventHandler([In] Errors ErrorCode);
}
