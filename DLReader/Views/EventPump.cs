/*
 * Runs a nested dispatcher loop until queued work of higher than Background priority has been
 * processed.
 */
using System.Windows.Threading;

namespace DLReader.Views
{
    public class EventPump
    {
        public static void DoEvents()
        {
            var frame = new DispatcherFrame();
            // ExitFrame is queued at Background priority, behind input and rendering, and ends the
            // loop that PushFrame starts.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ExitFrame), frame);
            Dispatcher.PushFrame(frame);
        }

        private static object ExitFrame(object frame)
        {
            ((DispatcherFrame) frame).Continue = false;

            return null;
        }
    }
}
