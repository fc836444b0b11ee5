/*
 * Pass COM event callbacks on to .NET delegates, with one sink class per event interface. Each
 * sink implements its event interface, keeps one public delegate field per callback, and hands
 * each call's arguments to that field unchanged. A callback whose field is null does nothing, so a
 * sink forwards only the events it has been given handlers for. Warning 1591 is disabled because
 * these public members have no XML doc comments.
 */
#pragma warning disable 1591

namespace Dalrifen.BookEngine
{

	using System.Runtime.InteropServices;
	using System;


	/// Event Sink Helper Class for _IDRMRequestEvents.
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[ClassInterface (ClassInterfaceType.None)]
	public sealed class _IDRMRequestEvents_SinkHelper : _IDRMRequestEvents 
	{
		/// <summary>
		/// The constructor sets the cookie to 0, and the fields below are public so the code that
		/// connects this sink can store its connection cookie here.
		/// </summary>
		public Int32 m_dwCookie;
		/// <summary>
		/// Assigning a delegate field replaces the handler it held before; combine delegates before
		/// assigning to keep several handlers.
		/// </summary>
		public _IDRMRequestEvents_OnRequestProgressEventHandler  m_OnRequestProgressDelegate;
		public _IDRMRequestEvents_OnRequestCompleteEventHandler  m_OnRequestCompleteDelegate;
		public void OnRequestProgress (ProgressInfoType infoType, double progress) {
			// The null check makes a callback with no handler return quietly instead of throwing
			// NullReferenceException back into the caller.
			if (m_OnRequestProgressDelegate != null) {
				m_OnRequestProgressDelegate (infoType, progress);
			}
		}

		public void OnRequestComplete (Errors errorCode) {
			if (m_OnRequestCompleteDelegate != null) {
				m_OnRequestCompleteDelegate (errorCode);
			}
		}

		/// <summary>
		/// Only code in this assembly can create a sink, and a new sink forwards nothing until its
		/// delegate fields are set.
		/// </summary>
		internal _IDRMRequestEvents_SinkHelper() {
			m_dwCookie                      = 0;
			m_OnRequestProgressDelegate     = null;
			m_OnRequestCompleteDelegate     = null;
		}
	}


	/// Event Sink Helper Class for _ILibraryEvents.
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[ClassInterface (ClassInterfaceType.None)]
	public sealed class _ILibraryEvents_SinkHelper : _ILibraryEvents 
	{
		public Int32 m_dwCookie;
		public _ILibraryEvents_OnBookAddedEventHandler  m_OnBookAddedDelegate;
		public _ILibraryEvents_OnBookRemovedEventHandler  m_OnBookRemovedDelegate;
		public _ILibraryEvents_OnProgressLoadingEventHandler  m_OnProgressLoadingDelegate;
		/// <summary>
		/// The library, book and fromFulfillment flag reach the handler in the same order and
		/// unchanged.
		/// </summary>
		public void OnBookAdded (Library thisLibrary, BookDescription book, bool fromFulfillment) {
			if (m_OnBookAddedDelegate != null) {
				m_OnBookAddedDelegate (thisLibrary, book, fromFulfillment);
			}
		}

		public void OnBookRemoved (Library thisLibrary, BookDescription book) {
			if (m_OnBookRemovedDelegate != null) {
				m_OnBookRemovedDelegate (thisLibrary, book);
			}
		}

		/// <summary>
		/// The loaded flag is passed through as received; nothing here keeps it between calls.
		/// </summary>
		public void OnProgressLoading (Library thisLibrary, bool loaded) {
			if (m_OnProgressLoadingDelegate != null) {
				m_OnProgressLoadingDelegate (thisLibrary, loaded);
			}
		}

		/// <summary>
		/// All three handlers start null, so book and loading events are dropped until the matching
		/// field is assigned.
		/// </summary>
		internal _ILibraryEvents_SinkHelper() {
			m_dwCookie                          = 0;
			m_OnBookAddedDelegate               = null;
			m_OnBookRemovedDelegate             = null;
			m_OnProgressLoadingDelegate         = null;
		}
	}


