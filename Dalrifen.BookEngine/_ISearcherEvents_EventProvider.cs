/*
 * Connects managed handlers for the single OnReportSearchProgress COM event to a COM object
 * through a connection point. The constructor only stores the connection point container; the
 * first add runs Init, and each add advises its own sink helper and lists it with its cookie.
 * Remove unadvises the first matching helper and, if it was the only one, releases the connection
 * point so that the next add sets it up again.
 */
namespace Dalrifen.BookEngine {
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    using System.Collections;
    using Dalrifen.BookEngine;
    
    
    internal sealed partial class _ISearcherEvents_EventProvider : _ISearcherEvents_Event, IDisposable {
        
        private IConnectionPointContainer m_ConnectionPointContainer;
        
        private ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// Null before the first add and after the last remove; add checks it under the lock to
        /// decide whether Init must run.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;
        
        private void Init() {
            Guid tmpIID = new Guid(new byte[] {
                        81,
                        202,
                        187,
                        235,
                        127,
                        6,
                        9,
                        75,
                        150,
                        255,
                        10,
                        112,
                        196,
                        208,
                        118,
                        71});
            // Init replaces the helper list with a new empty one each time it runs, which happens
            // only while no helpers remain.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref tmpIID, out this.m_ConnectionPoint);
            this.m_aEventSinkHelpers = new ArrayList();
        }
        
        public void add_OnReportSearchProgress(_ISearcherEvents_OnReportSearchProgressEventHandler eventHandler) {
            lock(this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _ISearcherEvents_SinkHelper tmpSinkHelper = new _ISearcherEvents_SinkHelper();
                int tmpCookie;
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);
                tmpSinkHelper.m_dwCookie = tmpCookie;
                tmpSinkHelper.m_OnReportSearchProgressDelegate = eventHandler;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }
        
        public void remove_OnReportSearchProgress(_ISearcherEvents_OnReportSearchProgressEventHandler eventHandler) {
            lock(this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int tmpIndex = 0;
                    int tmpCount = this.m_aEventSinkHelpers.Count;
                    while ((tmpIndex < tmpCount)) {
                        _ISearcherEvents_SinkHelper tmpSinkHelper = ((_ISearcherEvents_SinkHelper)(this.m_aEventSinkHelpers[tmpIndex]));
                        // Delegate equality compares target and method, and only the first match
                        // is removed on each call.
                        if (((tmpSinkHelper.m_OnReportSearchProgressDelegate != null) 
                                    && tmpSinkHelper.m_OnReportSearchProgressDelegate.Equals(eventHandler))) {
                            this.m_aEventSinkHelpers.RemoveAt(tmpIndex);
                            this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if ((tmpCount > 1)) {
                                break;
                            }
                            // Reached only when the list held one helper, so after this the
                            // provider is back in its state from before the first add.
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
        /// No connection point is looked up here; that waits for the first add.
        /// </summary>
        public _ISearcherEvents_EventProvider(object typedObjectToWrap) : 
                base() {
            this.m_ConnectionPointContainer = ((IConnectionPointContainer)(typedObjectToWrap));
        }
        
        public void Dispose() {
            this.Finalize();
            System.GC.SuppressFinalize(this);
        }
    }
}
