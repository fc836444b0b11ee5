/*
 * Connects .NET subscriptions for three library events to one COM connection point on the
 * container passed to the constructor. Each add creates a sink, registers it through Advise,
 * stores the returned cookie and the handler in it, and appends it to m_aEventSinkHelpers. Each
 * remove looks for the first sink holding an equal delegate of that event, unregisters it by
 * cookie and drops it. The connection point is found on the first add and released when removing
 * empties the list, after which a later add looks it up again. Every add and remove locks the
 * provider instance.
 */
namespace Dalrifen.BookEngine {
  internal sealed partial class _ILibraryEvents_EventProvider : _ILibraryEvents_Event, System.IDisposable {
    private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
    private System.Collections.ArrayList m_aEventSinkHelpers;
    /// <summary>
    /// Null until the first add and again after the last sink is removed. A null value here is the
    /// signal the add methods use to call Init.
    /// </summary>
    private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
    private void Init() {
      System.Guid connectionPointId = new System.Guid(new byte[] { 63,42,48,12,231,108,244,79,
        152,12,215,208,112,214,193,23} );
      // The list is created only after the lookup succeeds, so a throwing lookup leaves both
      // fields null for the next add.
      m_ConnectionPointContainer.FindConnectionPoint(ref connectionPointId,out m_ConnectionPoint);
      m_aEventSinkHelpers = new System.Collections.ArrayList();
    }
    public void add_OnBookAdded(_ILibraryEvents_OnBookAddedEventHandler handler) {
      {
        // Locking on this serializes every add and remove on the provider. The finally block
        // releases the lock even when Init or Advise throws.
        System.Threading.Monitor.Enter(this);
        try {
          if (m_ConnectionPoint==null) {
            Init();
          }
          _ILibraryEvents_SinkHelper sinkHelper = new _ILibraryEvents_SinkHelper();
          int cookie = 0;
          // Every add makes its own sink and its own Advise registration, even for a handler
          // already added, so the cookie is per sink.
          m_ConnectionPoint.Advise(sinkHelper,out cookie);
          sinkHelper.m_dwCookie=cookie;
          sinkHelper.m_OnBookAddedDelegate=handler;
          m_aEventSinkHelpers.Add(sinkHelper);
        }
        finally {
          System.Threading.Monitor.Exit(this);
        }
      }
    }
    public void remove_OnBookAdded(_ILibraryEvents_OnBookAddedEventHandler handler) {
      {
        System.Threading.Monitor.Enter(this);
        try {
          // Before any add, or after the last sink was removed, the list is null and removing does
          // nothing.
          if (m_aEventSinkHelpers!=null) {
            {
              int count = m_aEventSinkHelpers.Count;
              int index = 0;
              if (index<count) {
                do {
                  _ILibraryEvents_SinkHelper sinkHelper = (_ILibraryEvents_SinkHelper)m_aEventSinkHelpers[index];
                  // The null check matters because a sink created for another event leaves this
                  // delegate field null. Equals then compares the delegate targets and methods.
                  if (sinkHelper.m_OnBookAddedDelegate!=null&&sinkHelper.m_OnBookAddedDelegate.Equals(handler)) {
                    m_aEventSinkHelpers.RemoveAt(index);
                    m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    // count holds the size before RemoveAt, so a value above 1 means other sinks
                    // remain and the connection point must stay.
                    if (count > 1) {
                      break;
                    }
                    // ReleaseComObject drops the runtime reference to the connection point.
                    // Nulling both fields makes the next add call Init and build a new list.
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
    public void add_OnBookRemoved(_ILibraryEvents_OnBookRemovedEventHandler handler) {
      {
        System.Threading.Monitor.Enter(this);
        try {
          if (m_ConnectionPoint==null) {
            Init();
          }
          _ILibraryEvents_SinkHelper sinkHelper = new _ILibraryEvents_SinkHelper();
          int cookie = 0;
          m_ConnectionPoint.Advise(sinkHelper,out cookie);
          sinkHelper.m_dwCookie=cookie;
          // The sink holds only this delegate; the delegate fields for the other events stay null.
          sinkHelper.m_OnBookRemovedDelegate=handler;
          m_aEventSinkHelpers.Add(sinkHelper);
        }
        finally {
          System.Threading.Monitor.Exit(this);
        }
      }
    }
    public void remove_OnBookRemoved(_ILibraryEvents_OnBookRemovedEventHandler handler) {
      {
        System.Threading.Monitor.Enter(this);
        try {
          if (m_aEventSinkHelpers!=null) {
            {
              int count = m_aEventSinkHelpers.Count;
              int index = 0;
              if (index<count) {
                do {
                  _ILibraryEvents_SinkHelper sinkHelper = (_ILibraryEvents_SinkHelper)m_aEventSinkHelpers[index];
                  // An unmatched handler leaves the loop after checking every sink and changes
                  // nothing.
                  if (sinkHelper.m_OnBookRemovedDelegate!=null&&sinkHelper.m_OnBookRemovedDelegate.Equals(handler)) {
                    m_aEventSinkHelpers.RemoveAt(index);
                    m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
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
    public void add_OnProgressLoading(_ILibraryEvents_OnProgressLoadingEventHandler handler) {
      {
        System.Threading.Monitor.Enter(this);
        try {
          if (m_ConnectionPoint==null) {
            // Also reached after an earlier remove emptied the list, when the connection point
            // must be found again.
            Init();
          }
          _ILibraryEvents_SinkHelper sinkHelper = new _ILibraryEvents_SinkHelper();
          int cookie = 0;
          m_ConnectionPoint.Advise(sinkHelper,out cookie);
          sinkHelper.m_dwCookie=cookie;
          sinkHelper.m_OnProgressLoadingDelegate=handler;
          m_aEventSinkHelpers.Add(sinkHelper);
        }
        finally {
          System.Threading.Monitor.Exit(this);
        }
      }
    }
    public void remove_OnProgressLoading(_ILibraryEvents_OnProgressLoadingEventHandler handler) {
      {
        System.Threading.Monitor.Enter(this);
        try {
          if (m_aEventSinkHelpers!=null) {
            {
              int count = m_aEventSinkHelpers.Count;
              int index = 0;
              if (index<count) {
                do {
                  _ILibraryEvents_SinkHelper sinkHelper = (_ILibraryEvents_SinkHelper)m_aEventSinkHelpers[index];
                  // The loop stops at the first match, so the index never runs past the shrunken
                  // list.
                  if (sinkHelper.m_OnProgressLoadingDelegate!=null&&sinkHelper.m_OnProgressLoadingDelegate.Equals(handler)) {
                    m_aEventSinkHelpers.RemoveAt(index);
                    m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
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
    public _ILibraryEvents_EventProvider (System.Object container) : base() {
      // The container is only stored here. FindConnectionPoint is first called from Init during
      // the first add.
      m_ConnectionPointContainer=(System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)container;
    }
    public void Dispose() {
      // SuppressFinalize after the explicit Finalize call keeps the garbage collector from running
      // the finalizer for this object again.
      Finalize();
      System.GC.SuppressFinalize(this);
    }
  }
}
