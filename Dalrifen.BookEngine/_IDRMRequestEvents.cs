using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Dalrifen.BookEngine
{
    // <summary>
    // Book DRM asynchronous operation notification - notifies the calling application when the DRM operation completes
    // </summary>
    [ComImport]
    [Guid("2F62FE35-78BE-46C6-BDA4-CC9BEACF146A")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _IDRMRequestEvents
    {
        /// <summary>
        /// No request object is passed, so a sink cannot tell concurrent DRM operations apart by
        /// arguments alone.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        void OnRequestProgress([In] ProgressInfoType infoType, [In] double progress);
        /// <summary>
        /// Final notification for the operation; the outcome comes only through ErrorCode.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        void OnRequestComplete([In] Errors ErrorCode);
    }
}
