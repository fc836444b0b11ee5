/*
 * Declares the dispatch-only callbacks for one book: opening outcome, password need, progress,
 * fatal errors and bookmark changes. Calls arrive through IDispatch by DispId, so each DispId and
 * each parameter order must match what the engine sends. Every method passes the Book it concerns
 * first, so a single sink can tell books apart.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Dalrifen.BookEngine
{
    // <summary>
    // Interface for book event and error notification
    // </summary>
    [ComImport]
    [Guid("B83AD04A-3C7C-44B1-A48C-0C49CE6A9EAA")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible)]
    public interface _IBookEvents
    {
        /// <summary>
        /// Reports the load outcome as a BookLoadState value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        void OnOpenReport([In][MarshalAs(UnmanagedType.Interface)] Book thisBook, [In] BookLoadState state);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        void OnPasswordRequest([In][MarshalAs(UnmanagedType.Interface)] Book thisBook);
        /// <summary>
        /// One boolean carries both states, so a single method reports the start and the end.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        void OnProgressNotification([In][MarshalAs(UnmanagedType.Interface)] Book thisBook, [In] bool InProgress);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        void OnReportError([In][MarshalAs(UnmanagedType.Interface)] Book thisBook, [In] Errors errorOccurred);
        /// <summary>
        /// The new bookmark comes with an index, while the removing callback below carries none.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        void OnBookmarkAdded([In][MarshalAs(UnmanagedType.Interface)] Book thisBook, [In][MarshalAs(UnmanagedType.Interface)] Bookmark _bookmark, [In] int index);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        void OnBookmarkRemoving([In][MarshalAs(UnmanagedType.Interface)] Book thisBook, [In][MarshalAs(UnmanagedType.Interface)] Bookmark _bookmark);
    }
}
