/*
 * Holds one loan record without a type field, with download links as nested string lists and
 * related record identifiers.
 */
using System;
using System.Collections.Generic;

namespace READER
{
    //Clase que contiene los datos de un prestamos
    public class Loan2
    {
        public String endDate { get; set; }
        public String recordId { get; set; }
        public String startDate { get; set; }
        public String loanId { get; set; }
        /// <summary>
        /// A list of string lists; the constructor stores the caller's list reference, so later
        /// changes to that list show up here.
        /// </summary>
        public List<List<String>> urlsDownload { get; set; }
        /// <summary>
        /// Identifiers of other records, kept as given by the constructor.
        /// </summary>
        public List<String> relatedRecords { get; set; }

        public Loan2(String EndDate, String RecordId, String StartDate, String LoanId, List<List<String>> UrlsDownload, List<String> RelatedRecords)
        {         
            this.endDate = EndDate;
            this.recordId = RecordId;
            this.startDate = StartDate;
            this.loanId = LoanId;
            this.urlsDownload = UrlsDownload;
            this.relatedRecords = RelatedRecords;
        }

        public Loan2()
        {
        }
    }
}
