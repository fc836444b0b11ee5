/*
 * Connects .NET subscriptions for six renderer events to one COM connection point found on the
 * container given to the constructor. An add creates a sink for a single event, registers it with
 * Advise, stores the cookie and handler in it, and keeps it in m_aEventSinkHelpers. A remove scans
 * that list for the first sink of the same event holding an equal delegate, drops it and calls
 * Unadvise with its cookie. The connection point is looked up on the first add and released when
 * removing the only remaining sink. m_ConnectionPoint and m_aEventSinkHelpers are set and cleared
 * together. All adds and removes lock the provider instance, so they never interleave.
 */
namespace Dalrifen.BookEngine {
  internal sealed partial class _IRendererEvents_EventProvider : _IRendererEvents_Event, System.IDisposable {
    private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
    /// <summary>
    /// One entry per live registration, shared by all six events. Each entry has exactly one
    /// non-null delegate field, which names the event it serves.
    /// </summary>
    private System.Collections.ArrayList m_aEventSinkHelpers;
    private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
    private void Init() {
      // The id is built from a fixed 16-byte array. The list is assigned after the lookup, so a
      // failed lookup leaves both fields null.
      System.Guid connectionPointId = new System.Guid(new byte[] { 77,108,95,141,55,208,11,68,140,254,129,4,6,
        96,167,3} );
      m_ConnectionPointContainer.FindConnectionPoint(ref connectionPointId,out m_ConnectionPoint);
      m_aEventSinkHelpers = new System.Collections.ArrayList();
    }
    public void add_OnScreenChanged(_IRendererEvents_OnScreenChangedEventHandler handler) {
      {
        // The lock covers the lazy Init too, so two threads adding at once cannot both look up the
        // connection point.
        System.Threading.Monitor.Enter(this);
        try {
          // Null both before the first add and after a remove emptied the list; either way a new
          // connection point and list are obtained.
          if (m_ConnectionPoint==null) {
            Init();
          }
          _IRendererEvents_SinkHelper sinkHelper = new _IRendererEvents_SinkHelper();
          int cookie = 0;
          // The cookie returned by Advise is the only key Unadvise accepts, so it is stored in the
          // sink that it identifies.
          m_ConnectionPoint.Advise(sinkHelper,out cookie);
          sinkHelper.m_dwCookie=cookie;
          // Only this event's field is set; the sink's other five delegate fields stay null.
          sinkHelper.m_OnScreenChangedDelegate=handler;
          m_aEventSinkHelpers.Add(sinkHelper);
        }
        finally {
          System.Threading.Monitor.Exit(this);
        }
      }
    }
    public void remove_OnScreenChanged(_IRendererEvents_OnScreenChangedEventHandler handler) {
      {
        System.Threading.Monitor.Enter(this);
        try {
          // A null list means nothing is registered, so removing is a no-op rather than a failure.
          if (m_aEventSinkHelpers!=null) {
            {
              int count = m_aEventSinkHelpers.Count;
              int index = 0;
              if (index<count) {
                do {
                  _IRendererEvents_SinkHelper sinkHelper = (_IRendererEvents_SinkHelper)m_aEventSinkHelpers[index];
                  // The null test skips sinks made for the other five events before Equals is
                  // called. Equals matches a delegate with the same target and method, not only
                  // the same instance.
                  if (sinkHelper.m_OnScreenChangedDelegate!=null&&sinkHelper.m_OnScreenChangedDelegate.Equals(handler)) {
                    m_aEventSinkHelpers.RemoveAt(index);
                    m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    // count is the size before RemoveAt. Example: 4 sinks, match at index 2,
                    // leaves 3 and breaks with the connection point kept.
                    if (count > 1) {
                      break;
                    }
                    // Reached only when the removed sink was the last one. Releasing the
                    // connection point and nulling both fields returns the provider to its state
                    // before the first add.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                    break;
                  }
                  index++;
                } while(index<count);
              }
            }
          }
        }
        finally {
          System.Threading.Monitor.Exit(this);
        }
      }
    }
    public void add_OnScrollChanged(_IRendererEvents_OnScrollChangedEventHandler handler) {
      {
        System.Threading.Monitor.Enter(this);
        try {
          // The check uses m_ConnectionPoint while removes check m_aEventSinkHelpers; both are
          // nulled together, so the two tests agree.
          if (m_ConnectionPoint==null) {
            Init();
          }
          _IRendererEvents_SinkHelper sinkHelper = new _IRendererEvents_SinkHelper();
          int cookie = 0;
          m_ConnectionPoint.Advise(sinkHelper,out cookie);
          sinkHelper.m_dwCookie=cookie;
          // Adding the same scroll handler twice yields two sinks with different cookies, and both
          // stay registered until removed.
          sinkHelper.m_OnScrollChangedDelegate=handler;
          m_aEventSinkHelpers.Add(sinkHelper);
        }
        finally {
          System.Threading.Monitor.Exit(this);
        }
      }
    }
    public void remove_OnScrollChanged(_IRendererEvents_OnScrollChangedEventHandler handler) {
      {
        System.Threading.Monitor.Enter(this);
        try {
          // Removes take the same lock as adds, so the list cannot change during the scan.
          if (m_aEventSinkHelpers!=null) {
            {
              int count = m_aEventSinkHelpers.Count;
              int index = 0;
              if (index<count) {
                do {
                  _IRendererEvents_SinkHelper sinkHelper = (_IRendererEvents_SinkHelper)m_aEventSinkHelpers[index];
                  // Only the first matching sink goes, so each remove undoes one earlier add.
                  if (sinkHelper.m_OnScrollChangedDelegate!=null&&sinkHelper.m_OnScrollChangedDelegate.Equals(handler)) {
                    m_aEventSinkHelpers.RemoveAt(index);
                    m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    // Breaking right after RemoveAt keeps the index from running past the shrunken
                    // list.
                    if (count > 1) {
                      break;
                    }
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                    break;
                  }
                  index++;
                } while(index<count);
              }
            }
          }
        }
        finally {
          System.Threading.Monitor.Exit(this);
        }
      }
    }
    public void add_OnPageChanged(_IRendererEvents_OnPageChangedEventHandler handler) {
      {
        System.Threading.Monitor.Enter(this);
        try {
          // Also reached when a page handler is added after every earlier handler was removed.
          if (m_ConnectionPoint==null) {
            Init();
          }
          _IRendererEvents_SinkHelper sinkHelper = new _IRendererEvents_SinkHelper();
          int cookie = 0;
          m_ConnectionPoint.Advise(sinkHelper,out cookie);
          sinkHelper.m_dwCookie=cookie;
          // The sink is registered before this field is set; the list entry is added last.
          sinkHelper.m_OnPageChangedDelegate=handler;
          m_aEventSinkHelpers.Add(sinkHelper);
        }
        finally {
          System.Threading.Monitor.Exit(this);
        }
      }
    }
    public void remove_OnPageChanged(_IRendererEvents_OnPageChangedEventHandler handler) {
      {
        System.Threading.Monitor.Enter(this);
        try {
          if (m_aEventSinkHelpers!=null) {
            {
              int count = m_aEventSinkHelpers.Count;
              int index = 0;
              if (index<count) {
                do {
                  _IRendererEvents_SinkHelper sinkHelper = (_IRendererEvents_SinkHelper)m_aEventSinkHelpers[index];
                  // The scan stops at count, taken before the loop, and no entry is removed
                  // without an immediate break.
                  if (sinkHelper.m_OnPageChangedDelegate!=null&&sinkHelper.m_OnPageChangedDelegate.Equals(handler)) {
                    m_aEventSinkHelpers.RemoveAt(index);
                    m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    // With one sink, count is 1, the list is now empty, and control falls through
                    // to the release below.
                    if (count > 1) {
                      break;
                    }
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                    break;
                  }
                  index++;
                } while(index<count);
              }
            }
          }
        }
        finally {
          System.Threading.Monitor.Exit(this);
        }
      }
    }
    public void add_OnFitChanged(_IRendererEvents_OnFitChangedEventHandler handler) {
      {
        System.Threading.Monitor.Enter(this);
        try {
          if (m_ConnectionPoint==null) {
            // Init runs under the lock, so the lookup and list creation finish before another add
            // can read either field.
            Init();
          }
          _IRendererEvents_SinkHelper sinkHelper = new _IRendererEvents_SinkHelper();
          int cookie = 0;
          m_ConnectionPoint.Advise(sinkHelper,out cookie);
          sinkHelper.m_dwCookie=cookie;
          // The fit handler is kept only in this sink, so removing it later needs an equal
          // delegate.
          sinkHelper.m_OnFitChangedDelegate=handler;
          m_aEventSinkHelpers.Add(sinkHelper);
        }
        finally {
          System.Threading.Monitor.Exit(this);
        }
      }
    }
    public void remove_OnFitChanged(_IRendererEvents_OnFitChangedEventHandler handler) {
      {
        System.Threading.Monitor.Enter(this);
        try {
          if (m_aEventSinkHelpers!=null) {
            {
              int count = m_aEventSinkHelpers.Count;
              int index = 0;
              if (index<count) {
                do {
                  _IRendererEvents_SinkHelper sinkHelper = (_IRendererEvents_SinkHelper)m_aEventSinkHelpers[index];
                  // Sinks for other events have a null fit field and are passed over without a
                  // comparison.
                  if (sinkHelper.m_OnFitChangedDelegate!=null&&sinkHelper.m_OnFitChangedDelegate.Equals(handler)) {
                    m_aEventSinkHelpers.RemoveAt(index);
                    m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    if (count > 1) {
                      // Other sinks remain, so the connection point they share stays in place.
                      break;
                    }
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                    break;
                  }
                  index++;
                } while(index<count);
              }
            }
          }
        }
        finally {
          System.Threading.Monitor.Exit(this);
        }
      }
    }
    public void add_OnLinkRequested(_IRendererEvents_OnLinkRequestedEventHandler handler) {
      {
        System.Threading.Monitor.Enter(this);
        try {
          if (m_ConnectionPoint==null) {
            // The link event shares the same connection point and list as the other five events.
            Init();
          }
          _IRendererEvents_SinkHelper sinkHelper = new _IRendererEvents_SinkHelper();
          int cookie = 0;
          m_ConnectionPoint.Advise(sinkHelper,out cookie);
          sinkHelper.m_dwCookie=cookie;
          // A handler for this event never matches a remove for any other event, since only this
          // field is set.
          sinkHelper.m_OnLinkRequestedDelegate=handler;
          m_aEventSinkHelpers.Add(sinkHelper);
        }
        finally {
          System.Threading.Monitor.Exit(this);
        }
      }
    }
    public void remove_OnLinkRequested(_IRendererEvents_OnLinkRequestedEventHandler handler) {
      {
        System.Threading.Monitor.Enter(this);
        try {
          if (m_aEventSinkHelpers!=null) {
            {
              int count = m_aEventSinkHelpers.Count;
              int index = 0;
              if (index<count) {
                do {
                  _IRendererEvents_SinkHelper sinkHelper = (_IRendererEvents_SinkHelper)m_aEventSinkHelpers[index];
                  // If no sink matches, the loop ends at count with the list and connection point
                  // unchanged.
                  if (sinkHelper.m_OnLinkRequestedDelegate!=null&&sinkHelper.m_OnLinkRequestedDelegate.Equals(handler)) {
                    m_aEventSinkHelpers.RemoveAt(index);
                    m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    // More than one sink existed before removal, so the connection point is kept
                    // for the rest.
                    if (count > 1) {
                      break;
                    }
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                    break;
                  }
                  index++;
                } while(index<count);
              }
            }
          }
        }
        finally {
          System.Threading.Monitor.Exit(this);
        }
      }
    }
    public void add_OnSelectionChanged(_IRendererEvents_OnSelectionChangedEventHandler handler) {
      {
        System.Threading.Monitor.Enter(this);
        try {
          if (m_ConnectionPoint==null) {
            // The last of the six add paths; it looks up the connection point exactly as the
            // others do.
            Init();
          }
          _IRendererEvents_SinkHelper sinkHelper = new _IRendererEvents_SinkHelper();
          int cookie = 0;
          m_ConnectionPoint.Advise(sinkHelper,out cookie);
          sinkHelper.m_dwCookie=cookie;
          // Stored after Advise succeeds; a throwing Advise leaves the list unchanged, and the
          // finally block still releases the lock.
          sinkHelper.m_OnSelectionChangedDelegate=handler;
          m_aEventSinkHelpers.Add(sinkHelper);
        }
        finally {
          System.Threading.Monitor.Exit(this);
        }
      }
    }
    public void remove_OnSelectionChanged(_IRendererEvents_OnSelectionChangedEventHandler handler) {
      {
        System.Threading.Monitor.Enter(this);
        try {
          // Skipped when the list is null, such as a remove before any add on this provider.
          if (m_aEventSinkHelpers!=null) {
            {
              int count = m_aEventSinkHelpers.Count;
              int index = 0;
              if (index<count) {
                do {
                  _IRendererEvents_SinkHelper sinkHelper = (_IRendererEvents_SinkHelper)m_aEventSinkHelpers[index];
                  // The match test is the same as for the other events, using the selection
                  // delegate field.
                  if (sinkHelper.m_OnSelectionChangedDelegate!=null&&sinkHelper.m_OnSelectionChangedDelegate.Equals(handler)) {
                    m_aEventSinkHelpers.RemoveAt(index);
                    m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    // Breaking here keeps the shared connection point for the other events' sinks.
                    if (count > 1) {
                      break;
                    }
                    // The last sink for any event was removed, so the connection point can be
                    // released whichever event this was.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                    break;
                  }
                  index++;
                } while(index<count);
              }
            }
          }
        }
        finally {
          System.Threading.Monitor.Exit(this);
        }
      }
    }
    public _IRendererEvents_EventProvider (System.Object container) : base() {
      // A container that does not implement IConnectionPointContainer fails this cast at
      // construction, before any event is used.
      m_ConnectionPointContainer=(System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)container;
    }
    public void Dispose() {
      // SuppressFinalize after the explicit Finalize call stops the garbage collector from running
      // the finalizer again later.
      Finalize();
      System.GC.SuppressFinalize(this);
    }
  }
}
