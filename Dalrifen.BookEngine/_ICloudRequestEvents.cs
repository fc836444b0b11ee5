/*
 * Declares the dispatch-only callbacks for an asynchronous cloud request. Progress reports may
 * repeat, and a final completion carries an Errors code. Each call passes the CloudRequest it
 * concerns, so one sink may track several requests.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Dalrifen.BookEngine
{
    // <summary>
    // Cloud asynchronous operation notification interface
    // </summary>
    [ComImport]
    [Guid("E37F3A56-B287-49E9-A56A-7C65DA18D91F")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _ICloudRequestEvents
    {
        /// <summary>
        /// The kind of value in progress is given by infoType.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        void OnRequestProgress([In][MarshalAs(UnmanagedType.Interface)] CloudRequest thisRequest, [In] ProgressInfoType infoType, [In] double progress);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        void OnRequestComplete([In][MarshalAs(UnmanagedType.Interface)] CloudRequest thisRequest, [In] Errors ErrorCode);
    }
}
