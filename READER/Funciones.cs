/*
 * Static helpers for a WPF desktop app that signs in to a library web service, downloads and
 * returns borrowed books, keeps their records in SQLite and shows toast alerts before loans
 * expire, plus general string, registry, XML, colour and window utilities. The session cookie
 * collection App.galleta is the main shared state: UserLogin fills it and copies it into WinInet,
 * the download and JSON helpers attach it to requests, and UserLogout or DevolverLibro clear it.
 * App.token is fetched lazily through ObtenerToken and refreshed once inside each
 * ObtenerParametros retry loop. OS checks are computed on first read and cached in nullable
 * fields. The toast helpers need notificador to be assigned first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Forms;
using System.Xml;
using READER.Model;
using READER.Model.VO;
using READER.View;
using Microsoft.Win32;
using DesktopBridge;
using Windows.UI.Notifications;
using Windows.Web.Http;
using Windows.Web.Http.Filters;
using Windows.Foundation;
using Windows.Storage.Streams;
using SQLite;
using Svg;
using Task = System.Threading.Tasks.Task;
using Color = System.Windows.Media.Color;
using ColorConverter = System.Windows.Media.ColorConverter;
using ButtonBase = System.Windows.Controls.Primitives.ButtonBase;
using MenuItem = System.Windows.Controls.MenuItem;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using WebBrowser = System.Windows.Forms.WebBrowser;
using Network = Microsoft.VisualBasic.Devices.Network;

namespace READER
{    
    public static class Funciones
    {
        /// <summary>
        /// Must be assigned before ProgramarNotificacion or BorrarNotificacion run, since both call
        /// it directly.
        /// </summary>
        public static Windows.UI.Notifications.ToastNotifier notificador;
        public static string deviceId;
        /// <summary>
        /// Reassigned to a new client on every DescargarArchivo call.
        /// </summary>
        public static HttpClient httpClient;

        /// <summary>
        /// Writes one cookie into the WinInet cookie store. UserLogin uses it so the session
        /// cookies it received are also visible to components that read that store, such as the
        /// WebBrowser control.
        /// </summary>
        [DllImport("wininet.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern InternetCookieState InternetSetCookieEx(string lpszUrlName,
           string lpszCookieName, string lpszCookieData, int dwFlags, int dwReserved);

        /// <summary>
        /// Reads WinInet cookies for a URL. When the buffer is too small the call fails and writes
        /// the required size into pcchCookieData, which ObtenerCookiesGlobales uses to size its
        /// second attempt.
        /// </summary>
        [DllImport("wininet.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern bool InternetGetCookieEx(string pchURL, string pchCookieName, 
            System.Text.StringBuilder pchCookieData, ref uint pcchCookieData, int dwFlags, IntPtr lpReserved);

        /// <summary>
        /// WinInet cookie flag values; ObtenerCookiesGlobales passes the HttpOnly value as a
        /// literal rather than through this enum.
        /// </summary>
        private enum InternetFlags
        {
            INTERNET_FLAG_RESTRICTED_ZONE = 0x00000010,
            INTERNET_COOKIE_THIRD_PARTY = 0x00020000,
            INTERNET_COOKIE_HTTPONLY = 0x00002000
        }

        /// <summary>
        /// Return codes of InternetSetCookieEx; COOKIE_STATE_MAX shares the value 5 with
        /// COOKIE_STATE_REJECT.
        /// </summary>
        private enum InternetCookieState
        {
            COOKIE_STATE_UNKNOWN = 0x0,
            COOKIE_STATE_ACCEPT = 0x1,
            COOKIE_STATE_PROMPT = 0x2,
            COOKIE_STATE_LEASH = 0x3,
            COOKIE_STATE_DOWNGRADE = 0x4,
            COOKIE_STATE_REJECT = 0x5,
            COOKIE_STATE_MAX = 0x5
        }

        /// <summary>
        /// A new Network object is built on each read, so the answer is never cached. It reports
        /// whether a network connection is up, not whether any given server can be reached.
        /// </summary>
        public static bool isConnectedToNetwork
        {
            get
            {
               Network _Network = new Network();
               return _Network.IsAvailable;
            }
        }

        /// <summary>
        /// null means the check has not run yet; SoyUWP fills it on first read.
        /// </summary>
        private static bool? soyUWP = null;

        private static bool? esWindows10 = null;
        public static bool EsWindows10
        {
            get
            {
                // The registry is read only once per process; every later read returns the cached
                // answer.
                if (!esWindows10.HasValue)
                {
                    // Leer Windows Registry
                    RegistryKey localKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
                    var productName = (string)localKey.GetValue("ProductName");

                    // Matched by prefix, so any ProductName starting with "Windows 10" counts,
                    // whatever the edition text that follows.
                    esWindows10 = productName.StartsWith("Windows 10");
                }

                return esWindows10.Value;
            }
        }

        private static bool? esWindows8oMayor = null;
        public static bool EsWindows8oMayor
        {

            get
            {
                if (!esWindows8oMayor.HasValue)
                {
                    // Threshold 6.2.9200; the check also requires the Win32NT platform, so any
                    // other platform value gives false.
                    Version win8version = new Version(6, 2, 9200, 0);

                    if (Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version >= win8version)
                        esWindows8oMayor = true;
                    else
                        esWindows8oMayor = false;
                }

                return esWindows8oMayor.Value;
            }

        }

        public static bool EsCorreoValido(string correo)
        {
            try
            {
                MailAddress m = new MailAddress(correo);
                return m.Address == correo;
            }
            catch
            {
                return false;
            }
        }

        public static bool SoyUWP
        {
            get
            {
                // Computed once through the desktop bridge helper and cached for the rest of the
                // process.
                if (!soyUWP.HasValue)
                {
                    var helper = new Helpers();
                    soyUWP = helper.IsRunningAsUwp();
                }

                return soyUWP.Value;
            }
        }

        /// <summary>
        /// Non-blocking wait; the caller must await the returned task for the delay to have any
        /// effect.
        /// </summary>
        public static async Task Retrasar(int milisegundos)
        {
            await System.Threading.Tasks.Task.Delay(milisegundos);
        }

        /// <summary>
        /// Builds a toast from the image-and-two-lines template with the book title and a localized
        /// expiry message. With ahora set, it shows the toast at once. Otherwise it schedules the
        /// toast for one day before the loan expires.
        /// </summary>
        public static void ProgramarNotificacion(BookRecordVO libro, bool ahora = false)
        {
            Windows.Data.Xml.Dom.XmlDocument xml = ToastNotificationManager.GetTemplateContent(ToastTemplateType.ToastImageAndText02);

            // Protocol activation with a launch value of the lower-cased app name followed by ':'
            // makes a click on the toast open the app through its URI scheme.
            xml.DocumentElement.SetAttribute("activationType", "protocol");
            xml.DocumentElement.SetAttribute("launch", RecursosApp.nombreApp.ToLowerInvariant() + ":");

            Windows.Data.Xml.Dom.XmlNodeList toastText = xml.GetElementsByTagName("text");
            // The template has two text elements: index 0 gets the title and index 1 gets the
            // message.
            toastText[0].AppendChild(xml.CreateTextNode(libro.Title));
            toastText[1].AppendChild(xml.CreateTextNode(Properties.Resources.caducara));

            if (!ahora)
            {
                // The cast requires Expiration to hold a value. The delivery time is the expiry
                // moment minus one day.
                DateTimeOffset offset = (DateTime)libro.Expiration;
                offset = offset.AddDays(-1);

                ScheduledToastNotification scheduledToast = new ScheduledToastNotification(xml, offset);
                // The Id is the last '-' segment after the first 9 characters. For example,
                // "urn:uuid:1234-abcd" gives "abcd". BorrarNotificacion later finds the toast by
                // checking that the ResourceID contains this Id.
                scheduledToast.Id = libro.ResourceID.Substring(9).Split('-').Last();

                notificador.AddToSchedule(scheduledToast);
            }
            else
            {
                ToastNotification toast = new ToastNotification(xml);
                notificador.Show(toast);
            }
        }

        /// <summary>
        /// Removes every scheduled toast whose Id and RemoteId both occur inside the book's
        /// ResourceID. The removal runs only when the app is not packaged as UWP.
        /// </summary>
        public static void BorrarNotificacion(BookRecordVO libro)
        {
            if (!SoyUWP)
            {
                // The list is materialized before any removal starts, so the schedule is not
                // changed while it is being enumerated.
                List<ScheduledToastNotification> toasts = notificador.GetScheduledToastNotifications().Where(x =>
                       libro.ResourceID.Contains(x.Id) && libro.ResourceID.Contains(x.RemoteId)
                   ).ToList();

                foreach (var toast in toasts)
                {
                    notificador.RemoveFromSchedule(toast);
                }
            }
        }

        /// <summary>
        /// Raises only the routed Click event, so only Click handlers run. The button's own OnClick
        /// logic is not invoked.
        /// </summary>
        public static void PerformClick(this ButtonBase btn)
        {
            btn.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        public static void PerformClick(this MenuItem btn)
        {
            btn.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
        }

        /// <summary>
        /// Loads every DRM book and asks the activation manager to update loans using the operator
        /// URL and resource ID of one book. When there are no DRM books, no call is made.
        /// </summary>
        public static async Task ActualizarTokens()
        {
            var libros = await App.conexion.Table<Libro>().Where(x => x.DRM).ToListAsync();

            if (libros.Count > 0)
                foreach (Libro l in libros)
                {
                    Model.Activation.ActivationManager.Instance.UpdateLoans(l.OperatorURL, l.ResourceID);
                    // Because of this break, only the first DRM book's values are passed on.
                    break;
                }
        }

        /// <summary>
        /// Turns off both cloud sync flags together and saves them. If automatic sync is already
        /// off, nothing is written.
        /// </summary>
        public static void DesactivarSincronizacion()
        {
            if (Properties.Settings.Default.AutomaticSyncWithCloud)
            {
                Properties.Settings.Default.AutomaticSyncWithCloud = false;
                Properties.Settings.Default.AutomaticDownloadForSyncedBooks = false;
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Cuts at the last dot. For example, "a.b.epub" gives "a.b", a name with no dot is
        /// returned whole, and ".hidden" gives an empty string.
        /// </summary>
        public static string nombreSinExt(string nombre)
        {
            return (nombre.LastIndexOf(".") < 0) ? nombre : nombre.Substring(0, nombre.LastIndexOf(".")); ;
        }

        /// <summary>
        /// Returns the text from the last dot onward, dot included. For example, "a.b.epub" gives
        /// ".epub"; a name with no dot gives "".
        /// </summary>
        public static string Extension(string nombre)
        {
            return (nombre.LastIndexOf(".") < 0) ? "" : nombre.Substring(nombre.LastIndexOf("."), nombre.Length - nombre.LastIndexOf(".")); ;
        }

        /// <summary>
        /// Strips every &lt;...&gt; span, then removes newlines and double spaces. For example,
        /// "&lt;b&gt;hi&lt;/b&gt;" becomes "hi". An empty input is returned unchanged.
        /// </summary>
        public static string QuitarEtiquetas(string fuente)
        {

            if (fuente != "")
            {
                int i = 0;
                // Row 0 holds the start index of each tag and row 1 its end index. Every tag spans
                // at least two characters, so Length/2 slots are enough for well-paired tags.
                int[,] etiqueta = new int[2, fuente.Length / 2];
                for (int x = 0; x < fuente.Length; x++)
                {
                    if (fuente[x] == '<')
                        etiqueta[0, i] = x;
                    else if (fuente[x] == '>')
                    {
                        etiqueta[1, i] = x;
                        i++;
                    }
                }

                // Tags are removed from last to first so that removing one never shifts the
                // recorded positions of the earlier ones. For "<b>hi</b>", the span at 5..8 is
                // removed first, then 0..2.
                i--;
                while (i >= 0)
                {
                    fuente = fuente.Remove(etiqueta[0, i], (etiqueta[1, i] - etiqueta[0, i]) + 1);
                    i--;
                }

                // Each pair of spaces is removed outright, so "a  b" becomes "ab" and three spaces
                // collapse to one.
                string fuenteFinal = fuente.Replace("\n", "").Replace("  ", "");
                return fuenteFinal;
            }
            else return fuente;
        }

        /// <summary>
        /// Parses with the current culture's rules. Unparseable text gives DateTime.MinValue
        /// instead of an exception, so callers should compare against that value.
        /// </summary>
        public static DateTime FormatearFecha(string fecha_cadena)
        {
            DateTime fecha;
            bool realizado = DateTime.TryParse(fecha_cadena, out fecha);

            if (realizado)
                return fecha;
            else
                return DateTime.MinValue;
        }

        /// <summary>
        /// Treats the input as milliseconds since the Unix epoch and returns a UTC-kind value. For
        /// example, 86400000 gives exactly one day after the epoch.
        /// </summary>
        public static DateTime MilisegundosFecha(long milisegundos)
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(milisegundos);
        }

        /// <summary>
        /// Copies all values, keeping each value's registry kind, then recurses into each subkey.
        /// Existing values in dst with the same names are overwritten.
        /// </summary>
        public static void CopyTo(this RegistryKey src, RegistryKey dst)
        {
            foreach (var valueName in src.GetValueNames())
            {
                dst.SetValue(valueName, src.GetValue(valueName), src.GetValueKind(valueName));
            }

            foreach (var subKeyName in src.GetSubKeyNames())
            {
                using (var srcSubKey = src.OpenSubKey(subKeyName, false))
                {
                    var dstSubKey = dst.CreateSubKey(subKeyName);
                    // Depth-first: each subkey is fully copied before the loop moves on to the
                    // next sibling.
                    CopyTo(srcSubKey, dstSubKey);//recurse
                }
            }
        }

        public static string CrearMD5(string input)
        {
            using (var md5 = MD5.Create())
            {
                var inputBytes = Encoding.Default.GetBytes(input); // Unicode no-compatible. Use Encoding.Default
                var hash = md5.ComputeHash(inputBytes);

                var sb = new StringBuilder();
                for (int i = 0; i < hash.Length; i++)
                {
                    // Two uppercase hex digits per byte turn the 16-byte hash into a 32-character
                    // string; ObtenerToken lower-cases it afterwards.
                    sb.Append(hash[i].ToString("X2"));
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Performs a GET and returns the body decoded as UTF-8. The optional cabecera value is
        /// sent as the Api-Token header, and App.galleta cookies are attached when present. Any
        /// failure, including a non-success status, is rethrown to the caller.
        /// </summary>
        public static string DescargarJSON(string url, string cabecera = null)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

            request.Timeout = 15000; // 15 secs
            request.UserAgent = "ie";
            request.ContentType = "application/json";

            if (cabecera != null)
                request.Headers.Add("Api-Token", cabecera);

            // A fresh container is created on every call, so cookies set by this response are not
            // kept anywhere.
            if (App.galleta != null)
            {
                request.CookieContainer = new CookieContainer();
                request.CookieContainer.Add(App.galleta);
            }

            HttpWebResponse response = null;
            StreamReader stream = null;
            string respuesta = null;

            try
            {
                response = (HttpWebResponse)request.GetResponse();
                stream = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                respuesta = stream.ReadToEnd();
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // When no response was obtained, the request is aborted to release its connection;
                // otherwise the response is closed.
                if (response == null)
                    request.Abort();

                if (response != null)
                    response.Close();

                if (stream != null)
                    stream.Close();
            }

            return respuesta;
        }

        /// <summary>
        /// Serializes contenido to JSON, writes it as the request body and returns the response
        /// body. No timeout is set here, so the HttpWebRequest default applies. No cookies are
        /// attached.
        /// </summary>
        public static string HacerPOST_PUT(string url, object contenido, string cabecera = null, String metodo = "POST")
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

            request.ContentType = "application/json";
            request.Method = metodo;

            if (cabecera != null)
                request.Headers.Add("Api-Token", cabecera);

            // The body must be fully written and the writer closed before GetResponse is called.
            using (var writer = new StreamWriter(request.GetRequestStream()))
            {
                var js = new System.Web.Script.Serialization.JavaScriptSerializer();

                string json = js.Serialize(contenido);

                writer.Write(json);
            }
            HttpWebResponse r = null;
            try
            {
                // A non-success status makes GetResponse throw a WebException, which is rethrown
                // to the caller.
                r = (HttpWebResponse)request.GetResponse();

                using (var sr = new StreamReader(r.GetResponseStream()))
                {
                    return sr.ReadToEnd();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (r != null)
                    r.Close();
            }
        }

        /// <summary>
        /// Same pattern as HacerPOST_PUT but with no body: the method is DELETE, the optional
        /// Api-Token header is added, and the raw response text is returned.
        /// </summary>
        public static string HacerDELETE(string url, string cabecera = null)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

            request.ContentType = "application/json";
            request.Method = "DELETE";

            if (cabecera != null)
                request.Headers.Add("Api-Token", cabecera);

            HttpWebResponse r = null;

            try
            {
                r = (HttpWebResponse)request.GetResponse();

                using (var sr = new StreamReader(r.GetResponseStream()))
                {
                    return sr.ReadToEnd();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (r != null)
                    r.Close();
            }
        }

        /// <summary>
        /// Requests an API token by POSTing a Token built either from saved settings (no clientid)
        /// or from fixed test values (with clientid). It returns the token field of the reply, or
        /// null on any failure.
        /// </summary>
        public static string ObtenerToken(string clientid = null)
        {
            Token t = null;
            if (clientid == null)
            {
                // A stored user of the form "x:user1" contributes only "user1"; a value without
                // ':' is used whole.
                string usuario = Properties.Settings.Default.Usuario.Contains(":") ? Properties.Settings.Default.Usuario.Split(':')[1] : Properties.Settings.Default.Usuario;
                // The hash is MD5 of "user/short date". It changes every day and depends on the
                // current culture's short date format.
                string hash = CrearMD5(usuario + '/' + DateTime.Today.ToShortDateString()).ToLower();
                t = new Token(Properties.Settings.Default.clientId, Properties.Settings.Default.urlBiblioteca, App.UserId, usuario, hash);
            }
            else
            {
                // The fixed user name is used both as the user ID and as the user name of the
                // token.
                string usuario = "Perico";
                string hash = CrearMD5(usuario + '/' + DateTime.Today.ToShortDateString()).ToLower();
                t = new Token(clientid, "http://test.example", usuario, usuario, hash);
            }

            try
            {
                string json = HacerPOST_PUT(Recursos.obtenerToken, t, null, "POST");

                System.Web.Script.Serialization.JavaScriptSerializer serializador = new System.Web.Script.Serialization.JavaScriptSerializer();
                TokenRespuesta respuesta_token = serializador.Deserialize<TokenRespuesta>(json);
                return respuesta_token.token;
            }catch(Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the cookies that the WinRT HTTP stack holds for targetUri through a new protocol
        /// filter's cookie manager.
        /// </summary>
        public static HttpCookieCollection ObtenerCookiesNavegador(String targetUri)
        {
            var handler = new HttpBaseProtocolFilter();
            var cm = handler.CookieManager;

            var myCookieJar = cm.GetCookies(new Uri(targetUri));

            return myCookieJar;
        }

        /// <summary>
        /// Returns the WinInet cookie string for url, including HttpOnly cookies, or null if both
        /// attempts fail.
        /// </summary>
        public static string ObtenerCookiesGlobales(string url)
        {
            // The first attempt uses a 512-character buffer; on failure the native call writes the
            // size it needs into this variable.
            uint pchCookieData = 0x200;

            StringBuilder sb = new StringBuilder((int)pchCookieData);

            if (!InternetGetCookieEx(url, null, sb, ref pchCookieData, 0x00002000 /*INTERNET_COOKIE_HTTPONLY*/, IntPtr.Zero))
            {
                if (pchCookieData < 0)
                {    // Return if the method fails
                    return null;
                }
                // The second attempt uses a buffer of exactly the size WinInet reported.
                sb = new StringBuilder((int)pchCookieData);
                if (!InternetGetCookieEx(url, null, sb, ref pchCookieData, 0x00002000 /*INTERNET_COOKIE_HTTPONLY*/, IntPtr.Zero))
                {
                    return null;
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Converts the WebBrowser document's cookie string into a CookieContainer. Every cookie is
        /// scoped to path "/" and to the host of the configured library URL. DescargarLibro calls
        /// this only when the cookie string contains "JSESSIONID=".
        /// </summary>
        public static CookieContainer ObtenerCookies(this WebBrowser explorador)
        {
            CookieContainer microsoftCookieContainer = new CookieContainer();

            string[] cookies = explorador.Document.Cookie.Split(';');
            foreach (string c in cookies)
            {
                // The name is the text before the first '=' and the value is everything after it.
                // For example, " a=b=c" gives name "a" and value "b=c" after trimming.
                string cookieName = c.Split('=')[0];
                string cookieValue = c.Substring(cookieName.Length + 1);
                string path = "/";
                string domain = new Uri(Properties.Settings.Default.urlBiblioteca).Host;
                microsoftCookieContainer.Add(new Cookie(cookieName.Trim(), cookieValue.Trim(), path, domain));
            }

            return microsoftCookieContainer;
        }

        /// <summary>
        /// Downloads a book to filename and returns whether it succeeded. Cookies come from the
        /// visible browser's session, or else from App.galleta.
        /// </summary>
        public static bool DescargarLibro(string url, string filename)
        {
            Stream st = null;
            Stream so = null;
            int byteSize = 0;
            HttpWebResponse response = null;

            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

                request.Timeout = 15000; // 15 secs
                request.UserAgent = "ie";
                request.ContentType = "application/octet-stream";

                // The browser's cookies win only when it is visible and its cookie string contains
                // a JSESSIONID entry; otherwise the stored login cookies are used.
                if (App.window.explorador.Visible && !string.IsNullOrEmpty(App.window.explorador.Document.Cookie)
                    && App.window.explorador.Document.Cookie.Contains("JSESSIONID="))
                {
                    request.CookieContainer = ObtenerCookies(App.window.explorador);
                }
                else if (App.galleta != null)
                {
                    request.CookieContainer = new CookieContainer();
                    request.CookieContainer.Add(App.galleta);
                }

                response = (HttpWebResponse)request.GetResponse();

                // A body of 116 bytes or fewer is not saved. Instead, the final response URI,
                // after redirects, is downloaded again by another method. A length of -1, which is
                // reported when no Content-Length header is sent, also takes this branch.
                if (response.ContentLength <= 116)
                {
                    // The WinRT HttpClient path is used on Windows 8 or later; older systems use
                    // the WebClient path.
                    if(EsWindows8oMayor || EsWindows10)
                        return DescargarArchivo(response.ResponseUri.OriginalString, filename);
                    else
                        return DescargarLibroSimple(response.ResponseUri.OriginalString, filename);
                }
                else
                {
                    // Copies the response stream in 1 KB chunks until Read returns 0.
                    st = response.GetResponseStream();
                    so = File.Create(filename);
                    byte[] bytesLeidos = new byte[1024];
                    int numBytes;
                    do
                    {
                        numBytes = st.Read(bytesLeidos, 0, bytesLeidos.Length);
                        so.Write(bytesLeidos, 0, numBytes);
                        byteSize += numBytes;
                    } while (numBytes > 0);
                }

                return true;
            }
            catch (Exception e)
            {
                // Errors are only written to the console. The result is false, and a partly
                // written file stays in place.
                Console.WriteLine(e.Message);
                return false;
            }
            finally
            {
                if (response != null)
                    response.Close();

                if (so != null)
                    so.Close();

                if (st != null)
                    st.Close();
            }
        }

        /// <summary>
        /// Downloads with WebClient and a Cookie header taken from the visible browser or from
        /// App.galleta. With cookies false, no Cookie header is sent. In async mode it returns true
        /// as soon as the download starts, so true then means started, not finished.
        /// </summary>
        public static bool DescargarLibroSimple(string url, string filename, Boolean asincrono = false, Boolean cookies = true)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    if (cookies)
                    {
                        if (App.window.explorador.Visible && App.window.explorador.Document != null && !string.IsNullOrEmpty(App.window.explorador.Document.Cookie))
                            client.Headers.Add(HttpRequestHeader.Cookie, App.window.explorador.Document.Cookie);
                        else if (App.galleta != null)
                        {
                            string cadenaCookies = "";
                            // Joins the stored cookies with ';'. For example, two cookies become
                            // "a=1;b=2".
                            for (int i = 0; i < App.galleta.Count; i++)
                            {
                                cadenaCookies += App.galleta[i].ToString();
                                if (i < App.galleta.Count - 1)
                                    cadenaCookies += ";";
                            }

                            client.Headers.Add(HttpRequestHeader.Cookie, cadenaCookies);
                        }
                    }

                    if (asincrono)
                        client.DownloadFileAsync(new Uri(url), filename);
                    else
                        client.DownloadFile(url, filename);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Downloads source through the WinRT HttpClient, blocking until the whole body is
        /// buffered, then writes the bytes to fileName. Any failure is logged and gives false.
        /// </summary>
        public static bool DescargarArchivo(String source, String fileName)
        {
            try
            {
                httpClient = new HttpClient();
                IBuffer buffer = httpClient.GetBufferAsync(new Uri(source)).Ejecutar();
                File.WriteAllBytes(fileName, buffer.ToArray());
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Blocks the calling thread until the WinRT operation completes and returns its result. A
        /// failure surfaces as an AggregateException thrown by Wait.
        /// </summary>
        public static TResult Ejecutar<TResult, TProgress>(this IAsyncOperationWithProgress<TResult, TProgress> source)
        {
            var task = source.AsTask();
            task.Wait();
            return task.Result;
        }

        /// <summary>
        /// Blocks until the task finishes and returns its result. A fault is thrown as an
        /// AggregateException.
        /// </summary>
        public static TResult Ejecutar<TResult>(this Task<TResult> tarea)
        {
            tarea.Wait();
            return tarea.Result;
        }

        /// <summary>
        /// Logs in with a GET request carrying the escaped credentials. On success it stores the
        /// new cookies in App.galleta, copies them into WinInet and returns CORRECTO. A timeout or
        /// DNS failure gives FALLO. Any other HTTP error is mapped from the error body's
        /// response.code to a Sesion value.
        /// </summary>
        public static Sesion UserLogin(string user, string password, string url)
        {
            // Null user or password values become empty strings before escaping, so the query is
            // always well formed.
            string urlLogin = url + Recursos.LoginUrl + "user=" + Uri.EscapeDataString(user ?? "") + "&pass=" + Uri.EscapeDataString(password ?? "");

            // A fresh jar collects only this response's cookies, and App.galleta is rebuilt from
            // it afterwards.
            CookieContainer cJar = new CookieContainer();

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(urlLogin);

            request.CookieContainer = cJar;

            if (App.galleta != null)
                request.CookieContainer.Add(App.galleta);

            request.Timeout = 15000;
            request.UserAgent = "ie";

            // Revalidate makes any cached copy be checked with the server before it is used.
            System.Net.Cache.HttpRequestCachePolicy cachePolicy = new System.Net.Cache.HttpRequestCachePolicy(System.Net.Cache.HttpRequestCacheLevel.Revalidate);
            request.CachePolicy = cachePolicy;

            HttpWebResponse response = null;

            try
            {
                response = (HttpWebResponse)request.GetResponse();

                // The user ID is parsed from the body only when none is saved in the settings.
                if (String.IsNullOrEmpty(Properties.Settings.Default.UserId))
                {
                    using (Stream streamResponse = response.GetResponseStream())
                    {
                        StreamReader reader = new StreamReader(streamResponse, Encoding.UTF8);
                        try
                        {
                            // Takes the third '{' piece after trailing braces are trimmed. For
                            // example, {"a":{"userId":5,"b":1}} gives the piece "userId":5,"b":1,
                            // whose userId entry yields "5". A body of any other shape just logs
                            // an error.
                            App.UserId = reader.ReadToEnd().TrimEnd('}').Split('{')[2]
                                .Split(',').FirstOrDefault(x => x.Contains("userId")).Split(':')[1].Trim();
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e.Message);
                        }
                    }
                }

                // An earlier session is ended in WinInet before the new cookies are written there.
                if (App.galleta != null)
                    WinInetHelper.EndBrowserSession();

                App.galleta = cJar.GetCookies(new Uri(url));

                if (App.galleta != null)
                {
                    foreach (Cookie c in App.galleta)
                    {
                        // Each cookie is written without flags, and the returned state is not
                        // checked.
                        InternetCookieState cs = InternetSetCookieEx(url, null, c.ToString() + ";", 0, 0);
                    }
                }
            }
            catch (WebException e)
            {
                // These two statuses come with no server reply to read, so they map straight to
                // FALLO.
                if(e.Status == WebExceptionStatus.Timeout || e.Status == WebExceptionStatus.NameResolutionFailure)
                    return Sesion.FALLO;

                try
                {
                    StreamReader reader = new StreamReader(e.Response.GetResponseStream());
                    string resp = reader.ReadToEnd();

                    var serializador = new System.Web.Script.Serialization.JavaScriptSerializer();
                    Login loginRespuesta = serializador.Deserialize<Login>(resp);

                    Sesion sesion;
                    // If the code matches no Sesion name, sesion keeps default(Sesion), the member
                    // with value 0.
                    Enum.TryParse<Sesion>(loginRespuesta.response.code, out sesion);
                    return sesion;
                }
                catch
                {
                    return Sesion.FALLO;
                }
            }
            finally
            {
                if (response != null)
                    response.Close();
            }

            // Reached only when GetResponse succeeded; a body that could not be parsed still
            // counts as a successful login.
            return Sesion.CORRECTO;
        }

        /// <summary>
        /// Sends the logout request with the current cookies. It returns 1 and clears App.galleta
        /// when any response arrives, or returns -1 on failure, keeping the cookies.
        /// </summary>
        public static int UserLogout(string url)
        {
            url += Recursos.LogoutUrl;

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

            if (App.galleta != null)
            {
                request.CookieContainer = new CookieContainer();
                request.CookieContainer.Add(App.galleta);
            }

            request.Timeout = 15000;
            request.UserAgent = "ie";
            System.Net.Cache.HttpRequestCachePolicy cachePolicy = new System.Net.Cache.HttpRequestCachePolicy(System.Net.Cache.HttpRequestCacheLevel.Revalidate);
            request.CachePolicy = cachePolicy;

            HttpWebResponse response = null;

            try
            {
                response = (HttpWebResponse)request.GetResponse();
                // Only a successful response clears the cookies, so a failed logout leaves the
                // session usable.
                App.galleta = null;
            }
            catch (Exception)
            {
                return -1;
            }
            finally
            {
                if (response != null)
                    response.Close();
            }

            return 1;
        }

        /// <summary>
        /// Returns a loan by calling the return URL with the book's CheckoutID as loanId. It
        /// returns 1 on success and -1 on failure.
        /// </summary>
        public static int DevolverLibro(this BookRecordVO lib, string url)
        {
            url += Recursos.ReturnLoanURL + "?loanId=" + lib.CheckoutID;

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

            if (App.galleta != null)
            {
                request.CookieContainer = new CookieContainer();
                request.CookieContainer.Add(App.galleta);
            }

            request.Timeout = 15000;
            request.UserAgent = "ie";
            System.Net.Cache.HttpRequestCachePolicy cachePolicy = new System.Net.Cache.HttpRequestCachePolicy(System.Net.Cache.HttpRequestCacheLevel.Revalidate);
            request.CachePolicy = cachePolicy;

            HttpWebResponse response = null;

            try
            {
                response = (HttpWebResponse)request.GetResponse();
                // A successful return also discards App.galleta, so a later cookie-based call
                // needs a new UserLogin.
                App.galleta = null;
            }
            catch (Exception)
            {
                return -1;
            }
            finally
            {
                if (response != null)
                    response.Close();
                else
                    request.Abort();
            }

            return 1;
        }

        /// <summary>
        /// Searches all descendants, not only direct children, and returns the first element with
        /// that tag name, or null if there is none.
        /// </summary>
        public static XmlElement TryGetXMLNode(XmlElement parent, string childName)
        {
            XmlNodeList nodeList = parent.GetElementsByTagName(childName);
            return nodeList.Count == 0 ? null : (XmlElement)nodeList[0];
        }

        /// <summary>
        /// InnerText of the first descendant with that tag name, or defValue when no such element
        /// exists.
        /// </summary>
        public static string GetXMLValue(XmlElement parent, string childName, string defValue)
        {
            XmlNodeList nodeList = parent.GetElementsByTagName(childName);
            return nodeList.Count > 0 ? nodeList[0].InnerText : defValue;
        }

        /// <summary>
        /// Loads the XML file and returns its first resourceItemInfo element. A missing element
        /// throws the same XmlException type as malformed XML, so callers cannot tell the two cases
        /// apart by type.
        /// </summary>
        public static XmlElement AbrirXML(string ruta)
        {
            XmlDocument info = new XmlDocument();
            info.Load(ruta);
            XmlElement infoElement = TryGetXMLNode(info.DocumentElement, "resourceItemInfo");
            if (infoElement == null)
                throw new XmlException("Fake exception");

            return infoElement;
        }

        /// <summary>
        /// Base64 of the UTF-16 little-endian bytes, with no key; DesEncriptar reverses it. For
        /// example, "A" gives the bytes 41 00 and the result "QQA=".
        /// </summary>
        public static string Encriptar(this string _cadenaAencriptar)
        {
            string result = string.Empty;
            byte[] encryted = System.Text.Encoding.Unicode.GetBytes(_cadenaAencriptar);
            result = Convert.ToBase64String(encryted);
            return result;
        }

        /// <summary>
        /// Reverses Encriptar. Text that is not valid Base64 throws FormatException.
        /// </summary>
        public static string DesEncriptar(this string _cadenaAdesencriptar)
        {
            string result = string.Empty;
            byte[] decryted = Convert.FromBase64String(_cadenaAdesencriptar);
            result = System.Text.Encoding.Unicode.GetString(decryted);
            return result;
        }

        /// <summary>
        /// Looks up a named colour through System.Drawing. An unknown name gives all-zero ARGB,
        /// which is a fully transparent brush.
        /// </summary>
        public static SolidColorBrush BrochaDeColor(string color)
        {
            var tmp = System.Drawing.Color.FromName(color);
            return new SolidColorBrush(Color.FromArgb(tmp.A, tmp.R, tmp.G, tmp.B));
        }

        /// <summary>
        /// Accepts the WPF colour string forms such as "#RGB", "#RRGGBB" or "#AARRGGBB"; text that
        /// cannot be converted throws.
        /// </summary>
        public static SolidColorBrush BrochaDeColorHex(string color)
        {
            return new SolidColorBrush((Color)ColorConverter.ConvertFromString(color));
        }

        /// <summary>
        /// Dispatches on a leading '#': "#FF0000" goes to the hex parser and "Red" goes to the name
        /// lookup.
        /// </summary>
        public static SolidColorBrush BrochaConColor(this string color)
        {
            if (color.StartsWith("#"))
                return BrochaDeColorHex(color);
            else
                return BrochaDeColor(color);
        }

        /// <summary>
        /// Sends a HEAD request and returns true only for status 200. Error statuses throw inside
        /// GetResponse and give false, as do network failures.
        /// </summary>
        public static bool ExisteFicheroRemoto(string url)
        {
            HttpWebResponse response = null;

            try
            {
                HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(url);
                request.Method = "HEAD";
                response = (HttpWebResponse)request.GetResponse();
                response.Close();
                return (response.StatusCode == System.Net.HttpStatusCode.OK);
            }
            catch
            {
                return false;
            }
            finally
            {
                if (response != null)
                    response.Close();
            }
        }

        /// <summary>
        /// True only if the file exists and has at least one byte.
        /// </summary>
        public static bool FicheroCompleto(string ruta)
        {
            return File.Exists(ruta) && new FileInfo(ruta).Length > 0;
        }

        /// <summary>
        /// Finds the stored record for a book, or returns null if there is none.
        /// </summary>
        public static async Task<Libro> BuscarLibro(this BookRecordVO lib)
        {
            Libro libro;

            // DRM books are matched by FulfillmentID alone; books without one are matched by exact
            // title and author among the non-DRM rows. This relies on InsertarLibro setting DRM
            // whenever OperatorURL is present.
            if(!string.IsNullOrEmpty(lib.FulfillmentID))
                libro = await App.conexion.Table<Libro>().Where(x => x.DRM && x.FulfillmentID == lib.FulfillmentID)
                    .FirstOrDefaultAsync();
            else
                libro = await App.conexion.Table<Libro>().Where(x => !x.DRM && x.Titulo == lib.Title && x.Autor == lib.Author)
                    .FirstOrDefaultAsync();

            return libro;
        }

        public static async Task<Libro> InsertarLibro(this ViewModel.BookViewModel bvm)
        {
            // DRM is derived from OperatorURL being non-null, which is the flag BuscarLibro and
            // ActualizarTokens filter on.
            Libro l = new Libro()
            {
                Titulo = bvm.Title,
                Autor = bvm.Book.Author,
                URL = Model.Utils.ModelUtils.GetRawPath(bvm.Book.ContentURL),
                Tipo = bvm.Book.Type,
                Fecha = bvm.DateAdded,
                FulfillmentID = bvm.Book.FulfillmentID,
                ResourceID = bvm.Book.ResourceID,
                CheckoutID = bvm.Book.CheckoutID,
                OperatorURL = bvm.Book.OperatorURL,
                DRM = bvm.Book.OperatorURL != null
            };

            await App.conexion.InsertAsync(l);

            return l;
        }

        /// <summary>
        /// Collects elements of the given tag whose className attribute equals className, or merely
        /// contains it when contains is true. For example, with contains set, "btn" also matches
        /// "btn-primary".
        /// </summary>
        public static List<HtmlElement> GetElementsByClassName(this HtmlDocument doc, string tagName, string className
            , bool contains = false)
        {
            List<HtmlElement> _result = new List<HtmlElement>();

            HtmlElementCollection allElements = doc.GetElementsByTagName(tagName);

            if (contains)
            {
                foreach (HtmlElement element in allElements)
                    if (element.GetAttribute("className").Contains(className))
                        _result.Add(element);
            }
            else
            {
                foreach (HtmlElement element in allElements)
                    if (element.GetAttribute("className") == className)
                        _result.Add(element);
            }

            return _result;
        }

        /// <summary>
        /// Loads every row of T from App.conexion and deletes the rows one by one. It returns true
        /// only if at least one row existed.
        /// </summary>
        public static async Task<bool> BorrarTodos<T>(this SQLiteAsyncConnection con) where T : new()
        {
            var aux = await App.conexion.Table<T>().ToListAsync();

            foreach (var lib in aux)
                await App.conexion.DeleteAsync(lib);

            return aux.Count > 0;
        }

        /// <summary>
        /// Adds a media entry to the database and to the player's list. An online entry replaces an
        /// older online entry with the same name but a different URL. An entry already present with
        /// the same name (and, for offline, the same URL) is left untouched.
        /// </summary>
        public static async Task CargarMultimedia(string nombre, string url, bool enlinea = false)
        {
            Multimedia nuevo = new Multimedia() { Nombre = nombre, Url = url, Enlinea = enlinea };

            if (enlinea)
            {
                try
                {
                    // First throws when nothing matches; the empty catch below then lets execution
                    // fall through to the insert.
                    var antiguo = Reproductor.multimedia.First(x => x.Enlinea && nombre == x.Nombre);

                    // Same name and same URL: nothing changes and the method returns early.
                    if (antiguo != null && antiguo.Url != nuevo.Url)
                    {
                        await App.conexion.DeleteAsync(antiguo);
                        Reproductor.multimedia.Remove(antiguo);
                    }
                    else
                        return;
                }
                catch (Exception)
                {
                }
            }
            else
            {
                try
                {
                    // A match means the entry already exists and nothing is inserted. Offline
                    // entries with the same name but a different URL are all kept.
                    var antiguo = Reproductor.multimedia.First(x => nombre == x.Nombre && x.Url == url);

                    return;
                }
                catch(Exception)
                {
                }
            }    

            await App.conexion.InsertAsync(nuevo);
            Reproductor.multimedia.Add(nuevo);
        }

        /// <summary>
        /// A popup's content is hosted in its own HwndSource, and that source's root visual has the
        /// Popup as its Parent. Walking every source therefore finds the popups, and the results
        /// are copied into a list of those currently open.
        /// </summary>
        public static IEnumerable<Popup> GetOpenPopups()
        {
            return PresentationSource.CurrentSources
                    .OfType<HwndSource>()
                    .Select(h => h.RootVisual)
                    .OfType<FrameworkElement>()
                    .Select(f => f.Parent)
                    .OfType<Popup>()
                    .Where(p => p.IsOpen).ToList();
        }

        /// <summary>
        /// Returns a text snippet around each case-insensitive, non-overlapping match of valor,
        /// normally 20 characters on each side of the match.
        /// </summary>
        public static List<string> BuscarContextos(this string str, string valor)
        {
            if (string.IsNullOrEmpty(valor))
                throw new ArgumentException("the string to find may not be empty", "valor");

            List<string> contexto = new List<string>();

            int index = 0;

            while (true)
            {
                index = str.IndexOf(valor, index, StringComparison.InvariantCultureIgnoreCase);
                if (index == -1)
                    break;

                // indice1 is the snippet start and indice2 is how many characters before the match
                // it covers. For example, a match at 50 starts at 30 and covers 20; a match at 5
                // starts at 0 and covers 5.
                int indice1 = (index >= 20 ? index - 20 : 0);
                int indice2 = (indice1 == 0 ? index : 20);
                // indice3 is the length of the match plus 20 following characters, or -1 when that
                // would reach the end of the string.
                int indice3 = (index + valor.Length + 20) < (str.Length - 1) ? valor.Length + 20 : -1;

                // Near the end, the snippet starts up to 10 characters earlier and runs to the
                // end. For example, in a 100-character string, a 3-character match at 90 gives
                // Substring(60).
                if (indice3 == -1)
                {
                    indice1 = Math.Max(0, indice1 - 10);
                    contexto.Add(str.Substring(indice1));
                }
                else
                {
                    // A match near the start gets 10 more trailing characters to make up for the
                    // short lead. For example, a 3-character match at 5 yields characters 0..37.
                    if (indice1 == 0)
                        indice3 += 10;

                    contexto.Add(str.Substring(indice1, Math.Min(indice2 + indice3, str.Length - indice1)));
                }

                // Searching resumes after the match, so matches never overlap.
                index += valor.Length;
            }

            return contexto;
        }

        /// <summary>
        /// Returns the start index of each non-overlapping, case-sensitive match. For example,
        /// "aaaa" searched for "aa" gives [0, 2].
        /// </summary>
        public static List<int> IndicesDe(this string str, string valor)
        {
            if (string.IsNullOrEmpty(valor))
                throw new ArgumentException("the string to find may not be empty", "value");

            List<int> indices = new List<int>();
            int index = 0;
            while (true)
            {
                // This overload compares using the current culture.
                index = str.IndexOf(valor, index);
                if (index == -1)
                    break;

                indices.Add(index);

                index += valor.Length;
            }

            return indices;
        }

        /// <summary>
        /// Routes a synthetic KeyDown for key through the input manager, as if it came from the
        /// primary keyboard's active source. No KeyUp is sent, and nothing happens when there is no
        /// active source.
        /// </summary>
        public static void Send(Key key)
        {
            if (Keyboard.PrimaryDevice != null)
            {
                if (Keyboard.PrimaryDevice.ActiveSource != null)
                {
                    var e = new KeyEventArgs(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, 0, key)
                    {
                        RoutedEvent = Keyboard.KeyDownEvent
                    };
                    InputManager.Current.ProcessInput(e);
                }
            }
        }

        /// <summary>
        /// Runs Directory.GetFiles once per '|'-separated pattern, such as "*.epub|*.pdf", and
        /// concatenates the results. A file matching two patterns appears twice.
        /// </summary>
        public static List<string> ObtenerArchivos(string ruta, string filtros, SearchOption opcion = SearchOption.TopDirectoryOnly)
        {
            List<string> archivos = new List<string>();

            string[] filters = filtros.Split('|');

            foreach (var s in filters)
            {
                archivos.AddRange(Directory.GetFiles(ruta, s, opcion));
            }

            return archivos;
        }

        /// <summary>
        /// Renders the SVG file at the path svg to a bitmap at its own size and saves it as PNG at
        /// ruta. It returns ruta on success or null on any failure.
        /// </summary>
        public static string ConvertirSVG(string svg, string ruta)
        {
            try
            {
                SvgDocument svgDocument = SvgDocument.Open(svg);
                Bitmap bitmap = svgDocument.Draw();
                bitmap.Save(ruta, System.Drawing.Imaging.ImageFormat.Png);
                return ruta;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return null;
            }
        }

        /// <summary>
        /// Reads the named value under the current user's Shell Folders key. It gives an empty
        /// string when that value is absent.
        /// </summary>
        public static string GetDownloadFolderPath()
        {
            return Registry.GetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders",
                    "{374DE290-123F-4565-9164-39C4925E467B}", String.Empty).ToString();
        }

        /// <summary>
        /// Returns the number of open application windows. Under an attached debugger with more
        /// than one window, a window whose type name contains ".WpfTap" is left out of the count.
        /// </summary>
        public static int numVentanas(this System.Windows.Application apli)
        {
            List<Window> windows = new List<Window>();

            if (Debugger.IsAttached)
                if (apli.Windows.Count > 1)
                {
                    bool isTapWindow = false;

                    // Stops at the first such window, so at most one window is subtracted.
                    foreach (Window w in System.Windows.Application.Current.Windows)
                        if (w?.GetType().FullName.Contains(".WpfTap") ?? false)
                        {
                            isTapWindow = true;
                            break;
                        }

                    return isTapWindow ? apli.Windows.Count - 1 : apli.Windows.Count;
                }

            return apli.Windows.Count;
        }

        /// <summary>
        /// Copies the statisticsEnabled and historyEnabled flags into the saved settings. When
        /// parametros is null, it first downloads them with the API token. It returns true only if
        /// a setting changed and was saved; false covers no change, no data and any failure.
        /// </summary>
        public static bool ObtenerParametros(Params parametros = null)
        {
            string json = null;
            try
            {
                if (parametros == null)
                {
                    System.Web.Script.Serialization.JavaScriptSerializer serializador = new System.Web.Script.Serialization.JavaScriptSerializer();

                    // The token is fetched only when none is held; otherwise the token already
                    // stored in App.token is tried first.
                    if (string.IsNullOrEmpty(App.token))
                        App.token = ObtenerToken();

                    int _intentos = 0;
                    // At most two attempts. After the first failure the token is fetched again; if
                    // the second attempt also fails, json stays null and the result is false.
                    while (_intentos < 2)
                    {
                        try
                        {
                            json = DescargarJSON(Recursos.parametros + "/" + Properties.Settings.Default.clientId, App.token);
                            break;
                        }
                        catch (Exception)
                        {
                            if (_intentos < 1)
                                App.token = ObtenerToken();

                            _intentos++;
                        }
                    }

                    if (!string.IsNullOrEmpty(json))
                    {
                        parametros = serializador.Deserialize<Params>(json);
                    }
                }

                // Both flags are written together whenever either differs, so the settings always
                // mirror the latest server values.
                if (parametros != null)
                {
                    if (Properties.Settings.Default.estadisticasHabilitadas != parametros.statisticsEnabled || 
                        Properties.Settings.Default.historialHabilitado != parametros.historyEnabled)
                    {
                        Properties.Settings.Default.estadisticasHabilitadas = parametros.statisticsEnabled;
                        Properties.Settings.Default.historialHabilitado = parametros.historyEnabled;
                        Properties.Settings.Default.Save();
                        return true;
                    }
                }

            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Downloads the parameters for a given client ID and returns them, or null on failure. The
        /// token comes from ObtenerToken(clientid), and the same refresh-once retry loop is used.
        /// </summary>
        public static Params ObtenerParametros(string clientid)
        {
            Params parametros = null;
            try
            {
                System.Web.Script.Serialization.JavaScriptSerializer serializador = new System.Web.Script.Serialization.JavaScriptSerializer();

                if (string.IsNullOrEmpty(App.token))
                    App.token = ObtenerToken(clientid);

                string json = null;
                int _intentos = 0;
                while (_intentos < 2)
                {
                    try
                    {
                        json = DescargarJSON(Recursos.parametros + "/" + clientid, App.token);
                        break;
                    }
                    catch (Exception)
                    {
                        if (_intentos < 1)
                            App.token = ObtenerToken(clientid);

                        _intentos++;
                    }
                }

                if (!string.IsNullOrEmpty(json))
                {
                    parametros = serializador.Deserialize<Params>(json);
                }
            }
            catch
            {
            }

            return parametros;
        }

        /// <summary>
        /// Shows or collapses the history and statistics buttons to match the saved flags, for
        /// example after ObtenerParametros has updated them.
        /// </summary>
        public static void MostrarBotones()
        {
            if (!Properties.Settings.Default.historialHabilitado)
                App.window.historial.Visibility = Visibility.Collapsed;
            else
                App.window.historial.Visibility = Visibility.Visible;

            if (Properties.Settings.Default.estadisticasHabilitadas)
                App.window.estadisticas.Visibility = Visibility.Visible;
            else
                App.window.estadisticas.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Creates the FeatureControl subkey if needed and stores value as a DWORD named after the
        /// process file name.
        /// </summary>
        public static void SetBrowserFeatureControlKey(string feature, string appName, uint value)
        {
            using (
                RegistryKey key = Registry.CurrentUser.CreateSubKey(
                    String.Concat(@"Software\Microsoft\Internet Explorer\Main\FeatureControl\", feature),
                   RegistryKeyPermissionCheck.ReadWriteSubTree))
            {
                key.SetValue(appName, (uint)value, RegistryValueKind.DWord);
            }
        }

        /// <summary>
        /// Writes a fixed set of browser feature values for this executable under the current user.
        /// Nothing is written when running inside the designer processes checked below.
        /// </summary>
        public static void SetBrowserFeatureControl()
        {
            // FeatureControl settings are per-process
            var fileName = System.IO.Path.GetFileName(Process.GetCurrentProcess().MainModule.FileName);

            // make the control is not running inside Visual Studio Designer
            if (String.Compare(fileName, "devenv.exe", StringComparison.OrdinalIgnoreCase) == 0 || String.Compare(fileName, "XDesProc.exe", StringComparison.OrdinalIgnoreCase) == 0)
                return;

            // These values are stored exactly as given; their meaning is defined by the embedded
            // browser component.
            SetBrowserFeatureControlKey("FEATURE_BROWSER_EMULATION", fileName, 11001);
            SetBrowserFeatureControlKey("FEATURE_AJAX_CONNECTIONEVENTS", fileName, 1);
            SetBrowserFeatureControlKey("FEATURE_ENABLE_CLIPCHILDREN_OPTIMIZATION", fileName, 1);
            SetBrowserFeatureControlKey("FEATURE_MANAGE_SCRIPT_CIRCULAR_REFS", fileName, 1);
            SetBrowserFeatureControlKey("FEATURE_DOMSTORAGE ", fileName, 1);
            SetBrowserFeatureControlKey("FEATURE_GPU_RENDERING ", fileName, 1);
            SetBrowserFeatureControlKey("FEATURE_IVIEWOBJECTDRAW_DMLT9_WITH_GDI  ", fileName, 0);
            SetBrowserFeatureControlKey("FEATURE_DISABLE_LEGACY_COMPRESSION", fileName, 1);
            SetBrowserFeatureControlKey("FEATURE_LOCALMACHINE_LOCKDOWN", fileName, 0);
            SetBrowserFeatureControlKey("FEATURE_BLOCK_LMZ_OBJECT", fileName, 0);
            SetBrowserFeatureControlKey("FEATURE_BLOCK_LMZ_SCRIPT", fileName, 0);
            SetBrowserFeatureControlKey("FEATURE_DISABLE_NAVIGATION_SOUNDS", fileName, 1);
            SetBrowserFeatureControlKey("FEATURE_SCRIPTURL_MITIGATION", fileName, 1);
            SetBrowserFeatureControlKey("FEATURE_SPELLCHECKING", fileName, 0);
            SetBrowserFeatureControlKey("FEATURE_STATUS_BAR_THROTTLING", fileName, 1);
            SetBrowserFeatureControlKey("FEATURE_TABBED_BROWSING", fileName, 1);
            SetBrowserFeatureControlKey("FEATURE_VALIDATE_NAVIGATE_URL", fileName, 1);
            SetBrowserFeatureControlKey("FEATURE_WEBOC_DOCUMENT_ZOOM", fileName, 1);
            SetBrowserFeatureControlKey("FEATURE_WEBOC_POPUPMANAGEMENT", fileName, 0);
            SetBrowserFeatureControlKey("FEATURE_WEBOC_MOVESIZECHILD", fileName, 1);
            SetBrowserFeatureControlKey("FEATURE_ADDON_MANAGEMENT", fileName, 0);
            SetBrowserFeatureControlKey("FEATURE_WEBSOCKET", fileName, 1);
            SetBrowserFeatureControlKey("FEATURE_WINDOW_RESTRICTIONS ", fileName, 0);
            SetBrowserFeatureControlKey("FEATURE_XMLHTTP", fileName, 1);
        }

        /// <summary>
        /// Removes every character that is not valid in a file name. For example, "a:b?.epub"
        /// becomes "ab.epub".
        /// </summary>
        public static string CleanFileName(string fileName)
        {
            return Path.GetInvalidFileNameChars().Aggregate(fileName, (current, c) => current.Replace(c.ToString(), string.Empty));
        }

        /// <summary>
        /// The first open window of type T, or default(T), which is null for window classes, when
        /// none is open.
        /// </summary>
        public static T VentanaAbierta<T>()
        {
            return System.Windows.Application.Current.Windows.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Re-encodes the string to bytes in the system ANSI code page and decodes those bytes as
        /// UTF-8. On a Windows-1252 system this turns "Ã©" back into "é".
        /// </summary>
        public static string UTF8(this string cadena)
        {
            byte[] valor = Encoding.Default.GetBytes(cadena);

            return Encoding.UTF8.GetString(valor);
        }

        /// <summary>
        /// Deserializes with JavaScriptSerializer; malformed JSON throws.
        /// </summary>
        public static T Deserializar<T>(this string json)
        {
            System.Web.Script.Serialization.JavaScriptSerializer serializador = new System.Web.Script.Serialization.JavaScriptSerializer();

            return serializador.Deserialize<T>(json);
        }

        /// <summary>
        /// Returns a rotated copy and leaves the input untouched. A positive count rotates right,
        /// so [a,b,c,d] by 1 gives [d,a,b,c]. A negative count rotates left, so by -1 it gives
        /// [b,c,d,a].
        /// </summary>
        public static T[] RotarArray<T>(this T[] array, int veces = 1)
        {
            T[] res = new T[array.Length];
            Boolean izq = true;

            // For negatives the magnitude itself becomes the start index, so it must be smaller
            // than the length.
            if (veces < 0)
            {
                izq = false;
                veces *= -1;
            }
            else
            {
                // A positive count moves each item that many places on: res[i] is array[i - veces].
                veces = (array.Length - veces) % array.Length;
            }

            // From here veces is the source index for res[0]. Both directions then step forward
            // with wrap-around, so only the starting index differs. A count of 0 or of the full
            // length gives a plain copy, and an empty array makes the modulo above divide by zero.
            int i = 0;

            while (i != array.Length)
            {
                res[i] = array[veces];

                if (!izq)
                {
                    if (veces == (array.Length - 1))
                        veces = 0;
                    else
                        veces++;
                }
                else
                {
                    if (veces == (array.Length - 1))
                        veces = 0;
                    else
                        veces++;
                }

                i++;
            }

            return res;
        }

        /// <summary>
        /// Uses reflection on the runtime type to return the value of the first public property
        /// whose name matches exactly. It returns null when no property matches, which looks the
        /// same as a property holding null.
        /// </summary>
        public static object ValorVariable<T>(this T objeto, string nombre)
        {
            object v = null;

            // The runtime type is used, so properties declared only on a derived class are also
            // found.
            var info = objeto.GetType().GetProperties();

            foreach (var n in info)
                if (n.Name == nombre)
                {
                    v = n.GetValue(objeto);
                    break;
                }

            return v;
        }
    }
}
