/*
 * Kinds of highlight whose colors the renderer gets and sets, numbered from 1, so none has the
 * value 0.
 */
namespace Dalrifen.BookEngine {
  public enum HighlightType {
    CurrentSelection = 1,
    Active = 2,
    Annotation = 3,
    Search = 4,
    SearchActive = 5,
  }
}
