namespace READER
{
    //Clase que contiene los datos de un prestamo
    public class Response4
    {

        /// <summary>
        /// A single Loan2, with no type field, unlike Response2.
        /// </summary>
        public Loan2 loan { get; set; }

        public Response4(Loan2 presta)
        {
            this.loan = presta;
        }

        public Response4()
        {
        }
    }
}
