/*
 * Implements _IBookEvents by relaying each of its six callbacks to a matching public delegate
 * field, passing the arguments through unchanged. Handlers are wired by assigning those fields
 * after construction; any field left null turns its callback into a no-op, so that event arrives
 * and is silently dropped.
 */
namespace Dalrifen.BookEngine {
using System.Runtime.InteropServices;

/// <summary>
/// ClassInterfaceType.None gives COM no class interface, so COM sees the object only through
/// _IBookEvents; FHidden keeps the type out of type-library browsing.
/// </summary>
[ClassInterface(ClassInterfaceType.None)]
[TypeLibType(TypeLibTypeFlags.FHidden)]
public sealed class _IBookEvents_SinkHelper : _IBookEvents
{
    /// <summary>
    /// Set to 0 in the constructor and never read by this class; being public, other code can store
    /// an int against this sink.
    /// </summary>
    public int m_dwCookie;
    public _IBookEvents_OnOpenReportEventHandler m_OnOpenReportDelegate;
    public _IBookEvents_OnPasswordRequestEventHandler m_OnPasswordRequestDelegate;
    public _IBookEvents_OnProgressNotificationEventHandler m_OnProgressNotificationDelegate;
    public _IBookEvents_OnReportErrorEventHandler m_OnReportErrorDelegate;
    public _IBookEvents_OnBookmarkAddedEventHandler m_OnBookmarkAddedDelegate;
    public _IBookEvents_OnBookmarkRemovingEventHandler m_OnBookmarkRemovingDelegate;

    internal _IBookEvents_SinkHelper()
    {
      m_dwCookie = 0;
      m_OnOpenReportDelegate = null;
      m_OnPasswordRequestDelegate = null;
      m_OnProgressNotificationDelegate = null;
      m_OnReportErrorDelegate = null;
      m_OnBookmarkAddedDelegate = null;
      m_OnBookmarkRemovingDelegate = null;
    }

    public void OnOpenReport(Book book, BookLoadState loadState)
    {
      if (m_OnOpenReportDelegate != null)
        m_OnOpenReportDelegate(book, loadState);
    }

    public void OnPasswordRequest(Book book)
    {
      if (m_OnPasswordRequestDelegate != null)
        m_OnPasswordRequestDelegate(book);
    }

    public void OnProgressNotification(Book book, bool inProgress)
    {
      if (m_OnProgressNotificationDelegate != null)
        m_OnProgressNotificationDelegate(book, inProgress);
    }

    public void OnReportError(Book book, Errors error)
    {
      if (m_OnReportErrorDelegate != null)
        m_OnReportErrorDelegate(book, error);
    }

    public void OnBookmarkAdded(Book book, Bookmark bookmark, int index)
    {
      if (m_OnBookmarkAddedDelegate != null)
        m_OnBookmarkAddedDelegate(book, bookmark, index);
    }

    public void OnBookmarkRemoving(Book book, Bookmark bookmark)
    {
      if (m_OnBookmarkRemovingDelegate != null)
        m_OnBookmarkRemovingDelegate(book, bookmark);
    }
}
}
