/*
 * Implements the presentation layer's dialog interface with WPF windows and message boxes, all
 * tied to one parent window. Most public methods first close the windows the parent owns. They
 * then build a dialog, attach it through PrepareWindow or DialogHelper, show it modally and turn
 * the outcome into a plain value. Message and progress texts come from two static tables keyed by
 * enum values, so an unlisted value yields null. URLs go to the shell first and then to the
 * application's browser view.
 */
using DLReader.Common;
using DLReader.Presentation;
using DLReader.Presentation.Interfaces;
using DLReader.Views.DialogHelpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Security;
using System.Windows;
using System.Windows.Interop;
using DLView = DLReader.Views;
using InteropMessageBoxResult = System.Windows.MessageBoxResult;

namespace DLReader.Views.Dialogs
{
    class Dialogs : DLReader.Presentation.Interfaces.IDialogs
    {
        /// <summary>
        /// Everything a message box needs for one MessageDialogs value.
        /// </summary>
        private struct DialogData
        {
            public string Message { get; internal set; }
            public string Title { get; internal set; }
            public MessageBoxButton Buttons { get; internal set; }
            public MessageBoxImage Image { get; internal set; }
        }

        /// <summary>
        /// These translations are fetched once, when the class is first used, so the texts keep the
        /// language that was active at that moment.
        /// </summary>
        private static readonly IDictionary<MessageDialogs, DialogData> messageDialogData = new Dictionary<MessageDialogs, DialogData>()
        {
            {
                MessageDialogs.PasswordFailed,
                new DialogData() {
                    Message = Localization.Localizer.GetTranslation("wrong_password"),
                    Title = Properties.Resources.nombreApp,
                    Buttons = MessageBoxButton.OK,
                    Image = MessageBoxImage.Error
                }
            },
            {
				MessageDialogs.BookTypeWrong,
                new DialogData() {
                    Message = Localization.Localizer.GetTranslation("ADEPT_DOCUMENT_TYPE_UNKNOWN"),
                    Title = Properties.Resources.nombreApp,
                    Buttons = MessageBoxButton.OK,
                    Image = MessageBoxImage.Error
                }
            },
            {
				MessageDialogs.AskBookOpen,
                new DialogData() {
                    Message = Localization.Localizer.GetTranslation("book_add_query"),
                    Title = Properties.Resources.nombreApp,
                    Buttons = MessageBoxButton.YesNo,
                    Image = MessageBoxImage.Question
                }
            },
            {
                MessageDialogs.NeedActivation,
                new DialogData() {
                    Message = Localization.Localizer.GetTranslation("activate_app_query"),
                    Title = Properties.Resources.nombreApp,
                    Buttons = MessageBoxButton.YesNo,
                    Image = MessageBoxImage.Warning
                }
            },
            {
                MessageDialogs.AccountJoiningSuccess,
                new DialogData() {
                    Message = Localization.Localizer.GetTranslation("account_joining_success"),
                    Title = Properties.Resources.nombreApp,
                    Buttons = MessageBoxButton.OK,
                    Image = MessageBoxImage.Information
                }
            },
            {
                MessageDialogs.InternetProblem,
                new DialogData() {
                    Message = Localization.Localizer.GetTranslation("INTERNET_ERROR"),
                    Title = Properties.Resources.nombreApp,
                    Buttons = MessageBoxButton.OK,
                    Image = MessageBoxImage.Error
                }
            }
        };

        /// <summary>
        /// Texts for wait dialogs, fetched once in the same way as the table above. A
        /// ProgressDialogs value missing here makes GetWaitDialog return null.
        /// </summary>
        private static readonly IDictionary<ProgressDialogs, string> progressDialogMessages = new Dictionary<ProgressDialogs, string>()
        {
            {
                ProgressDialogs.BookDownload,
                Localization.Localizer.GetTranslation("waiting")
            },
            {
                ProgressDialogs.Activating,
                Localization.Localizer.GetTranslation("activating")
            }
        };

