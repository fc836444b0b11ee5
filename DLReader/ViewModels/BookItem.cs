using System;
using Microsoft.Win32;


using DLReader.Presentation.Interfaces;
using DLReader.Presentation.Books;
using System.Drawing;

using DLReader.Logic;

namespace DLReader.ViewModels
{
    /// <summary>
    /// Represents a book at the Library to be used
    /// as a ListItem element.
    /// </summary>
    public class BookItem : IBookThumbnail
    {
        private int paginas;
        private int totalPaginas;
        string caducidad = "";
        string numpaginas = "";

        #region Construction

        /// <summary>
        /// Creates a new BookItem based on the specified
        /// book.
        /// </summary>
        /// <param name="book">
        /// Book to wrap.
        /// </param>
        public BookItem(BookPresentation book)
            : base()
        {
            BookPresentation = book;
            Author = book.ShownAuthor;
            Title = book.ShownTitle;
            Thumbnail = book.Thumbnail;
            LastOpenDate = book.ShownLastOpenDate;

           // Each record is expected to be "title|pages|total", with records separated by
           // newlines. The first record whose first field equals Title wins.
           string a = (string) Registry.GetValue(App.keyName, "libros", "" );
           
           if (a != "")
           {
               string[] todo_libros = a.Split('\n');

               foreach (string res in todo_libros)
               {
                   string[] b = res.Split('|');
                   if (b[0] == Title)
                   {
                       paginas = Convert.ToInt32(b[1]);
                       totalPaginas = Convert.ToInt32(b[2]);

                       numpaginas = b[1] + " de " + b[2];
                       break;
                   }
               }
           }

            // If no record matches, Caducidad stays empty and AdvancedFormat2 is false.
            a = (string) Registry.GetValue(App.keyName, "id_recursos", "" );
            if (a != "")
            {
                string[] todo_libros = a.Split('\n');

                foreach (string res in todo_libros)
                {
                    if (res != "")
                    {
                        string[] b = res.Split('|');
                        // Field 0 must equal Author and field 1 Title, apart from the whitespace
                        // that the shown names are trimmed of.
                        if (b[1].Trim() == Title && b[0].Trim() == Author)
                        {
                            DateTime dateTime = new System.DateTime(1970, 1, 1);
                            dateTime = DateTime.SpecifyKind(dateTime, System.DateTimeKind.Utc);
                            // Field 5 is read as milliseconds since 1 January 1970 UTC, for
                            // example 86400000 gives 2 January 1970. The date is not converted to
                            // local time, and it is formatted in the current culture's short date
                            // style.
                            Caducidad = dateTime.AddMilliseconds(Convert.ToInt64(b[5])).ToShortDateString();

                            break;
                        }
                    }
                }
            }
        }

        #endregion 

        #region Properties

        public string Author { private get; set; }

        public string Title { get; set; }

        /// <summary>
        /// Bitmap to show as the thumbnail.
        /// </summary>
        public Bitmap Thumbnail { private get; set; }

        /// <summary>
        /// Book displayed by this BookItem.
        /// </summary>
        public BookPresentation BookPresentation { get; private set; }

        /// <summary>
        /// Last time this book was opened.
        /// </summary>
        public DateTime LastOpenDate { get; private set; }

        /// <summary>
        /// State of the book.
        /// </summary>
        public BookState State { get { return BookPresentation.BookState; } }

        /// <summary>
        /// Whether the thumbnail of the book should be faded.
        /// </summary>
        public bool FadedThumbnail
        {
            get
            {
                // Every state other than Ok fades the thumbnail.
                return State != BookState.Ok;
            }
        }

        public string NumPaginas { get { return numpaginas; } private set { numpaginas = value; } }

        public string Caducidad { get { return caducidad; } private set { caducidad = value; } }

        public bool AdvancedFormat
        {
            get
            {
                // This is true only when a progress record matched Title.
                if (numpaginas == "")
                    return false;
                else
                    return true;
            }
        }
        public bool AdvancedFormat2
        {
            get
            {
                if (Caducidad == "")
                    return false;
                else
                    return true;
            }
        }

        public double Porcentaje
        {
            get
            {
                // The division is integer, so the percentage is truncated before becoming a
                // double. For example, 37 of 120 pages gives 3700 / 120 = 30, not 30.83.
                if (totalPaginas > 0)
                    return ((paginas * 100) / totalPaginas);
                else
                    return 0;
            }
            set
            {
                // Se mantiene para el binding
            }
        }

        #endregion
    }
}
