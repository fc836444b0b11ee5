/*
 * Turns an .acsm voucher into a fulfilled book through the engine's DRM scheduler and keeps the
 * loan details that come back. A voucher just added to the library has its XML metadata and
 * thumbnail read into the shared BookDescription. Load runs FulfillBook synchronously and passes
 * engine progress through ProgressReport. On success it hands the new book to the library and
 * deletes the voucher. Each DRM request's outcome is copied into lastError, which Error exposes.
 */
#region

using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Security;
using System.Xml;
using Dalrifen.BookEngine;



#endregion

namespace DLReader.Logic
{
	public partial class ACSMBook : BookBase
	{
		/// <summary>
		/// The engine's progress reports stop below this value, so listeners see at most 99 from it;
		/// FulfillBook itself sends this value once fulfilment has ended.
		/// </summary>
		internal const int COMPLETION_PERCENT = 100;

		public delegate void delBookProgressReport(ACSMBook book, int progress);
		public event delBookProgressReport ProgressReport;
		


		private readonly String path;
		private readonly Library library;

		
		/// <summary>
		/// Set by FulfillBook before the request runs so CancelFulfillment can reach it; it is null
		/// until the first fulfilment starts.
		/// </summary>
		private DRMFulfillmentRequest fulfillmentRequest = null;
		/// <summary>
		/// Set by CancelFulfillment; FulfillBook then drops the request's result, and Load reports
		/// Canceled instead of Failed and clears it.
		/// </summary>
		private bool canceled = false;

		private BookDescription description = null;
		private BookError lastError = null;


		private string bookPath = null;
		public string BookPath
		{
			get { return bookPath; }
		}

		
		private string resourceId = null;
		public string ResourceId
		{
			get { return resourceId; }
		}

		private string fulfillmentId = null;
		public string FulfillmentId
		{
			get { return fulfillmentId; }
		}

		private string retornable = null;
		public string Retornable
		{
			get { return retornable; }
		}

		private string expiration = null;
		public string Expiration
		{
			get { return expiration; }
		}

		private string operatorURL = null;
		public string OperatorURL
		{
			get { return operatorURL; }
		}


		public ACSMBook(string path, Library library)
		{
			this.path = ConvertUrlToPath(path);
			this.library = library;
		}

		/// <summary>
		/// A voucher just added to the library takes its properties and thumbnail from the file; one
		/// loaded with the library only reads its resource id.
		/// </summary>
		public ACSMBook(BookDescription description, Library library, bool justAdded)
			: this(description.Url, library)
		{
			this.description = description;
			description.OnPropertiesChange += description_PropertiesChanged;
			if (justAdded)
				LoadProperties(path);
			else
				CargarRecurso(path);
		}

		#region BookBase members
		public override BookError Error
		{
			get { return lastError; }
		}

		public override BookDescription Description
		{
			get { return description; }
		}

		public override bool IsOpened
		{
			get { return false; }
		}

		public bool IsProtected
		{
			get { return false; }
		}

		public bool IsStandalone
		{
			get { return library == null; }
		}

		public override void Load()
		{
			// Blocks until the engine is done, because ProcessRequest marks the request
			// synchronous; null means failure or cancel.
			bookPath = FulfillBook();

			if (bookPath != null)
			{
				// means not error and processing wasn't canceled
				// replace the .acsm book with a newly fulfilled book - not for standalone .acsm
				if (library != null)
					library.ReplaceBook(this, ConvertUrlToPath(bookPath));

				// remove .acsm file
				RemoveFile();

				// notify that fulfillment is done
				RaiseLoadReport(BookLoadState.Succeeded);
			}
			else
			{
				// Clearing the flag after the report lets a later Load run a new fulfilment
				// instead of being treated as canceled again.
				RaiseLoadReport(canceled ? BookLoadState.Canceled : BookLoadState.Failed);
				canceled = false;
			}
		}

		public override void Close()
		{
			// must implement, but who cares...
		}
		#endregion

		public void CancelFulfillment()
		{
			fulfillmentRequest.Cancel();
			canceled = true;
		}

