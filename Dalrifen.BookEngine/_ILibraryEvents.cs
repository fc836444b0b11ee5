/*
 * Declares the dispatch-only callbacks a library uses to report books added, books removed and
 * loading progress. Each call passes the Library that raised it. Dispatch goes by DispId, so the
 * numbering here must stay in step with the engine's.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Dalrifen.BookEngine
{
    // <summary>
    // Interface for library management event notification
    // </summary>
    [ComImport]
    [Guid("0C302A3F-6CE7-4FF4-980C-D7D070D6C117")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible)]
    public interface _ILibraryEvents
    {
        /// <summary>
        /// fromFulfillment separates books added through fulfillment from other additions. The
        /// parameter named Book is a BookDescription, not a Book object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        void OnBookAdded([In][MarshalAs(UnmanagedType.Interface)] Library thisLibrary, [In][MarshalAs(UnmanagedType.Interface)] BookDescription Book, [In] bool fromFulfillment);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        void OnBookRemoved([In][MarshalAs(UnmanagedType.Interface)] Library thisLibrary, [In][MarshalAs(UnmanagedType.Interface)] BookDescription Book);
        /// <summary>
        /// Loaded is a flag rather than a fraction, so this reports loading state, not a
        /// percentage.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        void OnProgressLoading([In][MarshalAs(UnmanagedType.Interface)] Library thisLibrary, [In] bool Loaded);
    }
}
