using System;

namespace READER
{
    //Clase que contiene los datos de un prestamo 
    public class Response2
    {

        public String type { get; set; }
        /// <summary>
        /// Holds one Loan; Response keeps a list instead.
        /// </summary>
        public Loan loan { get; set; }

        public Response2(String Type, Loan presta)
        {
            this.type = Type;
            this.loan = presta;
        }

        public Response2()
        {
        }
    }
}
