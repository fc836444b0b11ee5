/*
 * Connects managed handlers for six COM events to a COM object through one shared connection
 * point. Each add method runs under a lock on the provider: the first add runs Init, then each
 * call advises its own new sink helper, stores the returned cookie and the handler in that
 * helper's field for its event, and appends the helper to a single list shared by all six events.
 * Each remove method searches that list by its own event's field, unadvises the match, and
 * releases the connection point only when the list held exactly one helper.
 */
namespace Dalrifen.BookEngine {
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    using System.Collections;
    using Dalrifen.BookEngine;
    
    
    internal sealed partial class _IBookEvents_EventProvider : _IBookEvents_Event, IDisposable {
        
        /// <summary>
        /// Set once by the constructor and read only by Init, which runs again after a full
        /// teardown.
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;
        
        /// <summary>
        /// One list for all six events; each add here sets only its own event's delegate field on a
        /// new helper, and each remove matches on that one field alone.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// Null before the first subscription and after the last removal of any event; the add
        /// methods use null as the cue to run Init.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;
        
        private void Init() {
            Guid tmpIID = new Guid(new byte[] {
                        74,
                        208,
                        58,
                        184,
                        124,
                        60,
                        177,
                        68,
                        164,
                        140,
                        12,
                        73,
                        206,
                        106,
                        158,
                        170});
            // The same connection point serves all six events, so one lookup covers every add
            // method that follows it.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref tmpIID, out this.m_ConnectionPoint);
            this.m_aEventSinkHelpers = new ArrayList();
        }
        
        public void add_OnOpenReport(_IBookEvents_OnOpenReportEventHandler eventHandler) {
            lock(this) {
                // Lazy setup: the lookup happens on the first subscription to any of the six
                // events, or again after a removal released the connection point.
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IBookEvents_SinkHelper tmpSinkHelper = new _IBookEvents_SinkHelper();
                int tmpCookie;
                // Advise registers the helper with the COM object and returns the cookie that
                // Unadvise needs later; if Advise throws, nothing has been added to the list.
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);
                tmpSinkHelper.m_dwCookie = tmpCookie;
                tmpSinkHelper.m_OnOpenReportDelegate = eventHandler;
                // The helper joins the list only after Advise returned, so each listed helper
                // holds the cookie of its own advise call.
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }
        
        public void remove_OnOpenReport(_IBookEvents_OnOpenReportEventHandler eventHandler) {
            lock(this) {
                // Null before the first add and after the last helper was removed; in both cases
                // the call does nothing.
                if ((this.m_aEventSinkHelpers != null)) {
                    int tmpIndex = 0;
                    // The count is read once; the loop breaks right after any removal, so the
                    // shortened list is never indexed with this older count.
                    int tmpCount = this.m_aEventSinkHelpers.Count;
                    while ((tmpIndex < tmpCount)) {
                        _IBookEvents_SinkHelper tmpSinkHelper = ((_IBookEvents_SinkHelper)(this.m_aEventSinkHelpers[tmpIndex]));
                        if (((tmpSinkHelper.m_OnOpenReportDelegate != null) 
                                    && tmpSinkHelper.m_OnOpenReportDelegate.Equals(eventHandler))) {
                            this.m_aEventSinkHelpers.RemoveAt(tmpIndex);
                            this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // Example: with one OnOpenReport helper and one OnReportError helper,
                            // tmpCount is 2, so removing the OnOpenReport handler stops here and
                            // the connection point stays open for the other.
                            if ((tmpCount > 1)) {
                                break;
                            }
                            // Reached only when the list held one helper: the connection point is
                            // released and both fields are cleared, so the next add of any event
                            // runs Init again.
                            Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                            break;
                        }
                        tmpIndex = (tmpIndex + 1);
                    }
                }
            }
        }
        
