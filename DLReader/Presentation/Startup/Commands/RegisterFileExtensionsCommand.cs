/*
 * Registers a file association for each type in the list of file types to register. The handler
 * runs this at once on /reg and also stores it in the installation script.
 */
using DLReader.Presentation.Associations;

namespace DLReader.Presentation.Startup.Commands
{
    class RegisterFileExtensionsCommand : StartupCommand
    {
        public RegisterFileExtensionsCommand()
            : base(StartupAction.RegisterFileExtensions, StartupCommandType.Installation)
        {
        }

        public override void Execute()
        {
            string[] fileTypes = FileAssociation.FileTypesToRegister;
            foreach (string fileType in fileTypes)
            {
                FileAssociation association = new FileAssociation(fileType);
                association.Register();
            }
        }
    }
}
