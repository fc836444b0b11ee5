/*
 * Holds one loan record with its type, start and end dates, identifiers and a single UrlDownload
 * holder for download links.
 */
using System;

namespace READER
{
    //Clase que contiene los datos de un prestamo
    public class Loan
    {
        public String type { get; set; } 
        /// <summary>
        /// Dates are kept as plain strings, with no parsing or validation here.
        /// </summary>
        public String endDate { get; set; }
        public String recordId { get; set; }
        public String startDate { get; set; }
        public String loanId { get; set; }
        /// <summary>
        /// A single holder object, unlike Loan3, which keeps a list of UrlDownload entries.
        /// </summary>
        public UrlDownload urlsDownload { get; set; }

        public Loan(String Type, String EndDate, String RecordId, String StartDate, String LoanId, UrlDownload UrlsDownload)
        {
            this.type = Type;
            this.endDate = EndDate;
            this.recordId = RecordId;
            this.startDate = StartDate;
            this.loanId = LoanId;          
            this.urlsDownload = UrlsDownload;
        }

        public Loan()
        {
        }
    }
}
