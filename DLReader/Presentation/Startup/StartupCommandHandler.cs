using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Security.Principal;
using System.Security;
using System.IO;
using DLReader.Presentation.Interfaces;
using DLReader.Presentation.Startup.Commands;
using DLReader.Presentation.Associations;

namespace DLReader.Presentation.Startup
{
    /// <summary>
    /// During startup the following command line parameters can be passed (parameters are case insensitive):
    /// 1. {LibrariesDirectory}\file.pdf (path to the book file). This command line parameter occurs in a few situations:
    /// - First launch after program installation (i.e. reader is launched this directly or (that is occurred frequently) the specified book file
    /// is opened by reader via the Windows 'Open with file' mechanism). In this case a book is copied to the user library and is opened.
    /// Additional parameters
    /// 2. /createlib {PathToLibrary}. This parameter explicitly specifies a temporary location of library that will be saved as default library.
    /// This parameter is typically used by setup phase.
    /// 3. /reg - registers this program as a valid candidate for file opening by Windows 'Open with file' mechanism.
    /// This parameter is typically used by setup phase.
    /// 4. /unreg - unregister the program. All files opened by program before will be opened by another program.
    /// This parameter is typically used by clean up phase.
    /// </summary>
    internal class StartupCommandHandler
    {
        public const string InstallScriptFileName = "script.xml";
        public const string DefaultLibraryFolderName = "Default library";
        public const string InstallFolderName = "Install";
        public const string UsersTokensFolderName = "Initialized users";
        public const string ConfigFileName = "Config.xml";

        private readonly string basePath;
        private readonly string installPath;
        private readonly string scriptPath;
        private readonly string usersTokensPath;
        private readonly string userTokenPath;
        private readonly string defaultLibraryPath;
        private readonly string userLibraryPath;
        private string lastOpeningBookPath;
        private string configTmpPath;
        private string configFilePath;
        private IAppConfiguration appConfig;

        /// <summary>
        /// Raises before application must be shut down (for example in case of specific command line parameters processing).
        /// </summary>
        public event EventHandler ShutdownNeeded;

        /// <summary>
        /// Raises when book is about to be added to library.
        /// </summary>
        public event EventHandler<BookEventArgs> BookAddingRequest;

        /// <summary>
        /// Raises when book is about to be opened.
        /// </summary>
        public event EventHandler<BookEventArgs> BookOpeningRequest;

        /// <summary>
        /// Creates instance of command-line command processing.
        /// </summary>
        /// <param name="basePath">Path to a directory where default and user libraries will be saved.</param>
        /// <param name="userLibraryPath">Path to a user library.</param>
        /// <param name="appConfig">Configuration object of application.</param>
        /// <exception cref="ArgumentException"><paramref name="basePath"/> is <see langword="null"/>.</exception>
        /// <exception cref="UnauthorizedAccessException"><paramref name="basePath"/> is a file: name or the caller does not have sufficient permissions.</exception>
        /// <exception cref="ArgumentException"><paramref name="userLibraryPath"/> is <see langword="null"/>.</exception>
        /// <exception cref="PathTooLongException"><paramref name="userLibraryPath"/> is a file: name, including the file name, exceeds the system-defined maximum length.</exception>
        /// <exception cref="IOException"> <paramref name="userLibraryPath"/> is a file name, or network error occurs.</exception>
        /// <exception cref="UnauthorizedAccessException"><paramref name="userLibraryPath"/> is a file name, or the caller does not have sufficient permissions.</exception>
        public StartupCommandHandler(string basePath, string userLibraryPath, IAppConfiguration appConfig)
        {
            // Every folder is created up front; CreateDirectory does nothing when a folder already
            // exists, so repeated launches are harmless.
            this.basePath = basePath;
            Directory.CreateDirectory(this.basePath);
            defaultLibraryPath = Path.Combine(this.basePath, DefaultLibraryFolderName);
            Directory.CreateDirectory(defaultLibraryPath);
            installPath = Path.Combine(this.basePath, InstallFolderName);
            Directory.CreateDirectory(installPath);
            scriptPath = Path.Combine(installPath, InstallScriptFileName);
            usersTokensPath = Path.Combine(installPath, UsersTokensFolderName);
            Directory.CreateDirectory(usersTokensPath);
            // The per-user token file is named by the Windows SID, so each user replays the
            // install script once, independent of user name changes.
            userTokenPath = Path.Combine(usersTokensPath, GetCurrentUserSid());
            this.userLibraryPath = userLibraryPath;
            configFilePath = Path.Combine(this.basePath, ConfigFileName);
            this.appConfig = appConfig;
        }

