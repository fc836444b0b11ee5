/*
 * Declares the dispatch-only callbacks a renderer uses to report screen, scroll, page, fit, link
 * and selection changes. No method passes the renderer itself, so a sink must keep track of which
 * renderer it listens to.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Dalrifen.BookEngine
{
    // <summary>
    // Interface for renderer notification
    // </summary>
    [ComImport]
    [Guid("8D5F6C4D-D037-440B-8CFE-81040660A703")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible)]
    public interface _IRendererEvents
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        void OnScreenChanged();
        /// <summary>
        /// The three doubles arrive in one call, so a scrollbar can be sized and placed from a
        /// single consistent set of values.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        void OnScrollChanged([In] double documentSize, [In] double newScroll, [In] double newScreenExtent);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        void OnPageChanged([In] int newPage);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        void OnFitChanged([In] int newFit);
        /// <summary>
        /// The link target is marshaled from a BSTR into a .NET string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        void OnLinkRequested([In][MarshalAs(UnmanagedType.BStr)] string Url);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        void OnSelectionChanged();
    }
}
