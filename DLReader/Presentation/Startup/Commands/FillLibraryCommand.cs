/*
 * Copies every file in the default library folder into the user library and reports each copy
 * through BookAdded, which the handler forwards as a book-adding request.
 */
using System;
using System.IO;

namespace DLReader.Presentation.Startup.Commands
{
    class FillLibraryCommand : StartupCommand
    {
        private readonly string defaultLibraryPath;
        private readonly string userLibraryPath;

        public event EventHandler<BookEventArgs> BookAdded;

        public FillLibraryCommand(string defaultLibraryPath, string userLibraryPath)
            : base(StartupAction.FillLibrary, StartupCommandType.Installation)
        {
            this.defaultLibraryPath = defaultLibraryPath;
            this.userLibraryPath = userLibraryPath;
        }

        public override void Execute()
        {
            // Only the top-level files are taken, so subfolders of the default library are not
            // copied.
            string[] booksPath = Directory.GetFiles(defaultLibraryPath);
            foreach (var bookPath in booksPath)
            {
                string name = Path.GetFileName(bookPath);
                string userBookPath = Path.Combine(userLibraryPath, name);
                // With overwrite enabled, running the command again replaces the earlier copies
                // instead of failing.
                File.Copy(bookPath, userBookPath, overwrite: true);
                // The event gets the path of the user-library copy, not the source file.
                RaiseBookAdded(userBookPath);
            }
        }

        private void RaiseBookAdded(string bookPath)
        {
            if (BookAdded != null)
                BookAdded(this, new BookEventArgs(bookPath, shouldOpen: false));
        }
    }
}
