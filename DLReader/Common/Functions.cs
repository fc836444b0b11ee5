/*
 * Static helpers for the reader's UI, file names, HTML-like text, dates, the registry, XML and
 * HTTP. The network helpers share the session cookies in App.galleta: UserLogin fills them after a
 * successful POST, and DescargarJSON attaches them to later requests, so login should run first
 * for calls that need a session. DescargarLibro sends no cookies. Most helpers are stateless and
 * independent.
 */
using DLReader.Localization;
using DLReader.Logic;
using DLReader.Resources;
using Microsoft.VisualBasic.Devices;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Xml;

namespace DLReader.Common
{
    public static class Functions
    {
        public static Boolean isConnectedToNetwork
        {
            // Creates a new VisualBasic Network object on each read, so the value reflects the
            // adapter state at that moment.
            get { return new Network().IsAvailable; }
        }

        public static void PerformClick(this Button btn)
        {
            // Raises the routed Click event on the button, which runs any Click handlers attached
            // to it.
            btn.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }


        public static string nombreSinExt(string nombre)
        {
            // Scans backward to the last dot, so only the final extension is cut: "libro.tar.gz"
            // gives "libro.tar", a name with no dot comes back unchanged, and ".config" gives an
            // empty string.
            int x = nombre.Length - 1;
            while (x >= 0 && nombre[x] != '.') { x--; }
            return (x < 0) ? nombre : nombre.Substring(0, x);
        }

        public static string Extension(string nombre)
        {
            // y walks back to the last dot while x counts the characters after it; for
            // "libro.epub" the loop stops at y=5 with x=4, and Substring(5, 5) returns ".epub",
            // dot included. With no dot the result is empty.
            int x = 0; int y = nombre.Length - 1;
            while (y >= 0 && nombre[y] != '.') { y--; x++; }
            return (y < 0) ? "" : nombre.Substring(y, (x + 1));
        }

        public static void actualizarTokens(string recursos, ActivationManager activationManager)
        {
            // Each non-empty line must have at least seven '|'-separated fields: field 2 is the
            // token and field 6 the record id, and both go to UpdateLoans with the fixed third
            // argument "ww".
            if (recursos != "")
            {
                string[] lines = recursos.Split('\n');
                foreach (string linea in lines)
                {
                    if (linea != "")
                    {
                        string token = linea.Split('|')[2];
                        string record_id = linea.Split('|')[6];
                        activationManager.UpdateLoans(record_id, token, "ww");
                    }
                }
            }
        }

        public static string QuitarEtiquetas(string fuente)
        {
            if (fuente != "")
            {
                int aux = 0;
                // A tag takes at least two characters, so a string can hold at most Length/2 of
                // them. Row 0 keeps each '<' position and row 1 the matching '>' position, paired
                // by slot index.
                int[,] etiquetas = new int[2, fuente.Length / 2];

                for (int i = 0; i < fuente.Length; i++)
                {
                    // aux moves to the next slot only on '>', so a later '<' overwrites an earlier
                    // one in the same slot until that tag closes.
                    if (fuente[i] == '<') { etiquetas[0, aux] = i; }
                    else if (fuente[i] == '>') { etiquetas[1, aux] = i; aux++; }
                }

                aux--;
                // Tags are removed from the last to the first, so the recorded positions of
                // earlier tags stay valid. For "<b>Hi</b>" the span 5..8 is removed, then 0..2,
                // leaving "Hi".
                while (aux >= 0) { fuente = fuente.Remove(etiquetas[0, aux], (etiquetas[1, aux] - etiquetas[0, aux] + 1)); aux--; }

                // After the tags are gone, newlines and each run of two spaces are removed.
                string aux_string = fuente.Replace("\n", "")
                                          .Replace("  ", "");
                return aux_string;
            }
            else return fuente;
        }

        public static DateTime FormatearFecha(string fecha_cadena)
        {
            DateTime result;
            // Parsing follows the current culture; text that cannot be parsed yields the default
            // DateTime (year 1) instead of an exception.
            if (DateTime.TryParse(fecha_cadena, out result))
                return result;
            return new DateTime();
        }

