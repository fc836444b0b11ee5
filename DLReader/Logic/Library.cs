using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Dalrifen.BookEngine;
using Logger = DLReader.Logic.Logger;
using Book = Dalrifen.BookEngine.Book;

namespace DLReader.Logic {
    public partial class Library {
        public delegate void BookDelegate(BookBase book);
        public delegate void BookReplaceDelegate(BookBase oldBook, BookBase newBook);
        public event BookDelegate BookAdded;
        public event BookDelegate BookRemoved;
        public event BookReplaceDelegate BookReplaced;
        private static readonly Dictionary<string, BookTypes> bookTypes = new Dictionary<string, BookTypes> {{".pdf", BookTypes.Pdf}, {".epub", BookTypes.Epub}};
        private const string AcsmExtension = ".acsm";
        private bool isLoaded;

        private readonly List<BookBase> books;
        private readonly Dalrifen.BookEngine.Library libraryInternal;
        private readonly Dictionary<BookDescription, BookBase> descrMap;

        public Library() {
            libraryInternal =  new EngineClass().Library;
            descrMap = new Dictionary<BookDescription, BookBase>();
            books = new List<BookBase>();
        }

        public IList<BookBase> Books {
            get { return books.AsReadOnly(); }
        }

        public static bool IsBookSupported(string path) {
            return IsAcsmFile(path) || BookTypeByExtension(path) != BookTypes.None;
        }

        public static bool IsAcsmFile(string path) {
            return path.ToLower().EndsWith(AcsmExtension);
        }

        public void Load() {
            // Load runs once; later calls do nothing, so events are subscribed only once and books
            // are not added twice.
            if (isLoaded) return;

            Subscribe();
            libraryInternal.Load(false);

            for(int i = 0; i < libraryInternal.BookCount; i++) {
                BookDescription descr = libraryInternal.GetBook(i);
                BookBase book = CreateBook(descr, false);
                AddBookItem(book);
            }

            isLoaded = true;
        }

        // Undoes Load: the engine events are released and the list is emptied, so a later Load
        // starts over.
        public void Finish() {
            libraryInternal.OnBookAdded -= BookAddedInternal;
            libraryInternal.OnBookRemoved -= BookRemovedInternal;
            books.Clear();
            descrMap.Clear();
            isLoaded = false;
        }

        private void Subscribe() {
            libraryInternal.OnBookAdded += BookAddedInternal;
            libraryInternal.OnBookRemoved += BookRemovedInternal;
        }

        // Adds existing book to the library, reuses internal ILibrary::AddBook
        // Converts a BookDescription of the book into BookBase and returns it.
        public BookBase AddBook(string url) {
            // Returns null both for a duplicate url and for a book the engine refuses.
            if (BookAlreadyInLibrary(url)) return null;

            var book = IsAcsmFile(url)
                           ? AddCustomBookThroughInternalLibrary(url)
                           : AddBookThroughInternalLibrary(url);
            
            if (book != null) {
                AddBookItem(book);
            }
            
            return book;
        }

        // Returns BookBase corresponding to the url. If there is no such book in the library, 
        // method will return NULL.
        public BookBase GetBook(string url) {

            var index = libraryInternal.GetBookByPath(url);
            if (index >= 0) {
                var engineIndex = index;
                index = books.FindLastIndex(b => libraryInternal.GetBookIndex(b.Description) == engineIndex);
            }
            // Paths the engine library does not resolve are matched against the url of each held
            // book, so a cloud or acsm entry can still be found by its url.
            if (index < 0) {
                index = FindBookByUrl(url);
            }

            // An engine index is mapped to the held book whose description the engine places at
            // that index, so the order of books need not match the engine's.
            return index >= 0 ? books[index] : null;
        }

