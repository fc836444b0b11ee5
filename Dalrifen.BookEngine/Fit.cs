/*
 * Ways a page can fit the view, numbered from NoFit 0 to Reflow 4.
 */
namespace Dalrifen.BookEngine {
  public enum Fit {
    NoFit = 0,
    Width = 1,
    page = 2,
    TwoPages = 3,
    Reflow = 4,
  }
}
