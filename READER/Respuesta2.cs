using System;

namespace READER
{
    //Clase que contiene los datos obtenidos de la llamada a la API getLoan
    public class Respuesta2
    {

        public Response2 response { get; set; }
        /// <summary>
        /// Session string sent back with the single-loan response; both are null by default.
        /// </summary>
        public String session { get; set; }

        public Respuesta2(Response2 Response, String Session)
        {
            this.response = Response;
            this.session = Session;
        }

        public Respuesta2()
        {
        }
      
    }
}
