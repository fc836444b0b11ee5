using System;

namespace READER
{
    //Clase que contiene los datos obtenidos de la llamada a la API getLoansReader2
    public class Respuesta3
    {

        public Response3 response { get; set; }
        /// <summary>
        /// Session string returned beside the Loan2 list; both are null after the empty
        /// constructor.
        /// </summary>
        public String session { get; set; }

        public Respuesta3(Response3 Response, String Session)
        {
            this.response = Response;
            this.session = Session;
        }

        public Respuesta3()
        {
        }
      
    }
}
