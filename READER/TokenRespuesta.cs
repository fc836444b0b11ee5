/*
 * Holds a token together with its library, user and identifier fields, filled only by setting
 * properties after the empty constructor.
 */
using System;

namespace READER
{
    //Clase que contiene el token generado
    public class TokenRespuesta
    {
        public String id { get; set; }
        public String libraryId { get; set; }
        public String userId { get; set; }
        public String token { get; set; }
        /// <summary>
        /// Both times are kept as 64-bit integers, with no conversion done here.
        /// </summary>
        public Int64 creationTime { get; set; }
        public Int64 expirationTime { get; set; }


        public TokenRespuesta()
        {
        }

    }

}
