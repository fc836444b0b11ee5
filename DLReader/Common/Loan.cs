/*
 * Holds one loan record: its type, start and end dates, record and loan identifiers, and a single
 * UrlDownload. Every scalar is kept as a plain string, so the dates are neither parsed nor
 * validated here. Each property is a plain get/set over its backing field.
 */
using System;

namespace DLReader.Common
{
    public class Loan
    {
        private string _type;
        public string type
        {
            get { return _type; }
            set { _type = value; }
        }

        private string _endDate;
        public string endDate
        {
            get { return _endDate; }
            set { _endDate = value; }
        }

        private string _recordId;
        public string recordId
        {
            get { return _recordId; }
            set { _recordId = value; }
        }

        private string _startDate;
        public string startDate
        {
            get { return _startDate; }
            set { _startDate = value; }
        }

        private string _loanId;
        public string loanId
        {
            get { return _loanId; }
            set { _loanId = value; }
        }


        private UrlDownload _urlsDownload;
        public UrlDownload urlsDownload
        {
            get { return _urlsDownload; }
            set { _urlsDownload = value; }
        }
        

        /// <summary>
        /// Stores each argument through its property without checks, so nulls are kept as given.
        /// The UrlDownload reference is shared with the caller, not copied.
        /// </summary>
        public Loan(string Type, string EndDate, string RecordId, string StartDate, string LoanId, UrlDownload UrlsDownload)
        {
            type = Type;
            endDate = EndDate;
            recordId = RecordId;
            startDate = StartDate;
            loanId = LoanId;
            urlsDownload = UrlsDownload;
        }

    }
}
