using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Dalrifen.BookEngine
{
    // <summary>
    // Book notification for adding a bookmark
    // </summary>
    [ComVisible(false)]
    public delegate void _IBookEvents_OnBookmarkAddedEventHandler([In][MarshalAs(UnmanagedType.Interface)] Book thisBook, [In][MarshalAs(UnmanagedType.Interface)] Bookmark _bookmark, [In] int index);
}
