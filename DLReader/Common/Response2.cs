/*
 * Pairs a type string with a single Loan, unlike Response, which carries a list. Both values are
 * held as given.
 */
using System;

namespace DLReader.Common
{
    public class Response2
    {
        private string _type;
        public string type
        {
            get { return _type; }
            set { _type = value; }
        }

        private Loan _loan;
        public Loan loan
        {
            get { return _loan; }
            set { _loan = value; }
        }

        /// <summary>
        /// The presta argument becomes the loan property unchanged; it may be null.
        /// </summary>
        public Response2(string Type, Loan presta)
        {
            type = Type;
            loan = presta;
        }


    }
}
