using System;
using System.Collections.Generic;

namespace READER
{
    //Clase que contiene las urls para descargar los libros con diferentes calidades
    public class UrlDownload
    {
        /// <summary>
        /// One list of download links, kept in the given order. Null after the empty constructor.
        /// </summary>
        public List<String> item { get; set; }

        public UrlDownload(List<String> Item)
        {
            this.item = Item;
        }

        public UrlDownload()
        {
        }

    }
}