        /// <summary>
        /// Owner of the dialogs shown here, and the window whose owned windows CloseAllDialogs
        /// closes.
        /// </summary>
        private readonly Window parent;
        /// <summary>
        /// Used only to fall back to the in-app browser view.
        /// </summary>
        private readonly DLReaderApplication application;

        internal Dialogs(Window parent, DLReaderApplication application)
        {
            this.parent = parent;
            this.application = application;
        }

        /// <summary>
        /// Lets the user pick one or more files with the localized filter. Returns every chosen
        /// path, or null on cancel.
        /// </summary>
        public string[] OpenFile()
        {
            CloseAllDialogs();
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.Multiselect = true;
            openFileDialog.Filter = DLReader.Localization.Localizer.GetTranslation("add_file_filter");
            DLReader.Views.DialogHelpers.CommonDialogHelper helper = new Views.DialogHelpers.CommonDialogHelper(openFileDialog);
            DLReader.Views.DialogHelpers.DialogHelper.Show(parent, helper);
            // Result is a bool?, so true.Equals turns both false and null into a null return.
            return true.Equals(helper.Result) ? openFileDialog.FileNames : null;
        }

        /// <summary>
        /// Returns the entered password only when the dialog ends with a true result, and otherwise
        /// null. The SecureString is read before Clear runs on the dialog.
        /// </summary>
        public SecureString PromptPassword()
        {
            CloseAllDialogs();
            SecureString result = null;
            PasswordDialog passDialog = new PasswordDialog();

            if (PromptDialog(passDialog))
            {
                result = passDialog.Password;
                passDialog.Clear();
            }

            return result;
        }

        public string[] PromptUrl()
        {
            CloseAllDialogs();

            return null;
        }

        /// <summary>
        /// OK or Yes gives true and No gives false. Any other result gives null, as does a type
        /// missing from the table.
        /// </summary>
        public bool? MessageDialog(MessageDialogs type)
        {
            CloseAllDialogs();
            bool? result = null;
            DialogData data;
            if (messageDialogData.TryGetValue(type, out data))
            {
                Debug.WriteLine("entrando en popup");
                Debug.WriteLine("Texto del problema: "+data.Message);
                var dialog = new DLReader.Views.DialogHelpers.MessageBoxHelper(
                    data.Message,
                    data.Title,
                    data.Buttons,
                    data.Image
                );
                Debug.WriteLine("pasamos el texto");
                DLReader.Views.DialogHelpers.DialogHelper.Show(parent, dialog);
                var dialogResult = dialog.Result;
                if (dialogResult == InteropMessageBoxResult.OK || dialogResult == InteropMessageBoxResult.Yes)
                    result = true;
                if (dialogResult == InteropMessageBoxResult.No)
                    result = false;
            }

            return result;
        }

        /// <summary>
        /// Shows an engine error in an OK box, with a warning icon when warning is set and an error
        /// icon otherwise. UNKNOWN_ERROR uses the key "general_error". Every other error uses its
        /// own enum name as the translation key, so an error named X is looked up under "X".
        /// </summary>
        public void EngineErrorDialog(EngineDialogTitles title, Dalrifen.BookEngine.Errors error, bool warning = false)
        {
            CloseAllDialogs();

            // This value ends the method without a dialog.
            if (error == Dalrifen.BookEngine.Errors.ENUMERATION_OUT_OF_RANGE)
                return;

            string errorMsg;

            switch (error)
            {
#pragma warning disable CS0618 // El tipo o el miembro están en desuso
                // Both activation key errors return here, so no dialog is shown for them.
                case Dalrifen.BookEngine.Errors.ACS_SET_DEVICE_KEY_APPLICATION_ERROR:
#pragma warning restore CS0618 // El tipo o el miembro están en desuso
                case Dalrifen.BookEngine.Errors.ACS_SET_DEVICE_KEY_NETWORK_ERROR:
                    errorMsg = "general_activation_error";
                    return;
                default:
                    errorMsg = error == Dalrifen.BookEngine.Errors.UNKNOWN_ERROR
                        ? "general_error"
                        : error.ToString();
                    break;
            }

            string message = Localization.Localizer.GetTranslation(errorMsg);
            string caption = Properties.Resources.nombreApp;
#pragma warning disable CS0618 // El tipo o el miembro están en desuso
            var dialog = new DLReader.Views.DialogHelpers.MessageBoxHelper(
                message,
                caption,
                System.Windows.MessageBoxButton.OK,
                warning ? System.Windows.MessageBoxImage.Warning : System.Windows.MessageBoxImage.Error);
#pragma warning restore CS0618 // El tipo o el miembro están en desuso
            DLReader.Views.DialogHelpers.DialogHelper.Show(parent, dialog);
        }

