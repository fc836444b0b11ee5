/*
 * Connects .NET event subscriptions for two request events to a COM connection point. Each add
 * registers a new sink object through Advise and keeps it with its cookie, and each remove finds
 * the sink holding the given delegate and unregisters it. The connection point is looked up on the
 * first add and released when the last kept sink is removed, so m_ConnectionPoint and
 * m_aEventSinkHelpers are set or null together. Adds and removes lock the provider instance, so
 * they run one at a time.
 */
namespace Dalrifen.BookEngine {
  internal sealed partial class _IDRMRequestEvents_EventProvider : _IDRMRequestEvents_Event, System.IDisposable {
    private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
    /// <summary>
    /// Holds one sink per successful add, in add order. Each sink carries its Advise cookie and one
    /// delegate, which is how remove tells which event it serves.
    /// </summary>
    private System.Collections.ArrayList m_aEventSinkHelpers;
    private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
    private void Init() {
      // The connection point id comes from a fixed 16-byte array. If FindConnectionPoint throws,
      // the list is never created and both fields stay null, so the next add retries the lookup.
      System.Guid connectionPointId = new System.Guid(new byte[] { 53,254,98,47,190,120,198,70,
        189,164,204,155,234,207,20,106} );
      m_ConnectionPointContainer.FindConnectionPoint(ref connectionPointId,out m_ConnectionPoint);
      m_aEventSinkHelpers = new System.Collections.ArrayList();
    }
    public void add_OnRequestProgress(_IDRMRequestEvents_OnRequestProgressEventHandler handler) {
      {
        System.Threading.Monitor.Enter(this);
        try {
          if (m_ConnectionPoint==null) {
            Init();
          }
          _IDRMRequestEvents_SinkHelper sinkHelper = new _IDRMRequestEvents_SinkHelper();
          int cookie = 0;
          // Advise returns the cookie that Unadvise needs later. The sink is added to the list
          // only after Advise has returned without throwing.
          m_ConnectionPoint.Advise(sinkHelper,out cookie);
          sinkHelper.m_dwCookie=cookie;
          sinkHelper.m_OnRequestProgressDelegate=handler;
          m_aEventSinkHelpers.Add(sinkHelper);
        }
        finally {
          System.Threading.Monitor.Exit(this);
        }
      }
    }
    public void remove_OnRequestProgress(_IDRMRequestEvents_OnRequestProgressEventHandler handler) {
      {
        System.Threading.Monitor.Enter(this);
        try {
          if (m_aEventSinkHelpers!=null) {
            {
              int count = m_aEventSinkHelpers.Count;
              int index = 0;
              if (index<count) {
                do {
                  _IDRMRequestEvents_SinkHelper sinkHelper = (_IDRMRequestEvents_SinkHelper)m_aEventSinkHelpers[index];
                  // Only the first sink whose delegate equals the handler is removed, so a handler
                  // added twice needs two removes. Sinks serving the other event have a null field
                  // here and are skipped.
                  if (sinkHelper.m_OnRequestProgressDelegate!=null&&sinkHelper.m_OnRequestProgressDelegate.Equals(handler)) {
                    m_aEventSinkHelpers.RemoveAt(index);
                    m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    // count is the size before RemoveAt. With 3 sinks, removing index 1 leaves 2
                    // and keeps the connection point. With 1 sink, the list becomes empty and the
                    // code falls through to release it.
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
    public void add_OnRequestComplete(_IDRMRequestEvents_OnRequestCompleteEventHandler handler) {
      {
        System.Threading.Monitor.Enter(this);
        try {
          if (m_ConnectionPoint==null) {
            Init();
          }
          _IDRMRequestEvents_SinkHelper sinkHelper = new _IDRMRequestEvents_SinkHelper();
          int cookie = 0;
          m_ConnectionPoint.Advise(sinkHelper,out cookie);
          sinkHelper.m_dwCookie=cookie;
          sinkHelper.m_OnRequestCompleteDelegate=handler;
          m_aEventSinkHelpers.Add(sinkHelper);
        }
        finally {
          System.Threading.Monitor.Exit(this);
        }
      }
    }
    public void remove_OnRequestComplete(_IDRMRequestEvents_OnRequestCompleteEventHandler handler) {
      {
        System.Threading.Monitor.Enter(this);
        try {
          if (m_aEventSinkHelpers!=null) {
            {
              int count = m_aEventSinkHelpers.Count;
              int index = 0;
              if (index<count) {
                do {
                  _IDRMRequestEvents_SinkHelper sinkHelper = (_IDRMRequestEvents_SinkHelper)m_aEventSinkHelpers[index];
                  if (sinkHelper.m_OnRequestCompleteDelegate!=null&&sinkHelper.m_OnRequestCompleteDelegate.Equals(handler)) {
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
    public _IDRMRequestEvents_EventProvider (System.Object container) : base() {
      // The cast throws InvalidCastException if container does not implement
      // IConnectionPointContainer. No lookup happens until the first add.
      m_ConnectionPointContainer=(System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)container;
    }
    public void Dispose() {
      Finalize();
      System.GC.SuppressFinalize(this);
    }
  }
}
