/*
 * Downloads the VendorId list once, in the background, as soon as an instance is constructed, and
 * turns the XML reply into a list of VendorInfo entries. The constructor starts an asynchronous
 * WebClient download together with a one-shot one-minute timer whose expiry cancels it. The
 * completion handler passes the bytes to Parse, stores the outcome in VendorIdList and Loaded, and
 * then raises VendorIdListChanged. Subscribers have to attach right after construction and read
 * VendorIdList and Loaded from the handler. Nothing is raised if the download fails, is cancelled
 * or never starts.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Xml;
using System.Timers;

namespace DLReader.Logic
{
    /// <summary>
    /// Получает список VendorId с серверного ресурса Adobe.
    /// </summary>
    internal sealed class VendorIdListProvider
    {
        // адрес сервера
        private static readonly string serverUri = Resources.Recursos.vendorIdListUrl;

        // Таймер, отслеживающий время ожидания скачивания списка
        private System.Timers.Timer timer;

        // выполняется при получении списка VendorId 
        private VendorIdListChanged vendorIdListChanged;

        // строки авторизации
        private IList<VendorInfo> vendorIdList;

        // Скачан ли список VendorId с сервера?
        private bool loaded = false;


        /// <summary>
        /// Until a download completes, VendorIdList stays null and Loaded stays false.
        /// </summary>
        public VendorIdListProvider()
        {
            // Создаём таймер с интервалом в 1 мин.
            timer = new System.Timers.Timer()
            {
                Enabled = false,
                Interval = 60000,
                AutoReset = false
            };

            try
            {
                // The timer handler captures the client so that a timeout can cancel it. A
                // cancelled or failed download reaches the completion handler with Cancelled or
                // Error set, and the handler ignores it.
                WebClient client = new WebClient();
                timer.Elapsed +=
                    delegate(object sender, ElapsedEventArgs args)
                    {
                        // завершаем работу
                        client.CancelAsync();
                    };

                client.DownloadDataCompleted +=
                    delegate(object sender, DownloadDataCompletedEventArgs args)
                    {
                        if (args.Error == null && !args.Cancelled &&
                            args.Result != null)
                        {
                            // Loaded becomes false when the XML can't be parsed, but VendorIdList
                            // is still replaced and the event still fires, so handlers must check
                            // Loaded.
                            loaded = Parse(args.Result);

                            RaiseVendorIdListChanged();
                        }
                    };
                client.DownloadDataAsync(new Uri(serverUri));

                // The timer starts only after the download was launched. If new Uri throws
                // UriFormatException, the catch below leaves the timer off, VendorIdList null and
                // Loaded false.
                timer.Enabled = true;
            }
            catch (UriFormatException)
            {
            }
        }

        // Событие, вызываемое при получении списка VendorId
        public event VendorIdListChanged VendorIdListChanged
        {
            // Subscribes without a lock by combining the new handler with a snapshot of the field
            // and publishing it with CompareExchange. If another thread changed the field
            // meanwhile, CompareExchange returns that newer value and the loop retries from it, so
            // no concurrent subscription is lost.
            add
            {
                // for thread safety with minimal performance impact
                VendorIdListChanged temp = vendorIdListChanged;
                VendorIdListChanged newvendorIdListChanged;
                do
                {
                    newvendorIdListChanged = temp;
                    VendorIdListChanged summ = (VendorIdListChanged)Delegate.Combine(newvendorIdListChanged, value);
                    temp = System.Threading.Interlocked.CompareExchange<VendorIdListChanged>(
                                         ref vendorIdListChanged, summ, newvendorIdListChanged);
                }
                while (temp != newvendorIdListChanged);
            }

            // Uses the same retry loop as add, but with Delegate.Remove. Removing a handler that
            // was never added leaves the invocation list unchanged.
            remove
            {
                // for thread safety with minimal performance impact
                VendorIdListChanged temp = vendorIdListChanged;
                VendorIdListChanged newvendorIdListChanged;
                do
                {
                    newvendorIdListChanged = temp;
                    VendorIdListChanged diff = (VendorIdListChanged)Delegate.Remove(newvendorIdListChanged, value);
                    temp = System.Threading.Interlocked.CompareExchange<VendorIdListChanged>(
                                         ref vendorIdListChanged, diff, newvendorIdListChanged);
                }
                while (temp != newvendorIdListChanged);
            }
        }

        // ссылка на список VendorId
        public IList<VendorInfo> VendorIdList
        {
            get
            {
                return vendorIdList;
            }
            private set
            {
                vendorIdList = value;
            }
        }

        public bool Loaded
        {
            get
            {
                return loaded;
            }
        }

        // разбор скачанного списка
        private bool Parse(byte[] data)
        {
            string xmlString = Encoding.UTF8.GetString(data);
            List<VendorInfo> tempList = new List<VendorInfo>();
            bool result = true;

            try
            {
                XmlDocument doc = new XmlDocument();
                // With the resolver set to null, external resources referenced by the reply are
                // not fetched while loading.
                doc.XmlResolver = null;
                doc.LoadXml(xmlString);

                // Every signInMethod element at any depth becomes one entry: its method attribute
                // gives Method and its inner text gives Name.
                XmlNodeList signInMethods = doc.GetElementsByTagName("signInMethod");
                foreach (XmlNode child in signInMethods)
                {
                    tempList.Add(new VendorInfo { Method = child.Attributes["method"].Value, Name = child.InnerText });
                }
            }
            catch (XmlException)
            {
                // LoadXml parses the whole document before any element is read, so on malformed
                // XML tempList stays empty and an empty list is published below.
                result = false;
            }

            VendorIdList = tempList;
            return result;
        }

        // генерация события
        private void RaiseVendorIdListChanged()
        {
            if (vendorIdListChanged != null)
            {
                // Handlers run synchronously inside the download completion callback, before it
                // returns.
                VendorIdListChanged invoker = vendorIdListChanged;
                invoker();
            }

        }
    }
}
