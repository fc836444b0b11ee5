using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Dalrifen.BookEngine
{
    // <summary>
    // Search service notification event - called periodically during search to report progress.
    // </summary>
    [ComVisible(false)]
    public delegate void _ISearcherEvents_OnReportSearchProgressEventHandler(int begin, int end, double progress);
}
