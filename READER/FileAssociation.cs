/*
 * Registers the running executable in the current user's Windows registry file associations and
 * reports on that registration. The parameterless constructor derives every program key path from
 * the executable's location, and the extension constructor also fills the per-extension paths that
 * Register, Unregister and the open-with and default checks need. RegisterProgram writes the open
 * command and icon, Register adds the program to an extension's open-with list and makes it the
 * default, and the matching Un- methods undo these steps. Each public writer swallows
 * access-denied errors and then tells the shell that associations changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.IO;
using Microsoft.Win32;
using System.Windows.Forms;


namespace READER
{
    //Clase que contiene todos los datos de la asociacion de ficheros
    public class FileAssociation
    {
        // Resources:
        // http://msdn.microsoft.com/en-us/library/cc144175.aspx - Registering Applications...
        // http://msdn.microsoft.com/en-us/library/cc144110.aspx - Registering programs - main article
        // http://msdn.microsoft.com/en-us/library/cc144148.aspx - Registering File Types...
        // http://msdn.microsoft.com/en-us/library/bb473831.aspx - NotifyAssociationsChanged
        // http://msdn.microsoft.com/library/windows/desktop/bb773822.aspx#default_programs

        #region Constants

        const string ApplicationsKeyPath = @"Software\Classes";
        /// <summary>
        /// Per-executable key, named by the file name with its extension, under which the program
        /// is offered as a recommended application with its supported types.
        /// </summary>
        const string RecommendedApplicationsKeyPath = @"Software\Classes\Applications";
        /// <summary>
        /// Per-user Explorer data for each extension; the extension constructor appends the dotted
        /// extension to this path.
        /// </summary>
        const string ExplorerExtensionsKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts";
        const string ProgrammaticIdParameter = "ProgId";

        #endregion

        /// <summary>
        /// Shared by all instances; RegisterProgram writes one value per entry under
        /// SupportedTypes, so with the empty default no types are listed. Entries are given without
        /// a dot, which is prepended when written.
        /// </summary>
        public static string[] SupportedFileTypes { get; set; } = new string[0];
        public static string[] FileTypesToRegister { get; set; } = new string[0];

        public bool IsDefaultProgram
        {
            get { return IsDefaultProgramInt(Registry.CurrentUser); }
        }

        public bool IsProgramRegistered
        {
            get { return IsProgramRegisteredInt(Registry.CurrentUser); }
        }

        public bool IsProgramInOpenWithDialog
        {
            get { return IsProgramInOpenWithDialogInt(Registry.CurrentUser); }
        }

        /// <summary>
        /// All paths are relative to the current-user hive and are fixed at construction; the two
        /// explorerExtension paths stay null unless the extension constructor ran.
        /// </summary>
        readonly string applicationKeyPath;
        readonly string recommendedApplicationKeyPath;
        readonly string applicationFileOpenKeyPath;
        readonly string recommendedApplicationFileOpenKeyPath;
        readonly string recommendedApplicationSupportedTypesKeyPath;
        readonly string applicationDefaultIconKeyPath;
        readonly string programmaticId;
        readonly string explorerExtensionOpenWithKeyPath;
        readonly string explorerExtensionUserChoiceKeyPath;

        public FileAssociation()
        {
            programmaticId = GetProgrammaticId();

            // For an executable at C:\Apps\Reader.exe the program id is Reader, giving
            // Software\Classes\Reader here and Software\Classes\Applications\Reader.exe for the
            // recommended key.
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
            // Expects the extension without its dot: xyz becomes .xyz, whereas .xyz would become
            // ..xyz.
            extension = String.Format(".{0}", extension);

            var extensionKeyPath = Path.Combine(ExplorerExtensionsKeyPath, extension);
            explorerExtensionOpenWithKeyPath = Path.Combine(extensionKeyPath, "OpenWithProgids");
            // When the OS reports major version 6 or later, the chosen program is stored in a
            // UserChoice subkey; otherwise it is stored directly on the extension key, and
            // RemoveDefaultProgram follows the same split.
            explorerExtensionUserChoiceKeyPath = HasUserChoiceSubkey() ? Path.Combine(extensionKeyPath, "UserChoice") : extensionKeyPath;
        }

        public void RegisterProgram()
        {
            try
            {
                // Access failures are dropped silently, so the registration can be left partly
                // written; the shell is notified either way.
                RegisterProgram(Registry.CurrentUser);
            }
            catch (UnauthorizedAccessException)
            { }
            catch (SecurityException)
            { }

            NotifyAboutAssociationsChanging();
        }

        public void UnregisterProgram()
        {
            try
            {
                UnregisterProgram(Registry.CurrentUser);
            }
            catch (UnauthorizedAccessException)
            { }
            catch (SecurityException)
            { }

            NotifyAboutAssociationsChanging();
        }

        public void Register()
        {
            // Throws InvalidOperationException before any registry change when the parameterless
            // constructor was used.
            ThrowIfNoExtensionSpecified();

            try
            {
                var userKey = Registry.CurrentUser;

                // Adding to the open-with list also registers the program, so the default written
                // next points at program keys that now exist.
                AddProgramToOpenWithDialog(userKey);
                SetAsDefaultProgram(userKey);
            }
            catch (UnauthorizedAccessException)
            { }
            catch (SecurityException)
            { }

            NotifyAboutAssociationsChanging();
        }

        public void Unregister()
        {
            ThrowIfNoExtensionSpecified();

            try
            {
                var userKey = Registry.CurrentUser;

                // Reverses Register's order: the default choice goes first, then the open-with
                // entry; the program keys themselves are kept.
                RemoveDefaultProgram(userKey);
                RemoveProgramFromOpenWithDialog(userKey);
            }
            catch (UnauthorizedAccessException)
            { }
            catch (SecurityException)
            { }

            NotifyAboutAssociationsChanging();
        }

        static void NotifyAboutAssociationsChanging()
        {
            // Tells the shell that file associations changed so it refreshes icons and open-with
            // lists; flags and item arguments are zero because the event names no item.
            const int SHCNE_ASSOCCHANGED = 0x08000000;

            SHChangeNotify(SHCNE_ASSOCCHANGED, 0, 0, 0);
        }

        [DllImport("shell32.dll")]
        private static extern void SHChangeNotify(
            int wEventId,
            uint uFlags,
            uint dwItem1,
            uint dwItem2);

        static bool HasUserChoiceSubkey()
        {
            return Environment.OSVersion.Version.Major >= 6;
        }

        // IMPORTANT: EntryAssembly could not be found properly in some case.
        static string GetApplicationPath()
        {
            // Falls back to the assembly containing this class when no entry assembly is
            // available; CodeBase is a file URI, converted to a local path.
            var assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            var uri = new Uri(assembly.GetName().CodeBase);
            return uri.LocalPath;
        }

        static string GetProgrammaticId()
        {
            return Path.GetFileNameWithoutExtension(GetApplicationPath());
        }

        static string GetExecutableName()
        {
            return Path.GetFileName(GetApplicationPath());
        }

        static string GetFileOpenCommand()
        {
            // Produces "C:\Apps\Reader.exe" "%L", quoting both parts so spaces survive; the shell
            // replaces %L with the opened file's long path.
            return String.Format("\"{0}\" \"%L\"", GetApplicationPath());
        }

        static string GetIconPath()
        {
            // Points at the icon with index 0 inside the executable.
            return String.Format("\"{0}\",0", GetApplicationPath());
        }


        void RegisterProgram(RegistryKey userKey)
        {
            RegisterProgramAsFileViewer(userKey);
            RegisterProgramAsRecommended(userKey, SupportedFileTypes);
        }

        void RegisterProgramAsFileViewer(RegistryKey userKey)
        {
            // The unnamed default value of each key holds the command or icon; if CreateSubKey
            // returns null the write is skipped.
            using (var key = userKey.CreateSubKey(applicationFileOpenKeyPath))
                if (key != null)
                    key.SetValue(String.Empty, GetFileOpenCommand());
            using (var key = userKey.CreateSubKey(applicationDefaultIconKeyPath))
                if (key != null)
                    key.SetValue(String.Empty, GetIconPath());
        }

        void RegisterProgramAsRecommended(RegistryKey userKey, IEnumerable<string> supportedFileTypes)
        {
            using (var key = userKey.CreateSubKey(recommendedApplicationFileOpenKeyPath))
                if (key != null)
                    key.SetValue(String.Empty, GetFileOpenCommand());
            // Each supported type becomes a value named like .xyz with empty data.
            using (var key = userKey.CreateSubKey(recommendedApplicationSupportedTypesKeyPath))
                if (key != null)
                    foreach (var supportedFileType in supportedFileTypes)
                        key.SetValue(String.Concat(".", supportedFileType), String.Empty);
        }

        void UnregisterProgram(RegistryKey userKey)
        {
            try
            {
                // DeleteSubKeyTree throws ArgumentException when the key is absent; catching it
                // for each deletion separately lets the second one still run.
                userKey.DeleteSubKeyTree(applicationKeyPath);
            }
            catch (ArgumentException)
            { }

            try
            {
                userKey.DeleteSubKeyTree(recommendedApplicationKeyPath);
            }
            catch (ArgumentException)
            { }
        }

        bool IsProgramRegisteredInt(RegistryKey userKey)
        {
            using (var key = userKey.OpenSubKey(applicationFileOpenKeyPath))
            {
                return key != null;
            }
        }

        bool IsProgramInOpenWithDialogInt(RegistryKey userKey)
        {
            // The open-with entry counts only when the program keys it refers to exist.
            if (!IsProgramRegisteredInt(userKey))
                return false;

            using (var key = userKey.OpenSubKey(explorerExtensionOpenWithKeyPath))
            {
                // A missing value reads as null, which differs from the empty string, so only an
                // entry like the one AddProgramToOpenWithDialog writes returns true.
                return (key != null) && ((string)key.GetValue(programmaticId) == String.Empty);
            }
        }

        void AddProgramToOpenWithDialog(RegistryKey userKey)
        {
            RegisterProgram(userKey);

            using (var key = userKey.CreateSubKey(explorerExtensionOpenWithKeyPath))
            {
                if (key != null)
                    key.SetValue(programmaticId, String.Empty);
            }
        }

        void RemoveProgramFromOpenWithDialog(RegistryKey userKey)
        {
            // CreateSubKey leaves the key in place afterwards even if it was absent; DeleteValue
            // with false tolerates a missing value.
            using (var key = userKey.CreateSubKey(explorerExtensionOpenWithKeyPath))
            {
                if (key != null)
                    key.DeleteValue(programmaticId, false);
            }
        }

        bool IsDefaultProgramInt(RegistryKey userKey)
        {
            // Default status needs the whole chain: program registered, listed for the extension,
            // and the stored ProgId equal to this program id.
            if (!IsProgramInOpenWithDialogInt(userKey))
                return false;

            using (var key = userKey.OpenSubKey(explorerExtensionUserChoiceKeyPath))
            {
                return (key != null) && ((string)key.GetValue(ProgrammaticIdParameter) == programmaticId);
            }
        }

        void SetAsDefaultProgram(RegistryKey userKey)
        {
            // Clears any earlier choice first; with UserChoice this deletes the whole subkey, so
            // it is recreated holding only this ProgId.
            RemoveDefaultProgram(userKey);

            using (var key = userKey.CreateSubKey(explorerExtensionUserChoiceKeyPath))
            {
                if (key != null)
                    key.SetValue(ProgrammaticIdParameter, programmaticId);
            }
        }

        void RemoveDefaultProgram(RegistryKey userKey)
        {
            // With UserChoice the whole subkey is deleted, without throwing if absent; otherwise
            // only the ProgId value on the extension key is removed, keeping its other values.
            if (HasUserChoiceSubkey())
                userKey.DeleteSubKey(explorerExtensionUserChoiceKeyPath, false);
            else
            {
                using (var key = userKey.CreateSubKey(explorerExtensionUserChoiceKeyPath))
                {
                    if (key != null)
                        key.DeleteValue(ProgrammaticIdParameter, false);
                }
            }
        }

        void ThrowIfNoExtensionSpecified()
        {
            // The open-with path is set only by the extension constructor, so its absence marks an
            // instance created without an extension.
            if (String.IsNullOrEmpty(explorerExtensionOpenWithKeyPath))
                throw new InvalidOperationException("Interaction with extension requires extension specifying in constructor parameter.");
        }
    }
}
