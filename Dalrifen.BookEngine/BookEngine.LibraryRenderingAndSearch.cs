/*
 * Declares managed bindings for a COM book engine: interfaces and classes whose members have no
 * managed body, so the runtime forwards each call to the native object under the listed dispatch
 * ID, and strings cross as BSTRs. An initializer takes write-only settings and an Init call. A
 * library indexes books by int and raises add, remove and loading-progress events. A renderer
 * draws into an ISurface whose buffer is checked out and back in, navigates to any INavigatable
 * and takes mouse events built by MouseEventClass. A searcher yields SearchResult objects that are
 * themselves INavigatable, and the enums carry plain integer codes, several of them bit masks
 * combined with OR.
 */
namespace Dalrifen.BookEngine
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security;
    
    
    /// <summary>
    /// Logging sink. The dual flag lets callers bind through either the vtable or IDispatch, and
    /// the non-extensible flag means late-bound callers cannot add members at run time;
    /// LibraryLogClass is the creatable class that implements it.
    /// </summary>
    [ComImport, Guid("7B110F82-30CC-4ACB-A8EF-D680B5F53FB0"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface ILibraryLog
    {
        /// <summary>
        /// Severity crosses as the integer of MessageSeverity, so NoMessage travels as 0 and
        /// InfoMessage as 3, while Text is marshalled as a BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        void Write([In, MarshalAs(UnmanagedType.BStr)] string Text, [In] MessageSeverity severity);
        /// <summary>
        /// Only a setter is declared, so managed code can name the output file but cannot read it
        /// back through this interface.
        /// </summary>
        [DispId(3)]
        string OutputFile { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
    }

    /// <summary>
    /// One pointer event for a renderer: Init fills it and MouseInfo reads it. MouseEventClass
    /// implements both this and MouseEvent, the type that IRenderer.OnMouseEvent accepts.
    /// </summary>
    [ComImport, Guid("468DE266-F1B1-4C56-8893-CB611A62D988"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface IMouseEvent
    {
        /// <summary>
        /// Button and modifiers use different encodings: MouseButton.Middle is 1,
        /// ModifierFlags.MouseMiddle is 4, and 1 in ModifierFlags means MouseLeft, so a button
        /// value cannot be cast into the mask. A shift-click with the left button at (120, 40)
        /// passes Click, Left, 120, 40 and Shift | MouseLeft = 0x101.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        void Init([In] MouseEventType mouseType, [In] MouseButton MouseButton, [In] int x, [In] int y, [In] ModifierFlags modifiers);
        /// <summary>
        /// Getter only, so through this interface the event's data changes only by calling Init.
        /// </summary>
        [DispId(3)]
        MouseInfo MouseInfo { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)] get; }
    }

    /// <summary>
    /// PDF renderer interface. It restates each IRenderer method under the same dispatch ID. A COM
    /// import interface gets no vtable slots from its base, so the methods it repeats take slots in
    /// its own vtable in declaration order, and reordering them would change what managed calls
    /// bind to. It then adds SetCSSMediaType (0x1c), Fit (29) and BkColor (30).
    /// </summary>
    [ComImport, Guid("8B07F98F-407D-4D75-9F88-576F0E14F578"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface IPdfRenderer : IRenderer
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)]
        new void ScrollBy([In] double delta);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(6)]
        new void UpdateScreenSize();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(7)]
        new void RenderScreen();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(9)]
        new void NavigateTo([In, MarshalAs(UnmanagedType.Interface)] INavigatable _navigatable);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(10)]
        new void OnMouseEvent([In, MarshalAs(UnmanagedType.Interface)] MouseEvent evt);
        /// <summary>
        /// Highlight colours are exchanged as a raw uint per HighlightType; this declaration does
        /// not fix how the channels are packed into it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(11)]
        uint getHighlightColor([In] HighlightType hlType);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(12)]
        void setHighlightColor([In] HighlightType hlType, [In] uint color);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(15)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTextFromPage([In] double pagePosition, [In, Optional, DefaultParameterValue(80)] int length);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10)]
        new bool IsObjectVisible([In, MarshalAs(UnmanagedType.Interface)] IVisualObject obj);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x11)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IVisualObject GetVisualObject([In] int x, [In] int y, [In] VisualObjectTypes types);
        /// <summary>
        /// With no MarshalAs on the return, this bool uses the COM interop default, a VARIANT_BOOL,
        /// as do the other bool results and the bool parameter of Load.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x12)]
        bool TryMerge([In, MarshalAs(UnmanagedType.Interface)] IVisualObject lhs, [In, MarshalAs(UnmanagedType.Interface)] IVisualObject rhs);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x13)]
        void Suspend();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(20)]
        void Resume();
        /// <summary>
        /// The media type travels as a bare int under dispatch ID 0x1c (28). IRenderer has no such
        /// member, so it is reachable only through IPdfRenderer or PdfRendererClass.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1c)]
        void SetCSSMediaType([In] int tipo);
        /// <summary>
        /// Fit and BkColor are the only properties this interface adds, and both can be read and
        /// written, unlike the write-only Surface and BookmarkIcon on IRenderer.
        /// </summary>
        [DispId(29)]
        Fit Fit { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(29)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(29)] [param: In] set; }
        /// <summary>
        /// The background colour is a raw uint, the same type the highlight colour methods use.
        /// </summary>
        [DispId(30)]
        uint BkColor { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(30)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(30)] [param: In] set; }
    }

    /// <summary>
    /// Base renderer contract, extending IDisposable so a renderer can sit in a using block.
    /// Positions are doubles: Scroll is read-write, ScreenExtent and EndPosition are read-only, and
    /// ScrollBy moves by a delta. Pages are counted with the ints PageCount and CurrentPage.
    /// </summary>
    [ComImport, Guid("48E53672-E093-415E-B657-F82A851045F2"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface IRenderer : IDisposable
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)]
        void ScrollBy([In] double delta);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(6)]
        void UpdateScreenSize();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(7)]
        void RenderScreen();
        /// <summary>
        /// Takes any INavigatable. NavigatableLocationClass and SearchResultClass both implement
        /// it, so a search hit can be handed straight to the renderer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(9)]
        void NavigateTo([In, MarshalAs(UnmanagedType.Interface)] INavigatable _navigatable);
        /// <summary>
        /// Takes the MouseEvent interface, which MouseEventClass implements; the event carries what
        /// IMouseEvent.Init was given.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(10)]
        void OnMouseEvent([In, MarshalAs(UnmanagedType.Interface)] MouseEvent evt);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(11)]
        uint getHighlightColor([In] HighlightType hlType);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(12)]
        void setHighlightColor([In] HighlightType hlType, [In] uint color);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(15)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTextFromPage([In] double pagePosition, [In, Optional, DefaultParameterValue(80)] int length);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10)]
        bool IsObjectVisible([In, MarshalAs(UnmanagedType.Interface)] IVisualObject obj);
        /// <summary>
        /// Hit test: x and y are ints like the mouse coordinates, and types is a VisualObjectTypes
        /// filter; the returned IVisualObject is the type IsObjectVisible and TryMerge take.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x11)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IVisualObject GetVisualObject([In] int x, [In] int y, [In] VisualObjectTypes types);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x12)]
        bool TryMerge([In, MarshalAs(UnmanagedType.Interface)] IVisualObject lhs, [In, MarshalAs(UnmanagedType.Interface)] IVisualObject rhs);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x13)]
        void Suspend();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(20)]
        void Resume();
        [DispId(1)]
        double Scroll { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)] [param: In] set; }
        [DispId(2)]
        double ScreenExtent { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)] get; }
        [DispId(3)]
        double EndPosition { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)] get; }
        [DispId(21)]
        int PageCount { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(21)] get; }
        [DispId(22)]
        int CurrentPage { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(22)] get; }
        [DispId(23)]
        Selection Selection { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(23)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// Write-only: the renderer is handed the ISurface it draws into, and managed code cannot
        /// read it back through this interface.
        /// </summary>
        [DispId(24)]
        ISurface Surface { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(24)] [param: In, MarshalAs(UnmanagedType.Interface)] set; }
        [DispId(25)]
        int BookmarkIcon { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(25)] [param: In, ComAliasName("Dalrifen.BookEngine.INT_PTR")] set; }
    }

    /// <summary>
    /// Search over a book. Start takes a query and three ints, Stop takes nothing, GetResultByIndex
    /// returns SearchResult objects by position, and UpdateVisibleResults applies them to a
    /// renderer. SearcherClass implements it and reports progress through its event.
    /// </summary>
    [ComImport, Guid("EFBDA340-BD9D-49CC-A47F-C6BEACA2AFBD"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface ISearcher
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        SearchResult GetResultByIndex([In] int index);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        void Start([In, MarshalAs(UnmanagedType.BStr)] string query, [In] int Start, [In] int end, [In] int searchFrom);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)]
        void Stop();
        /// <summary>
        /// flags takes one of the three sequential SearchFlags codes (0, 1, 2). They are not bits,
        /// so HighlightActive | HighlightAll gives 3, a value with no name.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)]
        void UpdateVisibleResults([In, MarshalAs(UnmanagedType.Interface)] BaseRenderer renderer, [In, MarshalAs(UnmanagedType.Interface)] SearchResult Active, [In] SearchFlags flags);
    }

    /// <summary>
    /// Pixel target for a renderer: Width, Height and PixelLayout describe it, and CheckOut and
    /// CheckIn bracket direct access to its memory.
    /// </summary>
    [ComImport, Guid("6A225CB2-6D5B-43E3-879C-8DC5888DC4F5"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface ISurface
    {
        [DispId(1)]
        PixelLayout PixelLayout { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)] get; }
        [DispId(2)]
        int Width { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)] get; }
        [DispId(3)]
        int Height { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)] get; }
        /// <summary>
        /// Returns a raw pointer for the rectangle given by left, top, right and bottom, and
        /// reports the row stride through the out parameter, so row r of that region starts at
        /// buffer + r * stride. CheckIn takes an IntPtr of the same kind, the pointer obtained
        /// here.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)]
        IntPtr CheckOut([In] int leftPoint, [In] int topPoint, [In] int rightPoint, [In] int bottomPoint, out int stride);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(5)]
        void CheckIn([In] IntPtr buffer);
    }

    /// <summary>
    /// Table-of-contents node: Title and ChildCount describe it and GetChild(index) walks down. A
    /// whole outline is read recursively from a root with indices 0 to ChildCount - 1 at each
    /// level, and a node whose ChildCount is 0 has no children to fetch.
    /// </summary>
    [ComImport, Guid("3DC108D2-6BEC-4F88-BAAD-49E01EBFD7B0"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface ITOCNode
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        TOCNode GetChild([In] int index);
        [DispId(4)]
        string Title { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(5)]
        int ChildCount { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(5)] get; }
    }

    /// <summary>
    /// Initializer marked creatable (FCanCreate). Every property is write-only, so settings flow
    /// one way into the engine, and Init returns a bool. Dispose is extern like every other member
    /// and goes to the native object.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FCanCreate), Guid("A0E24B02-5882-4E2B-90D0-7EFF0D4E361E"), ClassInterface(ClassInterfaceType.None)]
    public class InitializeClass : IInitialize, Initialize, IDisposable
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(7)]
        public virtual extern bool Init();
        [DispId(8)]
        public virtual extern BookTypes BookTypes { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(8)] [param: In] set; }
        [DispId(9)]
        public virtual extern string Product { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(9)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(10)]
        public virtual extern string ClientVersion { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(10)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(11)]
        public virtual extern string ClientOS { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(11)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(12)]
        public virtual extern string ClientLocale { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(12)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(13)]
        public virtual extern string LibraryPath { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(13)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Dispose();
    }

    /// <summary>
    /// Library of books addressed by int: AddBook and AddCustomBook return ints, GetBook and
    /// DeleteBook take an index, and GetBookByPath and GetBookIndex map a path or description to an
    /// int. The ComSourceInterfaces string names the _ILibraryEvents source interface and ends with
    /// the double null that terminates the attribute's list.
    /// </summary>
    [ComImport, Guid("B2E9FCF4-010D-4E7D-8B94-B807BA85327E"), ClassInterface(ClassInterfaceType.None), ComSourceInterfaces("Dalrifen.BookEngine._ILibraryEvents\0\0")]
    public class LibraryClass : ILibrary, Library, _ILibraryEvents_Event
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)]
        public virtual extern void Load([In] bool asyncLoading);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        public virtual extern void ProcessEvents();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)]
        public virtual extern int AddBook([In, MarshalAs(UnmanagedType.Interface)] Book Book);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(5)]
        public virtual extern int AddCustomBook([In, MarshalAs(UnmanagedType.BStr)] string path);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(6)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern BookDescription GetBook([In] int index);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(7)]
        public virtual extern int GetBookByPath([In, MarshalAs(UnmanagedType.BStr)] string path);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(8)]
        public virtual extern int GetBookIndex([In, MarshalAs(UnmanagedType.Interface)] BookDescription Book);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(10)]
        public virtual extern void DeleteBook([In] int index);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(11)]
        public virtual extern void Clear();
        [DispId(12)]
        public virtual extern int BookCount { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(12)] get; }
        /// <summary>
        /// Subscribing with += on these extern events attaches a handler through the connection
        /// point of the source interface named in ComSourceInterfaces.
        /// </summary>
        public virtual extern event _ILibraryEvents_OnBookAddedEventHandler OnBookAdded;
        public virtual extern event _ILibraryEvents_OnBookRemovedEventHandler OnBookRemoved;
        public virtual extern event _ILibraryEvents_OnProgressLoadingEventHandler OnProgressLoading;
    }

    /// <summary>
    /// Creatable class behind ILibraryLog and LibraryLog; its two members mirror the interface
    /// under the same dispatch IDs, 2 and 3.
    /// </summary>
    [ComImport, Guid("F0078F0D-58A4-4FB2-BC6F-931F6FBFEC87"), TypeLibType(TypeLibTypeFlags.FCanCreate), ClassInterface(ClassInterfaceType.None)]
    public class LibraryLogClass : ILibraryLog, LibraryLog
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        public virtual extern void Write([In, MarshalAs(UnmanagedType.BStr)] string Text, [In] MessageSeverity severity);
        [DispId(3)]
        public virtual extern string OutputFile { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
    }

    /// <summary>
    /// Codes passed to ILibraryLog.Write. The values run 0 to 3 and are not bits, so they are
    /// compared for equality, not masked.
    /// </summary>
    public enum MessageSeverity
    {
        NoMessage = 0,
        ErrorMessage = 1,
        WarningMessage = 2,
        InfoMessage = 3
    }

    /// <summary>
    /// Bit mask: mouse buttons sit in the low bits (1, 2, 4) and keys from 0x100 up, so values are
    /// combined with OR; Ctrl and Shift with the right button held is 0x200 | 0x100 | 2 = 0x302.
    /// The button order differs from MouseButton.
    /// </summary>
    public enum ModifierFlags
    {
        NoModifier = 0,
        MouseLeft = 1,
        MouseRight = 2,
        MouseMiddle = 4,
        Shift = 0x100,
        Ctrl = 0x200,
        Alt = 0x400
    }

    /// <summary>
    /// Single button code for IMouseEvent.Init, numbered 0 to 2 with Middle between Left and Right,
    /// unlike ModifierFlags where MouseRight is 2 and MouseMiddle is 4.
    /// </summary>
    public enum MouseButton
    {
        Left = 0,
        Middle = 1,
        Right = 2
    }

    [ComImport, Guid("CD948C6C-DF9A-4CD4-AABA-7BD277D0D4BA"), TypeLibType(TypeLibTypeFlags.FCanCreate), ClassInterface(ClassInterfaceType.None)]
    public class MouseEventClass : IMouseEvent, MouseEvent, IDisposable
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        public virtual extern void Init([In] MouseEventType mouseType, [In] MouseButton MouseButton, [In] int x, [In] int y, [In] ModifierFlags modifiers);
        [DispId(3)]
        public virtual extern MouseInfo MouseInfo { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)] get; }
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Dispose();
    }

    /// <summary>
    /// Kind of pointer event passed to IMouseEvent.Init; sequential codes 0 to 3, one per event,
    /// not combinable bits.
    /// </summary>
    public enum MouseEventType
    {
        Move = 0,
        Up = 1,
        Down = 2,
        Click = 3
    }

    /// <summary>
    /// Declares no members beyond Dispose; because it implements INavigatable, an instance can be
    /// passed to IRenderer.NavigateTo.
    /// </summary>
    [ComImport, Guid("2684E407-1E4F-4F01-8ECE-E3EA88B09F64"), ClassInterface(ClassInterfaceType.None)]
    public class NavigatableLocationClass : INavigatable, NavigatableLocation, IDisposable
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Dispose();
    }

    /// <summary>
    /// Sequential codes 0 to 2, with NotSpecified at 0.
    /// </summary>
    public enum PageProgressionDirection
    {
        NotSpecified = 0,
        LeftToRight = 1,
        RightToLeft = 2
    }

    /// <summary>
    /// Concrete PDF renderer. Every member is extern and forwarded to the native object under the
    /// dispatch ID shown, covering both IRenderer and the IPdfRenderer additions. Six events attach
    /// through the _IRendererEvents source interface named in ComSourceInterfaces.
    /// </summary>
    [ComImport, Guid("0D4CD848-ED3D-4D0D-B2B9-95039F7061C7"), ClassInterface(ClassInterfaceType.None), ComSourceInterfaces("Dalrifen.BookEngine._IRendererEvents\0\0")]
    public class PdfRendererClass : IPdfRenderer, PdfRenderer, _IRendererEvents_Event, IDisposable
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)]
        public virtual extern void ScrollBy([In] double delta);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(6)]
        public virtual extern void UpdateScreenSize();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(7)]
        public virtual extern void RenderScreen();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(9)]
        public virtual extern void NavigateTo([In, MarshalAs(UnmanagedType.Interface)] INavigatable _navigatable);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(10)]
        public virtual extern void OnMouseEvent([In, MarshalAs(UnmanagedType.Interface)] MouseEvent evt);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(11)]
        public virtual extern uint getHighlightColor([In] HighlightType hlType);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(12)]
        public virtual extern void setHighlightColor([In] HighlightType hlType, [In] uint color);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(15)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetTextFromPage([In] double pagePosition, [In, Optional, DefaultParameterValue(80)] int length);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10)]
        public virtual extern bool IsObjectVisible([In, MarshalAs(UnmanagedType.Interface)] IVisualObject obj);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x11)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IVisualObject GetVisualObject([In] int x, [In] int y, [In] VisualObjectTypes types);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x12)]
        public virtual extern bool TryMerge([In, MarshalAs(UnmanagedType.Interface)] IVisualObject lhs, [In, MarshalAs(UnmanagedType.Interface)] IVisualObject rhs);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x13)]
        public virtual extern void Suspend();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(20)]
        public virtual extern void Resume();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1c)]
        public virtual extern void SetCSSMediaType([In] int tipo);
        [DispId(1)]
        public virtual extern double Scroll { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)] [param: In] set; }
        [DispId(2)]
        public virtual extern double ScreenExtent { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)] get; }
        [DispId(3)]
        public virtual extern double EndPosition { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)] get; }
        [DispId(21)]
        public virtual extern int PageCount { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(21)] get; }
        [DispId(22)]
        public virtual extern int CurrentPage { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(22)] get; }
        [DispId(23)]
        public virtual extern Selection Selection { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(23)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// Setter only, as in IRenderer: this is where the renderer is handed its ISurface.
        /// </summary>
        [DispId(24)]
        public virtual extern ISurface Surface { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(24)] [param: In, MarshalAs(UnmanagedType.Interface)] set; }
        [DispId(25)]
        public virtual extern int BookmarkIcon { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(25)] [param: In, ComAliasName("Dalrifen.BookEngine.INT_PTR")] set; }
        [DispId(29)]
        public virtual extern Fit Fit { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(29)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(29)] [param: In] set; }
        [DispId(30)]
        public virtual extern uint BkColor { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(30)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(30)] [param: In] set; }
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Dispose();
        public virtual extern event _IRendererEvents_OnScreenChangedEventHandler OnScreenChanged;
        public virtual extern event _IRendererEvents_OnScrollChangedEventHandler OnScrollChanged;
        public virtual extern event _IRendererEvents_OnPageChangedEventHandler OnPageChanged;
        public virtual extern event _IRendererEvents_OnFitChangedEventHandler OnFitChanged;
        public virtual extern event _IRendererEvents_OnLinkRequestedEventHandler OnLinkRequested;
        public virtual extern event _IRendererEvents_OnSelectionChangedEventHandler OnSelectionChanged;
    }

    /// <summary>
    /// Pixel formats encoded as bit fields. The low nibble gives the colour order, 0x10 and 0x20
    /// place an alpha channel, and 0x100 and 0x200 place a padding channel.
    /// </summary>
    public enum PixelLayout
    {
        /// <summary>
        /// Base colour orders: 1 for red-green-blue, 2 for blue-green-red.
        /// </summary>
        Rgb = 1,
        Bgr = 2,
        /// <summary>
        /// Alpha position flags: 0x10 in the alpha-first layouts such as Argb, 0x20 in the
        /// alpha-last ones such as Rgba.
        /// </summary>
        Ac = 0x10,
        Ca = 0x20,
        /// <summary>
        /// Padding position flags: 0x100 in the padding-first layouts such as Xrgb, 0x200 in the
        /// padding-last ones such as Rgbx.
        /// </summary>
        Xc = 0x100,
        Cx = 0x200,
        /// <summary>
        /// Each combined layout is one order ORed with one position flag: Rgba = Rgb | Ca = 1 |
        /// 0x20 = 0x21, and Xbgr = Bgr | Xc = 2 | 0x100 = 0x102, so value &amp; 0xF recovers the
        /// colour order.
        /// </summary>
        Rgba = 0x21,
        Argb = 0x11,
        Bgra = 0x22,
        Abgr = 0x12,
        Rgbx = 0x201,
        Xrgb = 0x101,
        Bgrx = 0x202,
        Xbgr = 0x102
    }

    /// <summary>
    /// Two sequential codes, 0 and 1.
    /// </summary>
    public enum ProgressInfoType
    {
        Downloading = 0,
        Writing = 1
    }

    /// <summary>
    /// Highlight modes for ISearcher.UpdateVisibleResults. HighlightErase is 0, the value an unset
    /// SearchFlags field holds.
    /// </summary>
    public enum SearchFlags
    {
        HighlightErase = 0,
        HighlightActive = 1,
        HighlightAll = 2
    }

    /// <summary>
    /// Bit values with a gap at 2, so both options together are MatchCase | WholeWord = 5.
    /// </summary>
    public enum SearchOptions
    {
        MatchCase = 1,
        WholeWord = 4
    }

    /// <summary>
    /// A search hit: PageIndex gives its page, and because it implements INavigatable it can be
    /// passed to IRenderer.NavigateTo. ISearcher.GetResultByIndex returns these.
    /// </summary>
    [ComImport, Guid("526049A8-B47C-433E-9AC3-980D1936F779"), ClassInterface(ClassInterfaceType.None)]
    public class SearchResultClass : ISearchResult, SearchResult, IDisposable, INavigatable
    {
        [DispId(1)]
        public virtual extern int PageIndex { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)] get; }
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Dispose();
    }

    /// <summary>
    /// Concrete searcher: its members forward to the native object under ISearcher's dispatch IDs,
    /// and the progress event attaches through the _ISearcherEvents source interface.
    /// </summary>
    [ComImport, Guid("FF080D76-0B6F-4EFA-ACBF-B53A0AEA4400"), ComSourceInterfaces("Dalrifen.BookEngine._ISearcherEvents\0\0"), ClassInterface(ClassInterfaceType.None)]
    public class SearcherClass : ISearcher, Searcher, _ISearcherEvents_Event, IDisposable
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern SearchResult GetResultByIndex([In] int index);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        public virtual extern void Start([In, MarshalAs(UnmanagedType.BStr)] string query, [In] int Start, [In] int end, [In] int searchFrom);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)]
        public virtual extern void Stop();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)]
        public virtual extern void UpdateVisibleResults([In, MarshalAs(UnmanagedType.Interface)] BaseRenderer renderer, [In, MarshalAs(UnmanagedType.Interface)] SearchResult Active, [In] SearchFlags flags);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Dispose();
        public virtual extern event _ISearcherEvents_OnReportSearchProgressEventHandler OnReportSearchProgress;
    }
}
