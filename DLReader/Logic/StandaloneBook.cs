using Dalrifen.BookEngine;

namespace DLReader.Logic
{
    /// <summary>
    /// A book file opened outside the library; it has no library description until the library
    /// adds it.
    /// </summary>
    public class StandaloneBook : LocalBook
    {
        private readonly string path;
        private readonly BookTypes type;

        public StandaloneBook(string path, BookTypes type)
            : base(null)
        {
            this.path = path;
            this.type = type;
        }

        public override BookDescription Description
        {
            get { return null; }
        }

        protected override void Open(Book book)
        {
            book.OpenStandalone(path, type);
        }
    }
}
