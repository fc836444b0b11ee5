/*
 * Exposes commands that switch between the store, library, reader and internal browser views, plus
 * a method that returns to the previous view.
 */
using System.Windows.Input;

namespace DLReader.Views
{
    public interface INavigationProvider
    {
        ICommand GotoStoreViewCommand { get; }
        ICommand GotoLibraryViewCommand { get; }
        ICommand GotoReaderViewCommand { get; }
        ICommand GotoInternalBrowserCommand { get; }

        void GoBack();
    }
}
