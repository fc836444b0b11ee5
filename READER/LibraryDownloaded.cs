/*
 * Holds one downloaded library entry, filled by the five-argument constructor in property order or
 * by setting properties after the empty constructor.
 */
using System;
using System.Collections.Generic;

namespace READER
{
    //Clase que contiene los datos de los libros descargados
    public class LibraryDownloaded
    {

        public String id { get; set; }
        public String clientId { get; set; }
        public String name { get; set; }
        public String url { get; set; }
        /// <summary>
        /// List of app identifiers kept as given; the constructor stores the caller's list
        /// reference.
        /// </summary>
        public List<String> appsId { get; set; }
       

        public LibraryDownloaded() { }

        public LibraryDownloaded(String Id, String ClienteId, String Name, String Url, List<String> AppsId)
        {
            this.id = Id;
            this.clientId = ClienteId;
            this.name = Name;
            this.url = Url;
            this.appsId = AppsId;
        }


    }
}
