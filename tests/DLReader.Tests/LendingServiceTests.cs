using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using DLReader.Common;
using DLReader.Logic;
using DLReader.Resources;
using Newtonsoft.Json;
using Xunit;

namespace DLReader.Tests
{
    // Functions.UserLogin, Functions.DescargarJSON and WebStorePresenter.DownloadAttempt keep the
    // session cookie in App.galleta, a field of the WPF App class, which Mono can't load.
    public class LendingService : IDisposable
    {
        public const string Url = "http://127.0.0.1:8765";
        private readonly Process process;

        public LendingService()
        {
            string root = Path.GetDirectoryName(typeof(LendingService).Assembly.Location);
            while (!File.Exists(Path.Combine(root, "build.sh")))
                root = Path.GetDirectoryName(root);
            process = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(root, "stubs", "lending_service.py") + "\" --port 8765")
                { UseShellExecute = false, RedirectStandardError = true });
            process.BeginErrorReadLine();
            for (int i = 0; ; i++)
            {
                try { Get(Url + "/libraries"); return; }
                catch (WebException) when (i < 100) { Thread.Sleep(100); }
            }
        }

        // With a form, a POST of it, as Functions.UserLogin signs in.
        public static string Get(string url, CookieContainer cookies = null, string form = null)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.CookieContainer = cookies;
            if (form != null)
            {
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                using (var writer = new StreamWriter(request.GetRequestStream()))
                    writer.Write(form);
            }
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
                return reader.ReadToEnd();
        }

        public void Dispose()
        {
            if (!process.HasExited)
                process.Kill();
            process.WaitForExit();
        }
    }

    public class LendingServiceTests : IClassFixture<LendingService>, IDisposable
    {
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dlreader-lending-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ALoansAcsmDownloadsAndTheLibraryReadsItsBookFromIt()
        {
            string file = Path.Combine(dir, "URLLink.acsm");
            Assert.True(Functions.DescargarLibro(LendingService.Url + "/lib/BIBNORTE/acsm/L1005.acsm", file));

            var description = new FakeDescription { Url = file };
            var book = new ACSMBook(description, null, true);
            Assert.Equal("Fortunata y Jacinta dos historias de casadas", description.Title);
            Assert.Equal("Benito Perez Galdos", description.Author);
            Assert.Equal("1887", description.CreationDate);
            Assert.StartsWith("urn:uuid:", book.ResourceId);
        }

        [Fact]
        public void AnAcsmDownloadFailsForAnUnknownLoanAndWhenTheServiceIsDown()
        {
            string file = Path.Combine(dir, "URLLink.acsm");
            Assert.False(Functions.DescargarLibro(LendingService.Url + "/lib/BIBNORTE/acsm/L9999.acsm", file));
            Assert.False(Functions.DescargarLibro("http://127.0.0.1:1/lib/BIBNORTE/acsm/L1001.acsm", file));
            Assert.False(File.Exists(file));
        }

        // The sync (libtoolbarcontrol.xaml.cs) tries these shapes in this order and takes the first that parses.
        private static readonly Type[] LoanShapes = { typeof(Respuesta5), typeof(Respuesta), typeof(Respuesta2), typeof(Respuesta3), typeof(Respuesta4) };

        [Theory]
        [InlineData("BIBNORTE", "marta", "marta-1234", typeof(Respuesta5))]
        [InlineData("BIBNORTE", "ana", "ana-1234", typeof(Respuesta))]
        [InlineData("BIBNORTE", "luis", "luis-1234", typeof(Respuesta2))]
        [InlineData("BIBSUR", "12345678", "12345678", typeof(Respuesta3))]
        [InlineData("BIBSUR", "87654321", "87654321", typeof(Respuesta4))]
        public void EachShapeOfTheLoansAnswerParsesWithItsDownloads(string library, string user, string password, Type shape)
        {
            string url = LendingService.Url + "/lib/" + library, answer;
            var cookies = new CookieContainer();
            LendingService.Get(url + Recursos.LoginUrl, cookies, "user=" + user + "&pass=" + password);
            answer = LendingService.Get(url + Recursos.synchronizeLoanUrl, cookies);

            object loans = null;
            Assert.Equal(shape, LoanShapes.First(type =>
            {
                try { loans = JsonConvert.DeserializeObject(answer, type); return true; }
                catch (JsonException) { return false; }
            }));
            Assert.Contains("/acsm/", JsonConvert.SerializeObject(loans));
        }

        [Fact]
        public void TheActivationListsParseFromTheProgramsAddresses()
        {
            var libraries = JsonConvert.DeserializeObject<List<LibraryDownloaded>>(LendingService.Get(Recursos.libraryUrl));
            var partners = JsonConvert.DeserializeObject<List<PartnerLibrary>>(LendingService.Get(Recursos.libreriasAsociadas));
            var layouts = JsonConvert.DeserializeObject<List<CredentialsLibrary>>(LendingService.Get(Recursos.credencialesLibreria));

            Assert.Equal(LendingService.Url + "/lib/BIBSUR", libraries.Find(l => l.name == "Red de Bibliotecas del Sur").url);
            Assert.Equal("BIBCENTRO", partners.Find(p => p.clientId == "CENTROFAC").partnerOf);
            // One field: the card number is both the user and the password.
            Credentials card = Assert.Single(layouts.Find(c => c.clientId == "BIBSUR").credentials);
            Assert.True(card.forUserId && card.forUserPassword);
            Assert.Equal("tarjeta", card.type);
            Assert.Equal("Numero de tarjeta", card.messages.es);
        }

        [Fact]
        public void TheMinimumVersionAnswerGivesTheVersionAndWhereToDownloadIt()
        {
            var versions = JsonConvert.DeserializeObject<List<MinVersion>>(LendingService.Get(Recursos.minVersion + "/WIN32/" + Properties.Resources.appsId));

            Assert.Equal("1.0.0", Assert.Single(versions).version);
            Assert.StartsWith(LendingService.Url + "/", versions[0].download);
        }

        [Fact]
        public void TheVendorListHoldsTheSignInMethodOfEachLibraryOfTheProgram()
        {
            var provider = new VendorIdListProvider();

            Assert.True(SpinWait.SpinUntil(() => provider.Loaded, 10000));
            Assert.Equal(new[] { "BIBNORTE", "BIBSUR", "BIBCENTRO" }, provider.VendorIdList.Select(v => v.Method));
            Assert.Equal("Red de Bibliotecas del Sur", provider.VendorIdList[1].Name);
        }
    }
}
