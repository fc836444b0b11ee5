/*
 * Reports one book path, first as added and then as opened, to whoever subscribed to the two
 * events.
 */
using System;

namespace DLReader.Presentation.Startup.Commands
{
    class OpenBookCommand : StartupCommand
    {
        private readonly string bookPath;

        public event EventHandler<BookEventArgs> BookAdded;
        public event EventHandler<BookEventArgs> BookOpened;

        public OpenBookCommand(string bookPath)
            : base(StartupAction.OpenBook, StartupCommandType.OrdinalUsing)
        {
            this.bookPath = bookPath;
        }

        public override void Execute()
        {
            // Added comes before opened. The handler only records the opened path, and it raises
            // the single opening request after all commands have run, so the last book wins.
            RaiseBookAdded();
            RaiseBookOpened();
        }

        private void RaiseBookAdded()
        {
            if (BookAdded != null)
                BookAdded(this, new BookEventArgs(bookPath, true));
        }

        private void RaiseBookOpened()
        {
            if (BookOpened != null)
                BookOpened(this, new BookEventArgs(bookPath, true));
        }
    }
}
