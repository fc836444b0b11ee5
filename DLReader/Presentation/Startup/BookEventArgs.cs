/*
 * Carries a book path between startup commands and their listeners, along with whether the book
 * should be opened once it is added.
 */
using System;

namespace DLReader.Presentation.Startup
{
    class BookEventArgs : EventArgs
    {
        private readonly string bookPath;
        /// <summary>
        /// Defaults to true, and FillLibraryCommand passes false, so books copied from the default
        /// library are added without being opened.
        /// </summary>
        private readonly bool shouldOpen;

        /// <param name="bookPath">Path to a book to be added.</param>
        public BookEventArgs(string bookPath, bool shouldOpen = true)
        {
            this.bookPath = bookPath;
            this.shouldOpen = shouldOpen;
        }

        public string BookPath
        {
            get { return bookPath; }
        }

        public bool ShouldOpen
        {
            get { return shouldOpen; }
        }
    }
}
