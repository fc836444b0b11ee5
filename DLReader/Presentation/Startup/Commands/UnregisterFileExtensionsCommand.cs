/*
 * Unregisters each supported file type, and then the program itself. For /unreg, the handler puts
 * this command ahead of the uninstall command, so associations are removed before the folder is
 * deleted.
 */
using DLReader.Presentation.Associations;

namespace DLReader.Presentation.Startup.Commands
{
    class UnregisterFileExtensionsCommand : StartupCommand
    {
        public UnregisterFileExtensionsCommand()
            : base(StartupAction.UnregisterFileExtensions, StartupCommandType.Uninstallation)
        {
        }

        public override void Execute()
        {
            string[] fileExts = FileAssociation.SupportedFileTypes;
            foreach (string fileExt in fileExts)
            {
                FileAssociation association = new FileAssociation(fileExt);
                association.Unregister();
            }

            FileAssociation associationProgram = new FileAssociation();
            associationProgram.UnregisterProgram();
        }
    }
}
