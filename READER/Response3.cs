using System.Collections.Generic;

namespace READER
{
    //Clase que contiene la lista de prestamos
    public class Response3
    {

        /// <summary>
        /// A list of Loan2, with no type field, unlike Response.
        /// </summary>
        public List<Loan2> loan { get; set; }

        public Response3(List<Loan2> presta)
        {        
            this.loan = presta;
        }

        public Response3()
        {
        }
    }
}
