namespace DLReader.Presentation.Interfaces
{
    /// <summary>
    /// Dialog to show the book properties.
    /// </summary>
    public interface IBookPropertiesDialog
    {
        /// <summary>
        /// Write-only fields; set each one before calling ShowDialog so the dialog shows the
        /// current values.
        /// </summary>
        string Title { set; }
        string Author { set; }
        string Description { set; }
        string Publisher { set; }
        string CreationDate { set; }
        string Language { set; }
        /// <summary>
        /// Null when the book has not been read yet, so the view must handle a missing date.
        /// </summary>
        System.Nullable<System.DateTime> LastReadDate { set; }
        string Format { set; }
        string Url { set; }
        /// <summary>
        /// Shows the book properties dialog.
        /// </summary>
        void ShowDialog();
    }
}