        public static void CopyTo(this Microsoft.Win32.RegistryKey src, Microsoft.Win32.RegistryKey dst)
        {
            foreach (var valueName in src.GetValueNames())
            {
                // Each value keeps its registry kind, so a DWORD stays a DWORD in the destination.
                dst.SetValue(valueName, src.GetValue(valueName), src.GetValueKind(valueName));
            }

            Microsoft.Win32.RegistryKey srcSubKey;
            Microsoft.Win32.RegistryKey dstSubKey;

            foreach (var subKeyName in src.GetSubKeyNames())
            {
                // The source subkey is opened read-only and disposed in the finally block even
                // when the recursive copy throws; CreateSubKey opens the destination key if it
                // already exists.
                srcSubKey = src.OpenSubKey(subKeyName, false);
                try
                {
                    dstSubKey = dst.CreateSubKey(subKeyName);
                    CopyTo(srcSubKey, dstSubKey);
                }
                finally
                {
                    if (srcSubKey != null) srcSubKey.Dispose();
                }
            }
        }

        public static string DescargarJSON(string url)
        {
            HttpWebRequest myRequest;
            HttpWebResponse myResponse;
            StreamReader respStreamReader;

            myRequest = (HttpWebRequest)WebRequest.Create(url);
            // All requests here use a 15-second timeout. GetResponse throws a WebException on
            // timeout or on an HTTP error status, and this method does not catch it.
            myRequest.Timeout = 15000;
            myRequest.UserAgent = "ie";
            myRequest.ContentType = "application/json";

            if (App.galleta != null)
            {
                myRequest.CookieContainer = new CookieContainer();
                myRequest.CookieContainer.Add(App.galleta);
            }


            myResponse = (HttpWebResponse)myRequest.GetResponse();
            // The body is decoded as Windows code page 1252 whatever charset the server declares.
            System.Text.Encoding enc = System.Text.Encoding.GetEncoding(1252);
            respStreamReader = new StreamReader(myResponse.GetResponseStream(), enc);

            string resultado = respStreamReader.ReadToEnd();

            myResponse.Close();
            respStreamReader.Close(); 
            return resultado;
        }

        public static Boolean DescargarLibro(string url, string filename)
        {
            Stream outStream = null;
            Stream inStream = null;

            int bytesSize = 0;

            HttpWebResponse hwResponse=null;
            Boolean done=false;

            try
            {
                // Request to file
                HttpWebRequest hwRequest = (HttpWebRequest)WebRequest.Create(url);
                hwRequest.Timeout = 15000;
                hwRequest.UserAgent = "ie";
                hwRequest.ContentType = "application/octet-stream";

                // Get response file
                hwResponse = (HttpWebResponse)hwRequest.GetResponse();

                inStream = hwResponse.GetResponseStream();

                // File.Create overwrites any existing file at the path.
                outStream = System.IO.File.Create(filename);

                byte[] buffer = new byte[1024];

                int bytesRead;
                // Copies in 1 KB chunks until Read returns 0; the final zero-length write has no
                // effect.
                do
                {
                    bytesRead = inStream.Read(buffer, 0, buffer.Length);

                    outStream.Write(buffer, 0, bytesRead);
                    bytesSize += bytesRead;
                } while (bytesRead > 0);

                done = true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                done = false;
            }
            finally
            {
                // Cleanup
                if (hwResponse != null) hwResponse.Close();
                if (inStream != null) inStream.Close();
                if (outStream != null) outStream.Close();
            }
            return done;
        }

