using System;
using System.IO;
using System.Collections.Generic;
using DLReader.Common;
using DLReader.Logic;
using DLReader.Presentation;
using DLReader.Presentation.Books;
using Dalrifen.BookEngine;
using Xunit;

namespace DLReader.Tests
{
    public class Probe
    {
        [Fact] public void P1_DescargarLibro() { Assert.False(Functions.DescargarLibro("http://127.0.0.1:1/x", "/tmp/probe/x")); }
        [Fact] public void P2_DescargarJSON() { Functions.DescargarJSON("http://127.0.0.1:1/x"); }
        [Fact] public void P3_UserLogin() { Assert.Equal(-1, Functions.UserLogin("a", "b", "http://127.0.0.1:1")); }
        [Fact] public void P4_Tokens() { Functions.actualizarTokens("\n", null); }
        [Fact] public void P5_Acsm() { var d = new FakeDesc { Url = "/tmp/probe/none.acsm" }; var b = new ACSMBook(d, null, true); Assert.Null(b.ResourceId); }
        [Fact] public void P6_Presentation() { var d = new FakeDesc { Url = "/tmp/probe/none.acsm", Title="T" }; var p = new BookPresentation(null); p.Book = new ACSMBook(d, null, false); Assert.Equal("T", p.ShownTitle); }
        [Fact] public void P7_Logger() { Logger.Init("", "/tmp/probe/log.txt"); Logger.LogInfo(this, "hi {0}", 1); }
        [Fact] public void P8_Vendor() { var v = new VendorIdListProvider(); }
        [Fact] public void P9_Json() { var r = Newtonsoft.Json.JsonConvert.DeserializeObject<List<MinVersion>>("[{\"os\":\"WIN32\",\"version\":\"1.0.0\"}]"); Assert.Equal("1.0.0", r[0].version); }
        [Fact] public void P10_WebStore() { var w = new WebStorePresenter(null, "/tmp/probe"); w.DownloadAttempt("http://127.0.0.1:1/x"); }
        [Fact] public void P11_Encriptar() { Assert.Equal("x", "x".Encriptar().DesEncriptar()); }

        class FakeDesc : BookDescription
        {
            public string Title { get; set; }
            public string Author { get; set; }
            public string Description { get; set; }
            public string Publisher { get; set; }
            public string CreationDate { get; set; }
            public string Language { get; set; }
            public string Url { get; set; }
            public BookTypes Type { get; set; }
            public BookStorageType StorageType { get; set; }
            public BookThumbnail Thumbnail { get; set; }
            public DateTime LastOpenDate { get; set; }
            public DateTime AdditionDate { get; set; }
            public event _IBookDescriptionEvents_OnPropertiesChangeEventHandler OnPropertiesChange;
        }
    }
}
