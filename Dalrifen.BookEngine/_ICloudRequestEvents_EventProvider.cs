/*
 * Connects managed handlers for two COM events, OnRequestProgress and OnRequestComplete, to a COM
 * object through one connection point. The constructor stores the object as a connection point
 * container, and Init finds the connection point only when the first handler is added. Each add
 * advises a new sink helper, records the cookie and the handler on it, and keeps it in a list
 * shared by both events. Each remove unadvises one matching helper and releases the connection
 * point when the list held only that one.
 */
namespace Dalrifen.BookEngine {
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    using System.Collections;
    using Dalrifen.BookEngine;
    
    
    internal sealed partial class _ICloudRequestEvents_EventProvider : _ICloudRequestEvents_Event, IDisposable {
        
        private IConnectionPointContainer m_ConnectionPointContainer;
        
        /// <summary>
        /// Shared by both events; its count, not the count per event, decides when the connection
        /// point is released.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        
        private IConnectionPoint m_ConnectionPoint;
        
        private void Init() {
            Guid tmpIID = new Guid(new byte[] {
                        86,
                        58,
                        127,
                        227,
                        135,
                        178,
                        233,
                        73,
                        165,
                        106,
                        124,
                        101,
                        218,
                        24,
                        217,
                        31});
            // Called from the add methods only while m_ConnectionPoint is null and the lock is
            // held, and it replaces the list with a new empty one.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref tmpIID, out this.m_ConnectionPoint);
            this.m_aEventSinkHelpers = new ArrayList();
        }
        
        public void add_OnRequestProgress(_ICloudRequestEvents_OnRequestProgressEventHandler eventHandler) {
            lock(this) {
                // The first add of either event pays for the lookup; later adds reuse the
                // connection point.
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _ICloudRequestEvents_SinkHelper tmpSinkHelper = new _ICloudRequestEvents_SinkHelper();
                int tmpCookie;
                // The cookie returned here is the only key Unadvise accepts, which is why it is
                // kept on the helper rather than thrown away.
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);
                tmpSinkHelper.m_dwCookie = tmpCookie;
                tmpSinkHelper.m_OnRequestProgressDelegate = eventHandler;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }
        
        public void remove_OnRequestProgress(_ICloudRequestEvents_OnRequestProgressEventHandler eventHandler) {
            lock(this) {
                // A remove before any add, or after the last helper is gone, finds a null list and
                // returns without effect.
                if ((this.m_aEventSinkHelpers != null)) {
                    int tmpIndex = 0;
                    int tmpCount = this.m_aEventSinkHelpers.Count;
                    while ((tmpIndex < tmpCount)) {
                        _ICloudRequestEvents_SinkHelper tmpSinkHelper = ((_ICloudRequestEvents_SinkHelper)(this.m_aEventSinkHelpers[tmpIndex]));
                        if (((tmpSinkHelper.m_OnRequestProgressDelegate != null) 
                                    && tmpSinkHelper.m_OnRequestProgressDelegate.Equals(eventHandler))) {
                            this.m_aEventSinkHelpers.RemoveAt(tmpIndex);
                            this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // Example: one OnRequestProgress helper and one OnRequestComplete
                            // helper give tmpCount 2; removing the progress handler breaks here
                            // and the complete handler stays connected.
                            if ((tmpCount > 1)) {
                                break;
                            }
                            // With the list emptied, the connection point is released and both
                            // fields cleared, so a later add of either event runs Init and builds
                            // a new list.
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
        
        public void add_OnRequestComplete(_ICloudRequestEvents_OnRequestCompleteEventHandler eventHandler) {
            lock(this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _ICloudRequestEvents_SinkHelper tmpSinkHelper = new _ICloudRequestEvents_SinkHelper();
                int tmpCookie;
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);
                tmpSinkHelper.m_dwCookie = tmpCookie;
                tmpSinkHelper.m_OnRequestCompleteDelegate = eventHandler;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }
        
        public void remove_OnRequestComplete(_ICloudRequestEvents_OnRequestCompleteEventHandler eventHandler) {
            lock(this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int tmpIndex = 0;
                    int tmpCount = this.m_aEventSinkHelpers.Count;
                    while ((tmpIndex < tmpCount)) {
                        _ICloudRequestEvents_SinkHelper tmpSinkHelper = ((_ICloudRequestEvents_SinkHelper)(this.m_aEventSinkHelpers[tmpIndex]));
                        // Only helpers whose OnRequestComplete field was set by
                        // add_OnRequestComplete can match; helpers for OnRequestProgress are
                        // passed over.
                        if (((tmpSinkHelper.m_OnRequestCompleteDelegate != null) 
                                    && tmpSinkHelper.m_OnRequestCompleteDelegate.Equals(eventHandler))) {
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
        
        /// <summary>
        /// Only stores the container; the cast throws InvalidCastException if the object does not
        /// expose IConnectionPointContainer.
        /// </summary>
        public _ICloudRequestEvents_EventProvider(object typedObjectToWrap) : 
                base() {
            this.m_ConnectionPointContainer = ((IConnectionPointContainer)(typedObjectToWrap));
        }
        
        public void Dispose() {
            // Finalize is called directly, then the garbage collector is told to skip finalizing
            // this object so the cleanup does not run twice.
            this.Finalize();
            System.GC.SuppressFinalize(this);
        }
    }
}
