/*
 * Empties a Frame's back-navigation journal entry by entry, ignoring any exception raised on the
 * way.
 */
using System;
using System.Windows.Controls;

namespace DLReader.Extensions
{
  public static class FrameExtension
  {
    public static void ClearHistory(this Frame frame)
    {
      try
      {
        while (true)
        {
          // RemoveBackEntry returns null once no back entry is left.
          if (frame.RemoveBackEntry() == null)
          {
            break;
          }
        }
      }
      catch (Exception)
      {
        //in general this is InvalidOperationException. Can be skipped
      }
    }
  }
}
