/*
 * Wraps a library book for the presentation layer. BookPresentation passes its display properties
 * and its Open, Close and ShowProperties calls to an implementation object. That object is chosen
 * by the runtime type of the book assigned to Book. Assigning Book deactivates the old
 * implementation, builds a cloud, ACSM or local one, moves the previous thumbnail view onto it,
 * activates it and raises PropertiesChanged. Property changes reported by the underlying book are
 * raised again as PropertiesChanged, with the presentation as the argument.
 * CloudBookPresentationImpl has no renderer and opens its book only once activation has succeeded.
 */
namespace DLReader.Presentation.Books
{
    using System;
    using System.IO;
    using System.Threading;

    using DLReader.Logic;
    using DLReader.Presentation.Interfaces;
    using System.Drawing;
    using Dalrifen.BookEngine;

    //------------------------------------------------------------------------

    /// <summary>
    /// Defines how book must be shown in presentation window
    /// </summary>
    public class BookPresentation
    {
        #region Fields 

        /// <summary>
        /// Backing delegate for PropertiesChanged. The event accessors replace it only through
        /// compare-and-swap loops, so concurrent subscribe and unsubscribe calls do not lose each
        /// other's handlers.
        /// </summary>
        private BookChangedHandler propertiesChanged;

        private readonly IApplication application;
        private BookPresentationImpl impl;

        #endregion

        #region Constructor

        /// <summary>
        /// Book is not assigned here, so Impl stays null until the Book setter runs. Until then,
        /// every getter that dereferences Impl throws NullReferenceException.
        /// </summary>
        internal BookPresentation(IApplication application)
        {
            this.application = application;
        }

        #endregion

        #region Event declarations

        /// <summary>
        /// Each accessor takes a snapshot of the field, builds a new combined or reduced delegate,
        /// and tries to swap it in. If another thread changed the field in the meantime, the swap
        /// fails and the loop retries from the newer value.
        /// </summary>
        public event BookChangedHandler PropertiesChanged
		{
            add
			{
                BookChangedHandler handlerOld, handlerCur = this.propertiesChanged;
                do
				{
                    handlerOld = handlerCur;
                    BookChangedHandler handlerNew = (BookChangedHandler)Delegate.Combine(handlerOld, value);
                    // CompareExchange returns the value the field held before the call. The store
                    // happened only if that value equals handlerOld, which is exactly the loop's
                    // exit test.
                    handlerCur = Interlocked.CompareExchange(ref this.propertiesChanged, handlerNew, handlerOld);
                } while (handlerCur != handlerOld);
            }
            remove
            {
                BookChangedHandler handlerOld, handlerCur = this.propertiesChanged;
                do
                {
                    handlerOld = handlerCur;
                    // Removing the last handler makes Delegate.Remove return null, which leaves
                    // the field null, so RaisePropertiesChanged then does nothing.
                    BookChangedHandler handlerNew = (BookChangedHandler)Delegate.Remove(handlerOld, value);
                    handlerCur = Interlocked.CompareExchange(ref this.propertiesChanged, handlerNew, handlerOld);
                } while (handlerCur != handlerOld);
            }
            
        }
        #endregion

        #region Properties 

        /// <summary>
        /// This getter and the ones below forward straight to the current implementation. They
        /// reflect whichever book was assigned last.
        /// </summary>
        public string ShownAuthor
        {
            get { return Impl.ShownAuthor; }
        }

        public string RealAuthor
        {
            get { return Impl.RealAuthor; }
        }

        public string ShownTitle
        {
            get { return this.Impl.ShownTitle; }
        }

        public string RealTitle
        {
            get { return this.Impl.RealTitle; }
        }

        public DateTime RealLastOpenDate
        {
            get { return this.Impl.RealLastOpenDate; }
        }

        public DateTime ShownLastOpenDate
        {
            get { return this.Impl.ShownLastOpenDate; }
        }
        
        public DateTime DateAdded
        {
            get { return this.Impl.DateAdded; }
        }
        
        public Bitmap Thumbnail
        {
            get { return this.Impl.Thumbnail; }
        }
        
        public string Path
        {
            get { return this.Impl.Path; }
        }
        
        public string RealPath
        {
            get { return this.Impl.RealPath; }
        }
        
        /// <summary>
        /// Goes through Book, which returns null when no implementation exists, so this also throws
        /// before the first assignment.
        /// </summary>
        public DLReader.Logic.BookState BookState
        {
            get { return this.Book.State; }
        }

