using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Dalrifen.BookEngine
{
    // <summary>
    // Cloud request notification - notify calling application asynchronous operation was completed
    // </summary>
    [ComVisible(false)]
    public delegate void _ICloudRequestEvents_OnRequestCompleteEventHandler([In][MarshalAs(UnmanagedType.Interface)] CloudRequest thisRequest, [In] Errors ErrorCode);
}
