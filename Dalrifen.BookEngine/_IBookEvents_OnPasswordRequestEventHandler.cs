using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Dalrifen.BookEngine
{
    // <summary>
    // Book notification for password request - password is needed to load the requested book.
    // </summary>
    [ComVisible(false)]
    public delegate void _IBookEvents_OnPasswordRequestEventHandler([In][MarshalAs(UnmanagedType.Interface)] Book thisBook);
}
