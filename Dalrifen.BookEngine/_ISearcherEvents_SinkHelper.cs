/*
 * Relays OnReportSearchProgress calls, with their begin, end and progress values unchanged, to
 * m_OnReportSearchProgressDelegate, skipping the call while that field is null.
 */
namespace Dalrifen.BookEngine {
using System.Runtime.InteropServices;

[ClassInterface(ClassInterfaceType.None)]
[TypeLibType(TypeLibTypeFlags.FHidden)]
public sealed class _ISearcherEvents_SinkHelper : _ISearcherEvents
{
    public int m_dwCookie;
    public _ISearcherEvents_OnReportSearchProgressEventHandler m_OnReportSearchProgressDelegate;

    /// <summary>
    /// Internal, so only code in this assembly can create the sink.
    /// </summary>
    internal _ISearcherEvents_SinkHelper()
    {
      m_dwCookie = 0;
      m_OnReportSearchProgressDelegate = null;
    }

    public void OnReportSearchProgress(int begin, int end, double progress)
    {
      if (m_OnReportSearchProgressDelegate != null)
        m_OnReportSearchProgressDelegate(begin, end, progress);
    }
}
}