        /// <summary>
        /// Wraps a WaitDialog that carries the mapped text in a ProgressDialog and returns it
        /// unshown.
        /// </summary>
        public IProgressDialog GetWaitDialog(ProgressDialogs type)
        {
            CloseAllDialogs();
            IProgressDialog dialog = null;

            string message;
            if (progressDialogMessages.TryGetValue(type, out message))
            {
                var waitDialog = new WaitDialog(message);
                PrepareWindow(waitDialog);
                dialog = new ProgressDialog(waitDialog);
            }

            return dialog;
        }

        /// <summary>
        /// Returns the download dialog unshown. DownloadDialog.Show disables its Owner, and
        /// PrepareWindow sets that owner only when the parent is loaded.
        /// </summary>
        public IProgressDialog GetDownloadDialog()
        {
            CloseAllDialogs();
            DownloadDialog downloadDialog = new DownloadDialog();
            PrepareWindow(downloadDialog);
            return new ProgressDialog(downloadDialog);
        }

        public IBookPropertiesDialog GetBookPropertiesDialog()
        {
            CloseAllDialogs();
            FileInfoDialog fileInfoDialog = new FileInfoDialog();
            PrepareWindow(fileInfoDialog);
            return fileInfoDialog;
        }

        public bool GetUrlRequestedDialog(string url)
        {
            CloseAllDialogs();
            return true;
        }

        /// <summary>
        /// The URL opens in the browser view when tryOpenInExternal is false, or when launching it
        /// externally fails.
        /// </summary>
        public void OpenUrl(string url, bool tryOpenInExternal)
        {
            CloseAllDialogs();
            if (!tryOpenInExternal ||
                !OpenUrlInternal(url, true))
            {
                // as a backup, load the page in web control view
                application.GotoBrowserView(url);
            }
        }

        public void ShowSplash(int duration = 0)
        {
            CloseAllDialogs();
            Splasher.ShowSplash(duration);
        }

        public void CloseSplash()
        {
            Splasher.CloseSplash();
        }

        /// <summary>
        /// r2lSupport is false, so the about box stays left-to-right even under a right-to-left UI
        /// culture.
        /// </summary>
        public void AboutDialog()
        {
            CloseAllDialogs();
            PromptDialog(new DLView.Dialogs.AboutDialog(), false);
        }

        /// <summary>
        /// Returns true only when the dialog closes with a true result. This dialog also stays
        /// left-to-right.
        /// </summary>
        public bool PrivacyPolicyDialog()
        {
            CloseAllDialogs();
            return PromptDialog(new PrivacyPolicyDialog(), false);
        }

        public void FileAssociationDialog()
        {
            CloseAllDialogs();
            var fileAssociationWindow = new FileAssociationWindow();
            PrepareWindow(fileAssociationWindow);
            fileAssociationWindow.ShowDialog();
        }

        /// <summary>
        /// Unlike the other entry points, this leaves the parent's owned windows open.
        /// </summary>
        public bool AskForAccountJoining()
        {
            return PromptDialog(new AccountJoiningDialog());
        }

        /// <summary>
        /// Returns the edited note when the user confirms, and otherwise null. createMode only
        /// picks the title: false shows the edit title with the given notes filled in.
        /// </summary>
        public string BookmarkDialog(bool createMode, int pageNumber, string excerpt, string notes = null)
        {
            CloseAllDialogs();
            var dialog = new BookmarkDialog()
            {
                Title = DLReader.Localization.Localizer.GetTranslation(createMode ? "bookmark_dialog_title" : "bookmark_dialog_edit_title"),
                Note = notes,
                PageNumber = pageNumber,
                Excerpt = excerpt,
            };
            PrepareWindow(dialog);
            dialog.ShowDialog();
            return dialog.DialogResult == true ? dialog.Note : null;
        }

