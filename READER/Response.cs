/*
 * Pairs a response type string with a list of Loan records, filled by the constructor or by
 * setting properties.
 */
using System;
using System.Collections.Generic;

namespace READER
{
    //Clase que contiene la lista de prestamos
    public class Response
    {

        public String type { get; set; }
        public List<Loan> loan { get; set; }
      
        public Response(String Type, List<Loan> Loan)
        {
            this.type = Type;
            this.loan = Loan;
        }

        public Response()
        {
        }
    }
}
