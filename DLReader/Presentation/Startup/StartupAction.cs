using System;
using System.Xml.Serialization;

namespace DLReader.Presentation.Startup
{
    /// <summary>
    /// Defines actions that can be performed when the application loaded.
    /// </summary>
    [Serializable]
    [XmlType("Command")]
    public enum StartupAction
    {
        /// <summary>
        /// Member names are written to and read from XML, so renaming a member breaks stored or
        /// passed start-up commands.
        /// </summary>
        RegisterFileExtensions,
        FillLibrary,
        UnregisterFileExtensions,
        OpenBook,
        Uninstall,
        ReadConfig
    }
}
