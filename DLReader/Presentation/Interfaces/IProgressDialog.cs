namespace DLReader.Presentation.Interfaces
{
    /// <summary>
    /// Dialog with a progress bar.
    /// </summary>
    public interface IProgressDialog
    {
        /// <summary>
        /// Whether user canceled the operation.
        /// </summary>
        bool Canceled { get; }
        /// <summary>
        /// Show progress dialog.
        /// </summary>
        void Show();
        /// <summary>
        /// Updates the progress indicator.
        /// </summary>
        /// <param name="value">Progress value; from 0 to 100. Negative value makes the progress bar indefinite.</param>
        void Progress(int value = -1);
        /// <summary>
        /// Closes the dialog.
        /// </summary>
        void Close();
    }
}
