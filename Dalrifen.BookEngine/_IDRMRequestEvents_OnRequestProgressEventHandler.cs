using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Dalrifen.BookEngine
{
    // <summary>
    // DRM operation notification for operation progress
    // </summary>
    [ComVisible(false)]
    public delegate void _IDRMRequestEvents_OnRequestProgressEventHandler([In] ProgressInfoType infoType, [In] double progress);
}
