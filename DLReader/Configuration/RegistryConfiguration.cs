using System;
using System.IO;
using Microsoft.Win32;
using System.Security;

namespace DLReader.Configuration
{
  /// <summary>
  /// Provides access to parameters stored in registry. 
  /// </summary>
  internal class RegistryConfiguration : IConfiguration, IDisposable
  {
    //// hive - is our base key, i.e. nearest to root part of keypath
    private readonly RegistryKey hive;

    //// keypath - is a namespace of registry key (subhives specification)
    private readonly string keyPath;

    //// key - is our main key where parameters are stored.
    //// key contains all params within its section.
    private RegistryKey key;


    private bool isDisposed = false;


    /// <summary>
    /// Constructs new RegistryConfiguration object with given hive and keyPath.
    /// </summary>
    /// <param name="hive">Base key.
    /// For example: <c>Registry.CurrentUser</c>.</param>
    /// <param name="keyPath">Path to registry keys that are used by the class.</param>
    public RegistryConfiguration(RegistryKey hive, string keyPath)
    {
      this.hive = hive;
      this.keyPath = keyPath;
      try
      {
        // CreateSubKey opens the key if it exists or creates it, and returns it writable. If
        // access is denied, key stays null, and every other member checks for that instead of
        // failing.
        key = hive.CreateSubKey(keyPath);
      }
      catch (SecurityException)
      {
        // The user does not have the permissions required 
        // to create or open the registry key.
        // The key stays null and no parameters are stored.
      }
      catch (UnauthorizedAccessException)
      {
        // The registry key cannot be written.
        // The key stays null and no parameters are stored.
      }
    }


    #region Implementation of IConfiguration

    /// <summary>
    /// Obtains parameter with given name.
    /// </summary>
    /// <typeparam name="TValue">Type of the parameter.</typeparam> 
    /// <param name="parameterName">Name of the parameter.</param>
    /// <param name="defaultValue">Default value used in case the parameter does not exist.</param>
    public TValue GetParameter<TValue>(string parameterName, TValue defaultValue)
    {
      TValue result = defaultValue;
      try
      {
        if (key != null)
        {
          // GetValue already returns defaultValue for a missing name, so the cast fails only when
          // a stored value has another type. For example, SetParameter(name, true) stores the
          // string "True", so reading it back as bool falls through to the default.
          result = (TValue) key.GetValue(parameterName, defaultValue);
        }
      }
      catch (SecurityException)
      {
        // The user does not have the permissions required 
        // to read from the registry key.
      } 
      catch (UnauthorizedAccessException)
      {
        // The user does not have the necessary registry rights.
      } 
      catch (IOException)
      {
        // The registry key that represents key was marked for deletion.
      }
      catch (InvalidCastException)
      {
        //The value associated with parameterName isn't of type TValue
      }
      return result;
    }


    /// <summary>
    /// Set parameter with given new value.
    /// </summary>
    /// <param name="parameterName">Name of the parameter.</param>
    /// <param name="newValue">New value for the given parameter.
    /// Note: do not pass complex data-objects here, 
    /// because they can't be converted to simple registry-encoding.
    /// Object's own ToString() method will be used.</param>
    /// <exception cref="SecurityException">The user does not have the permissions
    /// required to modify registry keys.</exception>
    public void SetParameter(string parameterName, object newValue)
    {
      // When there is no storage, writes throw, while reads quietly fall back to their defaults.
      if (key == null)
      {
        throw new SecurityException("The user does not have the permissions "+
                                    "required to modify registry keys.");
      }
      key.SetValue(parameterName, newValue);
    }


    /// <summary>
    /// Removes all parameters from storage.
    /// </summary>
    public void RemoveAllParameters()
    {
      if (key != null)
      {
        // the key is closed before its tree is removed.
        key.Close();
        // Later reads give their defaults and writes throw, as when no key could be opened.
        key = null;
        try
        {
          // This removes keyPath together with all of its subkeys. Every failure is swallowed, so
          // the removal is best-effort.
          hive.DeleteSubKeyTree(keyPath);
        }
        catch (ArgumentException)
        {
          // The key does not exist or is a root of registry tree.
        }
        catch (IOException)
        {
          // The key could not be removed.
        }
        catch (SecurityException) 
        {
          // The user does not have permissions 
          // to remove the key.
        }
        catch (UnauthorizedAccessException)
        {
          // The user does not have the proper registry security access.
        }
      }
    }

    #endregion


    #region Implementation of IDisposable

    public void Dispose()
    {
      // Repeated calls do nothing, so the key is closed only once.
      if (isDisposed)
      {
        return;
      }

      if (key != null)
      {
        key.Close();
      }

      // Take yourself off the Finalization queue
      // to prevent finalization code for this object
      // from executing a second time.
      GC.SuppressFinalize(this);

      isDisposed = true;
    }

    #endregion
  }
}
