/*
 * Base class for startup commands. Action is what gets written to the installation script, and
 * Type lets the handler route a command list or reject a mixed one.
 */
namespace DLReader.Presentation.Startup.Commands
{
    internal abstract class StartupCommand
    {
        private readonly StartupAction action;
        private readonly StartupCommandType type;
        public abstract void Execute();

        protected StartupCommand(StartupAction action, StartupCommandType type)
        {
            this.action = action;
            this.type = type;
        }

        public StartupAction Action
        {
            get { return action; }
        }

        public StartupCommandType Type
        {
            get { return type; }
        }
    }
}