        /// <summary>
        /// True only for a remote-storage book whose metadata parses as valid and reports its
        /// metadata as uploaded. A fresh CloudBookMetadata is built from the description on every
        /// read.
        /// </summary>
        public bool IsCloudBook
        {
            get
            {
                if (this.Book.Description.StorageType == BookStorageType.Remote)
                {
                    CloudBookMetadata info = new CloudBookMetadata();
                    info.Init(this.Book.Description);
                    if (info.IsValid && info.IsMetadataUploaded)
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Requires a cloud book in the RemoteAvailable or RemoteFailed state. Any other state,
        /// including RemoteDownloading, yields false.
        /// </summary>
        public bool IsDownloadable
        {
            get
            {
                return this.IsCloudBook &&
                    (this.BookState == BookState.RemoteAvailable || this.BookState == BookState.RemoteFailed) &&
                    this.BookState != BookState.RemoteDownloading;
            }
        }

        /// <summary>
        /// True only for a remote-storage book whose metadata is valid, has a non-empty BookPath
        /// and reports its media as uploaded. Local books always yield false.
        /// </summary>
        public bool CanRemoveFromComputer
        {
            get
            {
                if (this.Book.Description.StorageType == BookStorageType.Remote)
                {
                    CloudBookMetadata info = new CloudBookMetadata();
                    info.Init(this.Book.Description);
                    if (info.IsValid && !string.IsNullOrEmpty(info.BookPath) && info.IsMediaUploaded)
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Only books with local storage can be deleted from the library; remote ones always return
        /// false.
        /// </summary>
        public bool CanDeleteFromLibrary
        {
            get 
            {
                if (this.Book.Description.StorageType == BookStorageType.Local)
                {
                    return true;
                }
                return false; 
            }
        }

        internal BookBase Book
        {
            get
            {
                return Impl != null ? this.Impl.Book : null;
            }
            set
            {
                // The old thumbnail view is captured before the implementation is replaced, so the
                // new implementation keeps drawing into the same view.
                Interfaces.IBookThumbnail oldView = this.Impl != null ? this.Impl.View : null;
                if (this.Impl != null)
                {
                    this.Impl.Deactivate();
                }

                // Type tests run in this order: CloudBook, then ACSMBook, then a cast to
                // LocalBook. Any other BookBase subtype makes that cast throw
                // InvalidCastException.
                if (value is CloudBook)
                {
                    this.Impl = new CloudBookPresentationImpl((CloudBook)value, application);
                }
                else if (value is ACSMBook)
                {
                    this.Impl = new ACSMBookPresentationImpl((ACSMBook)value, application);
                }
                else
                {
                    this.Impl = new LocalBookPresentationImpl((LocalBook)value, application);
                }
                // Lets change notifications from the new book reach subscribers of this
                // presentation through OnPropertiesChanged.
                this.Impl.Book.PropertiesChanged += new Logic.BookChangedHandler(OnPropertiesChanged);
                if (this.Impl != null)
                {
                    this.Impl.Activate();
                }

                // Assigned after Activate, so the new implementation receives the view only once
                // it is active.
                this.Impl.View = oldView;
                // Every forwarded property may now differ, so listeners are told once after the
                // switch.
                RaisePropertiesChanged();
            }
        }
        #endregion

        #region Public

        public void Open()
        {
            this.Impl.Open();
        }

        public void ShowProperties()
        {
            this.Impl.ShowProperties();
        }

        internal void Close()
        {
            this.Impl.Close();
        }
        #endregion

        #region Private

        /// <summary>
        /// Invokes subscribers with this presentation as the argument; nothing happens when there
        /// are none.
        /// </summary>
        void RaisePropertiesChanged()
        {
	        if (propertiesChanged != null)
            {
                this.propertiesChanged(this);
            }
        }

        /// <summary>
        /// Adapts the book-level event signature to the presentation-level one by dropping the book
        /// argument.
        /// </summary>
        void OnPropertiesChanged(BookBase book)
        {
            RaisePropertiesChanged();
        }

        /// <summary>
        /// The getter throws while Impl is null, whereas the setter silently ignores the assignment
        /// in that case.
        /// </summary>
        internal Interfaces.IBookThumbnail View
        {
            get { return this.Impl.View; }
            set
            {
                if (this.Impl != null)
                {
                    this.Impl.View = value;
                }
            }
        }

        internal BookRendererPresentation Renderer
        {
            // Null when no book has been assigned, and also for cloud books, whose implementation
            // has no renderer.
            get { return this.Impl == null ? null : this.Impl.Renderer; }
        }

        internal BookPresentationImpl Impl
        {
            get { return this.impl; }
            private set { this.impl = value; }
        }
        #endregion
    }

    /// <summary>
    /// Presentation for remote books. It has no renderer and no load or subscription handling, and
    /// it opens the book only on an activated device.
    /// </summary>
    class CloudBookPresentationImpl : BookPresentationImpl
    {
        readonly CloudBook cloudBook;
        readonly IApplication application;

        internal CloudBookPresentationImpl(CloudBook cloudBook, IApplication application)
            : base(cloudBook, application)
        {
            this.cloudBook = cloudBook;
            this.application = application;
        }

        internal override BookRendererPresentation Renderer
        {
            get { return null; }
        }

        internal override void Open()
        {
            this.ActivateAndOpen();
        }

        internal override void Close()
        {
            this.cloudBook.Close();
        }

        #region Overloaded
        /// <summary>
        /// Left empty: cloud books get no follow-up after loading and no extra event subscriptions.
        /// </summary>
        protected override void OnLoad(BookBase book, BookLoadState state)
        {
        }

        protected override void Subscribe (BookBase book)
        {
        }

        protected override void Unsubscribe (BookBase book)
        {
        }

        // logic error report
        protected override void OnBookError (BookBase book, Logic.BookError error)
        {
            // Shows the code of the book's current error with the recoverable flag set to false.
            application.View.Dialogs.EngineErrorDialog(
                EngineDialogTitles.BookError, 
                book.Error.Code, 
                false
            );
        }
        #endregion Overloaded

        #region Private

        /// <summary>
        /// Tries activation once if the device is not activated, then opens only if activation now
        /// holds. Otherwise it returns without opening and without any message.
        /// </summary>
        private void ActivateAndOpen()
        {
            if (!this.application.Activation.IsActivated)
            {
                this.application.Activation.TryActivate();
            }

            if (application.Activation.IsActivated)
            {
                this.OpenBook();
            }
        } 

        #endregion
    }

}