		/// <summary>
		/// Returns null when the engine reports APPLICATION_ERROR, leaving lastError as it was;
		/// otherwise returns true when the request had no errors, and updates lastError.
		/// </summary>
		public bool? IsResultOfAccountJoin()
		{
			bool? res = null;

			using (var request = new DRMCheckJoiningResultRequestClass())
			{
				request.Init(ReadAcsmFile(path) ?? string.Empty);
				var req = request as DRMRequest;
				ProcessRequest(req);
				if (request.ErrorCode != Errors.APPLICATION_ERROR)
				{
					res = !request.HasErrors;
					UpdateErrorFromRequest(req);
				}
			}
			return res;
		}

		/// <summary>
		/// Fulfils the voucher synchronously and returns the url of the fulfilled book, which the
		/// engine has added to its library, or null on error or cancel. Listeners get progress 0
		/// first and 100 at the end, with the engine's progress in between.
		/// </summary>
		private string FulfillBook()
		{
			string result = null;
			if (ProgressReport != null)
				ProgressReport(this, 0);

			using (var request = new DRMFulfillmentRequestClass())
			{
				fulfillmentRequest = request;
				// The handler is attached only while this request runs and is removed before
				// results are read.
				fulfillmentRequest.OnRequestProgress += OnRequestProgress;
				request.Init(ReadAcsmFile(path) ?? string.Empty);
				var req = request as DRMRequest;
				ProcessRequest(req);
				fulfillmentRequest.OnRequestProgress -= OnRequestProgress;
				UpdateErrorFromRequest(req);
				// A cancel overrides a successful request: the loan fields keep their old values
				// and null is returned.
				if (!req.HasErrors && !canceled)
				{
					result = fulfillmentRequest.BookPath;
					fulfillmentId = fulfillmentRequest.FulfillmentId;
					retornable = fulfillmentRequest.Returnable;
					expiration = fulfillmentRequest.Expiration;
					operatorURL = fulfillmentRequest.OperatorURL;
				}
			}

			if (ProgressReport != null)
				ProgressReport(this, COMPLETION_PERCENT);
			return result;
		}

		public void RemoveFile()
		{
			RemoveAcsmFile();
		}

		private void description_PropertiesChanged(BookDescription sender)
		{
			// notify that book properties have changed
			RaisePropertiesChanged();
		}

		/// <summary>
		/// Returns whatever SetThumbnail returns, false on a WebException or on a stream that
		/// Bitmap rejects with ArgumentException, and true when OpenRead gives no stream and
		/// nothing is set.
		/// </summary>
		private bool DownloadAndSetThumbnail(string thumbnailUrl)
		{
			var result = true;
			
			try
			{
				using (var wc = new WebClient())
				using (var stream = wc.OpenRead(thumbnailUrl))
					if (stream != null)
						using (var bm = new Bitmap(stream))
							result = SetThumbnail(bm);
			}
			catch (WebException)
			{
				result = false;
			}
			catch (ArgumentException)
			{
				result = false;
			}
			
			return result;
		}

		private void LoadProperties(string acsmFilePath)
		{
			try
			{
				var doc = new XmlDocument();
				// With no resolver, external DTDs or entities named in the voucher are not
				// fetched.
				doc.XmlResolver = null;
				doc.Load(acsmFilePath);

				XmlElement resourceItemInfo = TryGetXMLNode(doc.DocumentElement, "resourceItemInfo");
				// The thrown XmlException lands in the empty catch below, so a voucher without
				// resourceItemInfo or metadata leaves the description unchanged.
				if (resourceItemInfo == null) throw new XmlException("Fake exception");

				XmlElement metadata = TryGetXMLNode(resourceItemInfo, "metadata");
				if (metadata == null) throw new XmlException("Fake exception");

				// A missing tag keeps the current value; the first matching element anywhere below
				// metadata is used.
				description.Author = GetXMLValue(metadata, "dc:creator", description.Author);
				// Colons are dropped, so "Book: Part 1" becomes "Book Part 1".
				description.Title = GetXMLValue(metadata, "dc:title", description.Title).Replace(":", "");
				description.Description = GetXMLValue(metadata, "dc:description", description.Description);
				description.Publisher = GetXMLValue(metadata, "dc:publisher", description.Publisher);
				description.CreationDate = GetXMLValue(metadata, "dc:date", description.CreationDate);
				description.Language = GetXMLValue(metadata, "dc:language", description.Language);

				// extra properties
				resourceId = GetXMLValue(resourceItemInfo, "resource", "");

				string thumbnailUrl = GetXMLValue(metadata, "thumbnailURL", String.Empty);

				if (!String.IsNullOrEmpty(thumbnailUrl))
				{
					if (DownloadAndSetThumbnail(thumbnailUrl))
					{
						RaiseThumbnailChanged();
					}
				}

			}
			catch (XmlException) { }
			catch (FileNotFoundException) { }
			catch (SecurityException) { }
			catch (DirectoryNotFoundException) { }
		}		

