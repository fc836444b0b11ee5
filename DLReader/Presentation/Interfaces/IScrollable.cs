namespace DLReader.Presentation.Interfaces
{
    /// <summary>
    /// Scroll control interface.
    /// </summary>
    public interface IScrollable
    {
        /// <summary>
        /// Whether scroll control is enabled.
        /// </summary>
        bool Enabled { set; }
        /// <summary>
        /// Sets initial scroll settings.
        /// </summary>
        /// <param name="min">Minimum value.</param>
        /// <param name="max">Maximum value.</param>
        /// <param name="value">Initial position.</param>
        /// <param name="extent">Scrollbar information; can be 0, 0.25, 0.5, 0.75 or 1.</param>
        void SetScroll(double min, double max, double value, double extent);
        /// <summary>
        /// Whether scrollbar tracking is in progress.
        /// </summary>
        bool InProgress { get; }
    }
}
