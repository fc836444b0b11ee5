/*
 * Which books a list shows; All is 0, the default.
 */
namespace DLReader.ViewModels
{
    public enum FilterType
    {
        All,
        Cloud,
        Local
    }
}
