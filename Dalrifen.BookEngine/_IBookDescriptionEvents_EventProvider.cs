/*
 * Connects managed handlers for the OnPropertiesChange event to a COM object through a connection
 * point. The constructor only stores the wrapped object as a connection point container. The first
 * add call runs Init to find the connection point, and each add advises a new sink helper and
 * keeps it in a list together with its cookie. Remove unadvises the matching helper and, when it
 * was the only one, releases the connection point so that a later add starts over.
 */
namespace Dalrifen.BookEngine {
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    using System.Collections;
    using Dalrifen.BookEngine;
    
    
    internal sealed partial class _IBookDescriptionEvents_EventProvider : _IBookDescriptionEvents_Event, IDisposable {
        
        /// <summary>
        /// Set once by the constructor and read only by Init, which can run more than once over the
        /// object's life.
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;
        
        /// <summary>
        /// Null until the first add; then holds one sink helper per add call, and is set back to
        /// null when the last helper is removed.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// Null before the first add and after the last remove; add treats null here as the sign
        /// that Init must run.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;
        
        private void Init() {
            Guid tmpIID = new Guid(new byte[] {
                        41,
                        60,
                        246,
                        2,
                        6,
                        96,
                        238,
                        70,
                        169,
                        3,
                        121,
                        237,
                        94,
                        6,
                        123,
                        215});
            // Init has no guard of its own; it relies on its callers checking m_ConnectionPoint
            // while holding the lock, and it replaces the list with a new empty one.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref tmpIID, out this.m_ConnectionPoint);
            this.m_aEventSinkHelpers = new ArrayList();
        }
        
        public void add_OnPropertiesChange(_IBookDescriptionEvents_OnPropertiesChangeEventHandler eventHandler) {
            lock(this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IBookDescriptionEvents_SinkHelper tmpSinkHelper = new _IBookDescriptionEvents_SinkHelper();
                int tmpCookie;
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);
                tmpSinkHelper.m_dwCookie = tmpCookie;
                tmpSinkHelper.m_OnPropertiesChangeDelegate = eventHandler;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }
        
        public void remove_OnPropertiesChange(_IBookDescriptionEvents_OnPropertiesChangeEventHandler eventHandler) {
            lock(this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int tmpIndex = 0;
                    int tmpCount = this.m_aEventSinkHelpers.Count;
                    while ((tmpIndex < tmpCount)) {
                        _IBookDescriptionEvents_SinkHelper tmpSinkHelper = ((_IBookDescriptionEvents_SinkHelper)(this.m_aEventSinkHelpers[tmpIndex]));
                        // Only the first helper whose delegate equals the handler is removed, so a
                        // handler added twice must be removed twice.
                        if (((tmpSinkHelper.m_OnPropertiesChangeDelegate != null) 
                                    && tmpSinkHelper.m_OnPropertiesChangeDelegate.Equals(eventHandler))) {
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
        
        public _IBookDescriptionEvents_EventProvider(object typedObjectToWrap) : 
                base() {
            this.m_ConnectionPointContainer = ((IConnectionPointContainer)(typedObjectToWrap));
        }
        
        public void Dispose() {
            this.Finalize();
            System.GC.SuppressFinalize(this);
        }
    }
}
