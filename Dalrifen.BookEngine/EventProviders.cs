namespace Dalrifen.BookEngine
{
    internal sealed partial class _IBookDescriptionEvents_EventProvider
    {
        event _IBookDescriptionEvents_OnPropertiesChangeEventHandler _IBookDescriptionEvents_Event.OnPropertiesChange { add { add_OnPropertiesChange(value); } remove { remove_OnPropertiesChange(value); } }

        // Called by Dispose: unadvises every sink and releases the connection point.
        private void Finalize() {
            lock (this) {
                try {
                    if (m_ConnectionPoint == null) return;
                    foreach (_IBookDescriptionEvents_SinkHelper sinkHelper in m_aEventSinkHelpers) m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                }
                catch (System.Exception) { }
                finally {
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                }
            }
        }
    }

    internal sealed partial class _IBookEvents_EventProvider
    {
        event _IBookEvents_OnOpenReportEventHandler _IBookEvents_Event.OnOpenReport { add { add_OnOpenReport(value); } remove { remove_OnOpenReport(value); } }
        event _IBookEvents_OnPasswordRequestEventHandler _IBookEvents_Event.OnPasswordRequest { add { add_OnPasswordRequest(value); } remove { remove_OnPasswordRequest(value); } }
        event _IBookEvents_OnProgressNotificationEventHandler _IBookEvents_Event.OnProgressNotification { add { add_OnProgressNotification(value); } remove { remove_OnProgressNotification(value); } }
        event _IBookEvents_OnReportErrorEventHandler _IBookEvents_Event.OnReportError { add { add_OnReportError(value); } remove { remove_OnReportError(value); } }
        event _IBookEvents_OnBookmarkAddedEventHandler _IBookEvents_Event.OnBookmarkAdded { add { add_OnBookmarkAdded(value); } remove { remove_OnBookmarkAdded(value); } }
        event _IBookEvents_OnBookmarkRemovingEventHandler _IBookEvents_Event.OnBookmarkRemoving { add { add_OnBookmarkRemoving(value); } remove { remove_OnBookmarkRemoving(value); } }

        // Called by Dispose: unadvises every sink and releases the connection point.
        private void Finalize() {
            lock (this) {
                try {
                    if (m_ConnectionPoint == null) return;
                    foreach (_IBookEvents_SinkHelper sinkHelper in m_aEventSinkHelpers) m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                }
                catch (System.Exception) { }
                finally {
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                }
            }
        }
    }

    internal sealed partial class _ICloudRequestEvents_EventProvider
    {
        event _ICloudRequestEvents_OnRequestProgressEventHandler _ICloudRequestEvents_Event.OnRequestProgress { add { add_OnRequestProgress(value); } remove { remove_OnRequestProgress(value); } }
        event _ICloudRequestEvents_OnRequestCompleteEventHandler _ICloudRequestEvents_Event.OnRequestComplete { add { add_OnRequestComplete(value); } remove { remove_OnRequestComplete(value); } }

        // Called by Dispose: unadvises every sink and releases the connection point.
        private void Finalize() {
            lock (this) {
                try {
                    if (m_ConnectionPoint == null) return;
                    foreach (_ICloudRequestEvents_SinkHelper sinkHelper in m_aEventSinkHelpers) m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                }
                catch (System.Exception) { }
                finally {
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                }
            }
        }
    }

    internal sealed partial class _IDRMRequestEvents_EventProvider
    {
        event _IDRMRequestEvents_OnRequestProgressEventHandler _IDRMRequestEvents_Event.OnRequestProgress { add { add_OnRequestProgress(value); } remove { remove_OnRequestProgress(value); } }
        event _IDRMRequestEvents_OnRequestCompleteEventHandler _IDRMRequestEvents_Event.OnRequestComplete { add { add_OnRequestComplete(value); } remove { remove_OnRequestComplete(value); } }

        // Called by Dispose: unadvises every sink and releases the connection point.
        private void Finalize() {
            lock (this) {
                try {
                    if (m_ConnectionPoint == null) return;
                    foreach (_IDRMRequestEvents_SinkHelper sinkHelper in m_aEventSinkHelpers) m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                }
                catch (System.Exception) { }
                finally {
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                }
            }
        }
    }

    internal sealed partial class _ILibraryEvents_EventProvider
    {
        event _ILibraryEvents_OnBookAddedEventHandler _ILibraryEvents_Event.OnBookAdded { add { add_OnBookAdded(value); } remove { remove_OnBookAdded(value); } }
        event _ILibraryEvents_OnBookRemovedEventHandler _ILibraryEvents_Event.OnBookRemoved { add { add_OnBookRemoved(value); } remove { remove_OnBookRemoved(value); } }
        event _ILibraryEvents_OnProgressLoadingEventHandler _ILibraryEvents_Event.OnProgressLoading { add { add_OnProgressLoading(value); } remove { remove_OnProgressLoading(value); } }

        // Called by Dispose: unadvises every sink and releases the connection point.
        private void Finalize() {
            lock (this) {
                try {
                    if (m_ConnectionPoint == null) return;
                    foreach (_ILibraryEvents_SinkHelper sinkHelper in m_aEventSinkHelpers) m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                }
                catch (System.Exception) { }
                finally {
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                }
            }
        }
    }

    internal sealed partial class _IRendererEvents_EventProvider
    {
        event _IRendererEvents_OnScreenChangedEventHandler _IRendererEvents_Event.OnScreenChanged { add { add_OnScreenChanged(value); } remove { remove_OnScreenChanged(value); } }
        event _IRendererEvents_OnScrollChangedEventHandler _IRendererEvents_Event.OnScrollChanged { add { add_OnScrollChanged(value); } remove { remove_OnScrollChanged(value); } }
        event _IRendererEvents_OnPageChangedEventHandler _IRendererEvents_Event.OnPageChanged { add { add_OnPageChanged(value); } remove { remove_OnPageChanged(value); } }
        event _IRendererEvents_OnFitChangedEventHandler _IRendererEvents_Event.OnFitChanged { add { add_OnFitChanged(value); } remove { remove_OnFitChanged(value); } }
        event _IRendererEvents_OnLinkRequestedEventHandler _IRendererEvents_Event.OnLinkRequested { add { add_OnLinkRequested(value); } remove { remove_OnLinkRequested(value); } }
        event _IRendererEvents_OnSelectionChangedEventHandler _IRendererEvents_Event.OnSelectionChanged { add { add_OnSelectionChanged(value); } remove { remove_OnSelectionChanged(value); } }

        // Called by Dispose: unadvises every sink and releases the connection point.
        private void Finalize() {
            lock (this) {
                try {
                    if (m_ConnectionPoint == null) return;
                    foreach (_IRendererEvents_SinkHelper sinkHelper in m_aEventSinkHelpers) m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                }
                catch (System.Exception) { }
                finally {
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                }
            }
        }
    }

    internal sealed partial class _ISearcherEvents_EventProvider
    {
        event _ISearcherEvents_OnReportSearchProgressEventHandler _ISearcherEvents_Event.OnReportSearchProgress { add { add_OnReportSearchProgress(value); } remove { remove_OnReportSearchProgress(value); } }

        // Called by Dispose: unadvises every sink and releases the connection point.
        private void Finalize() {
            lock (this) {
                try {
                    if (m_ConnectionPoint == null) return;
                    foreach (_ISearcherEvents_SinkHelper sinkHelper in m_aEventSinkHelpers) m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                }
                catch (System.Exception) { }
                finally {
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                }
            }
        }
    }
}
