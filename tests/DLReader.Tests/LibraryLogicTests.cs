using System;
using System.Collections.Generic;
using System.IO;
using Dalrifen.BookEngine;
using DLReader.Common;
using DLReader.Logic;
using DLReader.Presentation.Books;
using DLReader.Presentation.Books.Comparers;
using Xunit;

namespace DLReader.Tests
{
    // The engine's description of a library book, which ACSMBook takes in its constructor.
    internal class FakeDescription : BookDescription
    {
        public string Title { get; set; }
        public string Author { get; set; }
        public string Description { get; set; }
        public string Publisher { get; set; }
        public string CreationDate { get; set; }
        public string Language { get; set; }
        public string Url { get; set; }
        public BookTypes Type { get; set; }
        public BookStorageType StorageType { get; set; }
        public BookThumbnail Thumbnail { get; set; }
        public DateTime LastOpenDate { get; set; }
        public DateTime AdditionDate { get; set; }
        public event _IBookDescriptionEvents_OnPropertiesChangeEventHandler OnPropertiesChange { add { } remove { } }
    }

    public class LibraryLogicTests : IDisposable
    {
        private readonly string root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dlreader-logic-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        private string Voucher(string name, string body)
        {
            string path = Path.Combine(root, name);
            File.WriteAllText(path, "<fulfillmentToken xmlns=\"http://ns.adobe.com/adept\" xmlns:dc=\"http://purl.org/dc/elements/1.1/\">" + body + "</fulfillmentToken>");
            return path;
        }

        [Fact]
        public void AVoucherLoadedWithTheLibraryReadsOnlyItsResourceIdFromItsFileUrl()
        {
            string path = Voucher("a.acsm", "<resourceItemInfo><resource>urn:uuid:1</resource><metadata><dc:title>New</dc:title></metadata></resourceItemInfo>");
            var description = new FakeDescription { Url = new Uri(path).AbsoluteUri, Title = "Old" };

            Assert.Equal("urn:uuid:1", new ACSMBook(description, null, false).ResourceId);
            Assert.Equal("Old", description.Title);
        }

        [Fact]
        public void AnUnreadableVoucherLeavesTheBookAsItWas()
        {
            string[] paths = { Path.Combine(root, "missing.acsm"), Voucher("noinfo.acsm", "<resource>urn:uuid:2</resource>"), Voucher("bad.acsm", "<resourceItemInfo>") };
            foreach (string path in paths)
                foreach (bool justAdded in new[] { true, false })
                {
                    var description = new FakeDescription { Url = path, Title = "Old" };
                    Assert.Null(new ACSMBook(description, null, justAdded).ResourceId);
                    Assert.Equal("Old", description.Title);
                }
        }

        private static BookPresentation Book(string url, string title, DateTime opened, DateTime added)
        {
            var book = new BookPresentation(null);
            book.Book = new ACSMBook(new FakeDescription { Url = url, Title = title, LastOpenDate = opened, AdditionDate = added }, null, false);
            return book;
        }

        [Fact]
        public void TitleOrderIgnoresCaseTakesTheFileNameOfAnUntitledBookAndBreaksTiesByPath()
        {
            DateTime t = DateTime.MinValue;
            BookPresentation b = Book("file:///l/b.epub", "alpha", t, t), a = Book("file:///l/a.epub", "Alpha", t, t),
                untitled = Book("file:///l/My%20Book.pdf", null, t, t), z = Book("file:///l/0.epub", "Zeta", t, t);
            var books = new List<BookPresentation> { z, untitled, b, a };

            books.Sort(new BookTitleComparer());
            Assert.Equal(new[] { a, b, untitled, z }, books);
        }

        [Fact]
        public void AccessOrderIsNewestFirstCountingAddingForBooksNeverOpenedOrOpenedInTheFuture()
        {
            var t = new DateTime(2024, 5, 1, 10, 0, 0);
            BookPresentation later = Book("file:///l/d", "d", t.AddHours(1), t.AddDays(-9)),
                opened = Book("file:///l/c", "c", t, t.AddDays(-9)),
                added = Book("file:///l/a", "a", DateTime.MinValue, t),
                future = Book("file:///l/b", "b", DateTime.Now.AddDays(1), t.AddDays(-1));
            var books = new List<BookPresentation> { future, added, opened, later };

            books.Sort(new BookAccessDateComparer());
            // At the same time, the book opened then comes before the one added then.
            Assert.Equal(new[] { later, opened, added, future }, books);
        }

        [Fact]
        public void AFileNameSplitsAtItsLastDotAndANameWithoutOneHasNoExtension()
        {
            Assert.Equal("libro.v2", Functions.nombreSinExt("libro.v2.epub"));
            Assert.Equal(".epub", Functions.Extension("libro.v2.epub"));
            Assert.Equal("LEEME", Functions.nombreSinExt("LEEME"));
            Assert.Equal("", Functions.Extension("LEEME"));
        }
    }
}
