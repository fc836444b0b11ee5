/*
 * Fetches books from a web store. DownloadAttempt probes a URL and passes responses whose
 * content-type is missing or starts with "application" to AddBookAndOpen. AddBookAndOpen starts an
 * asynchronous download to a GUID-named temporary file in libraryPath and shows a progress dialog.
 * When the download finishes, OnDownloadCompleted picks the final file name, drops or replaces
 * ACSM books with the same resource id, then moves the file and opens it. The shared WebClient,
 * downloadingState and dialog fields mean only one download can be in flight at a time.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Net.Mime;

using DLReader.Common;
using DLReader.Logic;
using DLReader.Presentation.Interfaces;
using System.IO;

namespace DLReader.Presentation
{
	public class WebStorePresenter : IWebStore
	{
		IApplication application;

		IProgressDialog dialog;

		readonly string libraryPath;

		/// <summary>
		/// Content-types that can be downloaded that aren't parsed as ContentDispositions
		/// </summary>
		SortedList<string, string> allowedMimeTypes = new SortedList<string,string>
		{
			{"application/vnd.adobe.adept+xml", ".acsm"},
			{"application/pdf", ".pdf"},
			{"application/epub+zip", ".epub"}
		};

		//this should be recreated for each download, but since
		//HomePage is set on startup, it is just created once.
		WebClient client = new WebClient();

		/// <summary>
		/// The handlers are attached once to the single shared client, so they fire for every
		/// download it makes.
		/// </summary>
		internal WebStorePresenter(IApplication app, string libraryPath)
		{
			application = app;
			this.libraryPath = libraryPath;

			client.DownloadProgressChanged += OnDownloadProgressChanged;
			client.DownloadFileCompleted += OnDownloadCompleted;
		}

		/// <summary>
		/// Written by AddBookAndOpen and read by OnDownloadCompleted. A new download replaces it.
		/// </summary>
		DownloadingState downloadingState;
		/// <summary>
		/// Starts as UnsupportedType, so a response with a non-application content-type such as
		/// "text/html" returns that result without downloading anything.
		/// </summary>
		public DownloadAttemptResult DownloadAttempt(string url)
		{
			DownloadAttemptResult result = DownloadAttemptResult.UnsupportedType;

			try
			{
				var request = WebRequest.Create(url) as HttpWebRequest;
				HttpWebResponse response = null;

				//Add the cookie
				if (App.galleta != null)
				{
					request.CookieContainer = new CookieContainer();
					request.CookieContainer.Add(App.galleta);
				}

				// This first request only reads the headers. The file itself is fetched by a
				// second request through the client, using the final ResponseUri after any
				// redirects.
				using (response = request.GetResponse() as HttpWebResponse)
				{
					string contentType = response.Headers["content-type"];

					// A missing content-type counts as downloadable; the null check comes
					// before StartsWith.
					if (String.IsNullOrEmpty(contentType) || contentType.StartsWith("application"))
						result = AddBookAndOpen(response.ResponseUri.AbsoluteUri, client, response)
						? DownloadAttemptResult.FileDowloadStarted
						: DownloadAttemptResult.UnsupportedType;
				}
			}
			catch (UriFormatException)
			{	//Wrong url
				// Raised for a malformed URL; network and HTTP errors fall to the WebException
				// case below.
				result = DownloadAttemptResult.DownloadFail;
			}
			catch (WebException)
			{
				result = DownloadAttemptResult.DownloadFail;
			}
			return result;
		}

		public string HomePage
		{
			// Stored in the application configuration rather than in this presenter.
			get { return application.Configuration.BookStoreUrl; }
			set { application.Configuration.BookStoreUrl = value; }
		}

		/// <summary>
		/// Returns false when the client is busy or starting the download throws; completion, naming and duplicate
		/// handling happen later in OnDownloadCompleted.
		/// </summary>
		bool AddBookAndOpen(string url, WebClient client, WebResponse response)
		{
			// A download already in progress makes this call fail, which DownloadAttempt reports
			// as UnsupportedType.
			if (client.IsBusy) return false;
			string contentDisposition = response.Headers["content-disposition"];
			string contentType = response.Headers["content-type"];

			bool resultValue = true;

			try
			{
				// The temporary name has no extension, so it cannot clash with an existing library
				// file name.
				string tmpFileName = Guid.NewGuid().ToString();

				// emptyFileName is true when the response had no content-disposition header. The
				// completion handler then takes the extension from the MIME table instead of from
				// a file name.
				downloadingState = new DownloadingState
				{
					emptyFileName = contentDisposition == null,
					currentTmpFileName = Path.Combine(libraryPath, tmpFileName),
					contentType = contentType,
					contentDisposition = contentDisposition
				};

				// Clears the Cookie header left by an earlier download. Only force-download
				// content types get the JSESSIONID cookie, and only the first one found.
				client.Headers.Remove(HttpRequestHeader.Cookie);
				if (contentType.Contains("force-download") && App.galleta != null)
					foreach (System.Net.Cookie c in App.galleta)
					{
						if (c.Name == "JSESSIONID")
						{
							client.Headers.Add(HttpRequestHeader.Cookie, c.Name + "=" + c.Value);
							break;
						}
					}

				client.DownloadFileAsync(new Uri(url), downloadingState.currentTmpFileName);

				dialog = application.View.Dialogs.GetDownloadDialog();
				dialog.Show();

			}
			catch (Exception)
			{
				// Any exception while setting up the download closes an open dialog and shows the
				// BookTypeWrong message.
				resultValue = false;
				if (dialog != null) dialog.Close();
				application.View.Dialogs.MessageDialog(MessageDialogs.BookTypeWrong);
			}
			return resultValue;
		}

		void OnDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs args)
		{
			dialog.Progress(args.ProgressPercentage);
		}

		void OnDownloadCompleted(object sender, EventArgs args)
		{
			string extension = "";
			string fileName = "";

			// Closed first, whatever the outcome of the download.
			dialog.Close();

			System.ComponentModel.AsyncCompletedEventArgs completedArgs = args as System.ComponentModel.AsyncCompletedEventArgs;
			// On error or cancellation the partial temporary file is removed and nothing is added
			// to the library.
			if (completedArgs != null && (completedArgs.Error != null || completedArgs.Cancelled))
			{
				if (File.Exists(downloadingState.currentTmpFileName))
					File.Delete(downloadingState.currentTmpFileName);
				return;
			}

			if (!downloadingState.emptyFileName)
			{
				try
				{
					fileName = GetLibraryFilePath(new ContentDisposition(downloadingState.contentDisposition).FileName);
					extension = Path.GetExtension(fileName);
				}
				catch (Exception)
				{
					//Microsoft .Net 3.0 doesn't parse ANSI coded chars correctly, so we implement a primitive content-disposition parser
					//File name should always be the second field of the content-disposition
					//for more information => http://msdn.microsoft.com/en-us/library/system.net.mime.contentdisposition_properties.aspx
					string tmpFileName = downloadingState.contentDisposition.Split(';')[1].Split('=')[1];
					// Example: "attachment; filename=book.epub" gives tmpFileName "book.epub" and
					// extension "epub" with no leading dot, which still passes the "acsm" Contains
					// test below.
					extension = tmpFileName.Split('.')[1];
					fileName = GetLibraryFilePath(tmpFileName);
				}

				// Numbering restarts from the original name each time. If "book.epub" exists the
				// next try is "book-1.epub", then "book-2.epub", with i growing only on
				// collisions.
				string tmpNewName = fileName;
				int i = 1;
				while (File.Exists(tmpNewName))
					tmpNewName = fileName.Insert(fileName.LastIndexOf("."), "-" + (i++));

				fileName = tmpNewName;
			}
			else
			{
				// MIME types not in the table default to ".acsm". The final name is the GUID
				// temporary path plus that extension.
				if (!allowedMimeTypes.TryGetValue(downloadingState.contentType, out extension))
					extension = ".acsm";
				fileName = downloadingState.currentTmpFileName + extension;
			}
			ACSMBook potentialDuplicated = null;
			bool duplicated = false;
			//If new book type is ACSM, allows to override it
			if (extension.ToLowerInvariant().Contains("acsm"))
			{
				// The temporary file is read as XML before it is moved. Its "resource" value is
				// compared with the ResourceId of each book in the library.
				System.Xml.XmlElement resourceItemInfo = Functions.AbrirXML(downloadingState.currentTmpFileName);
				System.Xml.XmlElement metadataNode = Functions.TryGetXMLNode(resourceItemInfo, "metadata");
				// A file without a metadata element stops processing here, before anything is
				// moved or added.
				if (metadataNode == null) throw new System.Xml.XmlException("Fake exception"); //This is an ansyncrounus event
				
				string resourceFullcode = Functions.GetXMLValue(resourceItemInfo, "resource", "");
				foreach (BookBase book in App.presenter.Library.Books)
				{
					string resourceId;
					if (book is ACSMBook)
						resourceId = (book as ACSMBook).ResourceId;
					else
						resourceId = (book as LocalBook).ResourceId;

					// The first match decides. An existing ACSMBook is removed and replaced by the
					// new download. Any other matching book causes the download to be discarded.
					if (resourceId == resourceFullcode) // duplicated book
					{
						duplicated = true;
						if (book is ACSMBook) //exclude force-download URL's
						{
							potentialDuplicated = book as ACSMBook;
							duplicated = false;
						}
						break;
					}
				}
			}

			if (!duplicated) // make download and open it on app.
			{
				if (potentialDuplicated != null) application.Library.RemoveBook(potentialDuplicated); 
				// The move must come before AddBookAndOpen, which opens the file at its final
				// library path.
				File.Move(downloadingState.currentTmpFileName, fileName);
				application.Library.AddBookAndOpen(fileName);
			}
			else
			{
				// For a duplicate, only the temporary file is removed; the library is left
				// unchanged.
				File.Delete(downloadingState.currentTmpFileName);
			}
		}


		/// <summary>
		/// Keeps only the last path segment, so the result always sits directly in libraryPath. For
		/// example, "dir/book.epub" becomes libraryPath\book.epub. An empty name, "." or ".."
		/// throws an ArgumentException.
		/// </summary>
		string GetLibraryFilePath(string name)
		{
			string leafName = Path.GetFileName(name);
			if (String.IsNullOrEmpty(leafName) || leafName == "." || leafName == "..")
				throw new ArgumentException("Invalid file name", "name");
			return Path.Combine(libraryPath, leafName);
		}

        /// <summary>
        /// Per-download values carried from AddBookAndOpen to the completion handler.
        /// </summary>
        class DownloadingState
        {
            public string currentTmpFileName;
            public bool emptyFileName;

            public string contentType;
            public string contentDisposition;
        }
    }
}
