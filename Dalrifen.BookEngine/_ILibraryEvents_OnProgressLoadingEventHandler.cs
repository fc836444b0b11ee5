using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Dalrifen.BookEngine
{
    // <summary>
    // Library event notification for progress loading
    // </summary>
    [ComVisible(false)]
    public delegate void _ILibraryEvents_OnProgressLoadingEventHandler([In][MarshalAs(UnmanagedType.Interface)] Library thisLibrary, [In] bool Loaded);
}