        /// <summary>
        /// Processes command-line parameters that are so-called commands.
        /// </summary>
        /// <param name="arguments">Command-lien parameters to treat with.</param>
        /// <exception cref="ArgumentException"><paramref name="arguments"/> contains commands with different types, for example, installation and ordinal commands.</exception>
        public void Process(params string[] arguments)
        {
            // ArgumentException passes through unchanged so callers can tell bad arguments from
            // failed execution; everything else is wrapped.
            try
            {
                List<StartupCommand> commands = ParseCommand(arguments);
                StartupCommandType commandsType = DetectCommandsType(commands);
                switch (commandsType)
                {
                    case StartupCommandType.Installation:
                        ProcessInstallation(commands);
                        break;

                    case StartupCommandType.OrdinalUsing:
                        ProcessOrdinalUsing(commands);
                        break;

                    case StartupCommandType.Uninstallation:
                        ProcessUninstallation(commands);
                        break;

                    // Installation, ordinary and uninstall commands cannot be combined in one
                    // launch.
                    case StartupCommandType.Mixed:
                        throw new ArgumentException("Arguments define commands with different types, for example, installation and ordinal commands, that is not allowed.");
                }
            }
            catch (Exception ex)
            {
                if (ex is ArgumentException)
                    throw;

                throw new InvalidOperationException("An error occurred during command-line commands processing. See details in inner exception.", ex);
            }
        }

        private List<StartupCommand> ParseCommand(string[] arguments)
        {
            List<StartupCommand> commands = new List<StartupCommand>();
            for (int index = 0; index < arguments.Length; index++)
            {
                var argument = arguments[index];
                // Switch names are matched case-insensitively, but paths keep their original case.
                var argumentInLower = argument.ToLower();
                StartupCommand command;
                switch (argumentInLower)
                {
                    case "/createlib":
                        // Consumes the next argument as the library path; a missing value or
                        // another switch in that position is rejected.
                        index++;
                        if (index >= arguments.Length || arguments[index].StartsWith("/"))
                        {
                            // Shutdown is raised before throwing so the host exits instead of
                            // carrying on after a failed setup call.
                            RaiseShutdownNeeded();
                            throw new ArgumentException(
                                string.Format(
                                    "Command-line parameter \"{0}\" requires additional parameter with temporary library path.",
                                    argument));
                        }
                        string tempLibraryPath = arguments[index];
                        try
                        {
                            // The library is copied during parsing, so it is already in place when
                            // the install script is written.
                            SaveDefaultLibrary(tempLibraryPath);
                        }
                        catch (IOException ex)
                        {
                            RaiseShutdownNeeded();
                            throw new System.IO.IOException("Default library can not be saved.", ex);
                        }
                        catch (UnauthorizedAccessException ex)
                        {
                            RaiseShutdownNeeded();
                            throw new UnauthorizedAccessException("Default library can not be saved.", ex);
                        }
                        command = CreateCommand(StartupAction.FillLibrary);
                        break;

                    case "/reg":
                        command = CreateCommand(StartupAction.RegisterFileExtensions);
                        // Registration runs during parsing, in the installing process, and is also
                        // added to the script so each user's first launch repeats it.
                        ExecuteCommand(command); // Instant executing
                        break;

                    case "/unreg":
                        command = CreateCommand(StartupAction.Uninstall);
                        // Unregistration is queued ahead of Uninstall, so the associations are
                        // removed before the base folder is deleted.
                        commands.Add(CreateCommand(StartupAction.UnregisterFileExtensions));
                        break;

                    case "/createconfig":
                        index++;
                        if (index >= arguments.Length || arguments[index].StartsWith("/"))
                        {
                            RaiseShutdownNeeded();
                            throw new ArgumentException(
                                string.Format(
                                    "Command-line parameter \"{0}\" requires additional parameter with temporary library path.",
                                    argument));
                        }
                        configTmpPath = arguments[index];
                        // The settings file is copied immediately, overwriting any existing one;
                        // only the ReadConfig step is deferred to the script.
                        File.Copy(configTmpPath, configFilePath, true);
                        command = CreateCommand(StartupAction.ReadConfig);
                        break;

                    default:
                        if (File.Exists(argument)
                            || argumentInLower.StartsWith("http://"))
                        {
                            string bookPath = argument;
                            command = CreateCommand(StartupAction.OpenBook, bookPath);
                        }
                        else
                        {
                            throw new ArgumentException(string.Format("Command-line parameter \"{0}\" is unrecognized.", argument));
                        }
                        break;
                }
                commands.Add(command);
            }
            return commands;
        }

