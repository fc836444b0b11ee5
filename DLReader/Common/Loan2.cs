/*
 * Holds a loan record with string dates and identifiers but no type. Download entries are kept as
 * a list of string lists, and related records as a list of strings. The properties only wrap their
 * backing fields, so any of them may be null or empty if the caller passed that.
 */
using System;
using System.Collections.Generic;

namespace DLReader.Common
{
    public class Loan2
    {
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


        /// <summary>
        /// Each inner list is one download entry's strings. No particular count or order is checked
        /// here.
        /// </summary>
        private List<List<String>> _urlsDownload;
        public List<List<String>> urlsDownload
        {
            get { return _urlsDownload; }
            set { _urlsDownload = value; }
        }

        private List<String> _relatedRecords;
        public List<String> relatedRecords
        {
            get { return _relatedRecords; }
            set { _relatedRecords = value; }
        }
        

        /// <summary>
        /// Both lists are stored by reference, so later changes the caller makes to them also
        /// appear through this object. Null arguments are accepted unchanged.
        /// </summary>
        public Loan2(string EndDate, string RecordId, string StartDate, string LoanId, List<List<string>> UrlsDownload, List<string> RelatedRecords)
        {
            endDate = EndDate;
            recordId = RecordId;
            startDate = StartDate;
            loanId = LoanId;
            urlsDownload = UrlsDownload;
            relatedRecords = RelatedRecords;
        }

    }
}
