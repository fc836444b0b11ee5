/*
 * Two stages of a search view; Startup is 0, the default.
 */
namespace DLReader.ViewModels
{
    public enum SearchStage
    {
        Startup,
        Results
    }
}