        public bool RemoveBook(BookBase book) {
            Logger.LogInfo(this, "RemoveBook: enter. Book={0}", book.GetType());
            var storageType = book.Description.StorageType;
            if(BookStorageType.Remote == storageType ) {
                CloudBookMetadata metadata = new CloudBookMetadataClass();
                metadata.Init(book.Description);
                // A valid cloud book with no local media file has nothing to delete, so removal is
                // refused and the book stays listed.
                if(metadata.IsValid && string.IsNullOrEmpty(metadata.BookPath)) {
                    Logger.LogInfo(this, "RemoveBook: cannot remove cloud book. no media file");
                    return false;
                }
                // Remove cloud book usually makes it become library book
                Logger.LogInfo(this, "RemoveBook: Deleting remote book(LocalBook->CloudBook)");
                // Deleting the local copy may leave the title in the cloud; after deletion the
                // metadata is read again, and if the media is uploaded the book is put back as a
                // cloud entry through ReplaceBook.
                if(!RemoveBookInternal(book))
                    return false;
                metadata = new CloudBookMetadataClass();
                metadata.Init(book.Description);
                if(metadata.IsValid && metadata.IsMediaUploaded) {
                    ReplaceBook(book, book.Description.Url);
                }
            
            } else {
                if(!RemoveBookInternal(book))
                    return false;
            }

            return true;
        }

        public void Clear() {
            // Walks backwards because RemoveBookItem shrinks the list on each pass.
            for(int i = books.Count - 1; i >= 0; --i)
                RemoveBookItem(books[i], true);

            libraryInternal.Clear();
        }

        private static BookTypes BookTypeByExtension(string path) {
            BookTypes ext;
            try {
                string pstr = Path.GetExtension(path) ?? string.Empty;
                // The extension is lower-cased so ".PDF" maps like ".pdf"; any other extension, or
                // none, throws KeyNotFoundException and becomes None.
                ext = bookTypes[pstr.ToLower()];
            } catch (KeyNotFoundException) {
                ext = BookTypes.None;
            }
            return ext;
        }

        // Replaces old book (acsm book) with a new one (from library). Deletes acsm book from SDK library.
        internal void ReplaceBook(BookBase book, string filePath) {
            var oldIndex = libraryInternal.GetBookIndex(book.Description);

            // For acsm book, replace it with a real book and remove acsm book from the lib.
            if (book is ACSMBook) {
                // The replacement is looked up by path before the acsm entry is deleted, and the
                // cast means that lookup must give a LocalBook or null.
                OnReplaceBook(book, (LocalBook)GetBook(filePath));
                libraryInternal.DeleteBook(oldIndex);
            } else if (book is CloudBook) {
                var newBook = CreateBook(book.Description, false);

                // The new book joins the list without a BookAdded event, since listeners learn of
                // it through BookReplaced instead.
                AddBookItem(newBook, false);
                OnReplaceBook(book, newBook);
            } else if (book is LocalBook && book.Description.StorageType == BookStorageType.Remote) {
                var newBook = CreateBook(book.Description, false);

                AddBookItem(newBook, false);
                OnReplaceBook(book, newBook);
            } else {
                Debug.WriteLine("ReplaceBook: Do not know in which case we hit this?");
            }

            // Always remove old book
            books.Remove(book);
        }

        private bool BookAlreadyInLibrary(string url) {
            return FindBookByUrl(url) >= 0;
        }

        private int FindBookByUrl(string url) {
            // Both sides are lower-cased and the given url is escaped, so the match ignores case;
            // the url must be absolute or new Uri throws.
            var urlLower = 
                Uri.EscapeUriString(new Uri(url).ToString().ToLower());
            return books.FindIndex(b => b.Description.Url.ToLower() == urlLower);
        }

        private BookBase AddBookThroughInternalLibrary(string filePath) {
            // Try to open book first
            LocalBook book = new StandaloneBook(filePath, BookTypeByExtension(filePath));
            book.Load();

            if (book.IsOpened) {
                // Open worked OK, add a book through internal library and update filepath
                var index = libraryInternal.AddBook(book.BookInternal);
                if (index >= 0) {
                    // Reopen book so its doc is LibraryBookDoc, because StandaloneBookDoc points to copy !
                    var descr = libraryInternal.GetBook(index);
                    descr.Type = BookTypeByExtension(descr.Url);
                    // The book is rebuilt from the engine's description so it points at the
                    // library's own copy of the file; Load then Close checks it opens without
                    // leaving it open.
                    book = new LibraryBook(descr, book.BookInternal);
                    book.Load();
                    book.Close();
                } else {
                    // No book added to lib
                    book = null;
                }
            } else {
                // Standalone book was not opened without error!
                // Put this book to library without Load()
                book.Close();
                // A file that fails to open as a standalone book is still added as a custom book,
                // so the result may be null or a book that never loaded.
                book = (LocalBook) AddCustomBookThroughInternalLibrary(filePath);
            }

            return book;
        }

