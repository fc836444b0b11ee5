namespace DLReader.Presentation.Interfaces 
{
    /// <summary>
    /// Dialog titles for engine-specific models.
    /// </summary>
    public enum EngineDialogTitles
    {
        /// <summary>
        /// Selects which title an engine error dialog shows for the failing operation.
        /// </summary>
        BookOpen,
        Fulfillment,
        Activation,
        AccountJoining,
        BookError
    }
}
