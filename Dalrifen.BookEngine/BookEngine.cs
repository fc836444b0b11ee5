/*
 * Managed COM wrappers for a native book engine's coclasses, plus the plain enums their members
 * use. Each class is a ComImport shell whose extern members have no managed body. Calls and
 * property accesses reach the COM object, and each member is tagged with a DispId for dispatch
 * callers. BookClass hands out renderers and searchers and manages bookmarks by index. A stored
 * CloudReadingLocationClass can become an INavigatable for BaseRendererClass.NavigateTo. The cloud
 * and DRM request classes share one layout: Init takes the inputs, Cancel, HasErrors and ErrorCode
 * sit at fixed DispIds, and progress and completion arrive as events.
 */
namespace Dalrifen.BookEngine
{
    using System.Runtime.InteropServices;


    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Runtime-callable wrapper for the native renderer coclass, found by this GUID. The extern
    /// members have no managed body: each call is forwarded to the COM object. ClassInterface None
    /// means no class interface is generated, so callers should go through the implemented
    /// interfaces. Renderer events are raised through _IRendererEvents.
    /// </summary>
    [Guid("DB8F13E7-5879-43A2-882A-A14C85D6F654")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(_IRendererEvents))]
    [ComImport()]
    public class BaseRendererClass : IRenderer, BaseRenderer, _IRendererEvents_Event, System.IDisposable
    {
        /// <summary>
        /// [In] on delta, as on every parameter in this file, marks it as passed to the COM object
        /// only. Nothing is marshaled back, and no method here declares an out or ref parameter, so
        /// results come back only as return values, property getters or events.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        public virtual extern void ScrollBy([In()] double delta);
        /// <summary>
        /// Takes and returns nothing, as does RenderScreen below. Whatever state the pair uses
        /// lives on the COM object, and the managed side sees its effects only through the getters
        /// and events declared further down.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        public virtual extern void UpdateScreenSize();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        public virtual extern void RenderScreen();
        /// <summary>
        /// Accepts any INavigatable interface pointer. CloudReadingLocationClass.AsNavigatable
        /// produces one from a Book, so a stored reading location can be handed straight to this
        /// method.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        public virtual extern void NavigateTo([In()] [MarshalAs(UnmanagedType.Interface)] INavigatable _navigatable);
        /// <summary>
        /// MouseEvent is marshaled as a COM interface pointer, so the caller passes an object
        /// implementing it rather than a copied value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        public virtual extern void OnMouseEvent([In()] [MarshalAs(UnmanagedType.Interface)] MouseEvent evt);
        /// <summary>
        /// The color travels as a plain uint in both getHighlightColor and setHighlightColor. A
        /// value read for one HighlightType can therefore be passed unchanged to setHighlightColor
        /// for another.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        public virtual extern uint getHighlightColor([In()] HighlightType hlType);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        public virtual extern void setHighlightColor([In()] HighlightType hlType, [In()] uint color);
        /// <summary>
        /// Optional plus DefaultParameterValue(80) lets a C# caller omit length. The compiler then
        /// writes 80 into the call itself, so GetTextFromPage(2.5) sends 2.5 and 80 to the COM
        /// object. The BSTR result is turned into a managed string by the marshaler.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(15)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetTextFromPage([In()] double pagePosition, [In()] [Optional()] [DefaultParameterValue(80)] int length);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(16)]
        public virtual extern bool IsObjectVisible([In()] [MarshalAs(UnmanagedType.Interface)] IVisualObject obj);
        /// <summary>
        /// x and y are ints here, while Scroll, EndPosition and the pagePosition arguments are
        /// doubles. The two kinds of position are not interchangeable without a conversion by the
        /// caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(17)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IVisualObject GetVisualObject([In()] int x, [In()] int y, [In()] VisualObjectTypes types);
        /// <summary>
        /// The bool result is the only report of the outcome, because lhs and rhs are [In] and
        /// nothing is passed back through them.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(18)]
        public virtual extern bool TryMerge([In()] [MarshalAs(UnmanagedType.Interface)] IVisualObject lhs, [In()] [MarshalAs(UnmanagedType.Interface)] IVisualObject rhs);
        /// <summary>
        /// Suspend and Resume take and return nothing, and no property on this class exposes
        /// whether the renderer is suspended. A caller that needs that state must track it itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(19)]
        public virtual extern void Suspend();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(20)]
        public virtual extern void Resume();
        /// <summary>
        /// Scroll is the only read-write property of the renderer. ScreenExtent, EndPosition,
        /// PageCount, CurrentPage and Selection are get-only, and Surface and BookmarkIcon are
        /// set-only.
        /// </summary>
        [DispId(1)]
        public virtual extern double Scroll { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(1)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(1)] [param: In()] set; }
        [DispId(2)]
        public virtual extern double ScreenExtent { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(2)] get; }
        [DispId(3)]
        public virtual extern double EndPosition { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(3)] get; }
        /// <summary>
        /// PageCount and CurrentPage are ints, unlike the double Scroll and EndPosition values, so
        /// page numbers and scroll positions are kept in different types.
        /// </summary>
        [DispId(21)]
        public virtual extern int PageCount { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(21)] get; }
        [DispId(22)]
        public virtual extern int CurrentPage { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(22)] get; }
        [DispId(23)]
        public virtual extern Selection Selection { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(23)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// Write-only: a surface can be handed in, but which one is attached cannot be read back. A
        /// caller that needs the surface later has to keep its own reference.
        /// </summary>
        [DispId(24)]
        public virtual extern ISurface Surface { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(24)] [param: In(), MarshalAs(UnmanagedType.Interface)] set; }
        /// <summary>
        /// An int tagged with the type library's INT_PTR alias. Like Surface it has only a setter,
        /// so the value set cannot be read back through this class.
        /// </summary>
        [DispId(25)]
        public virtual extern int BookmarkIcon { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(25)] [param: In(), ComAliasName("Dalrifen.BookEngine.INT_PTR")] set; }
        /// <summary>
        /// Satisfies System.IDisposable without a managed body, so a using block around the
        /// renderer ends with a call into the COM object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Dispose();
        /// <summary>
        /// Adding or removing a handler on these events subscribes or unsubscribes through the
        /// _IRendererEvents source interface named on the class.
        /// </summary>
        public virtual extern event _IRendererEvents_OnScreenChangedEventHandler OnScreenChanged;
        public virtual extern event _IRendererEvents_OnScrollChangedEventHandler OnScrollChanged;
        public virtual extern event _IRendererEvents_OnPageChangedEventHandler OnPageChanged;
        public virtual extern event _IRendererEvents_OnFitChangedEventHandler OnFitChanged;
        public virtual extern event _IRendererEvents_OnLinkRequestedEventHandler OnLinkRequested;
        public virtual extern event _IRendererEvents_OnSelectionChangedEventHandler OnSelectionChanged;
    }


    /// <summary>
    /// FCanCreate means this coclass may be instantiated directly. Book
    /// events come through _IBookEvents.
    /// </summary>
    [Guid("D8183C88-3F5C-4028-B6AB-B22BCBF11357")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(_IBookEvents))]
    [ComImport()]
    public class BookClass : IBook, Book, _IBookEvents_Event, System.IDisposable
    {
        /// <summary>
        /// BookTypes selects the format. Its None member is 0, which is also the value an
        /// unassigned BookTypes field holds.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        public virtual extern void OpenStandalone([In()] [MarshalAs(UnmanagedType.BStr)] string path, [In()] BookTypes typeOfBook);
        /// <summary>
        /// The password is taken as an int under the INT_PTR alias rather than as a string.
        /// OnPasswordRequest is the event declared alongside it on this class.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        public virtual extern void ProvidePassword([In()] [ComAliasName("Dalrifen.BookEngine.INT_PTR")] int password);
        /// <summary>
        /// The BaseRenderer returned here is the type that AddBookmark and AddBookmarkByPosition
        /// require as their first argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern BaseRenderer CreateRenderer();
        /// <summary>
        /// Takes the same BookDescription type that CloudBookMetadataClass.Init and the cloud
        /// book-data requests accept.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        public virtual extern void OpenFromLibrary([In()] [MarshalAs(UnmanagedType.Interface)] BookDescription descr);
        /// <summary>
        /// Takes no arguments, as does SaveBookmarks, so the bookmark list they work on is held by
        /// the COM object rather than passed in.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        public virtual extern void LoadBookmarks();
        /// <summary>
        /// Selection defaults to null, so AddBookmark(renderer) is a valid C# call. The int result
        /// has the same type as the index that DeleteBookmark and GetBookmark take.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        public virtual extern int AddBookmark([In()] [MarshalAs(UnmanagedType.Interface)] BaseRenderer renderer, [Optional()] [DefaultParameterValue(null)] [In()] [MarshalAs(UnmanagedType.Interface)] Selection Selection);
        /// <summary>
        /// Takes an explicit double position in place of a Selection. The renderer argument is
        /// still required.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(13)]
        public virtual extern int AddBookmarkByPosition([In()] [MarshalAs(UnmanagedType.Interface)] BaseRenderer renderer, [In()] double pagePosition);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(14)]
        public virtual extern void DeleteBookmark([In()] int index);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(15)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Bookmark GetBookmark([In()] int index);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(17)]
        public virtual extern void SaveBookmarks();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(18)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Searcher CreateSearcher();
        /// <summary>
        /// Get-only, and returned as an interface pointer, so the caller receives a reference to
        /// the engine's node rather than a copy.
        /// </summary>
        [DispId(19)]
        public virtual extern TOCNode TOCRoot { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(19)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(20)]
        public virtual extern PageProgressionDirection PageProgressionDirection { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(20)] get; }
        /// <summary>
        /// Returns the BookError interface that BookErrorClass implements. Its Code, ErrorSeverity
        /// and parameter list are read through that class's members.
        /// </summary>
        [DispId(21)]
        public virtual extern BookError Error { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(21)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Dispose();
        /// <summary>
        /// These handlers subscribe through the _IBookEvents source interface named on BookClass.
        /// </summary>
        public virtual extern event _IBookEvents_OnOpenReportEventHandler OnOpenReport;
        public virtual extern event _IBookEvents_OnPasswordRequestEventHandler OnPasswordRequest;
        public virtual extern event _IBookEvents_OnProgressNotificationEventHandler OnProgressNotification;
        public virtual extern event _IBookEvents_OnReportErrorEventHandler OnReportError;
        public virtual extern event _IBookEvents_OnBookmarkAddedEventHandler OnBookmarkAdded;
        public virtual extern event _IBookEvents_OnBookmarkRemovingEventHandler OnBookmarkRemoving;
    }


    /// <summary>
    /// Carries no FCanCreate flag, unlike BookClass. The path shown for reaching a BookError is
    /// BookClass.Error.
    /// </summary>
    [Guid("FB49A1F3-5F49-4752-8EB3-03A9595A161F")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class BookErrorClass : IBookError, BookError, System.IDisposable
    {
        /// <summary>
        /// The count and the index taken by getParameterItem are both uint, so a uint loop counter
        /// compared against the count can be passed as the index without a cast. Each item comes
        /// back as a BSTR string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        public virtual extern uint getParametersCount();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string getParameterItem([In()] uint index);
        /// <summary>
        /// Of type Errors, the same type as ErrorCode on the cloud and DRM request classes.
        /// </summary>
        [DispId(5)]
        public virtual extern Errors Code { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(5)] get; }
        [DispId(6)]
        public virtual extern ErrorSeverity ErrorSeverity { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(6)] get; }
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Dispose();
    }


    /// <summary>
    /// Values are explicit and not contiguous: 2, 4 and 5. default(BookLoadState) is 0, which has
    /// no name here, so an unassigned field matches none of Failed, Canceled or Succeeded.
    /// </summary>
    public enum BookLoadState
    {

        Failed = 2,

        Canceled = 4,

        Succeeded = 5,
    }


    /// <summary>
    /// NotABook is 0, so an unassigned BookStorageType field reads as NotABook.
    /// </summary>
    public enum BookStorageType
    {

        NotABook = 0,

        Local = 1,

        Remote = 2,
    }


    /// <summary>
    /// Unlike BookClass and the request classes, this one does not implement System.IDisposable, so
    /// it cannot sit in a using block. Close is declared on it instead.
    /// </summary>
    [Guid("40180EB1-E071-4858-91AA-5CF7FF5CE14D")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class BookThumbnailClass : IBookThumbnail, BookThumbnail
    {
        /// <summary>
        /// Takes the Book interface, which BookClass implements. The bool result is the only report
        /// of the outcome.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        public virtual extern bool Generate([In()] [MarshalAs(UnmanagedType.Interface)] Book openedBook);
        /// <summary>
        /// Returns an int under the INT_PTR alias, the same type that Set takes for
        /// thumbnailBitmap, so a value from Load can be passed back to Set.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        [return: ComAliasName("Dalrifen.BookEngine.INT_PTR")]
        public virtual extern int Load();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        public virtual extern bool Set([In()] [ComAliasName("Dalrifen.BookEngine.INT_PTR")] int thumbnailBitmap);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        public virtual extern bool Remove();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        public virtual extern void Close();
        /// <summary>
        /// Get-only bool that can be read before Load or Remove is called.
        /// </summary>
        [DispId(6)]
        public virtual extern bool IsExist { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(6)] get; }
    }


    /// <summary>
    /// None is 0, so default(BookTypes) is None.
    /// </summary>
    public enum BookTypes
    {

        None = 0,

        Pdf = 1,

        Epub = 2,
    }


    /// <summary>
    /// This class and the other four FCanCreate cloud request classes, along with
    /// CloudRequestClass, declare Cancel, HasErrors and ErrorCode at DispIds 6, 11 and 12. They
    /// also share the same two _ICloudRequestEvents events.
    /// </summary>
    [Guid("66541D23-159A-4B4E-9AF6-873B685C02AF")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(_ICloudRequestEvents))]
    [ComImport()]
    public class CloudAdjustBooksRequestClass : ICloudAdjustBooksRequest, CloudAdjustBooksRequest, _ICloudRequestEvents_Event, System.IDisposable
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        public virtual extern void Cancel();
        /// <summary>
        /// Init takes no arguments here, as in CloudGetDistributorsRequestClass. The other cloud
        /// requests pass their inputs through Init's parameters at the same DispId 10.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        public virtual extern void Init();
        /// <summary>
        /// HasErrors is a bool and ErrorCode an Errors value, so a caller can test the flag before
        /// reading the code.
        /// </summary>
        [DispId(11)]
        public virtual extern bool HasErrors { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(11)] get; }
        [DispId(12)]
        public virtual extern Errors ErrorCode { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(12)] get; }
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Dispose();
        public virtual extern event _ICloudRequestEvents_OnRequestProgressEventHandler OnRequestProgress;
        public virtual extern event _ICloudRequestEvents_OnRequestCompleteEventHandler OnRequestComplete;
    }


    /// <summary>
    /// Passed as infoType to CloudGetBookDataRequestClass.Init and
    /// CloudPutBookDataRequestClass.Init to pick one of four kinds. Metadata is 0, so an unassigned
    /// value selects it.
    /// </summary>
    public enum CloudBookInfo
    {

        Metadata = 0,

        Media = 1,

        Thumbnail = 2,

        ReadingLocations = 3,
    }


    /// <summary>
    /// Not a request: it has no events, no Cancel and no System.IDisposable, and is filled through
    /// Init.
    /// </summary>
    [Guid("7179ACF8-A3E1-4878-8621-70E753C4ACCB")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class CloudBookMetadataClass : ICloudBookMetadata, CloudBookMetadata
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        public virtual extern void Init([In()] [MarshalAs(UnmanagedType.Interface)] BookDescription Description);
        /// <summary>
        /// Pairs with ReadingLocationCount below. Each call returns a CloudReadingLocation
        /// interface for the given int index.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern CloudReadingLocation GetReadingLocation([In()] int index);
        [DispId(11)]
        public virtual extern bool IsValid { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(11)] get; }
        [DispId(12)]
        public virtual extern string BookPath { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(12)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(13)]
        public virtual extern bool IsMediaUploaded { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(13)] get; }
        [DispId(14)]
        public virtual extern bool IsMetadataUploaded { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(14)] get; }
        [DispId(15)]
        public virtual extern int ReadingLocationCount { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(15)] get; }
    }


    [Guid("6419837E-4914-48AB-89A6-BDB1C3FD4EFA")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(_ICloudRequestEvents))]
    [ComImport()]
    public class CloudGetBookDataRequestClass : ICloudGetBookDataRequest, CloudGetBookDataRequest, _ICloudRequestEvents_Event, System.IDisposable
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        public virtual extern void Cancel();
        /// <summary>
        /// infoType chooses among the four CloudBookInfo kinds for the same BookDescription.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        public virtual extern void Init([In()] [MarshalAs(UnmanagedType.Interface)] BookDescription Description, [In()] CloudBookInfo infoType);
        [DispId(11)]
        public virtual extern bool HasErrors { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(11)] get; }
        [DispId(12)]
        public virtual extern Errors ErrorCode { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(12)] get; }
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Dispose();
        public virtual extern event _ICloudRequestEvents_OnRequestProgressEventHandler OnRequestProgress;
        public virtual extern event _ICloudRequestEvents_OnRequestCompleteEventHandler OnRequestComplete;
    }


    [Guid("4B9E4263-AAC6-4692-A898-B806DF9B6E09")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(_ICloudRequestEvents))]
    [ComImport()]
    public class CloudGetDistributorsRequestClass : ICloudGetDistributorsRequest, CloudGetDistributorsRequest, _ICloudRequestEvents_Event, System.IDisposable
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        public virtual extern void Cancel();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        public virtual extern void Init();
        [DispId(11)]
        public virtual extern bool HasErrors { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(11)] get; }
        [DispId(12)]
        public virtual extern Errors ErrorCode { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(12)] get; }
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Dispose();
        public virtual extern event _ICloudRequestEvents_OnRequestProgressEventHandler OnRequestProgress;
        public virtual extern event _ICloudRequestEvents_OnRequestCompleteEventHandler OnRequestComplete;
    }


    [Guid("89E2DD48-2DF3-4C14-B3FA-BC6C0538635A")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(_ICloudRequestEvents))]
    [ComImport()]
    public class CloudGetFulfilledBooksRequestClass : ICloudGetFulfilledBooksRequest, CloudGetFulfilledBooksRequest, _ICloudRequestEvents_Event, System.IDisposable
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        public virtual extern void Cancel();
        /// <summary>
        /// since is marshaled as a COM DATE by default. DATE has no time-zone field, so the
        /// DateTime.Kind of since is not carried across.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        public virtual extern void Init([In()] [MarshalAs(UnmanagedType.Interface)] DRMActivation activation, [In()] System.DateTime since, [In()] int limit, [In()] int skip);
        [DispId(11)]
        public virtual extern bool HasErrors { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(11)] get; }
        [DispId(12)]
        public virtual extern Errors ErrorCode { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(12)] get; }
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Dispose();
        public virtual extern event _ICloudRequestEvents_OnRequestProgressEventHandler OnRequestProgress;
        public virtual extern event _ICloudRequestEvents_OnRequestCompleteEventHandler OnRequestComplete;
    }


    [Guid("2CFFD0D5-6A45-4461-A090-1C1F0AF67FD7")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(_ICloudRequestEvents))]
    [ComImport()]
    public class CloudPutBookDataRequestClass : ICloudPutBookDataRequest, CloudPutBookDataRequest, _ICloudRequestEvents_Event, System.IDisposable
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        public virtual extern void Cancel();
        /// <summary>
        /// overwriteData defaults to false, so a call naming only the description and infoType
        /// sends false.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        public virtual extern void Init([In()] [MarshalAs(UnmanagedType.Interface)] BookDescription Description, [In()] CloudBookInfo infoType, [Optional()] [DefaultParameterValue(false)] [In()] bool overwriteData);
        [DispId(11)]
        public virtual extern bool HasErrors { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(11)] get; }
        [DispId(12)]
        public virtual extern Errors ErrorCode { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(12)] get; }
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Dispose();
        public virtual extern event _ICloudRequestEvents_OnRequestProgressEventHandler OnRequestProgress;
        public virtual extern event _ICloudRequestEvents_OnRequestCompleteEventHandler OnRequestComplete;
    }


    [Guid("EBA880F8-4407-4F88-8213-303E7A3F6DC7")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class CloudReadingLocationClass : ICloudReadingLocation, CloudReadingLocation
    {
        /// <summary>
        /// Resolves this location against a Book and returns the INavigatable that
        /// BaseRendererClass.NavigateTo accepts.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern INavigatable AsNavigatable([In()] [MarshalAs(UnmanagedType.Interface)] Book Book);
        [DispId(6)]
        public virtual extern bool IsOurs { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(6)] get; }
        /// <summary>
        /// Comes back from a COM DATE, so the resulting DateTime carries no time-zone information.
        /// </summary>
        [DispId(7)]
        public virtual extern System.DateTime LastReadTime { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(7)] get; }
        /// <summary>
        /// A double, unlike the int PageCount and CurrentPage on the renderer.
        /// </summary>
        [DispId(8)]
        public virtual extern double PageNumber { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(8)] get; }
    }


    /// <summary>
    /// Has no FCanCreate flag and no Init. It is the CloudRequest interface type that
    /// CloudSchedulerClass.ScheduleRequest accepts.
    /// </summary>
    [Guid("FAA08F7B-706A-48DB-8FD0-6170547F2F57")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(_ICloudRequestEvents))]
    [ComImport()]
    public class CloudRequestClass : ICloudRequest, CloudRequest, _ICloudRequestEvents_Event, System.IDisposable
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        public virtual extern void Cancel();
        [DispId(11)]
        public virtual extern bool HasErrors { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(11)] get; }
        [DispId(12)]
        public virtual extern Errors ErrorCode { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(12)] get; }
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Dispose();
        public virtual extern event _ICloudRequestEvents_OnRequestProgressEventHandler OnRequestProgress;
        public virtual extern event _ICloudRequestEvents_OnRequestCompleteEventHandler OnRequestComplete;
    }


    /// <summary>
    /// ScheduleRequest takes a CloudRequest, and ProcessRequests takes nothing. Requests scheduled
    /// by earlier calls are therefore held on the COM object until ProcessRequests is called.
    /// </summary>
    [Guid("A3735CF1-681F-494D-B9F1-0A66BD87BCB4")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class CloudSchedulerClass : ICloudScheduler, CloudScheduler
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        public virtual extern void ScheduleRequest([In()] [MarshalAs(UnmanagedType.Interface)] CloudRequest request);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        public virtual extern void ProcessRequests();
    }


    /// <summary>
    /// Usable wherever a non-generic IEnumerator is expected. Under that contract, Current is read
    /// only after MoveNext has returned true, and Reset starts the sequence again.
    /// </summary>
    [Guid("588ED436-2D24-4DF6-A71C-E479F40F7BAF")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class CollectionEnumeratorClass : System.Collections.IEnumerator, CollectionEnumerator
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60030000)]
        public virtual extern bool MoveNext();
        /// <summary>
        /// UnmanagedType.Struct marshals the result as a VARIANT, so each item arrives as object
        /// and the caller must cast it.
        /// </summary>
        [DispId(0x60030001)]
        public virtual extern object Current
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0x60030001)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60030002)]
        public virtual extern void Reset();
    }


    /// <summary>
    /// Text is 20 and VerticalText is 0x15, which is 21, so the two text cursors are adjacent.
    /// Values such as 2 or 5 have no name, yet casting them still yields a CursorType.
    /// </summary>
    public enum CursorType
    {

        NoCursor = 0,

        Auto = 1,

        Default = 3,

        Pointer = 4,

        Text = 20,

        VerticalText = 0x15,
    }


    /// <summary>
    /// This class and the other two DRM request classes share Cancel at 6, Init at 10, HasErrors at
    /// 11, ErrorCode at 12, Synchronous at 13 and the _IDRMRequestEvents events.
    /// </summary>
    [Guid("0F2D94D9-6908-4F9D-8C0C-A62E90CFC83C")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(_IDRMRequestEvents))]
    [ComImport()]
    public class DRMAccountJoinRequestClass : IDRMAccountJoinRequest, DRMAccountJoinRequest, _IDRMRequestEvents_Event, System.IDisposable
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        public virtual extern void Cancel();
        /// <summary>
        /// userID and operatorURL must be supplied. titleBook is optional and may be left out of a
        /// C# call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        public virtual extern void Init([In()] [MarshalAs(UnmanagedType.BStr)] string userID, [In()] [MarshalAs(UnmanagedType.BStr)] string operatorURL, [Optional()] [DefaultParameterValue("")] [In()] [MarshalAs(UnmanagedType.BStr)] string titleBook);
        [DispId(11)]
        public virtual extern bool HasErrors { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(11)] get; }
        [DispId(12)]
        public virtual extern Errors ErrorCode { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(12)] get; }
        /// <summary>
        /// Read-write bool, so it can be set before the request is started.
        /// </summary>
        [DispId(13)]
        public virtual extern bool Synchronous { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(13)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(13)] [param: In()] set; }
        /// <summary>
        /// Among the three DRM request classes, only this one declares FollowUpURL. It is a
        /// get-only BSTR string.
        /// </summary>
        [DispId(14)]
        public virtual extern string FollowUpURL { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(14)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Dispose();
        public virtual extern event _IDRMRequestEvents_OnRequestProgressEventHandler OnRequestProgress;
        public virtual extern event _IDRMRequestEvents_OnRequestCompleteEventHandler OnRequestComplete;
    }


    /// <summary>
    /// Has no FCanCreate flag and no events. An instance is the activation argument that
    /// CloudGetFulfilledBooksRequestClass.Init requires.
    /// </summary>
    [Guid("841B0F52-86A7-40C8-9045-8DC216FBF14A")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class DRMActivationClass : IDRMActivation, DRMActivation, System.IDisposable
    {
        /// <summary>
        /// Next and Reset return nothing, so their effect can be observed only through IsValid and
        /// UserName.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        public virtual extern void Next();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        public virtual extern void Reset();
        [DispId(5)]
        public virtual extern bool IsValid { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(5)] get; }
        [DispId(6)]
        public virtual extern string UserName { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(6)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Dispose();
    }


    [Guid("A54F5E66-ACFC-4EAB-BB1F-6DF9613E133C")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(_IDRMRequestEvents))]
    [ComImport()]
    public class DRMActivationRequestClass : IDRMActivationRequest, DRMActivationRequest, _IDRMRequestEvents_Event, System.IDisposable
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        public virtual extern void Cancel();
        /// <summary>
        /// The password is an int under the INT_PTR alias, as in BookClass.ProvidePassword. With
        /// only user and password given, allCredentials is sent as false.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        public virtual extern void Init([In()] [MarshalAs(UnmanagedType.BStr)] string user, [In()] [ComAliasName("Dalrifen.BookEngine.INT_PTR")] int password, [Optional()] [DefaultParameterValue("AdobeID")] [In()] [MarshalAs(UnmanagedType.BStr)] string authProvider, [Optional()] [DefaultParameterValue(false)] [In()] bool allCredentials);
        [DispId(11)]
        public virtual extern bool HasErrors { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(11)] get; }
        [DispId(12)]
        public virtual extern Errors ErrorCode { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(12)] get; }
        [DispId(13)]
        public virtual extern bool Synchronous { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(13)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(13)] [param: In()] set; }
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Dispose();
        public virtual extern event _IDRMRequestEvents_OnRequestProgressEventHandler OnRequestProgress;
        public virtual extern event _IDRMRequestEvents_OnRequestCompleteEventHandler OnRequestComplete;
    }


    [Guid("D0EDC5D5-8DD3-4BC6-BEEF-ACE9EDB4F4E6")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(_IDRMRequestEvents))]
    [ComImport()]
    public class DRMCheckJoiningResultRequestClass : IDRMCheckJoiningResultRequest, DRMCheckJoiningResultRequest, _IDRMRequestEvents_Event, System.IDisposable
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        public virtual extern void Cancel();
        /// <summary>
        /// acsmContent is passed as a BSTR string, not as a file path or stream.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        public virtual extern void Init([In()] [MarshalAs(UnmanagedType.BStr)] string acsmContent);
        [DispId(11)]
        public virtual extern bool HasErrors { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(11)] get; }
        [DispId(12)]
        public virtual extern Errors ErrorCode { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(12)] get; }
        [DispId(13)]
        public virtual extern bool Synchronous { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(13)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(13)] [param: In()] set; }
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Dispose();
        public virtual extern event _IDRMRequestEvents_OnRequestProgressEventHandler OnRequestProgress;
        public virtual extern event _IDRMRequestEvents_OnRequestCompleteEventHandler OnRequestComplete;
    }
}
