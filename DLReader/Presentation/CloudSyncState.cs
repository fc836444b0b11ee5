/*
 * Cloud sync states; Idle is 0, so it is the default.
 */
namespace DLReader.Presentation
{
    public enum CloudSyncState
    {
        Idle,
        InProgress,
        Error,
        ErrorNotActivated
    }
}
