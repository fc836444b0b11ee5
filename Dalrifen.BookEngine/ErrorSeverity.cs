/*
 * Severity levels, ordered from Silence at -1 up to FatalError at 3.
 */
namespace Dalrifen.BookEngine {
  public enum ErrorSeverity {
    Silence = -1,
    Message = 0,
    Warning = 1,
    Error = 2,
    FatalError = 3,
  }
}
