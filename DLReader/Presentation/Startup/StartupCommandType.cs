namespace DLReader.Presentation.Startup
{
    /// <summary>
    /// Defines possible command types to run.
    /// </summary>
    enum StartupCommandType
    {
        /// <summary>
        /// Groups start-up actions by purpose: install, normal run, uninstall, or a combination of
        /// these.
        /// </summary>
        Installation,
        OrdinalUsing,
        Uninstallation,
        Mixed
    }
}
