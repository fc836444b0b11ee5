using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Dalrifen.BookEngine
{
    // <summary>
    // Book description change notification
    // </summary>
    [ComVisible(false)]
    public delegate void _IBookDescriptionEvents_OnPropertiesChangeEventHandler([In][MarshalAs(UnmanagedType.Interface)] BookDescription thisBookDescription);
}
