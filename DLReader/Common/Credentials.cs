using System;

namespace DLReader.Common
{
    //Clase que contiene los mensajes y prioridad de login
    public class Credentials
    {

        /// <summary>
        /// Both flags are independent; nothing here stops both or neither from being set.
        /// </summary>
        public Message messages { get; set; }
        public Boolean forUserId { get; set; }
        public Boolean forUserPassword { get; set; }
        /// <summary>
        /// Localizer key of the hint shown in the field this entry asks for.
        /// </summary>
        public String type { get; set; }


        public Credentials() { }

        /// <summary>
        /// Stores the given Message reference as is; no null checks.
        /// </summary>
        public Credentials(Message Messages, Boolean ForUserId, Boolean ForUserPassword)
        {
            this.messages = Messages;
            this.forUserId = ForUserId;
            this.forUserPassword = ForUserPassword;
        }

        
    }
}
