/*
 * Receives OnPropertiesChange calls through the _IBookDescriptionEvents interface and forwards
 * each one to the handler stored in m_OnPropertiesChangeDelegate, doing nothing while that field
 * is null.
 */
namespace Dalrifen.BookEngine {
using System.Runtime.InteropServices;

[ClassInterface(ClassInterfaceType.None)]
[TypeLibType(TypeLibTypeFlags.FHidden)]
public sealed class _IBookDescriptionEvents_SinkHelper : _IBookDescriptionEvents
{
    public int m_dwCookie;
    public _IBookDescriptionEvents_OnPropertiesChangeEventHandler m_OnPropertiesChangeDelegate;

    internal _IBookDescriptionEvents_SinkHelper()
    {
      m_dwCookie = 0;
      m_OnPropertiesChangeDelegate = null;
    }

    public void OnPropertiesChange(BookDescription description)
    {
      if (m_OnPropertiesChangeDelegate != null)
        m_OnPropertiesChangeDelegate(description);
    }
}
}
