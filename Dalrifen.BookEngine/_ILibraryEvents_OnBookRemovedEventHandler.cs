using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Dalrifen.BookEngine
{
    // <summary>
    // Library event notification for removing a book from the local library
    // </summary>
    [ComVisible(false)]
    public delegate void _ILibraryEvents_OnBookRemovedEventHandler([In][MarshalAs(UnmanagedType.Interface)] Library thisLibrary, [In][MarshalAs(UnmanagedType.Interface)] BookDescription Book);
}
