using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Dalrifen.BookEngine
{
    // <summary>
    // Book notification for a fatal error.
    // In this case the book will not load.
    // </summary>
    [ComVisible(false)]
    public delegate void _IBookEvents_OnReportErrorEventHandler([In][MarshalAs(UnmanagedType.Interface)] Book thisBook, [In] Errors errorOccurred);
}
