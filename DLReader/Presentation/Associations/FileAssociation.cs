/*
 * Registers the running executable with the Windows shell under the current user's registry hive
 * and can make it the handler for one file extension. The parameterless constructor prepares only
 * the program-level keys: the ProgId under Software\Classes and the entry under
 * Software\Classes\Applications. The constructor taking an extension also prepares that
 * extension's Explorer keys, which Register, Unregister and the per-extension checks use.
 * Registration is layered (program keys, then the extension's OpenWithProgids value, then the
 * default-program choice), and each check tests the lower layers first. Every public change
 * swallows access-denied errors and then tells the shell that associations changed.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Collections.Generic;


namespace DLReader.Presentation.Associations
{
    /// <summary>
    /// Describes an association between Windows Shell and a particular
    /// client application for a file extension.
    /// </summary>
    public class FileAssociation
    {
        /// <summary>
        /// All paths below are relative to HKEY_CURRENT_USER, the only root the public members pass
        /// in.
        /// </summary>
        private const String ApplicationsKeyPath = @"Software\Classes";
        private const String RecommendedApplicationsKeyPath = @"Software\Classes\Applications";
        private const String ExplorerExtensionsKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts";
        private const String ProgrammaticIdParameter = "ProgId";

        private readonly String applicationKeyPath;
        private readonly String recommendedApplicationKeyPath;
        private readonly String applicationFileOpenKeyPath;
        private readonly String recommendedApplicationFileOpenKeyPath;
        private readonly String recommendedApplicationSupportedTypesKeyPath;
        private readonly String applicationDefaultIconKeyPath;
        /// <summary>
        /// The ProgId is the executable's file name without its extension, e.g. Reader for
        /// C:\App\Reader.exe. It names the class key under Software\Classes and is written into
        /// OpenWithProgids and UserChoice.
        /// </summary>
        private readonly String programmaticId;

        /// <summary>
        /// These two stay null unless the extension constructor ran; ThrowIfNoExtensionSpecified
        /// tests the first of them.
        /// </summary>
        private readonly String explorerExtensionOpenWithKeyPath;
        private readonly String explorerExtensionUserChoiceKeyPath;

        /// <summary>
        /// Static, so every instance writes the same list into SupportedTypes. If it is not set
        /// before RegisterProgram or Register, an empty SupportedTypes key is created.
        /// </summary>
        private static string[] supportedFileTypes = new string[] {};

        private static string[] fileTypesToRegister = new string[] {};

        /// <summary>
        /// SupportedFileTypes is static, because Shell should determine registered app to show association(s) in "Open With..." dialog
        /// This string sets all supported extensions for application.
        /// </summary>
        public static string[] SupportedFileTypes
        {
            get
            {
                return supportedFileTypes;
            }
            set
            {
                supportedFileTypes = value;
            }
        }

        /// <summary>
        /// List of file types which app may process for current extension.
        /// May contain several string with delimiter " | " (space-line-space)
        /// Static since registered file types must be same.
        /// </summary>
        public static string[] FileTypesToRegister
        {
            get
            {
                return fileTypesToRegister;
            }
            set
            {
                fileTypesToRegister = value;
            }
        }

        /// <summary>
        /// Whether program registered in the system as program for specified extension.
        /// </summary>
        public Boolean IsDefaultProgram
        {
            get
            {
                // True only if the program is registered, the extension lists it in
                // OpenWithProgids, and the ProgId stored at the UserChoice location equals this
                // ProgId.
                return IsDefaultProgramInt(Registry.CurrentUser);
            }
        }

        public Boolean IsProgramRegistered
        {
            get
            {
                return IsProgramRegisteredInt(Registry.CurrentUser);
            }
        }

        public Boolean IsProgramInOpenWithDialog
        {
            get
            {
                return IsProgramInOpenWithDialogInt(Registry.CurrentUser);
            }
        }

        public void RegisterProgram()
        {
            try
            {
                // Writes only the program keys, without touching any extension. Missing rights may
                // leave them partly written, and the shell is notified either way.
                RegisterProgram(Registry.CurrentUser);
            }
            catch (UnauthorizedAccessException) //admin privileges required. just ignoring registering
            {
            }
            catch (System.Security.SecurityException) //no security premission. just ignoring registering
            {
            }
            NotifyAboutAssociationsChanging();
        }

        public void UnregisterProgram()
        {
            try
            {
                UnregisterProgram(Registry.CurrentUser);
            }
            catch (UnauthorizedAccessException) //admin privileges required. just ignoring registering
            {
            }
            catch (System.Security.SecurityException) //no security premission. just ignoring registering
            {
            }
            NotifyAboutAssociationsChanging();
        }
        public void Register()
        {
            // Throws InvalidOperationException before any registry access when the instance was
            // built without an extension.
            ThrowIfNoExtensionSpecified();

            try
            {
                RegistryKey userKey = Registry.CurrentUser;
                // The order matters here. AddProgramToOpenWithDialog writes the program keys
                // first, and SetAsDefaultProgram then clears any earlier choice before recording
                // this ProgId.
                AddProgramToOpenWithDialog(userKey);
                SetAsDefaultProgram(userKey);
            }
            catch (UnauthorizedAccessException) //admin privileges required. just ignoring registering
            {
            }
            catch (System.Security.SecurityException) //no security premission. just ignoring registering
            {
            }
            NotifyAboutAssociationsChanging();
        }

        public void Unregister()
        {
            ThrowIfNoExtensionSpecified();

            try
            {
                RegistryKey userKey = Registry.CurrentUser;
                // Removes the default choice before the OpenWithProgids value. The program keys
                // under Software\Classes stay in place; only UnregisterProgram deletes them.
                RemoveDefaultProgram(userKey);
                RemoveProgramFromOpenWithDialog(userKey);
            }
            catch (UnauthorizedAccessException) //admin privileges required. just ignoring registering
            {
            }
            catch (System.Security.SecurityException) //no security premission. just ignoring registering
            {
            }
            NotifyAboutAssociationsChanging();
        }

        public FileAssociation()
        {
            programmaticId = GetProgrammaticId();
            applicationKeyPath = Path.Combine(ApplicationsKeyPath, programmaticId);
            applicationFileOpenKeyPath = Path.Combine(applicationKeyPath, @"shell\open\command");
            applicationDefaultIconKeyPath = Path.Combine(applicationKeyPath, "DefaultIcon");

            recommendedApplicationKeyPath = Path.Combine(RecommendedApplicationsKeyPath, GetExecutableName());
            recommendedApplicationFileOpenKeyPath = Path.Combine(recommendedApplicationKeyPath, @"shell\open\command");
            recommendedApplicationSupportedTypesKeyPath = Path.Combine(recommendedApplicationKeyPath, "SupportedTypes");
        }

        public FileAssociation(string extension)
            : this()
        {
            // The caller passes the extension without its dot. For example, "epub" becomes ".epub"
            // and yields ...\FileExts\.epub\OpenWithProgids, while passing ".epub" would yield
            // "..epub".
            extension = String.Format(".{0}", extension);
            String explorerExtensionKeyPath = Path.Combine(ExplorerExtensionsKeyPath, extension);
            explorerExtensionOpenWithKeyPath = Path.Combine(explorerExtensionKeyPath, "OpenWithProgids");

            bool hasUserChoice = HasUserChoiceSubkey();
            // From Windows Vista (major version 6) on, the choice is kept in the UserChoice
            // subkey. On older systems the ProgId value is stored directly in the extension's
            // FileExts key.
            explorerExtensionUserChoiceKeyPath = hasUserChoice ? Path.Combine(explorerExtensionKeyPath, @"UserChoice") : explorerExtensionKeyPath;
        }

        /// <summary>
        /// SHCNE_ASSOCCHANGED with no flags and no items asks the shell to refresh its association
        /// data, so icons and Open With lists pick up the change.
        /// </summary>
        private static void NotifyAboutAssociationsChanging()
        {
            // We use this new P/Invoke method to notify Shell about changing file association
            SHChangeNotify(0x08000000 /*SHCNE_ASSOCCHANGED*/, 0, 0, 0);
        }
        private static bool HasUserChoiceSubkey()
        {
            return (Environment.OSVersion.Version.Major >= 6);
        }
        private static string GetApplicationPath()
        {
            return new Uri((Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().CodeBase).LocalPath;
        }

        private static String GetProgrammaticId()
        {
            return Path.GetFileNameWithoutExtension(GetApplicationPath());
        }

        private static String GetExecutableName()
        {
            return Path.GetFileName(GetApplicationPath());
        }

        private static String GetFileOpenCommand()
        {
            // Produces "C:\App\Reader.exe" "%L". Both parts are quoted so that paths with spaces
            // survive, and the shell replaces %L with the long path of the file being opened.
            return String.Format(@"""{0}"" ""%L""", GetApplicationPath());
        }

        private static String GetIconPath()
        {
            // The ",0" suffix selects the executable's first icon resource.
            return String.Format(@"""{0}"",0", GetApplicationPath());
        }

        private void RegisterProgram(RegistryKey userKey)
        {
            RegisterProgramAsFileViewer(userKey);
            RegisterProgramAsRecommended(userKey, SupportedFileTypes);
        }

        private void RegisterProgramAsFileViewer(RegistryKey userKey)
        {
            // CreateSubKey opens the key or creates the whole path. The null check skips a key
            // that couldn't be created, and the empty name sets the key's default value.
            using (RegistryKey applicationFileOpenKey = userKey.CreateSubKey(applicationFileOpenKeyPath))
            {
                if (applicationFileOpenKey != null)
                {
                    applicationFileOpenKey.SetValue(String.Empty, GetFileOpenCommand());
                }
            }

            using (RegistryKey applicationIconKey = userKey.CreateSubKey(applicationDefaultIconKeyPath))
            {
                if (applicationIconKey != null)
                {
                    applicationIconKey.SetValue(String.Empty, GetIconPath());
                }
            }
        }

        private void RegisterProgramAsRecommended(RegistryKey userKey, IEnumerable<string> supportedFileTypes)
        {
            using (RegistryKey recommendedFileOpenKey = userKey.CreateSubKey(recommendedApplicationFileOpenKeyPath))
            {
                if (recommendedFileOpenKey != null)
                {
                    recommendedFileOpenKey.SetValue(String.Empty, GetFileOpenCommand());
                }
            }

            using (RegistryKey recommendedSupportedTypesKey = userKey.CreateSubKey(recommendedApplicationSupportedTypesKeyPath))
            {
                if (recommendedSupportedTypesKey != null)
                {
                    foreach (string type in supportedFileTypes)
                    {
                        // Each type gets its own value with empty data, named with a leading dot:
                        // "fb2" becomes ".fb2", so the types are listed without the dot.
                        recommendedSupportedTypesKey.SetValue("." + type, String.Empty);
                    }
                }
            }
        }

        private void UnregisterProgram(RegistryKey userKey)
        {
            try
            {
                // DeleteSubKeyTree throws ArgumentException when the key doesn't exist. Catching
                // it keeps an already removed program from failing the call and lets the second
                // deletion still run.
                userKey.DeleteSubKeyTree(applicationKeyPath);
            }
            catch (ArgumentException)
            {

            }

            try
            {
                userKey.DeleteSubKeyTree(recommendedApplicationKeyPath);
            }
            catch (ArgumentException)
            {
            }
        }

        private Boolean IsProgramRegisteredInt(RegistryKey userKey)
        {
            using (RegistryKey applicationKey = userKey.OpenSubKey(applicationFileOpenKeyPath))
            {
                // The mere presence of the open-command key counts as registered; its command
                // value is not checked.
                return (applicationKey != null);
            }
        }

        private Boolean IsProgramInOpenWithDialogInt(RegistryKey userKey)
        {
            if (!IsProgramRegisteredInt(userKey))
            {
                return false;
            }
            RegistryKey extensionKey = userKey.OpenSubKey(explorerExtensionOpenWithKeyPath);
            try
            {
                // GetValue returns null for a missing value, which never equals the empty string.
                // Only a value named after the ProgId with empty data counts.
                return extensionKey != null && (String)extensionKey.GetValue(programmaticId) == String.Empty;
            }
            finally
            {
                if (extensionKey != null) extensionKey.Dispose();
            }
        }

        private void AddProgramToOpenWithDialog(RegistryKey userKey)
        {
            // The program keys are written first so the ProgId listed in OpenWithProgids refers to
            // an existing class key.
            RegisterProgram(userKey);
            using (RegistryKey extensionKey = userKey.CreateSubKey(explorerExtensionOpenWithKeyPath))
            {
                if (extensionKey != null)
                {
                    extensionKey.SetValue(programmaticId, String.Empty);
                }
            }
        }

        private void RemoveProgramFromOpenWithDialog(RegistryKey userKey)
        {
            using (RegistryKey extensionKey = userKey.CreateSubKey(explorerExtensionOpenWithKeyPath))
            {
                if (extensionKey != null)
                {
                    extensionKey.DeleteValue(programmaticId, false);
                }
            }
        }

        private Boolean IsDefaultProgramInt(RegistryKey userKey)
        {
            if (!IsProgramInOpenWithDialogInt(userKey))
            {
                return false;
            }

            RegistryKey extensionKey = userKey.OpenSubKey(explorerExtensionUserChoiceKeyPath);
            try
            {
                // On older systems this path is the extension key itself, so the ProgId value is
                // read from there, as chosen in the constructor.
                return extensionKey != null && (string)extensionKey.GetValue(ProgrammaticIdParameter) == programmaticId;
            }
            finally
            {
                if (extensionKey != null) extensionKey.Dispose();
            }
        }

        private void SetAsDefaultProgram(RegistryKey userKey)
        {
            // Clearing first means that on newer systems UserChoice is recreated holding only this
            // ProgId value.
            RemoveDefaultProgram(userKey);
            using (RegistryKey extensionKey = userKey.CreateSubKey(explorerExtensionUserChoiceKeyPath))
            {
                if (extensionKey != null)
                {
                    extensionKey.SetValue(ProgrammaticIdParameter, programmaticId);
                }
            }
        }

        private void RemoveDefaultProgram(RegistryKey userKey)
        {
            if (HasUserChoiceSubkey())
            {
                // On newer systems the whole UserChoice subkey is deleted, and false suppresses
                // the error when it is absent. On older systems only the ProgId value is removed,
                // because that key also holds OpenWithProgids.
                userKey.DeleteSubKey(explorerExtensionUserChoiceKeyPath, false);
                return;
            }

            using (RegistryKey extensionKey = userKey.CreateSubKey(explorerExtensionUserChoiceKeyPath))
            {
                if (extensionKey != null)
                {
                    extensionKey.DeleteValue(ProgrammaticIdParameter, false);
                }
            }
        }

        private void ThrowIfNoExtensionSpecified()
        {
            if (String.IsNullOrEmpty(explorerExtensionOpenWithKeyPath))
            {
                throw new InvalidOperationException("Interaction with extension requires extension specifying in constructor parameter.");
            }
        }

        /// <summary>
        /// Native shell call, used only by NotifyAboutAssociationsChanging.
        /// </summary>
        [DllImport("shell32.dll", SetLastError = false)]
        static extern void SHChangeNotify(Int32 wEventId, UInt32 uFlags, UInt32 dwItem1, UInt32 dwItem2);
    }
}
