using System;

namespace DLReader.Views
{
    // Delegate for Search stopped events.
    public delegate void SearchStoppedHandler();
}
