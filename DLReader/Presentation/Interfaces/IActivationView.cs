using System.Security.Cryptography.X509Certificates;
using DLReader.Logic;
using System.Collections.Generic;

namespace DLReader.Presentation.Interfaces
{
    /// <summary>
    /// Activation view.
    /// </summary>
    public interface IActivationView
    {
        /// <summary>
        /// Sets the user name to the view.
        /// </summary>
        string AccountUserName { set; }
        /// <summary>
        /// Sets whether the application is activated.
        /// </summary>
        bool IsActivated { set; }
        /// <summary>
        /// Sets the view focus to editing fields.
        /// </summary>
        void Focus();
        /// <summary>
        /// Sets the vendor id list to the view.
        /// </summary>
        /// <param name="list"></param>
        void SetVendorIdList(IList<VendorInfo> list);
        
    }
}
