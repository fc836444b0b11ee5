using System;
using System.Collections.Generic;

namespace READER
{
    //Clase que cuenta con los datos de cliente y credenciales de login
    public class CredentialsLibrary
    {
 
        public String clientId { get; set; }
        /// <summary>
        /// Holds the list passed in, not a copy; the empty constructor leaves it null.
        /// </summary>
        public List<Credentials> credentials { get; set; }


        public CredentialsLibrary() { }

        public CredentialsLibrary(String ClienteId, List<Credentials> Credenciales)
        {
            this.clientId = ClienteId;
            this.credentials = Credenciales;
        }


    }
}