        public static int UserLogin(string user, string password, string url)
        {
            string surl = url + Recursos.LoginUrl;
            // Both values are URL-escaped so '&' or '=' in a password cannot split the form; null
            // is sent as an empty value.
            byte[] form = System.Text.Encoding.UTF8.GetBytes("user=" + Uri.EscapeDataString(user ?? "") + "&pass=" + Uri.EscapeDataString(password ?? ""));
            CookieContainer newsCookieJar = new CookieContainer();
            HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(surl);
            myRequest.Method = "POST";
            myRequest.ContentType = "application/x-www-form-urlencoded";
            myRequest.CookieContainer = newsCookieJar;
            myRequest.Timeout = 15000;
            myRequest.UserAgent = "ie";
            // Revalidate makes the cache check with the server, so the login POST always reaches
            // it.
            System.Net.Cache.HttpRequestCachePolicy noCachePolicy = new System.Net.Cache.HttpRequestCachePolicy(System.Net.Cache.HttpRequestCacheLevel.Revalidate);
            myRequest.CachePolicy = noCachePolicy;
            try
            {
                using (Stream body = myRequest.GetRequestStream()) body.Write(form, 0, form.Length);
                HttpWebResponse myResponse = (HttpWebResponse)myRequest.GetResponse();
                // Only cookies matching the base url are kept, and they replace any earlier
                // session in App.galleta.
                App.galleta = newsCookieJar.GetCookies(new Uri(url));
                myResponse.Close();
            }
            catch (Exception)
            {
                // Any failure, including a rejected login that returns an HTTP error status, gives
                // -1; success gives 1.
                return -1;
            }

            return 1;


        }

        public static XmlElement TryGetXMLNode(XmlElement parent, string childName)
        {
            // GetElementsByTagName searches all descendants, not just direct children, and the
            // first match in document order is used.
            XmlNodeList nodes = parent.GetElementsByTagName(childName);
            return (nodes.Count == 0) ? null : (XmlElement)nodes[0];
        }

        public static string GetXMLValue(XmlElement parent, string childName, string defValue)
        {
            XmlNodeList nodes = parent.GetElementsByTagName(childName);
            // If the element exists, its InnerText is returned even when empty; defValue is used
            // only when no element matches.
            return (nodes.Count > 0) ? nodes[0].InnerText : defValue;
        }

        public static XmlElement AbrirXML(string ruta)
        {
            XmlDocument doc = new XmlDocument();
            // A missing file or malformed XML throws from Load. A well-formed file with no
            // resourceItemInfo element throws an XmlException too, so callers handle both cases in
            // one catch.
            doc.Load(ruta);
            XmlElement resourceItemInfo = TryGetXMLNode(doc.DocumentElement, "resourceItemInfo");

            if (resourceItemInfo == null)
            {
                throw new XmlException("Fake exception");
            }
            return resourceItemInfo;
        }


        public static string Encriptar(this string _cadenaAencriptar)
        {
            string result = string.Empty;
            // Produces Base64 of the UTF-16 bytes, a reversible encoding that needs no key;
            // DesEncriptar reverses it.
            byte[] encryted = System.Text.Encoding.Unicode.GetBytes(_cadenaAencriptar);
            result = Convert.ToBase64String(encryted);
            return result;
        }

        /// <summary>
        /// Esta función desencripta la cadena que le envíamos en el parámentro de entrada.
        /// </summary>
        /// <param name="_cadenaAdesencriptar">cadena a desencriptar.</param>
        /// <returns>cadena desencriptada.</returns>
        public static string DesEncriptar(this string _cadenaAdesencriptar)
        {
            string result = string.Empty;
            // Throws FormatException when the input is not valid Base64.
            byte[] decryted = Convert.FromBase64String(_cadenaAdesencriptar);
            result = System.Text.Encoding.Unicode.GetString(decryted);
            return result;
        }

        public static System.Windows.Media.SolidColorBrush BrochaDeColor(string color)
        {
            // FromName accepts known color names such as "Red"; an unknown name yields a color
            // whose ARGB parts are all zero, giving a transparent brush.
            System.Drawing.Color colorDibujo = System.Drawing.Color.FromName(color);
            return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(colorDibujo.A, colorDibujo.R, colorDibujo.G, colorDibujo.B));
        }

        public static System.Windows.Media.SolidColorBrush BrochaDeColorHex(string color)
        {
            // ColorConverter accepts forms such as "#RRGGBB", "#AARRGGBB" or a WPF color name, and
            // throws a FormatException on any other string.
            return new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(color));
        }
    }
}