	/// Event Sink Helper Class for _IRendererEvents.
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[ClassInterface (ClassInterfaceType.None)]
	public sealed class _IRendererEvents_SinkHelper : _IRendererEvents 
	{
		public Int32 m_dwCookie;
		public _IRendererEvents_OnScreenChangedEventHandler  m_OnScreenChangedDelegate;
		public _IRendererEvents_OnScrollChangedEventHandler  m_OnScrollChangedDelegate;
		public _IRendererEvents_OnPageChangedEventHandler  m_OnPageChangedDelegate;
		public _IRendererEvents_OnFitChangedEventHandler  m_OnFitChangedDelegate;
		public _IRendererEvents_OnLinkRequestedEventHandler  m_OnLinkRequestedDelegate;
		public _IRendererEvents_OnSelectionChangedEventHandler  m_OnSelectionChangedDelegate;
		/// <summary>
		/// OnScreenChanged and OnSelectionChanged carry no arguments, so their handlers learn only
		/// that the event happened.
		/// </summary>
		public void OnScreenChanged() {
			if (m_OnScreenChangedDelegate != null) {
				m_OnScreenChangedDelegate ();
			}
		}

		/// <summary>
		/// The document size, new scroll position and screen extent are passed on as raw doubles in
		/// that order, with no scaling or range check here.
		/// </summary>
		public void OnScrollChanged (double documentSize, double newScroll, double newScreenExtent) {
			if (m_OnScrollChangedDelegate != null) {
				m_OnScrollChangedDelegate (documentSize, newScroll, newScreenExtent);
			}
		}

		public void OnPageChanged (int newPage) {
			if (m_OnPageChangedDelegate != null) {
				m_OnPageChangedDelegate (newPage);
			}
		}

		public void OnFitChanged (int newFit) {
			if (m_OnFitChangedDelegate != null) {
				m_OnFitChangedDelegate (newFit);
			}
		}

		/// <summary>
		/// The url string goes to the handler as received, including null or an empty string.
		/// </summary>
		public void OnLinkRequested (string url) {
			if (m_OnLinkRequestedDelegate != null) {
				m_OnLinkRequestedDelegate (url);
			}
		}

		public void OnSelectionChanged () {
			if (m_OnSelectionChangedDelegate != null) {
				m_OnSelectionChangedDelegate ();
			}
		}

		/// <summary>
		/// Each of the six renderer handlers is set independently, and the default null for each
		/// drops that event.
		/// </summary>
		internal _IRendererEvents_SinkHelper() {
			m_dwCookie                      = 0;
			m_OnScreenChangedDelegate       = null;
			m_OnScrollChangedDelegate       = null;
			m_OnPageChangedDelegate         = null;
			m_OnFitChangedDelegate          = null;
			m_OnLinkRequestedDelegate       = null;
			m_OnSelectionChangedDelegate    = null;
		}
	}


	/// Event Sink Helper Class for _ICloudRequestEvents.
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[ClassInterface (ClassInterfaceType.None)]
	public sealed class _ICloudRequestEvents_SinkHelper : _ICloudRequestEvents 
	{
		public Int32 m_dwCookie;
		public _ICloudRequestEvents_OnRequestProgressEventHandler  m_OnRequestProgressDelegate;
		public _ICloudRequestEvents_OnRequestCompleteEventHandler  m_OnRequestCompleteDelegate;
		/// <summary>
		/// Unlike the DRM sink, both cloud callbacks pass thisRequest, so a handler can tell which
		/// CloudRequest raised the event.
		/// </summary>
		public void OnRequestProgress (CloudRequest thisRequest, ProgressInfoType infoType, double progress) {
			if (m_OnRequestProgressDelegate != null) {
				m_OnRequestProgressDelegate (thisRequest, infoType, progress);
			}
		}

		public void OnRequestComplete (CloudRequest thisRequest, Errors errorCode) {
			if (m_OnRequestCompleteDelegate != null) {
				m_OnRequestCompleteDelegate (thisRequest, errorCode);
			}
		}

		/// <summary>
		/// As in the other sinks, the cookie starts at 0 and both handlers start null.
		/// </summary>
		internal _ICloudRequestEvents_SinkHelper() {
			m_dwCookie                      = 0;
			m_OnRequestProgressDelegate     = null;
			m_OnRequestCompleteDelegate     = null;
		}
	}
}