		/// <summary>
		/// Reads only the resource id. A missing file returns early and any parse error is
		/// swallowed, leaving resourceId null. A resourceItemInfo without a resource element gives
		/// an empty string.
		/// </summary>
		private void CargarRecurso(string acsmFilePath)
		{
			var acsmText = ReadAcsmFile(acsmFilePath);
			if (acsmText == null)
				return;
			try
			{
				var doc = new XmlDocument();
				doc.XmlResolver = null;

				doc.LoadXml(acsmText);
				XmlElement resourceItemInfo = TryGetXMLNode(doc.DocumentElement, "resourceItemInfo");
				if (resourceItemInfo == null) throw new XmlException("Fake exception");

				resourceId = GetXMLValue(resourceItemInfo, "resource", "");
			}
			catch (Exception)
			{
			}
		}

		private string ConvertUrlToPath(string url)
		{
			string result = url;

			try
			{
				result = new Uri(url).LocalPath;
			}
			catch (UriFormatException)
			{
			}
			return result;
		}

		private XmlElement TryGetXMLNode(XmlElement parent, string childName)
		{
			XmlNodeList nodes = parent.GetElementsByTagName(childName);
			return nodes.Count == 0 ? null : (XmlElement)nodes[0];
		}

		private string GetXMLValue(XmlElement parent, string childName, string defValue)
		{
			XmlNodeList nodes = parent.GetElementsByTagName(childName);
			return nodes.Count > 0 ? nodes[0].InnerText : defValue;
		}

		/// <summary>
		/// Only download progress is forwarded: 0.456 becomes 45, while 1.0 becomes 100 and is held
		/// back, so the final 100 comes from FulfillBook.
		/// </summary>
		private void OnRequestProgress(ProgressInfoType infoType, double progress)
		{
			if (infoType == ProgressInfoType.Downloading)
			{
				var percent = (int) (progress * 100);

				if (ProgressReport != null)
					if (percent < COMPLETION_PERCENT)
						ProgressReport(this, percent);
			}
		}

		/// <summary>
		/// Returns null for a missing file or directory or denied access; other IO errors reach the
		/// caller.
		/// </summary>
		private string ReadAcsmFile(string filePath)
		{
			string result = null;
			try
			{
				result = File.ReadAllText(filePath);
			}
			catch (FileNotFoundException) { }
			catch (UnauthorizedAccessException) { }
			catch (DirectoryNotFoundException) { }
			return result;
		}

		private void RemoveAcsmFile()
		{
			try
			{
				File.Delete(path);
			}
			catch (FileNotFoundException) { }
			catch (UnauthorizedAccessException) { }
			catch (DirectoryNotFoundException) { }
			catch (Exception)
			{
				
			}
			
		}

		/// <summary>
		/// A new Engine is created on each call to get its DRM scheduler; callers read the
		/// request's results right after this returns.
		/// </summary>
		private void ProcessRequest(DRMRequest request)
		{
			request.Synchronous = true;
			
			var scheduler = new Engine().DRMScheduler;
			scheduler.ScheduleRequest(request);
			scheduler.ProcessRequests();
		}

		/// <summary>
		/// The voucher path becomes the error's parameters only on failure, and BookError splits a
		/// path containing spaces into several parameters.
		/// </summary>
		private void UpdateErrorFromRequest(DRMRequest request)
		{
			lastError = new BookError(request.ErrorCode, request.HasErrors ? ErrorSeverity.Error : ErrorSeverity.Silence,
									  request.HasErrors ? path : string.Empty);
		}
	}
}
