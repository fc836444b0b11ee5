using System;

namespace READER
{
    //Clase que contiene los datos obtenidos de la llamada a la API getLoans
    public class Respuesta
    {

        public Response response { get; set; }
        /// <summary>
        /// Session string returned beside the response; both are null after the empty constructor.
        /// </summary>
        public String session { get; set; }

        public Respuesta(Response Response, String Session)
        {
            this.response = Response;
            this.session = Session;
        }

        public Respuesta()
        {
        }
      
    }
}
