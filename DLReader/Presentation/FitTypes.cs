/*
 * Page fit modes; None is 0, so default(FitTypes) is None.
 */
namespace DLReader.Presentation
{
    public enum FitTypes
    {
        None,
        Width,
        OnePage,
        TwoPages
    }
}
