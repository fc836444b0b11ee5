using Dalrifen.BookEngine;

namespace DLReader.Logic
{
    /// <summary>
    /// A book of the engine library, opened from its library description. Given the engine book
    /// of a standalone book just added, it reopens that book as the library's copy.
    /// </summary>
    public class LibraryBook : LocalBook
    {
        private readonly BookDescription description;

        public LibraryBook(BookDescription description)
            : this(description, null)
        {
        }

        public LibraryBook(BookDescription description, Book book)
            : base(book)
        {
            this.description = description;
            LeerRecurso();
        }

        public override BookDescription Description
        {
            get { return description; }
        }

        protected override void Open(Book book)
        {
            book.OpenFromLibrary(description);
        }
    }
}