        public void add_OnPasswordRequest(_IBookEvents_OnPasswordRequestEventHandler eventHandler) {
            lock(this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                // Adding the same handler twice creates two helpers, each advised separately with
                // its own cookie.
                _IBookEvents_SinkHelper tmpSinkHelper = new _IBookEvents_SinkHelper();
                int tmpCookie;
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);
                tmpSinkHelper.m_dwCookie = tmpCookie;
                tmpSinkHelper.m_OnPasswordRequestDelegate = eventHandler;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }
        
        public void remove_OnPasswordRequest(_IBookEvents_OnPasswordRequestEventHandler eventHandler) {
            lock(this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int tmpIndex = 0;
                    int tmpCount = this.m_aEventSinkHelpers.Count;
                    while ((tmpIndex < tmpCount)) {
                        _IBookEvents_SinkHelper tmpSinkHelper = ((_IBookEvents_SinkHelper)(this.m_aEventSinkHelpers[tmpIndex]));
                        if (((tmpSinkHelper.m_OnPasswordRequestDelegate != null) 
                                    && tmpSinkHelper.m_OnPasswordRequestDelegate.Equals(eventHandler))) {
                            this.m_aEventSinkHelpers.RemoveAt(tmpIndex);
                            this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if ((tmpCount > 1)) {
                                break;
                            }
                            Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                            break;
                        }
                        tmpIndex = (tmpIndex + 1);
                    }
                }
            }
        }

        public void add_OnProgressNotification(_IBookEvents_OnProgressNotificationEventHandler eventHandler) {
            lock(this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IBookEvents_SinkHelper tmpSinkHelper = new _IBookEvents_SinkHelper();
                int tmpCookie;
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);
                tmpSinkHelper.m_dwCookie = tmpCookie;
                tmpSinkHelper.m_OnProgressNotificationDelegate = eventHandler;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }
        
