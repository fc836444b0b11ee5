using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Dalrifen.BookEngine
{
    // <summary>
    // Library event notification for adding a book to the local library
    // </summary>
    [ComVisible(false)]
    public delegate void _ILibraryEvents_OnBookAddedEventHandler([In][MarshalAs(UnmanagedType.Interface)] Library thisLibrary, [In][MarshalAs(UnmanagedType.Interface)] BookDescription Book, [In] bool fromFulfillment);
}
