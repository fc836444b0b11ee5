using System;
using System.Collections.Generic;

namespace DLReader.Common
{
    public class CredentialsLibrary
    {
        private string _clientId;

        public string clientId
        {
            get { return _clientId; }
            set { _clientId = value; }
        }

        private List<Credentials> _credentials;

        public List<Credentials> credentials
        {
            get { return _credentials; }
            set { _credentials = value; }
        }


        public CredentialsLibrary(String ClienteId, List<Credentials> Credenciales)
        {
            this.clientId = ClienteId;
            // The caller's list is stored as given, without copying, so later changes to it show
            // here; null is accepted.
            this.credentials= Credenciales;
        }

    }
}
