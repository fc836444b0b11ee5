/*
 * Records which mouse button, if any, is held during a mouse event.
 */
namespace DLReader.Views
{
    enum MouseEventModifiers
    {
        None = 0,
        LeftButtonPressed = 1,
        RightButtonPressed = 2
    };
}
