/*
 * Declares the dispatch-only event interface the engine calls when a book description's properties
 * change. Calls arrive through IDispatch, so the Guid and DispId identify the callback, not the
 * names.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Dalrifen.BookEngine
{
    // <summary>
    // Interface for book description change notification
    // </summary>
    [ComImport]
    [Guid("02F63C29-6006-46EE-A903-79ED5E067BD7")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _IBookDescriptionEvents
    {
        /// <summary>
        /// The changed description is passed in, so one sink can serve several descriptions.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        void OnPropertiesChange([In][MarshalAs(UnmanagedType.Interface)] BookDescription thisBookDescription);
    }
}
