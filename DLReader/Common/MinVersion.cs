/*
 * Holds four strings sent together: an OS, an app identifier, a version and a download value. The
 * version is kept as text, and no comparison or parsing happens here.
 */
using System;

namespace DLReader.Common
{
    public class MinVersion
    {
        private string _os;
        public string os
        {
            get { return _os; }
            set { _os = value; }
        }
       private string _appsId;
        public string appsId
        {
            get { return _appsId; }
            set { _appsId = value; }
        }

       private string _version;
        public string version
        {
            get { return _version; }
            set { _version = value; }
        }


       private string _download;
        public string download
        {
            get { return _download; }
            set { _download = value; }
        }

        /// <summary>
        /// Copies each argument into its property unchanged. Nulls and empty strings are kept,
        /// because nothing is validated.
        /// </summary>
        public MinVersion(string OS, string AppsId, string Version, string Download)
        {
            os = OS;
            appsId = AppsId;
            version = Version;
            download = Download;
        }
    }
}
