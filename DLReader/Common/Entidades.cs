/*
 * Defines plain mutable data holders: a downloaded-library record, a partner-library record, and
 * wrappers that pair a response object with a session string. Each class keeps its values in
 * private fields behind lowercase get/set properties. Each constructor assigns every argument
 * through those properties, with no validation, so null or empty values are stored as given.
 * Respuesta through Respuesta5 differ only in which response type they hold; Response3, Response4
 * and Response5 hold loan data, as a list or as a single object.
 */
using System;
using System.Collections.Generic;

namespace DLReader.Common
{
    /// <summary>
    /// Record of a library together with the identifiers of the apps linked to it.
    /// </summary>
    public class LibraryDownloaded
    {
        private string _id;
        private string _clientId;
        private string _name;
        private string _url;
        /// <summary>
        /// The list is stored by reference, not copied, so later changes the caller makes to the
        /// list passed in also show up here.
        /// </summary>
        private List<string> _appsId;

        public string id { get => this._id; set => this._id = value; }
        public string clientId { get => this._clientId; set => this._clientId = value; }
        public string name { get => this._name; set => this._name = value; }
        public string url { get => this._url; set => this._url = value; }
        public List<string> appsId { get => this._appsId; set => this._appsId = value; }

        public LibraryDownloaded(string Id, string ClienteId, string Name, string Url, List<string> AppsId)
        {
            this.id = Id;
            this.clientId = ClienteId;
            this.name = Name;
            this.url = Url;
            this.appsId = AppsId;
        }
    }

    /// <summary>
    /// Record of a library with a client id and a partnerOf string; the class does not check how
    /// partnerOf relates to any other record.
    /// </summary>
    public class PartnerLibrary
    {
        private string _clientId;
        private string _name;
        private string _partnerOf;

        public string clientId { get => this._clientId; set => this._clientId = value; }
        public string name { get => this._name; set => this._name = value; }
        public string partnerOf { get => this._partnerOf; set => this._partnerOf = value; }

        public PartnerLibrary(string ClientId, string Name, string PartnerOf)
        {
            this.clientId = ClientId;
            this.name = Name;
            this.partnerOf = PartnerOf;
        }
    }

    /// <summary>
    /// Holds a list of Loan2 objects; Response4 holds a single Loan2, so pick the type that matches
    /// whether one or many loans are returned.
    /// </summary>
    public class Response3
    {
        private List<Loan2> loan2;

        public List<Loan2> loan { get => this.loan2; set => this.loan2 = value; }

        public Response3(List<Loan2> presta)
        {
            this.loan = presta;
        }
    }

    public class Response4
    {
        private Loan2 _loan;

        public Loan2 loan { get => this._loan; set => this._loan = value; }

        public Response4(Loan2 presta)
        {
            this.loan = presta;
        }
    }

    /// <summary>
    /// Same shape as Response3 but typed for Loan3; the two list types cannot be used in place of
    /// each other.
    /// </summary>
    public class Response5
    {
        private List<Loan3> _loan;

        public List<Loan3> loan { get => this._loan; set => this._loan = value; }

        public Response5(List<Loan3> presta)
        {
            this.loan = presta;
        }
    }

    /// <summary>
    /// Pairs a Response with a session string; both may be null because the constructor only
    /// assigns them.
    /// </summary>
    public class Respuesta
    {
        private Response _response;
        private String _session;

        public Response response { get => this._response; set => this._response = value; }
        public String session { get => this._session; set => this._session = value; }

        public Respuesta(Response Response, string Session)
        {
            this.response = Response;
            this.session = Session;
        }
    }

    /// <summary>
    /// Respuesta2 to Respuesta5 repeat this shape for Response2 to Response5, so a change to one
    /// wrapper's shape has to be repeated in each of them.
    /// </summary>
    public class Respuesta2
    {
        private Response2 _response;
        private String _session;

        public Response2 response { get => this._response; set => this._response = value; }
        public String session { get => this._session; set => this._session = value; }

        public Respuesta2(Response2 Response, string Session)
        {
            this.response = Response;
            this.session = Session;
        }
    }

    public class Respuesta3
    {
        private Response3 _response;
        private String _session;

        public Response3 response { get => this._response; set => this._response = value; }
        public String session { get => this._session; set => this._session = value; }

        public Respuesta3(Response3 Response, string Session)
        {
            this.response = Response;
            this.session = Session;
        }
    }

    public class Respuesta4
    {
        private Response4 _response;
        private String _session;

        public Response4 response { get => this._response; set => this._response = value; }
        public String session { get => this._session; set => this._session = value; }

        public Respuesta4(Response4 Response, string Session)
        {
            this.response = Response;
            this.session = Session;
        }
    }

    public class Respuesta5
    {
        private Response5 _response;
        private String _session;

        public Response5 response { get => this._response; set => this._response = value; }
        public String session { get => this._session; set => this._session = value; }

        public Respuesta5(Response5 Response, string Session)
        {
            this.response = Response;
            this.session = Session;
        }
    }
}
