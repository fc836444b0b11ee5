/*
 * Exposes one COM-visible method that writes an integer to the registry as the value colorNub,
 * under the key named by DLReader.App.keyName.
 */
using DLReader.Logic;
using System.Runtime.InteropServices;

namespace DLReader.Common
{
    [ComVisible(true)]
    public class HtmlInteropClass
    {

        public void GuardarColor(int valor)
        {
            Microsoft.Win32.Registry.SetValue(DLReader.App.keyName, "colorNub", valor);
        }
    }
}
