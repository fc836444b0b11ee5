/*
 * Holds one loan record shaped like Loan2, but with download links grouped into UrlDownload
 * objects instead of nested string lists.
 */
using System;
using System.Collections.Generic;

namespace READER
{
    //Clase que contiene los datos de un prestamo
    public class Loan3
    {
        public String endDate { get; set; }
        public String recordId { get; set; }
        public String startDate { get; set; }
        public String loanId { get; set; }
        /// <summary>
        /// Each UrlDownload wraps its own list of link strings; the constructor keeps the caller's
        /// list reference.
        /// </summary>
        public List<UrlDownload> urlsDownload { get; set; }
        /// <summary>
        /// Identifiers of other records, stored as passed in.
        /// </summary>
        public List<String> relatedRecords { get; set; }

        public Loan3(String EndDate, String RecordId, String StartDate, String LoanId, List<UrlDownload> UrlsDownload, List<String> RelatedRecords)
        {
            this.endDate = EndDate;
            this.recordId = RecordId;
            this.startDate = StartDate;
            this.loanId = LoanId;
            this.urlsDownload = UrlsDownload;
            this.relatedRecords = RelatedRecords;
        }

        public Loan3()
        {
        }
    }
}