        private void RaiseShutdownNeeded()
        {
            if (ShutdownNeeded != null)
                ShutdownNeeded(this, new EventArgs());
        }

        private void RaiseBookAdded(BookEventArgs eventArgs)
        {
            if (BookAddingRequest != null)
                BookAddingRequest(this, eventArgs);
        }

        private void RaiseBookOpened(string bookPath)
        {
            if (BookOpeningRequest != null)
                BookOpeningRequest(this, new BookEventArgs(bookPath));
        }

        private void OnBookAdded(object sender, BookEventArgs eventArgs)
        {
            RaiseBookAdded(eventArgs);
        }

        private void OnBookOpened(object sender, BookEventArgs eventArgs)
        {
            this.lastOpeningBookPath = eventArgs.BookPath;
        }

        /// <summary>
        /// Installation only records the actions to the script; per-user effects happen later in
        /// ProcessOrdinalUsing. The application always shuts down afterwards.
        /// </summary>
        private void ProcessInstallation(List<StartupCommand> commands)
        {
            try
            {
                // FileMode.Create replaces an older script, so only the latest install's actions
                // survive.
                using (FileStream scriptFileStream = new FileStream(scriptPath, FileMode.Create))
                {
                    SerializeCommands(commands, scriptFileStream);
                }
            }
            catch (SecurityException ex)
            {
                RaiseShutdownNeeded();
                throw new SecurityException("Error occurred during saving installation script saving to the file.", ex);
            }
            catch (IOException ex)
            {
                RaiseShutdownNeeded();
                throw new IOException("Error occurred during saving installation script saving to the file.", ex);
            }
            catch (InvalidOperationException ex)
            {
                RaiseShutdownNeeded();
                throw new InvalidOperationException("Error occurred during saving installation script saving to the file.", ex);
            }

            RaiseShutdownNeeded();
        }

