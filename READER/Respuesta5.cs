using System;

namespace READER
{
    //Clase que contiene los datos obtenidos de la llamada a la API getLoansReader3
    public class Respuesta5
    {

        public Response5 response { get; set; }
        /// <summary>
        /// Session string returned beside the Loan3 list; both are null after the empty
        /// constructor.
        /// </summary>
        public String session { get; set; }

        public Respuesta5(Response5 Response, String Session)
        {
            this.response = Response;
            this.session = Session;
        }

        public Respuesta5()
        {
        }
      
    }
}
