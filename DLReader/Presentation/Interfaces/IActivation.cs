namespace DLReader.Presentation.Interfaces 
{
    /// <summary>
    /// Account activation contract: activation state, vendor mode, sign-in, sign-out and account
    /// joining.
    /// </summary>
    public interface IActivation 
    {
        /// <summary>
        /// Gets whether the book is activated.
        /// </summary>
        bool IsActivated { get; }
        /// <summary>
        /// Whether the operator requests to use the single vendor.
        /// </summary>
        bool UseSingleVendor { get; }
        /// <summary>
        /// Tries to perform auto activation if there is stored account information.
        /// </summary>
        void TryActivate();
        /// <summary>
        /// Starts the activation procedure.
        /// </summary>
        void Activate(string userName, System.Security.SecureString password, string provider);
        /// <summary>
        /// Performs deactivation procedures.
        /// </summary>
        void Deactivate();
        /// <summary>
        /// Update all information about the activation to be stored in file.
        /// </summary>
        void UpdateActivationInformation();
        /// <summary>
        /// Updates account information in the current active session.
        /// </summary>
        void UpdateAccountInformation();
        /// <summary>
        /// Initiates the joining procedure.
        /// </summary>
        /// <param name="userId">Depending on the operator, this may be an email address or account ID.</param>
        /// <param name="operatorUrl">The service url of the operator.</param>
        /// <returns>True if the joining procedure was successfully initiated, false otherwise.</returns>
        bool InitiateJoinAccount(string userId, string operatorUrl);
        /// <summary>
        /// Requests the vendor id list from the service. If succeeded, the result will be delivered by the OnVendorIdListRetrieved event.
        /// </summary>
        void RequestVendorIdListAsync();
    }
}
