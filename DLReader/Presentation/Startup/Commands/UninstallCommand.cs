/*
 * Deletes the whole base folder recursively, including the libraries, installation script, user
 * tokens and config file. The log output file is cleared first, before the delete.
 */
using System.IO;
using Dalrifen.BookEngine;
using LibLogClass = Dalrifen.BookEngine.LibraryLogClass;

namespace DLReader.Presentation.Startup.Commands
{
    class UninstallCommand : StartupCommand
    {
        private readonly string basePath;

        public UninstallCommand(string basePath)
            : base(StartupAction.Uninstall, StartupCommandType.Uninstallation)
        {
            this.basePath = basePath;
        }

        public override void Execute()
        {
            ILibraryLog log = new LibLogClass();
            log.OutputFile = null;
            Directory.Delete(basePath, recursive: true);
        }
    }
}
