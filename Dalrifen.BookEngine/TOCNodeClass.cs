using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Dalrifen.BookEngine
{
    /// <summary>
    /// Bodies come from the native class registered under this GUID; creating an instance requires
    /// that class to be registered, and GetChild dispatches through DispId 3.
    /// </summary>
    [Guid("9A074C55-C908-46E4-8A2D-0CE478BDF097")]
    [ComImport()]
    [ClassInterface(ClassInterfaceType.None)]
    public class TOCNodeClass : ITOCNode, TOCNode
    {
        // <summary>
        // Retrieve a TOC node for the child item at a given index
        // </summary>
        // <param name="index">Index of the desired child item</param>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public extern virtual TOCNode GetChild([In] int index);
        [DispId(4)]
        public virtual extern string Title { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(4)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(5)]
        public virtual extern int ChildCount { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(5)] get; }
    }
}
