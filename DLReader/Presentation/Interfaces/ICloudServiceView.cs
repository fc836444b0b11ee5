using System;

namespace DLReader.Presentation.Interfaces
{
    /// <summary>
    /// Cloud Service View can show information about the cloud service and the synchronization process.
    /// </summary>
    public interface ICloudServiceView
    {
        /// <summary>
        /// Cloud Service State.
        /// </summary>
        CloudSyncState SyncState { get; set; }
        /// <summary>
        /// Last Synchronization date and time.
        /// </summary>
        DateTime LastSyncDate { get; set; }
    }
}
