/*
 * Adapts the reader presenter to WPF bindings. Values written through the view's setters (page,
 * page count, cursor kind, direction, fit, font size) are forwarded into the toolbar view models
 * or announced as property changes. Mouse and scroll input flows the other way, from bound
 * commands into presenter calls. The drawing surface is created lazily over this object, and each
 * NotifySurfaceUpdate makes bindings re-read Bitmap, which copies the surface into a fresh image.
 * The toolbar and context menu view models are assigned after construction and must be set before
 * any member that forwards to them is used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using DLReader.Presentation;
using DLReader.Presentation.Interfaces;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DLReader.Views;
using Dalrifen.BookEngine;
using DLReader.Extensions;
using ISurface = Dalrifen.BookEngine.ISurface;
using CursorType = Dalrifen.BookEngine.CursorType;

namespace DLReader.ViewModels
{
    internal sealed class BookReaderViewModel : IBookReaderView, INotifyPropertyChanged
    {
        public const double ScrollLineChange = 0.1; //How much should arrow up/down change scroll



        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Created on first read of Surface with this object passed in; UpdateSize and Bitmap cast
        /// it back to the concrete Surface type.
        /// </summary>
        private ISurface surface;
        /// <summary>
        /// One instance, exposed as both Scroll and ScrollBarViewModel and handed to the bottom
        /// toolbar when that is assigned, so all of them read and write the same scroll object.
        /// </summary>
        private ScrollBarViewModel scrollBarViewModel;
        private BookReaderPresenter presenter;

        private RelayCommand setScrollCommand;
        private RelayCommand mouseMoveCommand;
        private RelayCommand mouseDownCommand;
        private RelayCommand mouseUpCommand;
        private RelayCommand nextLineCommand;
        private RelayCommand previousLineCommand;

        /// <summary>
        /// Hold the 96 base scaled by the latest factors from UpdateActualDpi; the constructor
        /// passes factors of 1, so both start at 96.
        /// </summary>
        private double dpiX;
        private double dpiY;

        private BookReaderBottomToolbarViewModel bottomToolbarViewModel;
        private PageProgressionDirection pageProgressionDirection;
        private System.Windows.Input.Cursor cursor;

        public BookReaderViewModel(BookReaderPresenter presenter)
        {
            this.presenter = presenter;
            scrollBarViewModel = new ScrollBarViewModel();
            UpdateActualDpi(1, 1);
        }


        #region PropertySetters
        public bool IsPdf
        {
            get { return presenter.IsPdf; }
        }

        public bool IsEpub
        {
            get { return presenter.IsEpub; }
        }

        public BookReaderPresenter Presenter
        {
            get { return presenter; }
        }

        public ISurface Surface
        {
            // The surface exists only after something reads this property; UpdateSize and Bitmap
            // go through this getter, so they create it if needed.
            get { return surface ?? (surface = new Surface(this)); }
        }

        public IScrollable Scroll
        {
            get { return scrollBarViewModel; }
        }

        public ScrollBarViewModel ScrollBarViewModel
        {
            get { return scrollBarViewModel; }
        }


        public int PageCount
        {
            private get { return BottomToolbarViewModel.CurrentPage; }
            set { BottomToolbarViewModel.TotalPages = value; }
        }

        public int Page
        {
            get { return BottomToolbarViewModel.CurrentPage; }
            // The value is shifted by one before it reaches the toolbar, so 0 shows as 1 and 4
            // shows as 5. BottomToolbarViewModel must already be assigned.
            set { BottomToolbarViewModel.CurrentPage = value + 1; }
        }

        public FitTypes Fit
        {
            // Written into the side toolbar's rendering settings panel, so SideToolbarViewModel
            // must be assigned before a fit or font size is set.
            set { SideToolbarViewModel.RenderingSettings.Fit = value; }
        }

        public double BookFontSize
        {
            set { SideToolbarViewModel.RenderingSettings.BookFontSize = value; }
        }

        /// <summary>
        /// Auto, NoCursor and Default all map to the arrow, and both text kinds map to the I-beam.
        /// </summary>
        private static readonly Dictionary<CursorType, System.Windows.Input.Cursor> cursorDict =
            new Dictionary<CursorType, System.Windows.Input.Cursor>
            {
                {CursorType.Pointer, System.Windows.Input.Cursors.Hand},
                {CursorType.Auto, System.Windows.Input.Cursors.Arrow},
                {CursorType.NoCursor, System.Windows.Input.Cursors.Arrow},
                {CursorType.Default, System.Windows.Input.Cursors.Arrow},
                {CursorType.Text, System.Windows.Input.Cursors.IBeam},
                {CursorType.VerticalText, System.Windows.Input.Cursors.IBeam}
            };

        public CursorType CursorType
        {
            set
            {
                System.Windows.Input.Cursor c;
                // TryGetValue keeps an unmapped kind from throwing KeyNotFoundException.
                Cursor = cursorDict.TryGetValue(value, out c)
                    ? c
                    : cursorDict[CursorType.Default]; //Default to arrow cursor

                // The Cursor setter is private and raises nothing, so the notification is raised
                // here after every assignment, even when the cursor is unchanged.
                RaisePropertyChanged("Cursor");
            }
        }
        #endregion

        public void NotifySurfaceUpdate()
        {
            // A change for Bitmap makes bindings call its getter again, which re-encodes the
            // current surface contents into a new image.
            RaisePropertyChanged("Bitmap");
        }

        public System.Windows.Input.Cursor Cursor
        {
            get { return cursor; }
            private set { cursor = value; }
        }

        public PageProgressionDirection PageProgressionDirection
        {
            get { return pageProgressionDirection; }
            set 
            {
                pageProgressionDirection = value;
                // The toolbar receives the same direction so both stay in step;
                // BottomToolbarViewModel must already be assigned.
                BottomToolbarViewModel.PageProgressionDirection = value;
                RaisePropertyChanged("PageProgressionDirection");
            }
        }


        #region Commands
        //Scroll command
        public ICommand SetScrollCommand
        {
            // Built on first read and then cached. The parameter must be a boxed double holding
            // the new scroll position, or the unboxing cast throws.
            [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
            get { return setScrollCommand ?? (setScrollCommand = new RelayCommand(position => presenter.ScrollChanged((double)position))); }
        }

        //MouseMove command
        public ICommand MoveMouseCommand
        {
            [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
            get
            {
                return mouseMoveCommand ?? (mouseMoveCommand = new RelayCommand(args =>
                {
                    var arguments = ((MouseEventArguments)args); //args will always be MouseEventsArguments
                    // The int casts truncate to whole pixels, so 12.8 becomes 12. The drag flag is
                    // true only when Modifiers equals LeftButtonPressed exactly.
                    presenter.OnMouseMove((int)arguments.Position.X, (int)arguments.Position.Y,
                                          arguments.Modifiers == MouseEventModifiers.LeftButtonPressed);
                }));
            }
        }

        public ICommand MouseDownCommand
        {
            [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
            get
            {
                return mouseDownCommand ?? (mouseDownCommand = new RelayCommand(args =>
                {
                    var arguments = ((MouseEventArguments)args);
                    // Only a left or a right press is acted on; any other Modifiers value leaves
                    // the command doing nothing.
                    if (arguments.Modifiers == MouseEventModifiers.LeftButtonPressed)
                    {
                        presenter.OnMouseDown((int)arguments.Position.X, (int)arguments.Position.Y);
                    }
                    else if (arguments.Modifiers == MouseEventModifiers.RightButtonPressed)
                    {
                        // On a right press, the selection and the highlight under the pointer are
                        // stored on the context menu so its commands can decide whether to enable.
                        // The menu opens only if at least one of them is found.
                        // ContextMenuViewModel must be assigned first.
                        var selection = presenter.GetSelectionAt((int)arguments.Position.X, (int)arguments.Position.Y);
                        var bookmark = presenter.GetHighlightAt((int)arguments.Position.X, (int)arguments.Position.Y);

                        ContextMenuViewModel.Selection = selection;
                        ContextMenuViewModel.Highlight = bookmark;
                        ContextMenuViewModel.IsOpen = selection != null || bookmark != null;
                    }
                }));
            }
        }

        public ICommand MouseUpCommand
        {
            [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
            get
            {
                return mouseUpCommand ?? (mouseUpCommand = new RelayCommand(args =>
                {
                    var arguments = ((MouseEventArguments)args);
                    // The release is forwarded whatever the button state.
                    presenter.OnMouseUp((int)arguments.Position.X, (int)arguments.Position.Y);
                }));
            }
        }

        public ICommand NextLineCommand
        {
            // Steps from the scroll bar's current value by ScrollLineChange, so 0.50 becomes 0.60.
            // The value passed on is not clamped here.
            [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
            get { return nextLineCommand ?? (nextLineCommand = new RelayCommand(a => presenter.ScrollChanged(ScrollBarViewModel.Value + ScrollLineChange))); }
        }

        public ICommand PreviousLineCommand
        {
            // Same step in the other direction. Because nothing here clamps it, 0.05 becomes -0.05
            // before it is passed on.
            [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
            get { return previousLineCommand ?? (previousLineCommand = new RelayCommand(a => presenter.ScrollChanged(ScrollBarViewModel.Value - ScrollLineChange))); }
        }

        #endregion

        public BookToolbarViewModel ToolbarViewModel { get; set; }

        public BookSideToolbarViewModel SideToolbarViewModel { get; set; }

        public BookReaderBottomToolbarViewModel BottomToolbarViewModel
        {
            get { return bottomToolbarViewModel; }
            // Assigning the toolbar also gives it this view model's scroll bar instance, so both
            // share one scroll object. Assigning null throws on the next line.
            set { bottomToolbarViewModel = value;
                //Scroll binding
                bottomToolbarViewModel.ScrollViewModel = scrollBarViewModel;
            }
        }
        //For Highlights (In context menu)
        public ContextMenuViewModel ContextMenuViewModel { get; set; }

        public void UpdateSize(Size size)
        {
            // The presenter is notified only when the surface's UpdateSize returns true; a false
            // result ends the call here.
            if (((Surface)Surface).UpdateSize(size))
            {
                presenter.UpdateSize();
            }
        }

        public void UpdateActualDpi(double xFactor, double yFactor)
        {
            // A factor of 1.5 gives 96 * 1.5 = 144 for that axis.
            this.ActualDpiX = this.BaseDpiX * xFactor;
            this.ActualDpiY = this.BaseDpiY * yFactor;
        }


        public ImageSource Bitmap
        {
            get
            {
                ImageSource bmp = null;
                // The surface bitmap is encoded to BMP in memory and decoded again into a separate
                // frame. OnLoad reads the whole stream before the using block disposes it, and
                // IgnoreImageCache keeps each call from reusing an earlier decode.
                using (var ms = new MemoryStream())
                {
                    BitmapEncoder encoder = new BmpBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(((Surface)Surface).Bitmap));
                    encoder.Save(ms);

                    ms.Seek(0, SeekOrigin.Begin);
                    bmp =
                        BitmapFrame.Create(ms, BitmapCreateOptions.IgnoreImageCache,
                                           BitmapCacheOption.OnLoad);
                }
                return bmp;
            }
        }

        public Double ActualDpiX
        {
            get { return dpiX; }
            private set
            {
                dpiX = value;
            }
        }

        public Double ActualDpiY
        {
            get { return dpiY; }
            private set
            {
                dpiY = value;
            }
        }

        public Double BaseDpiX
        {
            // Fixed at 96, the WPF logical DPI, for both axes.
            get { return 96; }
        }

        public Double BaseDpiY
        {
            get { return 96; }
        }
        #region Utility methods
        private void RaisePropertyChanged(string propertyName)
        {
            // Raised only when a handler is attached. The name must match the bound property's
            // name exactly.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