        private BookBase AddCustomBookThroughInternalLibrary(string filePath) {
            var index = libraryInternal.AddCustomBook(filePath);
            return index >= 0 ? CreateBook(libraryInternal.GetBook(index), true) : null;
        }
        
        private void AddBookItem(BookBase book, bool fireEvent = true) {
            books.Add(book);
            // Keyed by description so BookRemovedInternal can find the wrapper the engine reports;
            // a repeated description overwrites the earlier entry.
            descrMap[book.Description] = book;
            if (fireEvent) {
                OnAddBook(book);
            }
        }

        private void RemoveBookItem(BookBase book, bool sendEvent) {
            if (sendEvent) {
                OnRemoveBook(book);

            }
            books.Remove(book);
            descrMap.Remove(book.Description);
        }

        private bool RemoveBookInternal(BookBase book) {
            var index = libraryInternal.GetBookIndex(book.Description);
            if (index < 0) return false;
            // Cloud-stored books are removed without a BookRemoved event, because RemoveBook may
            // follow with a BookReplaced for the same title.
            RemoveBookItem(book, book.Description.StorageType != BookStorageType.Remote);
            libraryInternal.DeleteBook(index);
            return true;
        }

        // Considering the descr passed, this method will either return CloudBook, ACSMBook or LibraryBook
        private BookBase CreateBook(BookDescription descr, bool justAdded) {
            BookBase book;
            Logger.LogInfo(this, "CreateBook enter");
            if (descr.StorageType == BookStorageType.Remote) {
                CloudBookMetadata metadata = new CloudBookMetadataClass();
                metadata.Init(descr);
                // An empty BookPath means only the cloud copy exists; otherwise the book has local
                // media and its type is taken from that file's extension.
                if(metadata.BookPath == string.Empty) {
                    Logger.LogInfo(this, "CreateBook:  creating CloudBook");
                    book = new CloudBook(descr, this, justAdded);                    
                } else {
                    Logger.LogInfo(this, "CreateBook:  creating LibraryBook");
                    descr.Type = BookTypeByExtension(metadata.BookPath);
                    book = new LibraryBook(descr);
                }

            } else if (IsAcsmFile(descr.Url)) {
                book = new ACSMBook(descr, this, justAdded);
            } else {
                // Ensure that Type field contains correct value
                descr.Type = BookTypeByExtension(descr.Url);
                book = new LibraryBook(descr);
            }
            return book;
        }

        private void OnAddBook(BookBase book) {
            if (BookAdded != null) {
                BookAdded(book);
            }
        }

        private void OnRemoveBook(BookBase book) {
            if (BookRemoved != null) {
                BookRemoved(book);
            }
        }

        private void OnReplaceBook(BookBase oldBook, BookBase newBook) {
            BookReplaceDelegate handler = BookReplaced;
            if (handler != null) {
                handler(oldBook, newBook);
            }
        }

        private void BookAddedInternal(Dalrifen.BookEngine.Library sender, 
                                      BookDescription bookDescr, bool fromFulfillment) {
            var book = CreateBook(bookDescr, true);
            // Books that arrive through fulfillment are listed without a BookAdded event.
            AddBookItem(book, !fromFulfillment);
        }

        private void BookRemovedInternal(Dalrifen.BookEngine.Library sender, 
                                        BookDescription bookDescr) {
            // The indexer throws KeyNotFoundException if the engine reports a description this
            // class never stored.
            var book = descrMap[bookDescr];
            RemoveBookItem(book, true);
        }

    }
}
