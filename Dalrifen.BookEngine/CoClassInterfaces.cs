namespace Dalrifen.BookEngine
{
    using System;
    using System.Runtime.InteropServices;

    [ComImport, Guid("48E53672-E093-415E-B657-F82A851045F2"), CoClass(typeof(BaseRendererClass))]
    public interface BaseRenderer : IRenderer, _IRendererEvents_Event { }
    [ComImport, Guid("EAA90476-7D55-4E99-9610-3977812D4CC2"), CoClass(typeof(BookClass))]
    public interface Book : IBook, _IBookEvents_Event { }
    [ComImport, Guid("0B816825-FD93-4154-99F5-516AB20055CC")]
    public interface BookDescription : IBookDescription, _IBookDescriptionEvents_Event { }
    [ComImport, Guid("2875E9B8-D89A-4BDF-A6CA-5D509B9B35E3"), CoClass(typeof(BookErrorClass))]
    public interface BookError : IBookError { }
    [ComImport, Guid("4A60008A-0705-43DB-A1D6-340AD6F1BE1B")]
    public interface Bookmark : IBookmark { }
    [ComImport, Guid("0BDDBD20-804D-43AF-8874-B6A2390656F5"), CoClass(typeof(BookThumbnailClass))]
    public interface BookThumbnail : IBookThumbnail { }
    [ComImport, Guid("32486079-D28B-497C-8B13-163A0BDCB81C"), CoClass(typeof(CloudAdjustBooksRequestClass))]
    public interface CloudAdjustBooksRequest : ICloudAdjustBooksRequest, _ICloudRequestEvents_Event { }
    [ComImport, Guid("31EC75A1-EF2E-4F2E-BE66-9EE80E95753E"), CoClass(typeof(CloudBookMetadataClass))]
    public interface CloudBookMetadata : ICloudBookMetadata { }
    [ComImport, Guid("C00CCA95-134A-47DA-ABC7-BEF432289931"), CoClass(typeof(CloudGetBookDataRequestClass))]
    public interface CloudGetBookDataRequest : ICloudGetBookDataRequest, _ICloudRequestEvents_Event { }
    [ComImport, Guid("88E60594-FDA0-4120-AA3C-8BB0185B6AB9"), CoClass(typeof(CloudGetDistributorsRequestClass))]
    public interface CloudGetDistributorsRequest : ICloudGetDistributorsRequest, _ICloudRequestEvents_Event { }
    [ComImport, Guid("59541712-EB8C-47EF-B912-1463AA559649"), CoClass(typeof(CloudGetFulfilledBooksRequestClass))]
    public interface CloudGetFulfilledBooksRequest : ICloudGetFulfilledBooksRequest, _ICloudRequestEvents_Event { }
    [ComImport, Guid("56B19039-5192-4C1F-B885-071C25B5736E"), CoClass(typeof(CloudPutBookDataRequestClass))]
    public interface CloudPutBookDataRequest : ICloudPutBookDataRequest, _ICloudRequestEvents_Event { }
    [ComImport, Guid("8032B438-4922-4791-B38A-4DFA643FB7AC"), CoClass(typeof(CloudReadingLocationClass))]
    public interface CloudReadingLocation : ICloudReadingLocation { }
    [ComImport, Guid("730FD292-BDEB-4FAC-BFF9-0DCC49A73A62"), CoClass(typeof(CloudRequestClass))]
    public interface CloudRequest : ICloudRequest, _ICloudRequestEvents_Event { }
    [ComImport, Guid("3CC14B71-5706-4AE7-8EBF-579400641730"), CoClass(typeof(CloudSchedulerClass))]
    public interface CloudScheduler : ICloudScheduler { }
    [ComImport, Guid("42295F23-964B-48C3-BDD8-00794A9F6DB8"), CoClass(typeof(CollectionEnumeratorClass))]
    public interface CollectionEnumerator : System.Collections.IEnumerator { }
    [ComImport, Guid("C1D8EABD-A612-47AF-B8BE-C541F1F56375"), CoClass(typeof(DisposableClass))]
    public interface Disposable : IDisposable { }
    [ComImport, Guid("673AD276-EB2B-4246-AC81-95D6962ADE1D"), CoClass(typeof(DRMAccountJoinRequestClass))]
    public interface DRMAccountJoinRequest : IDRMAccountJoinRequest, _IDRMRequestEvents_Event { }
    [ComImport, Guid("B6532115-56B5-4B4E-8801-8B14E2580875"), CoClass(typeof(DRMActivationClass))]
    public interface DRMActivation : IDRMActivation { }
    [ComImport, Guid("A39EFF91-BAE4-4F57-A0D7-45CD49162924"), CoClass(typeof(DRMActivationRequestClass))]
    public interface DRMActivationRequest : IDRMActivationRequest, _IDRMRequestEvents_Event { }
    [ComImport, Guid("1C9D291F-726D-423A-A9C6-258CB600A312"), CoClass(typeof(DRMCheckJoiningResultRequestClass))]
    public interface DRMCheckJoiningResultRequest : IDRMCheckJoiningResultRequest, _IDRMRequestEvents_Event { }
    [ComImport, Guid("334B04C4-74AE-4868-90E0-BA7E31826609"), CoClass(typeof(DRMDeactivationRequestClass))]
    public interface DRMDeactivationRequest : IDRMDeactivationRequest, _IDRMRequestEvents_Event { }
    [ComImport, Guid("DD2B52D4-F5DC-4954-80E1-06A7F5D18530"), CoClass(typeof(DRMFulfillmentRequestClass))]
    public interface DRMFulfillmentRequest : IDRMFulfillmentRequest, _IDRMRequestEvents_Event { }
    [ComImport, Guid("6A8DF0B8-7A87-4896-B15D-C245D1360D87"), CoClass(typeof(DRMRequestClass))]
    public interface DRMRequest : IDRMRequest, _IDRMRequestEvents_Event { }
    [ComImport, Guid("1F97C5CE-5BB8-496B-B7AD-CC4480528BDA"), CoClass(typeof(DRMSchedulerClass))]
    public interface DRMScheduler : IDRMScheduler { }
    [ComImport, Guid("EA73BE86-BCD0-4DF7-B504-CE7A334A13A2"), CoClass(typeof(DRMSyncAccountInfoRequestClass))]
    public interface DRMSyncAccountInfoRequest : IDRMSyncAccountInfoRequest, _IDRMRequestEvents_Event { }
    [ComImport, Guid("1A96F959-7EA9-4874-8CCC-6FAC120632B8"), CoClass(typeof(EngineClass))]
    public interface Engine : IEngine { }
    [ComImport, Guid("A6AA4317-CC1F-4DB0-9705-0206DA214270"), CoClass(typeof(EnumerableCollectionClass))]
    public interface EnumerableCollection : System.Collections.IEnumerable { }
    [ComImport, Guid("D88D12FB-D8C9-4DF7-A2E1-AB01C34D95EC"), CoClass(typeof(EpubRendererClass))]
    public interface EpubRenderer : IEpubRenderer, _IRendererEvents_Event { }
    [ComImport, Guid("BD0AF19F-1D85-4EE2-9C5A-F726DFFCC37C"), CoClass(typeof(InitializeClass))]
    public interface Initialize : IInitialize { }
    [ComImport, Guid("29A6D938-E7F3-4F2B-B98A-4E77C8A60C91"), CoClass(typeof(LibraryClass))]
    public interface Library : ILibrary, _ILibraryEvents_Event { }
    [ComImport, Guid("7B110F82-30CC-4ACB-A8EF-D680B5F53FB0"), CoClass(typeof(LibraryLogClass))]
    public interface LibraryLog : ILibraryLog { }
    [ComImport, Guid("468DE266-F1B1-4C56-8893-CB611A62D988"), CoClass(typeof(MouseEventClass))]
    public interface MouseEvent : IMouseEvent, IDisposable { }
    [ComImport, Guid("3DF990C6-2AFD-4711-A75C-7500DA0C3779"), CoClass(typeof(NavigatableLocationClass))]
    public interface NavigatableLocation : INavigatable { }
    [ComImport, Guid("8B07F98F-407D-4D75-9F88-576F0E14F578"), CoClass(typeof(PdfRendererClass))]
    public interface PdfRenderer : IPdfRenderer, _IRendererEvents_Event { }
    [ComImport, Guid("EFBDA340-BD9D-49CC-A47F-C6BEACA2AFBD"), CoClass(typeof(SearcherClass))]
    public interface Searcher : ISearcher, _ISearcherEvents_Event { }
    [ComImport, Guid("A5C750C8-FB14-4BF6-B3E9-0B1E4193B614"), CoClass(typeof(SearchResultClass))]
    public interface SearchResult : ISearchResult { }
    [ComImport, Guid("BF172EB4-CB73-4DD9-96BE-7A0664772CED")]
    public interface Selection : ISelection { }
    [ComImport, Guid("3DC108D2-6BEC-4F88-BAAD-49E01EBFD7B0"), CoClass(typeof(TOCNodeClass))]
    public interface TOCNode : ITOCNode { }
}