        public void remove_OnProgressNotification(_IBookEvents_OnProgressNotificationEventHandler eventHandler) {
            lock(this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int tmpIndex = 0;
                    int tmpCount = this.m_aEventSinkHelpers.Count;
                    while ((tmpIndex < tmpCount)) {
                        _IBookEvents_SinkHelper tmpSinkHelper = ((_IBookEvents_SinkHelper)(this.m_aEventSinkHelpers[tmpIndex]));
                        // A handler that is not found leaves the list and the connection point
                        // unchanged, and no exception is raised.
                        if (((tmpSinkHelper.m_OnProgressNotificationDelegate != null) 
                                    && tmpSinkHelper.m_OnProgressNotificationDelegate.Equals(eventHandler))) {
                            this.m_aEventSinkHelpers.RemoveAt(tmpIndex);
                            this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if ((tmpCount > 1)) {
                                break;
                            }
                            Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                            break;
                        }
                        tmpIndex = (tmpIndex + 1);
                    }
                }
            }
        }

        public void add_OnReportError(_IBookEvents_OnReportErrorEventHandler eventHandler) {
            lock(this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IBookEvents_SinkHelper tmpSinkHelper = new _IBookEvents_SinkHelper();
                int tmpCookie;
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);
                tmpSinkHelper.m_dwCookie = tmpCookie;
                tmpSinkHelper.m_OnReportErrorDelegate = eventHandler;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }
        
        public void remove_OnReportError(_IBookEvents_OnReportErrorEventHandler eventHandler) {
            lock(this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int tmpIndex = 0;
                    int tmpCount = this.m_aEventSinkHelpers.Count;
                    while ((tmpIndex < tmpCount)) {
                        _IBookEvents_SinkHelper tmpSinkHelper = ((_IBookEvents_SinkHelper)(this.m_aEventSinkHelpers[tmpIndex]));
                        if (((tmpSinkHelper.m_OnReportErrorDelegate != null) 
                                    && tmpSinkHelper.m_OnReportErrorDelegate.Equals(eventHandler))) {
                            this.m_aEventSinkHelpers.RemoveAt(tmpIndex);
                            this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // This test uses the count from before RemoveAt: a count of 1 means
                            // the list is now empty.
                            if ((tmpCount > 1)) {
                                break;
                            }
                            Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                            break;
                        }
                        tmpIndex = (tmpIndex + 1);
                    }
                }
            }
        }
        
        public void add_OnBookmarkAdded(_IBookEvents_OnBookmarkAddedEventHandler eventHandler) {
            lock(this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IBookEvents_SinkHelper tmpSinkHelper = new _IBookEvents_SinkHelper();
                int tmpCookie;
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);
                tmpSinkHelper.m_dwCookie = tmpCookie;
                tmpSinkHelper.m_OnBookmarkAddedDelegate = eventHandler;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }
        
        public void remove_OnBookmarkAdded(_IBookEvents_OnBookmarkAddedEventHandler eventHandler) {
            lock(this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int tmpIndex = 0;
                    int tmpCount = this.m_aEventSinkHelpers.Count;
                    while ((tmpIndex < tmpCount)) {
                        _IBookEvents_SinkHelper tmpSinkHelper = ((_IBookEvents_SinkHelper)(this.m_aEventSinkHelpers[tmpIndex]));
                        if (((tmpSinkHelper.m_OnBookmarkAddedDelegate != null) 
                                    && tmpSinkHelper.m_OnBookmarkAddedDelegate.Equals(eventHandler))) {
                            this.m_aEventSinkHelpers.RemoveAt(tmpIndex);
                            this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // Example: a single OnBookmarkAdded helper gives tmpCount 1, so after
                            // Unadvise the code falls through to release the connection point.
                            if ((tmpCount > 1)) {
                                break;
                            }
                            Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                            break;
                        }
                        tmpIndex = (tmpIndex + 1);
                    }
                }
            }
        }

        public void add_OnBookmarkRemoving(_IBookEvents_OnBookmarkRemovingEventHandler eventHandler) {
            lock(this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IBookEvents_SinkHelper tmpSinkHelper = new _IBookEvents_SinkHelper();
                int tmpCookie;
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);
                tmpSinkHelper.m_dwCookie = tmpCookie;
                tmpSinkHelper.m_OnBookmarkRemovingDelegate = eventHandler;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }
        
        public void remove_OnBookmarkRemoving(_IBookEvents_OnBookmarkRemovingEventHandler eventHandler) {
            lock(this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int tmpIndex = 0;
                    int tmpCount = this.m_aEventSinkHelpers.Count;
                    while ((tmpIndex < tmpCount)) {
                        _IBookEvents_SinkHelper tmpSinkHelper = ((_IBookEvents_SinkHelper)(this.m_aEventSinkHelpers[tmpIndex]));
                        if (((tmpSinkHelper.m_OnBookmarkRemovingDelegate != null) 
                                    && tmpSinkHelper.m_OnBookmarkRemovingDelegate.Equals(eventHandler))) {
                            this.m_aEventSinkHelpers.RemoveAt(tmpIndex);
                            this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // The teardown depends on the size of the shared list, not on how many
                            // helpers belong to this event.
                            if ((tmpCount > 1)) {
                                break;
                            }
                            Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                            break;
                        }
                        tmpIndex = (tmpIndex + 1);
                    }
                }
            }
        }
        
        /// <summary>
        /// The cast throws InvalidCastException if the wrapped object does not expose
        /// IConnectionPointContainer; no connection point is looked up here.
        /// </summary>
        public _IBookEvents_EventProvider(object typedObjectToWrap) : 
                base() {
            this.m_ConnectionPointContainer = ((IConnectionPointContainer)(typedObjectToWrap));
        }
        
        public void Dispose() {
            // Finalize is called directly and then the garbage collector is told not to finalize
            // this object, so that cleanup is not repeated at collection.
            this.Finalize();
            System.GC.SuppressFinalize(this);
        }
    }
}
