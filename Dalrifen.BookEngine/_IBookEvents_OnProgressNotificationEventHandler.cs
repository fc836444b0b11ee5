using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Dalrifen.BookEngine
{
    // <summary>
    // Book progress notification - sent before and after a download operation
    // </summary>
    [ComVisible(false)]
    public delegate void _IBookEvents_OnProgressNotificationEventHandler([In][MarshalAs(UnmanagedType.Interface)] Book thisBook, [In] bool InProgress);
}
