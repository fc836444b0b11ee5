/*
 * Declares the single dispatch-only callback a searcher uses to report progress. It passes begin
 * and end as integers and progress as a double.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Dalrifen.BookEngine
{
    // <summary>
    // Search service notification interface
    // </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("EBBBCA51-067F-4B09-96FF-0A70C4D07647")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _ISearcherEvents
    {
        /// <summary>
        /// These parameters carry no [In] marks, and by-value arguments are passed in by default.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        void OnReportSearchProgress(int begin, int end, double progress);
    }
}
