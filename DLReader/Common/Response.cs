/*
 * Pairs a type string with a list of Loan objects. The list reference is stored as given and is
 * not copied.
 */
using System;
using System.Collections.Generic;

namespace DLReader.Common
{
    public class Response
    {
        private string _type;
        public string type
        {
            get { return _type; }
            set { _type = value; }
        }

        private List<Loan> _loan;
        public List<Loan> loan
        {
            get { return _loan; }
            set { _loan = value; }
        }

        /// <summary>
        /// A null Loan list is accepted, so readers of loan must check for null.
        /// </summary>
        public Response(string Type, List<Loan> Loan)
        {
            type = Type;
            loan = Loan;
        }


    }
}