        private void ProcessOrdinalUsing(List<StartupCommand> ordinalCommands)
        {
            // A user's first launch: the install script is replayed, then the token marks this
            // user as done.
            if (!File.Exists(userTokenPath))
            {
                List<StartupCommand> installationCommands;
                try
                {
                    using (FileStream installationScriptFileStream = new FileStream(scriptPath, FileMode.Open, FileAccess.Read))
                    {
                        installationCommands = DeserializeCommands(installationScriptFileStream);
                    }
                }
                catch (FileNotFoundException ex)
                {
                    throw new FileNotFoundException("Installation script was not found. Maybe installation phase was not performed.", ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new FileNotFoundException("Installation script can not be loaded.", ex);
                }

                // Script commands are executed before the token is written, so if writing the
                // token fails the script runs again on the next launch.
                installationCommands.ForEach(ExecuteCommand);

                try
                {
                    using (FileStream userTokenStream = new FileStream(userTokenPath, FileMode.Create))
                    {
                        // Create initialized user token file.
                    }
                }
                catch (IOException ex)
                {
                    throw new IOException("User token file can not be created.", ex);
                }
                catch (SecurityException ex)
                {
                    throw new IOException("User token file can not be created.", ex);
                }
            }

            // Reset so that only a book opened by this launch's commands raises
            // BookOpeningRequest; when several books are given, the last one is opened.
            lastOpeningBookPath = null;
            ordinalCommands.ForEach(ExecuteCommand);
            if (lastOpeningBookPath != null)
                RaiseBookOpened(lastOpeningBookPath);
        }

        private void ProcessUninstallation(List<StartupCommand> commands)
        {
            commands.ForEach(ExecuteCommand);
            RaiseShutdownNeeded();
        }

        /// <summary>
        /// Failures of individual commands are swallowed so the commands after them still run.
        /// </summary>
        private void ExecuteCommand(StartupCommand command)
        {
            try
            {
                command.Execute();
            }
            catch (Exception)
            {
            }
        }

        private void SaveDefaultLibrary(string tempLibraryPath)
        {
            string[] libraryFileNames = Directory.GetFiles(tempLibraryPath);
            foreach (string libraryFileName in libraryFileNames)
            {
                string name = Path.GetFileName(libraryFileName);
                string destinationFileName = Path.Combine(defaultLibraryPath, name);
                // The existing copy is deleted first because File.Copy without overwrite throws
                // when the target exists.
                if (File.Exists(destinationFileName))
                    File.Delete(destinationFileName);
                File.Copy(libraryFileName, destinationFileName);
            }
        }

        /// <summary>
        /// An empty list, meaning a launch without arguments, counts as ordinary use so the
        /// first-run replay still happens.
        /// </summary>
        private StartupCommandType DetectCommandsType(IEnumerable<StartupCommand> commands)
        {
            StartupCommandType? type = null;
            foreach (var command in commands)
            {
                if (!type.HasValue)
                {
                    type = command.Type;
                    continue;
                }

                if (type != command.Type)
                {
                    type = StartupCommandType.Mixed;
                    break;
                }
            }
            // If command type was not assigned, the ordinal processing occurs.
            return type == null ? StartupCommandType.OrdinalUsing : type.Value;
        }

        /// <summary>
        /// Events are wired here, so commands rebuilt from the script report books the same way as
        /// commands from the command line.
        /// </summary>
        private StartupCommand CreateCommand(StartupAction action, params string[] parameters)
        {
            StartupCommand command;
            switch (action)
            {
                case StartupAction.RegisterFileExtensions:
                    command = new RegisterFileExtensionsCommand();
                    break;

                case StartupAction.FillLibrary:
                    FillLibraryCommand fillLibraryCommand = new FillLibraryCommand(defaultLibraryPath, userLibraryPath);
                    fillLibraryCommand.BookAdded += OnBookAdded;
                    command = fillLibraryCommand;
                    break;

                case StartupAction.UnregisterFileExtensions:
                    command = new UnregisterFileExtensionsCommand();
                    break;

                case StartupAction.OpenBook:
                    try
                    {
                        // OpenBook needs exactly one path; when none is given, parameters[0]
                        // throws and that becomes an ArgumentException.
                        string bookPath = parameters[0];
                        OpenBookCommand openBookCommand = new OpenBookCommand(bookPath);
                        openBookCommand.BookAdded += OnBookAdded;
                        openBookCommand.BookOpened += OnBookOpened;
                        command = openBookCommand;
                    }
                    catch (IndexOutOfRangeException)
                    {
                        throw new ArgumentException(
                            string.Format("{0} action requires one parameter with temporary library path.", action));
                    }
                    break;

                case StartupAction.Uninstall:
                    command = new UninstallCommand(basePath);
                    break;

                case StartupAction.ReadConfig:
                    command = new ReadConfigCommand(configFilePath, appConfig);
                    break;

                default:
                    throw new ArgumentException("Command was not found for specific action.");
            }
            return command;
        }

        private XmlSerializer CreateCommandsSerializer()
        {
            // Only action names are stored; parameters such as book paths are not, and
            // deserialized commands are rebuilt without them.
            return new XmlSerializer(typeof(List<StartupAction>), new XmlRootAttribute("Commands"));
        }

        private void SerializeCommands(List<StartupCommand> commands,
                                       Stream stream)
        {
            List<StartupAction> actions = new List<StartupAction>();
            commands.ForEach(command => actions.Add(command.Action));
            var serializer = CreateCommandsSerializer();

            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            // An empty namespace mapping keeps the xmlns attributes out of the script file.
            ns.Add(string.Empty, string.Empty);
            serializer.Serialize(stream, actions, ns);
        }

        private List<StartupCommand> DeserializeCommands(Stream stream)
        {
            var serializer = CreateCommandsSerializer();
            var actions = (List<StartupAction>)serializer.Deserialize(stream);
            List<StartupCommand> commands = new List<StartupCommand>();
            foreach (var action in actions)
            {
                try
                {
                    // An action that cannot be rebuilt here, such as OpenBook without its path, is
                    // skipped instead of failing the whole replay.
                    commands.Add(CreateCommand(action));
                }
                catch (ArgumentException)
                {
                    // We do not execute incorrect command that is possible after script file modification.
                }
            }
            return commands;
        }

        private string GetCurrentUserSid()
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            return identity.User.Value;
        }
    }
}
