using System.Collections.Generic;

namespace READER
{
    //Clase que contiene la lista de prestamos
    public class Response5
    {

        /// <summary>
        /// A list of Loan3, whose download links are UrlDownload objects.
        /// </summary>
        public List<Loan3> loan { get; set; }

        public Response5(List<Loan3> presta)
        {
            this.loan = presta;
        }

        public Response5()
        {
        }
    }
}
