/*
 * Groups the library and user fields sent to request a token, filled by the five-argument
 * constructor in property order or by setting properties.
 */
using System;

namespace READER
{
    //Clase que contiene los datos necesarios para pedir un token
    public class Token
    {

        public String libraryId { get; set; }
        public String libraryUrl { get; set; }
        public String userId { get; set; }
        public String username { get; set; }
        /// <summary>
        /// Kept as a plain string in memory, exactly as supplied.
        /// </summary>
        public String password { get; set; }

        public Token(String LibraryId, String LibraryUrl, String UserId, String Username, String Password)
        {
            this.libraryId = LibraryId;
            this.libraryUrl = LibraryUrl;
            this.userId = UserId;
            this.username = Username;
            this.password = Password;
        }

        public Token()
        {
        }
      

    }
}
