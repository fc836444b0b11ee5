using System;

namespace READER
{
    //Clase que contiene los datos de las bibliotecas de tipo Partners y cuales son
    public class PartnerLibrary
    {

        public String clientId { get; set; }
        public String name { get; set; }
        /// <summary>
        /// A plain string; nothing here checks it against any clientId.
        /// </summary>
        public String partnerOf { get; set; }

        public PartnerLibrary() { }

        public PartnerLibrary(String ClientId, String Name, String PartnerOf)
        {
            this.clientId = ClientId;
            this.name = Name;
            this.partnerOf = PartnerOf;
        }


    }
}
