/*
 * Connects the activation UI to ActivationManager. User actions such as Activate, Deactivate and
 * account joining are forwarded to the manager, and its ActivationChanged, ActivationError and
 * VendorIdListChanged events are turned back into view updates. Activate opens a wait dialog that
 * is kept in activationDialog and closed by EndActivationDialog once the manager reports an
 * activated state or an error. The vendor list is fetched only on request through
 * RequestVendorIdListAsync and is handed to the activation view when the manager announces it.
 * Listeners of this presenter's ActivationChanged are notified after the view has been refreshed.
 */
using DLReader.Logic;
using DLReader.Presentation.Interfaces;
using Dalrifen.BookEngine;
using System;
using System.Security;
using System.Windows.Forms;
using DLReader.Common;
using DLReader.Localization;
using DLReader.Properties;
namespace DLReader.Presentation
{
    /// <summary>
    /// The presenter for the business logic display panel, supports activation and business login for PKCS activation type.
    /// </summary>
    public class ActivationPresenter : IActivation
    {
        /// <summary>
        /// Backing delegate of ActivationChanged, changed only through the compare-and-swap
        /// accessors at the end of the class.
        /// </summary>
        private EventHandler activationChanged;

        private ActivationManager activationManager;
        private IApplication application;
        /// <summary>
        /// Wait dialog of the activation attempt in progress, or null when none is shown.
        /// </summary>
        private IProgressDialog activationDialog;
        private bool useSingleVendor;

        internal ActivationPresenter(IApplication application)
        {
            this.application = application;

            // Как только список VendorID был скачан, создаём и отображаем панельки
            // активации по нему.
            activationManager = new ActivationManager();
            activationManager.ActivationChanged += new ActivationManager.ActivationChangedDelegate(OnActivationChanged);
            activationManager.ActivationError += new ActivationManager.ActivationErrorDelegate(OnActivationError);
            activationManager.VendorIdListChanged += new VendorIdListChanged(OnVendorIdListChanged);
            
            // Read once from configuration here; it later decides whether RequestVendorIdListAsync
            // asks for a download at all.
            UseSingleVendor = application.Configuration.UseSingleVendor;
        }

        public bool IsActivated
        {
            get { return activationManager.Activated; }
        }

        public bool UseSingleVendor
        {
            get { return useSingleVendor; }
            set { useSingleVendor = value; }
        }

        public void TryActivate()
        {
            bool? result = application.View.Dialogs.MessageDialog(MessageDialogs.NeedActivation);
            // The dialog returns a nullable bool, and only an explicit true moves focus to the
            // activation view. False or null does nothing.
            if (result == true)
            {
                application.View.ActivationView.Focus();
            }
        }

        public void Activate(string userName, SecureString password, string provider)
        {
            activationDialog = application.View.Dialogs.GetWaitDialog(ProgressDialogs.Activating);
            activationDialog.Show();
            // The wait dialog stays open until OnActivationChanged sees an activated state or
            // OnActivationError runs.
            activationManager.Activate(userName, password, provider);
        }

        public void UpdateActivationInformation()
        {
            application.View.ActivationView.IsActivated = activationManager.Activated;
            // The user name is written only when activated; otherwise the view keeps whatever name
            // it already holds.
            if (activationManager.Activated)
                application.View.ActivationView.AccountUserName = activationManager.UserName;
        }

        public void UpdateAccountInformation()
        {
            activationManager.UpdateAccountInformation();
        }

        public void Deactivate()
        {
            // Deactivation is offered only while a network connection is reported. Offline, the
            // user sees an error box and the activation is left as it is.
            if (Functions.isConnectedToNetwork)
            {
                if (MessageBox.Show(Localizer.GetTranslation("deactivate_confirmation"),//"Вы уверены, что хотите сбросить вашу авторизацию?", 
                Properties.Resources.nombreApp, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.OK)
                {
                    activationManager.Deactivate();
                    application.Library.CloseLastOpenedBook();
                }
            }
            else
                MessageBox.Show(Localizer.GetTranslation("NO_INTERNET"), Properties.Resources.nombreApp, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public bool InitiateJoinAccount(string userId, string operatorUrl)
        {
            bool result = false;

            // Returns true only when the user agrees and the manager yields a non-empty URL, which
            // is then opened. A refusal or an empty URL returns false with nothing opened.
            if (application.View.Dialogs.AskForAccountJoining())
            {
                string url = activationManager.AccountJoiningRequest(userId, operatorUrl);
                if (!String.IsNullOrEmpty(url))
                {
                    application.View.Dialogs.OpenUrl(url, false);
                    result = true;
                }
            }

            return result;
        }

        public void RequestVendorIdListAsync()
        {
            // Skipped in single-vendor mode and once the manager already holds a list. While the
            // list is still null, each call asks the manager again.
            if (!UseSingleVendor && activationManager.VendorIdList == null)
                activationManager.RequestVendorIdListAsync();
        }

        private void OnActivationChanged()
        {
            // Only the activated state closes the wait dialog. The view refresh and the
            // notification (sender this, null event args) happen on every change.
            if (activationManager.Activated)
                EndActivationDialog();

            UpdateActivationInformation();

            if (activationChanged != null)
                activationChanged(this, null);
        }

        private void OnActivationError(Errors error)
        {
            EndActivationDialog();

            application.View.Dialogs.EngineErrorDialog(EngineDialogTitles.Activation, error, false);
        }

        private void OnVendorIdListChanged()
        {
            try
            {
                // Any exception while handing the list to the view is swallowed, leaving the
                // activation view without a vendor list.
                application.View.ActivationView.SetVendorIdList(activationManager.VendorIdList);
            }
            catch (Exception)
            {
                // Если выскочит исключение при парсинге, то ну их нафиг, обойдёмся без комбобокса :).
                return;
            }
        }

        /// <summary>
        /// Clearing the field makes later calls no-ops until Activate opens a new dialog.
        /// </summary>
        private void EndActivationDialog()
        {
            if (activationDialog != null)
            {
                activationDialog.Close();
                activationDialog = null;
            }
        }

        public event EventHandler ActivationChanged
        {
            // Uses the same compare-and-swap retry as the other event accessors. The invocation
            // list is rebuilt from the latest snapshot until CompareExchange confirms that no
            // other thread replaced it.
            add
            {
                // for thread safety with minimal performance impact
                EventHandler temp = activationChanged;
                EventHandler newactivationChanged;
                do
                {
                    newactivationChanged = temp;
                    EventHandler summ = (EventHandler)Delegate.Combine(newactivationChanged, value);
                    temp = System.Threading.Interlocked.CompareExchange<EventHandler>(
                                         ref activationChanged, summ, newactivationChanged);
                }
                while (temp != newactivationChanged);
            }

            remove
            {
                // for thread safety with minimal performance impact
                EventHandler temp = activationChanged;
                EventHandler newactivationChanged;
                do
                {
                    newactivationChanged = temp;
                    EventHandler diff = (EventHandler)Delegate.Remove(newactivationChanged, value);
                    temp = System.Threading.Interlocked.CompareExchange<EventHandler>(
                                         ref activationChanged, diff, newactivationChanged);
                }
                while (temp != newactivationChanged);
            }
        }

    }
}
