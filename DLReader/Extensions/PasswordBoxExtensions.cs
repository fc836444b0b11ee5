/*
 * Returns a PasswordBox's password as a SecureString: the SecurePassword property is read through
 * reflection when the PasswordBox type has one, otherwise the plain Password text is copied into a
 * new SecureString character by character.
 */
using System;
using System.Reflection;
using System.Security;
using System.Windows.Controls;


namespace DLReader.Extensions
{
  public static class PasswordBoxExtensions
  {
    public static SecureString GetPassword(this PasswordBox passwordBox)
    {
      Type type = typeof (PasswordBox);
      PropertyInfo property = type.GetProperty("SecurePassword");
      return property != null
               ? (SecureString) property.GetValue(passwordBox, null)
               : ToSecureString(passwordBox.Password);
    }


    private static SecureString ToSecureString(string input)
    {
      SecureString ss = new SecureString();
      foreach (char c in input)
      {
        ss.AppendChar(c);
      }

      return ss;
    }
  }
}
