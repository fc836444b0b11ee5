namespace Dalrifen.BookEngine
{
    using System.Runtime.InteropServices;

    [ComEventInterface(typeof(_IBookDescriptionEvents), typeof(_IBookDescriptionEvents_EventProvider)), ComVisible(false), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface _IBookDescriptionEvents_Event
    {
        event _IBookDescriptionEvents_OnPropertiesChangeEventHandler OnPropertiesChange;
    }

    [ComEventInterface(typeof(_IBookEvents), typeof(_IBookEvents_EventProvider)), ComVisible(false), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface _IBookEvents_Event
    {
        event _IBookEvents_OnOpenReportEventHandler OnOpenReport;
        event _IBookEvents_OnPasswordRequestEventHandler OnPasswordRequest;
        event _IBookEvents_OnProgressNotificationEventHandler OnProgressNotification;
        event _IBookEvents_OnReportErrorEventHandler OnReportError;
        event _IBookEvents_OnBookmarkAddedEventHandler OnBookmarkAdded;
        event _IBookEvents_OnBookmarkRemovingEventHandler OnBookmarkRemoving;
    }

    [ComEventInterface(typeof(_ICloudRequestEvents), typeof(_ICloudRequestEvents_EventProvider)), ComVisible(false), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface _ICloudRequestEvents_Event
    {
        event _ICloudRequestEvents_OnRequestProgressEventHandler OnRequestProgress;
        event _ICloudRequestEvents_OnRequestCompleteEventHandler OnRequestComplete;
    }

    [ComEventInterface(typeof(_IDRMRequestEvents), typeof(_IDRMRequestEvents_EventProvider)), ComVisible(false), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface _IDRMRequestEvents_Event
    {
        event _IDRMRequestEvents_OnRequestProgressEventHandler OnRequestProgress;
        event _IDRMRequestEvents_OnRequestCompleteEventHandler OnRequestComplete;
    }

    [ComEventInterface(typeof(_ILibraryEvents), typeof(_ILibraryEvents_EventProvider)), ComVisible(false), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface _ILibraryEvents_Event
    {
        event _ILibraryEvents_OnBookAddedEventHandler OnBookAdded;
        event _ILibraryEvents_OnBookRemovedEventHandler OnBookRemoved;
        event _ILibraryEvents_OnProgressLoadingEventHandler OnProgressLoading;
    }

    [ComEventInterface(typeof(_IRendererEvents), typeof(_IRendererEvents_EventProvider)), ComVisible(false), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface _IRendererEvents_Event
    {
        event _IRendererEvents_OnScreenChangedEventHandler OnScreenChanged;
        event _IRendererEvents_OnScrollChangedEventHandler OnScrollChanged;
        event _IRendererEvents_OnPageChangedEventHandler OnPageChanged;
        event _IRendererEvents_OnFitChangedEventHandler OnFitChanged;
        event _IRendererEvents_OnLinkRequestedEventHandler OnLinkRequested;
        event _IRendererEvents_OnSelectionChangedEventHandler OnSelectionChanged;
    }

    [ComEventInterface(typeof(_ISearcherEvents), typeof(_ISearcherEvents_EventProvider)), ComVisible(false), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface _ISearcherEvents_Event
    {
        event _ISearcherEvents_OnReportSearchProgressEventHandler OnReportSearchProgress;
    }
}
