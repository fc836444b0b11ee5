/*
 * Declares managed views of a COM server's dual interfaces for a book engine, so managed code can
 * call it through runtime-callable wrappers. Every interface is ComImport and every member is
 * InternalCall, so no managed code runs behind them. IInitialize and IEngine set up the engine and
 * hand out the Library, schedulers and current activation. ILibrary hands out BookDescription
 * objects that IBook can open, and IBook yields renderers, searchers, bookmarks and error data.
 * Request interfaces derive from IDRMRequest or ICloudRequest, and each scheduler has a
 * ScheduleRequest taking a request object and a ProcessRequests method.
 */
namespace Dalrifen.BookEngine {
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// No ComInterfaceType attribute is given, so the runtime treats this as InterfaceIsDual.
    /// Early-bound calls use vtable slots taken from declaration order after IUnknown's three and
    /// IDispatch's four. For example, getParametersCount is slot 7, getParameterItem slot 8, the
    /// Code getter slot 9 and the ErrorSeverity getter slot 10. Reordering, inserting or removing a
    /// member here moves later slots, and vtable calls would then reach the wrong native method.
    /// Late-bound IDispatch callers bind by the DispIds instead.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | System.Runtime.InteropServices.TypeLibTypeFlags.FDual)]
    [System.Runtime.InteropServices.GuidAttribute("2875E9B8-D89A-4BDF-A6CA-5D509B9B35E3")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface IBookError {
        
        /// <summary>
        /// Returns a uint, and getParameterItem takes a uint index, so loop counters over the
        /// parameters need to be uint or be cast. Mixing them with int in a comparison widens both
        /// sides to long, which still compares correctly.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        uint getParametersCount();

        /// <summary>
        /// The BSTR returned by the server is turned into a managed string by the marshaller.
        /// PreserveSig is not set on any member in this file, so a failing HRESULT arrives as a
        /// COMException rather than as a return value. This holds for every call through these
        /// interfaces, so callers that expect failures must catch exceptions.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string getParameterItem([System.Runtime.InteropServices.InAttribute()] uint index);
        /// <summary>
        /// Code is read-only and returns the Errors type. ICloudRequest.ErrorCode and
        /// IDRMRequest.ErrorCode return that same type, so one piece of handling code can cover
        /// book, cloud and DRM errors. The DispId sits on both the property and its getter, which
        /// ties the get accessor to dispatch member 5.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        Errors Code { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(5)] get; }
        /// <summary>
        /// The property has the same name as its type. C# allows this and resolves each use by
        /// context, so ErrorSeverity.SomeMember still reaches the type's members where the property
        /// would not fit.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        ErrorSeverity ErrorSeverity { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(6)] get; }
    }
    
    /// <summary>
    /// The GuidAttribute value is the interface ID the runtime passes to QueryInterface when a
    /// wrapper is cast to IBook, so it must match the server's type library exactly or the cast
    /// throws InvalidCastException. There are two ways in: OpenStandalone takes a path and
    /// OpenFromLibrary takes a library entry. The remaining members return or take objects tied to
    /// this book, such as renderers, bookmarks, a searcher and the contents root.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | System.Runtime.InteropServices.TypeLibTypeFlags.FDual)]
    [System.Runtime.InteropServices.GuidAttribute("EAA90476-7D55-4E99-9610-3977812D4CC2")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface IBook {
        
        /// <summary>
        /// The path crosses as a BSTR and typeOfBook as a BookTypes value. IInitialize.BookTypes
        /// takes that same BookTypes type on the engine side.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        void OpenStandalone([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string path, [System.Runtime.InteropServices.InAttribute()] BookTypes typeOfBook);
        
        /// <summary>
        /// The password is a 32-bit int. ComAliasName only records that the type library names this
        /// parameter's type INT_PTR; it does not change marshalling, so the value crosses exactly
        /// as the int declared here. IDRMActivationRequest.Init declares its password argument the
        /// same way.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        void ProvidePassword([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.ComAliasNameAttribute("Dalrifen.BookEngine.INT_PTR")] int password);
        
        /// <summary>
        /// The renderer comes back as an interface pointer inside a runtime-callable wrapper. The
        /// wrapper holds a COM reference until it is collected or released with
        /// Marshal.ReleaseComObject. AddBookmark and AddBookmarkByPosition both take a renderer of
        /// this type as their first argument.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        Dalrifen.BookEngine.BaseRenderer CreateRenderer();
        
        /// <summary>
        /// The description crosses as an interface pointer. ILibrary.GetBook and
        /// ICloudBookMetadata.Init use the same BookDescription type, so an object obtained from
        /// the library can be passed here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        void OpenFromLibrary([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] Dalrifen.BookEngine.BookDescription descr);
        
        /// <summary>
        /// LoadBookmarks takes no arguments, and neither does SaveBookmarks, so where bookmarks are
        /// read from and written to is decided by the server, not by the caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        void LoadBookmarks();

        /// <summary>
        /// Selection is an optional parameter defaulting to null. C# writes the default into each
        /// call site, and null crosses as a null interface pointer. Callers compiled before a
        /// change to this default keep passing the old value until they are rebuilt. The result is
        /// an int, the same type DeleteBookmark and GetBookmark take as index.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(12)]
        int AddBookmark([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] Dalrifen.BookEngine.BaseRenderer renderer, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] Dalrifen.BookEngine.Selection Selection = null);
        
        /// <summary>
        /// Like AddBookmark it takes the renderer, but the place is given as a double pagePosition
        /// instead of a selection. Positions of the same double type appear in
        /// IEpubRenderer.GetTextFromPage and ICloudReadingLocation.PageNumber.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(13)]
        int AddBookmarkByPosition([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] Dalrifen.BookEngine.BaseRenderer renderer, [System.Runtime.InteropServices.In()] double pagePosition);

        /// <summary>
        /// Nothing is returned, so any failure the server signals for the index reaches managed
        /// code only as an exception from the wrapper.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(14)]
        void DeleteBookmark([System.Runtime.InteropServices.In()] int index);
        
        /// <summary>
        /// A null interface pointer from the server becomes a null reference, so callers should
        /// check the result before use.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(15)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        Dalrifen.BookEngine.Bookmark GetBookmark([System.Runtime.InteropServices.In()] int index);
        
        /// <summary>
        /// SaveBookmarks has DispId 17, and early-bound calls reach it by declaration order, not by
        /// this number. DispIds here are not contiguous (for example 15, 17, 18), which matters
        /// only to late-bound callers that bind by number.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(17)]
        void SaveBookmarks();
        
        /// <summary>
        /// Returns a Searcher interface pointer wrapped like CreateRenderer's result. Each call
        /// goes to the server, so callers that need one searcher should keep the reference rather
        /// than calling again.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(18)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        Dalrifen.BookEngine.Searcher CreateSearcher();
        /// <summary>
        /// TOCRoot is read-only, and its getter returns an interface pointer. The MarshalAs on the
        /// accessor's return applies to the get_ method that COM sees.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(19)]
        Dalrifen.BookEngine.TOCNode TOCRoot { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(19)] [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] get; }
        /// <summary>
        /// PageProgressionDirection is read-only and has the same name as its type. The value has
        /// to be read through the wrapper each time, because nothing in this interface caches it.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(20)]
        PageProgressionDirection PageProgressionDirection { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(20)] get; }
        /// <summary>
        /// Error is read-only and returns a BookError interface. There is no setter, so error state
        /// cannot be cleared through this interface.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(21)]
        Dalrifen.BookEngine.BookError Error { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(21)] [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] get; }
    }
    /// <summary>
    /// Generate takes an opened Book. Load returns, and Set accepts, a 32-bit int aliased as
    /// INT_PTR, so a value from Load has exactly the type Set expects. Remove and IsExist report
    /// results as bool, and Close takes no arguments.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | System.Runtime.InteropServices.TypeLibTypeFlags.FDual)]
    [System.Runtime.InteropServices.GuidAttribute("0BDDBD20-804D-43AF-8874-B6A2390656F5")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface IBookThumbnail {
        
        /// <summary>
        /// The bool result uses the default COM marshalling for bool in interface methods,
        /// VARIANT_BOOL. The server's -1 becomes true and 0 becomes false. Nonzero values other
        /// than -1 also read as true.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        bool Generate([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] Dalrifen.BookEngine.Book openedBook);
        
        /// <summary>
        /// The return-targeted ComAliasName records the INT_PTR alias for the return value only.
        /// The managed value is still a 32-bit int.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [return: System.Runtime.InteropServices.ComAliasNameAttribute("Dalrifen.BookEngine.INT_PTR")]
        int Load();
        
        /// <summary>
        /// Takes the same INT_PTR-aliased int that Load returns and reports a
        /// VARIANT_BOOL-marshalled result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        bool Set([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.ComAliasNameAttribute("Dalrifen.BookEngine.INT_PTR")] int thumbnailBitmap);
        
        /// <summary>
        /// Remove takes no arguments, so which thumbnail it acts on is fixed by server-side state.
        /// That state is what Generate and Set operate on as well.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        bool Remove();
        
        /// <summary>
        /// Close returns void, so any failure the server reports during Close surfaces only as a
        /// COMException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        void Close();
        /// <summary>
        /// IsExist is a read-only bool, marshalled as VARIANT_BOOL like the method results above.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        bool IsExist { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(6)] get; }
    }
    /// <summary>
    /// Init takes a BookDescription. The read-only properties then report a path, two upload flags,
    /// a validity flag and a count. Reading locations are fetched one at a time by int index
    /// through GetReadingLocation, and ReadingLocationCount gives how many there are.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | System.Runtime.InteropServices.TypeLibTypeFlags.FDual)]
    [System.Runtime.InteropServices.GuidAttribute("31EC75A1-EF2E-4F2E-BE66-9EE80E95753E")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface ICloudBookMetadata {
        
        /// <summary>
        /// The parameter is named Description, the same as the type name used elsewhere in this
        /// file. Named-argument calls must use that exact casing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        void Init([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] Dalrifen.BookEngine.BookDescription Description);
        
        /// <summary>
        /// Returns a CloudReadingLocation interface pointer for an int index. The count to use for
        /// bounds is ReadingLocationCount.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        Dalrifen.BookEngine.CloudReadingLocation GetReadingLocation([System.Runtime.InteropServices.In()] int index);
        /// <summary>
        /// IsValid is read-only and marshalled as VARIANT_BOOL. A late-bound caller reaches it as
        /// dispatch member 11.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        bool IsValid { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(11)] get; }
        /// <summary>
        /// The path comes back as a BSTR converted into a managed string. A null BSTR becomes a
        /// null string, not an empty one.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(12)]
        string BookPath { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(12)] [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] get; }
        /// <summary>
        /// IsMediaUploaded and IsMetadataUploaded are separate read-only flags, so each must be
        /// checked on its own.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(13)]
        bool IsMediaUploaded { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(13)] get; }
        [System.Runtime.InteropServices.DispIdAttribute(14)]
        bool IsMetadataUploaded { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(14)] get; }
        /// <summary>
        /// ReadingLocationCount is an int, matching the int index that GetReadingLocation takes.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(15)]
        int ReadingLocationCount { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(15)] get; }
    }
    /// <summary>
    /// For ComImport interfaces, the runtime does not place a base interface's members in a derived
    /// interface's vtable. Base members a caller needs through this interface's slots have to be
    /// declared again here. Cancel is repeated with the base's DispId 6, and Init follows with
    /// DispId 10, a number every request Init in this file uses.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | System.Runtime.InteropServices.TypeLibTypeFlags.FDual)]
    [System.Runtime.InteropServices.GuidAttribute("32486079-D28B-497C-8B13-163A0BDCB81C")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface ICloudAdjustBooksRequest : Dalrifen.BookEngine.ICloudRequest {

        /// <summary>
        /// The new modifier marks this as hiding ICloudRequest.Cancel. A call through an
        /// ICloudRequest reference binds to the base declaration, and a call through this interface
        /// binds to this one. Both carry DispId 6 for late binding.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        new void Cancel();
        
        /// <summary>
        /// Init here takes no arguments, unlike the other cloud request Init methods.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        void Init();
    }

    /// <summary>
    /// The shape is the same as the other cloud requests: Cancel is redeclared first, then an Init
    /// with DispId 10. The inputs for this request come entirely from Init's arguments.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | System.Runtime.InteropServices.TypeLibTypeFlags.FDual)]
    [System.Runtime.InteropServices.GuidAttribute("59541712-EB8C-47EF-B912-1463AA559649")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface ICloudGetFulfilledBooksRequest : Dalrifen.BookEngine.ICloudRequest {
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        new void Cancel();
        
        /// <summary>
        /// since crosses as an OLE Automation DATE, which is a double count of days, so
        /// DateTimeKind is not carried. Convert to the time base the server expects before calling.
        /// limit and skip are plain ints passed by value, and activation is a DRMActivation
        /// interface, the same type IEngine.CurrentActivation returns.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        void Init([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] Dalrifen.BookEngine.DRMActivation activation, [System.Runtime.InteropServices.In()] System.DateTime since, [System.Runtime.InteropServices.In()] int limit, [System.Runtime.InteropServices.In()] int skip);
    }
    /// <summary>
    /// Takes a book description and a CloudBookInfo selector in Init. Its completion state is read
    /// through the ICloudRequest members.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | System.Runtime.InteropServices.TypeLibTypeFlags.FDual)]
    [System.Runtime.InteropServices.GuidAttribute("C00CCA95-134A-47DA-ABC7-BEF432289931")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface ICloudGetBookDataRequest : Dalrifen.BookEngine.ICloudRequest {
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        new void Cancel();
        
        /// <summary>
        /// infoType is the same CloudBookInfo type that ICloudPutBookDataRequest.Init takes, so get
        /// and put requests use one set of values to select data.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        void Init([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] Dalrifen.BookEngine.BookDescription Description, [System.Runtime.InteropServices.In()] CloudBookInfo infoType);
    }

    /// <summary>
    /// The base is written as ICloudRequest without the namespace prefix. Inside
    /// Dalrifen.BookEngine that resolves to the same interface as the fully qualified form used
    /// above.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | System.Runtime.InteropServices.TypeLibTypeFlags.FDual)]
    [System.Runtime.InteropServices.GuidAttribute("88E60594-FDA0-4120-AA3C-8BB0185B6AB9")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface ICloudGetDistributorsRequest : ICloudRequest {
        
        /// <summary>
        /// The redeclared Cancel with DispId 6 follows the same pattern as the other derived
        /// requests.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        new void Cancel();
        
        /// <summary>
        /// Init here takes no arguments. Nothing in this interface returns data, so callers can use
        /// only the ICloudRequest members on it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        void Init();
    }

    /// <summary>
    /// Mirrors ICloudGetBookDataRequest but adds an overwrite flag to Init.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | System.Runtime.InteropServices.TypeLibTypeFlags.FDual)]
    [System.Runtime.InteropServices.GuidAttribute("56B19039-5192-4C1F-B885-071C25B5736E")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface ICloudPutBookDataRequest : Dalrifen.BookEngine.ICloudRequest {
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        new void Cancel();
        
        /// <summary>
        /// overwriteData defaults to false at each call site, so Init(description, info) compiles
        /// as Init(description, info, false) and crosses as VARIANT_BOOL 0.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        void Init([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] Dalrifen.BookEngine.BookDescription Description, [System.Runtime.InteropServices.In()] CloudBookInfo infoType, [System.Runtime.InteropServices.In()] bool overwriteData = false);
    }
    /// <summary>
    /// AsNavigatable turns a location into an INavigatable for a given Book, and
    /// IEpubRenderer.NavigateTo accepts an INavigatable. Together they form a path from a cloud
    /// reading location to a renderer position. The three properties are read-only.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | System.Runtime.InteropServices.TypeLibTypeFlags.FDual)]
    [System.Runtime.InteropServices.GuidAttribute("8032B438-4922-4791-B38A-4DFA643FB7AC")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface ICloudReadingLocation {
        /// <summary>
        /// Takes the Book as an interface pointer and returns one. A null pointer in either
        /// direction crosses as a null reference.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        Dalrifen.BookEngine.INavigatable AsNavigatable([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] Dalrifen.BookEngine.Book Book);
        /// <summary>
        /// IsOurs is a read-only VARIANT_BOOL flag.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        bool IsOurs { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(6)] get; }
        /// <summary>
        /// LastReadTime arrives as an OLE Automation DATE converted to DateTime with
        /// DateTimeKind.Unspecified, so comparing it with local or UTC times needs an explicit
        /// assumption about its base.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        System.DateTime LastReadTime { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(7)] get; }
        /// <summary>
        /// PageNumber is a double rather than an int, the same type as the pagePosition values that
        /// IBook and IEpubRenderer take.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        double PageNumber { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(8)] get; }
    }

    /// <summary>
    /// This is the base shape of cloud requests: Cancel with DispId 6, and HasErrors and ErrorCode
    /// with DispIds 11 and 12. The derived cloud requests add an Init with DispId 10.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | System.Runtime.InteropServices.TypeLibTypeFlags.FDual)]
    [System.Runtime.InteropServices.GuidAttribute("730FD292-BDEB-4FAC-BFF9-0DCC49A73A62")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface ICloudRequest {
        
        /// <summary>
        /// Cancel takes and returns nothing, so any outcome of it is visible only through
        /// HasErrors, ErrorCode or an exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        void Cancel();
        /// <summary>
        /// HasErrors is a read-only VARIANT_BOOL flag.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        bool HasErrors { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(11)] get; }
        /// <summary>
        /// ErrorCode returns the Errors type shared with IBookError.Code and IDRMRequest.ErrorCode.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(12)]
        Errors ErrorCode { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(12)] get; }
    }

    /// <summary>
    /// ScheduleRequest takes a CloudRequest interface pointer, and ProcessRequests takes no
    /// arguments and returns nothing. Results therefore have to be read back from the request
    /// objects themselves.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | System.Runtime.InteropServices.TypeLibTypeFlags.FDual)]
    [System.Runtime.InteropServices.GuidAttribute("3CC14B71-5706-4AE7-8EBF-579400641730")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface ICloudScheduler {
        
        /// <summary>
        /// The request crosses as an interface pointer. The server gets its own COM reference, so
        /// the managed wrapper can be released independently of it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        void ScheduleRequest([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] Dalrifen.BookEngine.CloudRequest request);
        
        /// <summary>
        /// ProcessRequests returns void, so nothing about the processed requests comes back from
        /// this call itself.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        void ProcessRequests();
    }

    /// <summary>
    /// Adds a FollowUpURL string to the usual request members, and its Init takes a user ID, an
    /// operator URL and an optional title.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | System.Runtime.InteropServices.TypeLibTypeFlags.FDual)]
    [System.Runtime.InteropServices.GuidAttribute("673AD276-EB2B-4246-AC81-95D6962ADE1D")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface IDRMAccountJoinRequest : IDRMRequest {

        /// <summary>
        /// Redeclared Cancel with the DispId 6 of IDRMRequest.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        new void Cancel();
        
        /// <summary>
        /// titleBook defaults to an empty string at each call site, so a two-argument call sends an
        /// empty BSTR rather than a null one. userID and operatorURL are required.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        void Init([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string userID, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string operatorURL, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string titleBook = "");
        /// <summary>
        /// FollowUpURL is a read-only BSTR property converted into a managed string, and is null
        /// when the server returns a null BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(14)]
        string FollowUpURL { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(14)] [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] get; }
    }
    /// <summary>
    /// Next and Reset take and return nothing, so whatever they change is held by the server
    /// object. IsValid and UserName are read-only. IEngine.CurrentActivation returns the
    /// DRMActivation type, and ICloudGetFulfilledBooksRequest.Init takes one.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | System.Runtime.InteropServices.TypeLibTypeFlags.FDual)]
    [System.Runtime.InteropServices.GuidAttribute("B6532115-56B5-4B4E-8801-8B14E2580875")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface IDRMActivation {

        /// <summary>
        /// Next takes and returns nothing. The only way to observe its effect through this
        /// interface is by reading IsValid and UserName afterwards.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        void Next();

        /// <summary>
        /// Reset also takes and returns nothing, so any failure arrives only as a COMException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        void Reset();
        /// <summary>
        /// IsValid is a read-only VARIANT_BOOL flag.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        bool IsValid { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(5)] get; }
        /// <summary>
        /// UserName is a read-only BSTR property converted into a managed string.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        string UserName { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(6)] [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] get; }
    }
    /// <summary>
    /// Its Init takes a user, an INT_PTR-aliased int password and two optional arguments.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | System.Runtime.InteropServices.TypeLibTypeFlags.FDual)]
    [System.Runtime.InteropServices.GuidAttribute("A39EFF91-BAE4-4F57-A0D7-45CD49162924")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface IDRMActivationRequest : Dalrifen.BookEngine.IDRMRequest {
        
        /// <summary>
        /// Redeclared Cancel with DispId 6, hiding IDRMRequest.Cancel.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        new void Cancel();
        
        /// <summary>
        /// authProvider and allCredentials are optional, so Init(user, pw) compiles with the
        /// default provider string and false. The password is a 32-bit int under the INT_PTR alias,
        /// declared like IBook.ProvidePassword's.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        void Init([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string user, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.ComAliasNameAttribute("Dalrifen.BookEngine.INT_PTR")] int password, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string authProvider = "AdobeID", [System.Runtime.InteropServices.In()] bool allCredentials = false);
    }

    /// <summary>
    /// Init takes one string, acsmContent, and the rest comes from IDRMRequest.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | System.Runtime.InteropServices.TypeLibTypeFlags.FDual)]
    [System.Runtime.InteropServices.GuidAttribute("1C9D291F-726D-423A-A9C6-258CB600A312")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface IDRMCheckJoiningResultRequest : IDRMRequest {

        /// <summary>
        /// Redeclared Cancel with DispId 6, following the same pattern as every other derived
        /// request.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        new void Cancel();
        
        /// <summary>
        /// acsmContent is passed in as a BSTR. No default is given, so every call must supply it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        void Init([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string acsmContent);
    }

    /// <summary>
    /// Init takes no arguments. Status is read only through the IDRMRequest members.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | System.Runtime.InteropServices.TypeLibTypeFlags.FDual)]
    [System.Runtime.InteropServices.GuidAttribute("334B04C4-74AE-4868-90E0-BA7E31826609")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface IDRMDeactivationRequest : Dalrifen.BookEngine.IDRMRequest {

        /// <summary>
        /// Cancel is redeclared here so that it has a place in this interface's own layout.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        new void Cancel();
        
        /// <summary>
        /// Init here is parameterless, like the cloud Adjust and GetDistributors requests.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        void Init();
    }
    /// <summary>
    /// Init takes an acsm string, and five read-only string properties report results.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | System.Runtime.InteropServices.TypeLibTypeFlags.FDual)]
    [System.Runtime.InteropServices.GuidAttribute("DD2B52D4-F5DC-4954-80E1-06A7F5D18530")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface IDRMFulfillmentRequest : Dalrifen.BookEngine.IDRMRequest {

        /// <summary>
        /// Redeclared Cancel with DispId 6, like the other DRM requests.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        new void Cancel();
        
        /// <summary>
        /// acsm crosses as a BSTR, and no default is given.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        void Init([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string acsm);
        /// <summary>
        /// BookPath is a read-only BSTR property, like ICloudBookMetadata.BookPath.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(14)]
        string BookPath { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(14)] [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] get; }
        /// <summary>
        /// FulfillmentId is a read-only string, and is null when the server returns a null BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(15)]
        string FulfillmentId { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(15)] [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] get; }
        /// <summary>
        /// Returnable is typed as a string, not a bool, so callers must interpret the text
        /// themselves.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(16)]
        string Returnable { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(16)] [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] get; }
        /// <summary>
        /// Expiration is also a string, not a DateTime, so parsing and its format are the caller's
        /// responsibility.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(17)]
        string Expiration { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(17)] [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] get; }
        /// <summary>
        /// OperatorURL is a read-only BSTR property, the same kind of value that
        /// IDRMAccountJoinRequest.Init takes as operatorURL.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(18)]
        string OperatorURL { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(18)] [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] get; }
    }

    /// <summary>
    /// This is the base shape of DRM requests. It matches ICloudRequest's Cancel, HasErrors and
    /// ErrorCode with the same DispIds 6, 11 and 12, and adds a read-write Synchronous flag with
    /// DispId 13.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | System.Runtime.InteropServices.TypeLibTypeFlags.FDual)]
    [System.Runtime.InteropServices.GuidAttribute("6A8DF0B8-7A87-4896-B15D-C245D1360D87")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface IDRMRequest {
        
        /// <summary>
        /// Cancel takes and returns nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        void Cancel();
        /// <summary>
        /// HasErrors is a read-only VARIANT_BOOL flag.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        bool HasErrors { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(11)] get; }
        /// <summary>
        /// ErrorCode returns the Errors type shared across the book, cloud and DRM interfaces.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(12)]
        Errors ErrorCode { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(12)] get; }
        /// <summary>
        /// Synchronous is the only settable request property in this file. The get and set
        /// accessors both map to DispId 13 as propget and propput, and the setter's value is marked
        /// In.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(13)]
        bool Synchronous { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(13)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(13)] [param: System.Runtime.InteropServices.In] set; }
    }

    /// <summary>
    /// Has the same shape as ICloudScheduler but takes DRMRequest objects.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | System.Runtime.InteropServices.TypeLibTypeFlags.FDual)]
    [System.Runtime.InteropServices.GuidAttribute("1F97C5CE-5BB8-496B-B7AD-CC4480528BDA")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface IDRMScheduler {
        
        /// <summary>
        /// The request crosses as an interface pointer, and the server keeps its own COM reference.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        void ScheduleRequest([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] Dalrifen.BookEngine.DRMRequest request);
        
        /// <summary>
        /// ProcessRequests takes no arguments and returns nothing, so outcomes must be read from
        /// the requests.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        void ProcessRequests();
    }

    /// <summary>
    /// Init takes no arguments. All state is read through IDRMRequest.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | System.Runtime.InteropServices.TypeLibTypeFlags.FDual)]
    [System.Runtime.InteropServices.GuidAttribute("EA73BE86-BCD0-4DF7-B504-CE7A334A13A2")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface IDRMSyncAccountInfoRequest : Dalrifen.BookEngine.IDRMRequest {
        
        /// <summary>
        /// Redeclared Cancel with DispId 6.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        new void Cancel();
        
        /// <summary>
        /// Init here is parameterless.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        void Init();
    }
    /// <summary>
    /// Adds scrolling, navigation, mouse input, highlight colours, text extraction, visual-object
    /// lookup, suspend and resume, margins and font size on top of IRenderer. Its DispIds start at
    /// 4.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | System.Runtime.InteropServices.TypeLibTypeFlags.FDual)]
    [System.Runtime.InteropServices.GuidAttribute("D88D12FB-D8C9-4DF7-A2E1-AB01C34D95EC")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface IEpubRenderer : IRenderer {

        /// <summary>
        /// delta is a double passed by value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        void ScrollBy([System.Runtime.InteropServices.In()] double delta);
        
        /// <summary>
        /// UpdateScreenSize and RenderScreen take no arguments, so the size and target they use
        /// come from state held by the server.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        void UpdateScreenSize();
        
        /// <summary>
        /// RenderScreen returns void, so any rendering failure arrives only as a COMException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        void RenderScreen();
        
        /// <summary>
        /// Accepts an INavigatable, such as one returned by ICloudReadingLocation.AsNavigatable.
        /// The parameter name starts with an underscore, and named-argument calls must match it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        void NavigateTo([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] Dalrifen.BookEngine.INavigatable _navigatable);
        
        /// <summary>
        /// Takes a MouseEvent interface pointer, so events are passed as COM objects rather than as
        /// raw coordinates.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        void OnMouseEvent([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] Dalrifen.BookEngine.MouseEvent evt);
        
        /// <summary>
        /// getHighlightColor is paired with setHighlightColor: both are keyed by HighlightType and
        /// use a uint colour. A value read from one can be passed unchanged to the other.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        uint getHighlightColor([System.Runtime.InteropServices.In()] HighlightType hlType);
        
        /// <summary>
        /// Both arguments are passed by value. The colour is a uint, so values above int.MaxValue
        /// fit without a cast.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(12)]
        void setHighlightColor(
                    [System.Runtime.InteropServices.In()] HighlightType hlType, 
                    [System.Runtime.InteropServices.In()] uint color);
        
        /// <summary>
        /// length is optional and defaults to 80, so GetTextFromPage(p) compiles as
        /// GetTextFromPage(p, 80). The text returns as a BSTR converted into a managed string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(15)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetTextFromPage([System.Runtime.InteropServices.In()] double pagePosition, [System.Runtime.InteropServices.In()] int length=80);
        
        /// <summary>
        /// Takes an IVisualObject and returns a VARIANT_BOOL-marshalled result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(16)]
        bool IsObjectVisible([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] Dalrifen.BookEngine.IVisualObject obj);
        
        /// <summary>
        /// x and y are ints, and types is a VisualObjectTypes value. The result is an IVisualObject
        /// and is null when the server returns a null pointer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(17)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        Dalrifen.BookEngine.IVisualObject GetVisualObject(
                    [System.Runtime.InteropServices.In()] int x, 
                    [System.Runtime.InteropServices.In()] int y, 
                    [System.Runtime.InteropServices.In()] VisualObjectTypes types);
        
        /// <summary>
        /// Takes two IVisualObject pointers and returns a VARIANT_BOOL. The names lhs and rhs must
        /// be used as written in named-argument calls.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(18)]
        bool TryMerge(
                    [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] Dalrifen.BookEngine.IVisualObject lhs, 
                    [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] Dalrifen.BookEngine.IVisualObject rhs);
        
        /// <summary>
        /// Suspend and Resume take and return nothing. Their effect can be observed only through
        /// later calls on this renderer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(19)]
        void Suspend();
        
        /// <summary>
        /// Resume returns void, so any failure arrives as a COMException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(20)]
        void Resume();
        
        /// <summary>
        /// Arguments run top, right, bottom, left, so SetMargins(10, 20, 30, 40) gives top 10,
        /// right 20, bottom 30 and left 40. In named calls the casing differs between parameters:
        /// top and bottom are lower case, while Right and Left are capitalised.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(26)]
        void SetMargins(
                    [System.Runtime.InteropServices.In()] int top, 
                    [System.Runtime.InteropServices.In()] int Right, 
                    [System.Runtime.InteropServices.In()] int bottom, 
                    [System.Runtime.InteropServices.In()] int Left);
        
        /// <summary>
        /// Takes a single int named tipo. No enum constrains it, so any int value compiles.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(27)]
        void SetCSSMediaType([System.Runtime.InteropServices.In()] int tipo);
        /// <summary>
        /// FontSize is a read-write double. The get and set accessors share DispId 29, as propget
        /// and propput.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(29)]
        double FontSize { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(29)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(29)] [param: System.Runtime.InteropServices.In] set; }
    }

    /// <summary>
    /// DispatchBackgroundTasks is the only method. Four read-only properties return the Library,
    /// the DRM and cloud schedulers, and the current DRM activation.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | System.Runtime.InteropServices.TypeLibTypeFlags.FDual)]
    [System.Runtime.InteropServices.GuidAttribute("1A96F959-7EA9-4874-8CCC-6FAC120632B8")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface IEngine {
        
        /// <summary>
        /// Takes and returns nothing, so any work it performs is chosen by the server.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        void DispatchBackgroundTasks();
        /// <summary>
        /// Library returns a Library interface pointer wrapped in a runtime-callable wrapper.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        Dalrifen.BookEngine.Library Library { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(6)] [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] get; }
        /// <summary>
        /// DRMScheduler returns a DRMScheduler interface pointer.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        Dalrifen.BookEngine.DRMScheduler DRMScheduler { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(7)] [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] get; }
        /// <summary>
        /// CloudScheduler returns a CloudScheduler interface pointer.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        Dalrifen.BookEngine.CloudScheduler CloudScheduler { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(8)] [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] get; }
        /// <summary>
        /// CurrentActivation returns a DRMActivation, the type ICloudGetFulfilledBooksRequest.Init
        /// takes.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        Dalrifen.BookEngine.DRMActivation CurrentActivation { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(9)] [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] get; }
    }
    /// <summary>
    /// Init returns a bool. The six properties are write-only, so values set through them cannot be
    /// read back through this interface.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | System.Runtime.InteropServices.TypeLibTypeFlags.FDual)]
    [System.Runtime.InteropServices.GuidAttribute("BD0AF19F-1D85-4EE2-9C5A-F726DFFCC37C")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface IInitialize {
        
        /// <summary>
        /// Init's result is marshalled as VARIANT_BOOL, unlike the void Init methods on the
        /// requests.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        bool Init();
        /// <summary>
        /// BookTypes is set-only, and its value is marked In.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        BookTypes BookTypes { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(8)] [param: System.Runtime.InteropServices.In] set; }
        /// <summary>
        /// Product and the properties below are set-only BSTR properties. Each setter's parameter
        /// carries In and BStr, which is how the value crosses as a BSTR on propput.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        string Product { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(9)] [param: System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] set; }
        /// <summary>
        /// ClientVersion is a set-only BSTR property.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        string ClientVersion { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(10)] [param: System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] set; }
        /// <summary>
        /// ClientOS is a set-only BSTR property.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        string ClientOS { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(11)] [param: System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] set; }
        /// <summary>
        /// ClientLocale is a set-only BSTR property.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(12)]
        string ClientLocale { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(12)] [param: System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] set; }
        /// <summary>
        /// LibraryPath is a set-only BSTR property.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(13)]
        string LibraryPath { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(13)] [param: System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] set; }
    }
    /// <summary>
    /// Manages a collection of books addressed by int index. Books are added from a Book or a path,
    /// looked up by index, path or description, deleted or cleared, and counted through BookCount.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | System.Runtime.InteropServices.TypeLibTypeFlags.FDual)]
    [System.Runtime.InteropServices.GuidAttribute("29A6D938-E7F3-4F2B-B98A-4E77C8A60C91")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface ILibrary {

        /// <summary>
        /// asyncLoading is a VARIANT_BOOL flag passed by value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        void Load(
                    [System.Runtime.InteropServices.In] bool asyncLoading);
        
        /// <summary>
        /// ProcessEvents takes and returns nothing, so any events it handles are held by the
        /// server.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        void ProcessEvents();

        /// <summary>
        /// Takes a Book interface pointer and returns an int, as AddCustomBook does.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        int AddBook(
                    [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] Dalrifen.BookEngine.Book Book);
        
        /// <summary>
        /// Takes a path string instead of a Book and returns an int.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        int AddCustomBook([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string path);
        
        /// <summary>
        /// Returns a BookDescription for an int index, the type IBook.OpenFromLibrary accepts.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        Dalrifen.BookEngine.BookDescription GetBook([System.Runtime.InteropServices.In()] int index);
        
        /// <summary>
        /// Returns an int for a path, the same type GetBook takes as its index.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        int GetBookByPath([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string path);
        
        /// <summary>
        /// Returns an int for a BookDescription. The parameter name Book differs from its type.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        int GetBookIndex([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] Dalrifen.BookEngine.BookDescription Book);

        /// <summary>
        /// DeleteBook returns void, so a rejected index can surface only as a COMException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        void DeleteBook([System.Runtime.InteropServices.In()] int index);
        
        /// <summary>
        /// Clear takes no arguments and returns nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        void Clear();
        /// <summary>
        /// BookCount is a read-only int, the same type as the index taken by GetBook and
        /// DeleteBook.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(12)]
        int BookCount { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.DispIdAttribute(12)] get; }
    }
}
