using System;
using System.Drawing;
using System.Security;
using Dalrifen.BookEngine;

namespace DLReader.Presentation.Interfaces
{
    /// <summary>
    /// Dialog factories.
    /// </summary>
    public interface IDialogs
    {
        /// <summary>
        /// Opens a dialog with a message of the specified type.
        /// </summary>
        /// <param name="type">Type of the message to display.</param>
        Nullable<bool> MessageDialog(MessageDialogs type);
        /// <summary>
        /// Opens a dialog with an error text defined by the engine error. In case of warning flag it sets as orange warning, otherwise as red error.
        /// </summary>
        /// <param name="title">Title of the dialog.</param>
        /// <param name="error">Error that was encountered during processing.</param>
        /// <param name="warning">Sets the warning flag.</param>
        void EngineErrorDialog(EngineDialogTitles title, Errors error, bool warning = false);
        /// <summary>
        /// Opens a dialog to select files.
        /// </summary>
        /// <returns>Absolute paths to the opened files</returns>
        string[] OpenFile();
        /// <summary>
        /// Opens a dialog to enter a password.
        /// </summary>
        /// <returns>A user password.</returns>
        SecureString PromptPassword();
        /// <summary>
        /// Opens a dialog to enter URL address.
        /// </summary>
        /// <returns>Url address</returns>
        string[] PromptUrl();
        /// <summary>
        /// Gets required dialog with update functionality.
        /// </summary>
        /// <param name="type">progress dialog type.</param>
        /// <returns>Book progress dialog.</returns>
        IProgressDialog GetWaitDialog(ProgressDialogs type);
        /// <summary>
        /// Gets progress dialog with update and cancel functionality.
        /// </summary>
        /// <returns>Book loading progress dialog.</returns>
        IProgressDialog GetDownloadDialog();
        /// <summary>
        /// Gets a book properties dialog.
        /// </summary>
        /// <returns></returns>
        IBookPropertiesDialog GetBookPropertiesDialog();
        /// <summary>
        /// Prompts user with download file dialog. Returns whether users agreed to download.
        /// </summary>
        /// <param name="url">Download file url</param>
        /// <returns>True if user chose to download and false otherwise.</returns>
        bool GetUrlRequestedDialog(string url);
        /// <summary>
        /// Runs external link.
        /// </summary>
        /// <param name="url">Link url.</param>
        /// <param name="tryOpenInExternal">True to try open link in external browser.</param>
        void OpenUrl(string url, bool tryOpenInExternal);
        /// <summary>
        /// Shows a splash image in the borderless window.
        /// </summary>
        void ShowSplash(int duration = 0);
        /// <summary>
        /// Closes the splash opened by ShowSplash; call it when ShowSplash was given no duration.
        /// </summary>
        void CloseSplash();
        /// <summary>
        /// Shows an "About" dialog.
        /// </summary>
        void AboutDialog();
        /// <summary>
        /// Shows an EULA agreement dialog with accept and decline buttons.
        /// </summary>
        /// <returns></returns>
        bool PrivacyPolicyDialog();
        /// <summary>
        /// Shows a bookmark edit dialog.
        /// </summary>
        /// <param name="createMode">If true, the dialog is opened for new bookmark creation. Otherwise it is opened for existing bookmark edit.</param>
        /// <param name="pageNumber">Page number for the new bookmark.</param>
        /// <param name="excerpt">The text on the page that the new bookmark points to.</param>
        /// <param name="notes">Existing notes for the bookmark.</param>
        /// <returns>User notes for the bookmark.</returns>
        string BookmarkDialog(bool createMode, int pageNumber, string excerpt, string notes = null);
        /// <summary>
        /// Shows the color picker dialog.
        /// </summary>
        /// <param name="current">Input: current color, output: new color.</param>
        /// <returns>New color picked by the user.</returns>
        Color ColorPickerDialog(Color current);
        /// <summary>
        /// Shows the dialog with query of setting up preferred e-book browser.
        /// </summary>
        void FileAssociationDialog();
        /// <summary>
        /// Asks user whether he wants to join or create account.
        /// </summary>
        /// <returns></returns>
        bool AskForAccountJoining();
        /// <summary>
        /// Shows last reading synchronization dialog.
        /// </summary>
        /// <returns>False if user cancelled operation and true otherwise.</returns>
        bool LastReadSyncDialog();
    }
}