        /// <summary>
        /// Returns the picked colour, or returns current unchanged when the picker is cancelled.
        /// </summary>
        public System.Drawing.Color ColorPickerDialog(System.Drawing.Color current)
        {
            CloseAllDialogs();
            var colorDialog = new ColorPickerDialogHelper();
            colorDialog.Color = current;
            DialogHelper.Show(parent, colorDialog);
            if (true.Equals(colorDialog.Result))
                current = colorDialog.Color;
            return current;
        }

        public bool LastReadSyncDialog()
        {
            CloseAllDialogs();
            var dialog = new DLReader.Views.DialogHelpers.MessageBoxHelper(
                DLReader.Localization.Localizer.GetTranslation("update_read_position"),
                DLReader.Properties.Resources.nombreApp,
                MessageBoxButton.YesNo,
                MessageBoxImage.Question);
            DLReader.Views.DialogHelpers.DialogHelper.Show(parent, dialog);
            return dialog.Result == InteropMessageBoxResult.Yes;
        }

        /// <summary>
        /// Closes each window the parent owns. A window prepared while the parent was not loaded
        /// has no owner, so it stays open.
        /// </summary>
        public void CloseAllDialogs()
        {
            foreach (var w in parent.OwnedWindows)
            {
                ((Window)w).Close();
            }
        }

        /// <summary>
        /// Returns true only for a true dialog result. An exception thrown while showing is
        /// reported in an error box with its full text, and the method then returns false.
        /// </summary>
        private bool PromptDialog(Window dialog, bool r2lSupport = true)
        {
            PrepareWindow(dialog, r2lSupport);
            bool? showResult = null;
            try
            {
                showResult = dialog.ShowDialog();
            }
            catch (Exception e)
            {
                var error = new DLReader.Views.DialogHelpers.MessageBoxHelper(e.ToString(), Properties.Resources.nombreApp, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                DLReader.Views.DialogHelpers.DialogHelper.Show(parent, error);
            }

            return showResult ?? false;
        }

        /// <summary>
        /// Sets the owner only once the parent is loaded, because WPF rejects an owner window that
        /// has not been shown. The flow is right-to-left only when r2lSupport is true and the UI
        /// culture reads right to left, as an Arabic UI does.
        /// </summary>
        private void PrepareWindow(Window window, bool r2lSupport = true)
        {
            if (parent.IsLoaded)
            {
                window.Owner = parent;
            }
            window.FlowDirection = (r2lSupport &&
                    CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft)
                ? FlowDirection.RightToLeft
                : FlowDirection.LeftToRight;
        }

        /// <summary>
        /// Launches through the shell and lets the system show its own error dialog over the
        /// parent. With useDefault true, the URL itself is launched. A Win32Exception then triggers
        /// one retry that passes the URL to Internet Explorer. That retry does not recurse again,
        /// and a missing file returns false.
        /// </summary>
        private bool OpenUrlInternal(string url, bool useDefault)
        {
            bool result = false;

            ProcessStartInfo processStartInfo = new ProcessStartInfo
            {
                ErrorDialog = true,
                ErrorDialogParentHandle = new WindowInteropHelper(parent).Handle,
                UseShellExecute = true
            };

            if (useDefault)
            {
                processStartInfo.FileName = url;
            }
            else
            {
                processStartInfo.FileName = "iexplore.exe";
                processStartInfo.Arguments = url;
            }

            try
            {
                Process.Start(processStartInfo);
                result = true;
            }
            catch (Win32Exception)
            {
                if (useDefault)
                {
                    result = OpenUrlInternal(url, false);
                }
            }
            catch (FileNotFoundException)
            {
            }

            return result;
        }
    }
}
