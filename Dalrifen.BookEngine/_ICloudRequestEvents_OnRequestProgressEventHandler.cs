using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Dalrifen.BookEngine
{
    // <summary>
    // Book notification for cloud request progress
    // </summary>
    [ComVisible(false)]
    public delegate void _ICloudRequestEvents_OnRequestProgressEventHandler([In][MarshalAs(UnmanagedType.Interface)] CloudRequest thisRequest, [In] ProgressInfoType infoType, [In] double progress);
}
