/*
 * Gives presentation code read-only access to the library, main window, defaults, configuration,
 * activation and web store.
 */
namespace DLReader.Presentation.Interfaces
{
    internal interface IApplication
    {
        ILibrary Library { get; }
        IMainWindow View { get; }
        IDefaults Defaults { get; }
        IAppConfiguration Configuration { get; }
        IActivation Activation { get; }
        IWebStore WebStore { get; }
    }
}
