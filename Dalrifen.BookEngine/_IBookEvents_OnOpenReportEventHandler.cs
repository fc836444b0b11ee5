using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Dalrifen.BookEngine
{
    // <summary>
    // Book notification that a book has loaded successfully
    // </summary>
    [ComVisible(false)]
    public delegate void _IBookEvents_OnOpenReportEventHandler([In][MarshalAs(UnmanagedType.Interface)] Book thisBook, [In] BookLoadState state);
}
