// Stand-in for the IE browser's COM interop (SHDocVw, the "Microsoft Internet Controls" type
// library), which no package registry serves. It declares only what the program calls: the
// NewWindow3 event of the browser object that System.Windows.Forms.WebBrowser.ActiveXInstance
// returns (Views/WebStoreControl.cs). Shapes, GUIDs and the DISPID follow the IE type library, so
// on Windows the cast and the event subscription reach the real browser through its connection
// point, as the tlbimp-made interop does.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace SHDocVw
{
    public delegate void DWebBrowserEvents2_NewWindow3EventHandler(ref object ppDisp, ref bool Cancel, uint dwFlags, string bstrUrlContext, string bstrUrl);

    /// <summary>
    /// The browser's event dispinterface; only NewWindow3 is declared.
    /// </summary>
    [ComImport, Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface DWebBrowserEvents2
    {
        [DispId(273)]
        void NewWindow3([In, Out, MarshalAs(UnmanagedType.IDispatch)] ref object ppDisp, [In, Out] ref bool Cancel, [In] uint dwFlags, [In, MarshalAs(UnmanagedType.BStr)] string bstrUrlContext, [In, MarshalAs(UnmanagedType.BStr)] string bstrUrl);
    }

    [ComEventInterface(typeof(DWebBrowserEvents2), typeof(DWebBrowserEvents2_EventProvider)), ComVisible(false), TypeLibType(16)]
    public interface DWebBrowserEvents2_Event
    {
        event DWebBrowserEvents2_NewWindow3EventHandler NewWindow3;
    }

    /// <summary>
    /// The browser object (IWebBrowser2's IID); its own methods are not declared.
    /// </summary>
    [ComImport, Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E")]
    public interface WebBrowser : DWebBrowserEvents2_Event
    {
    }

    [ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class DWebBrowserEvents2_SinkHelper : DWebBrowserEvents2
    {
        public int m_dwCookie;
        public DWebBrowserEvents2_NewWindow3EventHandler m_NewWindow3Delegate;

        internal DWebBrowserEvents2_SinkHelper()
        {
        }

        public void NewWindow3(ref object ppDisp, ref bool Cancel, uint dwFlags, string bstrUrlContext, string bstrUrl)
        {
            if (m_NewWindow3Delegate != null)
                m_NewWindow3Delegate(ref ppDisp, ref Cancel, dwFlags, bstrUrlContext, bstrUrl);
        }
    }

    /// <summary>
    /// Made by the runtime for the browser object: each handler gets a sink advised on the
    /// DWebBrowserEvents2 connection point.
    /// </summary>
    internal sealed class DWebBrowserEvents2_EventProvider : DWebBrowserEvents2_Event
    {
        private readonly IConnectionPointContainer m_ConnectionPointContainer;
        private IConnectionPoint m_ConnectionPoint;
        private readonly List<DWebBrowserEvents2_SinkHelper> m_aEventSinkHelpers = new List<DWebBrowserEvents2_SinkHelper>();

        public DWebBrowserEvents2_EventProvider(object typedObjectToWrap)
        {
            m_ConnectionPointContainer = (IConnectionPointContainer)typedObjectToWrap;
        }

        public event DWebBrowserEvents2_NewWindow3EventHandler NewWindow3
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                    {
                        Guid iid = typeof(DWebBrowserEvents2).GUID;
                        m_ConnectionPointContainer.FindConnectionPoint(ref iid, out m_ConnectionPoint);
                    }
                    DWebBrowserEvents2_SinkHelper sinkHelper = new DWebBrowserEvents2_SinkHelper { m_NewWindow3Delegate = value };
                    m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
                    m_aEventSinkHelpers.Add(sinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    DWebBrowserEvents2_SinkHelper sinkHelper = m_aEventSinkHelpers.Find(s => s.m_NewWindow3Delegate == value);
                    if (sinkHelper == null)
                        return;
                    m_aEventSinkHelpers.Remove(sinkHelper);
                    m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                }
            }
        }
    }
}
