using System;

namespace READER
{
    //Clase que contiene los datos de la respuesta de la llamada a la API getLoanReader2
    public class Respuesta4
    {

        public Response4 response { get; set; }
        /// <summary>
        /// Session string returned beside the single Loan2; both are null after the empty
        /// constructor.
        /// </summary>
        public String session { get; set; }

        public Respuesta4(Response4 Response, String Session)
        {
            this.response = Response;
            this.session = Session;
        }

        public Respuesta4()
        {
        }
      
    }
}
