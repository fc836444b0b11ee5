/*
 * Shows the current book's bookmarks and annotations as a list, rebuilding the item view models
 * from the book's annotation XML each time the book reports an annotation change. Init must be
 * called after construction: it subscribes to the book and list events and does the first fill and
 * sizing. Dispose removes the annotation-change handler and stops the timer. A single selection
 * activates its annotation, hovering activates one temporarily, and double clicks start title
 * renaming or note editing. At most one item is title-editable, tracked through
 * CurrentEditableItem, and it stays editable across rebuilds when its bookmark object is still
 * present.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using READER.Model;
using READER.Model.Utils;
using READER.Model.VO;
using READER.View.Automation;
using READER.ViewModel;

namespace READER.View.Utils
{
    public partial class BookmarkList : UserControl, IDisposable
    {
        /// <summary>
        /// Subtracted from the scroll viewer width in UpdateUI to get each item's content width;
        /// SCROLLBAR_MARGIN is also subtracted when the vertical scroll bar is shown.
        /// </summary>
        private static readonly int CONTENTCONTAINER_MARGIN = 30;
        private static readonly int SCROLLBAR_MARGIN = 16;

        /// <summary>
        /// Bound as the list's ItemsSource and cleared and refilled in place by UpdateBookmarkList,
        /// so the same instance stays bound.
        /// </summary>
        private ObservableCollection<BookmarkItemViewModel> _bookmarkItemList = new ObservableCollection<BookmarkItemViewModel>();

        /// <summary>
        /// Written only through CurrentEditableItem, so the PropertyChanged subscription always
        /// follows the stored item.
        /// </summary>
        private BookmarkItemViewModel _currentEditableItem;
        /// <summary>
        /// Read once from the singleton at construction; CurrentBook and Dispose both go through
        /// it.
        /// </summary>
        private ReaderDataProxy _readerDataProxy = MainDataProxy.Instance.MainReaderDataProxy;
        /// <summary>
        /// Used as a one-shot delay: the tick handler stops it before acting.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _timer = new System.Windows.Threading.DispatcherTimer();

        /// <summary>
        /// Captured on a title double click and renamed when the timer ticks.
        /// </summary>
        private BookmarkItemViewModel _itemToEdit;

        public BookmarkList()
        {
            this.InitializeComponent();

            // 100 ms between the last title double click and the rename.
            _timer.Interval = new TimeSpan(0, 0, 0, 0, 100);
            _timer.Tick += Timer_OnTick;
        }

        public void Init()
        { 
            CurrentBook.AnnotationChanged += CurrentBook_OnAnnotationChanged;

            // The fill has to come before UpdateUI, which does nothing while the collection is
            // empty.
            UpdateBookmarkList();

            list.SizeChanged += List_OnSizeChanged;
            list.VerticalScrollVisibleChanged += List_OnVerticalScrollVisibleChanged;
            list.SelectionChanged += List_OnSelectionChanged;

            UpdateUI();
        }

        public void Dispose()
        {
            _readerDataProxy.ReaderVO.CurrentBook.AnnotationChanged -= CurrentBook_OnAnnotationChanged;
            _timer.Stop();
            _timer.Tick -= Timer_OnTick;
        }

        /// <summary>
        /// Switches the previously editable item back to read-only before making item editable, so
        /// only one title is in edit mode.
        /// </summary>
        public void RenameBookmark(BookmarkItemViewModel item)
        {
            if(CurrentEditableItem == item)
            {
               //Do nothing
               //When in editing mode, 2nd click on title will also trigger this method (as a MouseDoubleClick)
            }
            else
            {
                if(CurrentEditableItem != null)
                {
                    // If the view model raises PropertyChanged for this, the handler also clears
                    // CurrentEditableItem; the next line sets the new item either way.
                    CurrentEditableItem.TitleEditable = false;
                }
                item.TitleEditable = true;
                CurrentEditableItem = item;
            }

        }
        
        private void Timer_OnTick(object sender, EventArgs e)
        {
            // Stopping first makes each Start produce a single tick.
            _timer.Stop();

            RenameBookmark(_itemToEdit);
        }
        
        /// <summary>
        /// Every item shares the control's focus state; it is not tracked per item.
        /// </summary>
        private void This_OnGotFocus(object sender, RoutedEventArgs e)
        {
            foreach (BookmarkItemViewModel i in this._bookmarkItemList)
            {
                i.IsFocused = true;
            }
        }
        
        /// <summary>
        /// Leaving the control commits a pending title edit: IsApplyTitleText is set before
        /// TitleEditable is cleared, then every item is marked unfocused.
        /// </summary>
        private void This_OnLostFocus(object sender, RoutedEventArgs e)
        {
            if (CurrentEditableItem != null)
            {
                CurrentEditableItem.IsApplyTitleText = true;
                CurrentEditableItem.TitleEditable = false;
            }

            foreach (BookmarkItemViewModel i in this._bookmarkItemList)
            {
                i.IsFocused = false;
            }
        }

        private void TitleTextBlock_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Takes the first selected item, not the clicked element's DataContext, and needs at
            // least one selected item.
            _itemToEdit = this.SelectedItems[0] as BookmarkItemViewModel;

            // Use a timer to distinguish single click / double click
            _timer.Stop();
            // Restarting means a rapid series of double clicks leads to one rename, 100 ms after
            // the last.
            _timer.Start();
        }

        private void BookmarkText_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            BookmarkItemViewModel item = this.SelectedItems[0] as BookmarkItemViewModel;
            EditAnnotationNote(item);
        }
        /// <summary>
        /// Only annotations have notes; null items and other bookmark kinds are ignored.
        /// IsNoteEditing is set before Activate.
        /// </summary>
        public void EditAnnotationNote(BookmarkItemViewModel item)
        {
            if (item != null && item.Bookmark != null && item.Bookmark is AnnotationVO)
            {
                AnnotationVO annotation = item.Bookmark as AnnotationVO;

                annotation.IsNoteEditing = true;
                annotation.Activate();
            }
        }

        /// <summary>
        /// An annotation item is activated on its own, with no other annotation touched here;
        /// anything else, including null, deactivates every annotation in the list.
        /// </summary>
        private void ActivateAnnotation(BookmarkItemViewModel item)
        {
            if (item != null && item.Bookmark != null && item.Bookmark is AnnotationVO)
            {
                AnnotationVO annotation = item.Bookmark as AnnotationVO;
                annotation.Activate();
            }
            else
            {
                foreach (var i in _bookmarkItemList)
                {
                    if (i != null && i.Bookmark != null && i.Bookmark is AnnotationVO)
                    {
                        AnnotationVO annotation = i.Bookmark as AnnotationVO;
                        annotation.DeActivate();
                    }
                }
            }
        }

        private void CurrentBook_OnAnnotationChanged(object sender, EventArgs e)
        {
            this.UpdateBookmarkList();
            this.UpdateUI();
        }

        /// <summary>
        /// Forgets the tracked item once its edit mode is turned off; other property changes are
        /// ignored.
        /// </summary>
        private void CurrentEditableItem_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "TitleEditable")
            {
                // Exit editing mode
                if (CurrentEditableItem.TitleEditable == false)
                {
                    CurrentEditableItem = null;
                }
            }
        }

        private void List_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.UpdateUI();
        }

        private void List_OnVerticalScrollVisibleChanged(object sender, EventArgs e)
        {
            this.UpdateUI();
        }

        /// <summary>
        /// Mirrors the selection into each view model's IsSelected first; then exactly one selected
        /// item activates its annotation, while zero or several deactivate all annotations, e.g.
        /// adding a second item with Ctrl.
        /// </summary>
        private void List_OnSelectionChanged(object sender,SelectionChangedEventArgs e)
        {
            foreach (BookmarkItemViewModel item in e.RemovedItems)
            {
                item.IsSelected = false;
            }
            foreach (BookmarkItemViewModel item in e.AddedItems)
            {
                item.IsSelected = true;
            }

            if (this.SelectedItems != null && this.SelectedItems.Count == 1)
            {
                BookmarkItemViewModel item = this.SelectedItems[0] as BookmarkItemViewModel;
                this.ActivateAnnotation(item);
            }
            else
            {
                ActivateAnnotation(null);
            }
        }

        /// <summary>
        /// Hovering gives an annotation a temporary activation, which MouseLeave undoes;
        /// non-annotation items are ignored.
        /// </summary>
        private void BookmarkRender_MouseEnter(Object sender, MouseEventArgs e)
        {
            FrameworkElement renderElement = sender as FrameworkElement;
            if (renderElement != null)
            {
                BookmarkItemViewModel item = renderElement.DataContext as BookmarkItemViewModel;
                if (item != null && item.Bookmark != null && item.Bookmark is AnnotationVO)
                {
                    AnnotationVO annotation = item.Bookmark as AnnotationVO;
                    annotation.TmpActivate();
                }
            }
        }

        private void BookmarkRender_MouseLeave(Object sender, MouseEventArgs e)
        {
            FrameworkElement renderElement = sender as FrameworkElement;
            if (renderElement != null)
            {
                BookmarkItemViewModel item = renderElement.DataContext as BookmarkItemViewModel;
                if (item != null && item.Bookmark != null && item.Bookmark is AnnotationVO)
                {
                    AnnotationVO annotation = item.Bookmark as AnnotationVO;
                    annotation.TmpDeactivate();
                }
            }
        }

        /// <summary>
        /// Rebuilds the view models from the book's annotation XML, skipping items whose IsVaild is
        /// false. The edited bookmark is remembered before the clear, and its new view model is put
        /// back into edit mode; if it is gone or invalid, editing ends.
        /// </summary>
        private void UpdateBookmarkList()
        {
            Boolean found = false;
            BookmarkItemViewModel item;
            BookmarkVOBase currentItem = null;

            if (CurrentEditableItem != null)
            {
                currentItem = CurrentEditableItem.Bookmark;
            }

            this._bookmarkItemList.Clear();

            AnnotationXmlDocument annotationXML = this.CurrentBook.AnnotationXML;

            foreach(BookmarkVOBase vo in annotationXML.ItemList)
            {
                if (vo.IsVaild)
                {
                    item = new BookmarkItemViewModel(vo);
                    // Compared with ==, so the same bookmark object must come back from ItemList
                    // for edit mode to carry over.
                    if(currentItem == vo)
                    {
                        item.TitleEditable = true;
                        CurrentEditableItem = item;
                        found = true;
                    }
                    this._bookmarkItemList.Add(item);
                }
            }

            this.list.ItemsSource = this._bookmarkItemList;

            // The old edited bookmark no longer appears among the valid items, so edit mode is
            // dropped.
            if(!found)
            {
                CurrentEditableItem = null;
            }
        }

        /// <summary>
        /// Sets every item's content width from the scroll viewer width, e.g. 300 with the scroll
        /// bar shown gives 300 - 30 - 16 = 254, or 270 without it. Widths below the margins clamp
        /// to 0.
        /// </summary>
        private void UpdateUI()
        {
            if (this._bookmarkItemList.Count == 0)
            {
                //no content
            }
            else
            {
                // Before the template provides a scroll viewer nothing is sized; a later
                // SizeChanged or scroll-visibility change runs this again.
                if (this.list.ScrollViewer == null)
                {
                    return;
                }
                else
                {
                    GridLength width;
                    if(this.list.IsVerticalScrollVisible)
                    {
                        width = new GridLength(Math.Max(0, this.list.ScrollViewerWidth - CONTENTCONTAINER_MARGIN - SCROLLBAR_MARGIN));
                    }
                    else
                    {
                        width = new GridLength(Math.Max(0, this.list.ScrollViewerWidth - CONTENTCONTAINER_MARGIN));
                    }

                    foreach (BookmarkItemViewModel item in this._bookmarkItemList)
                    {
                        item.ContentContainerWidth = width;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the ListView's own live selection list.
        /// </summary>
        public System.Collections.IList SelectedItems{
            get
            {
                return this.list.SelectedItems;
            }
        }
        private BookRecordVO CurrentBook
        {
            get
            {
                return this._readerDataProxy.ReaderVO.CurrentBook;
            }
        }
        /// <summary>
        /// The setter moves the PropertyChanged subscription from the old item to the new one;
        /// assigning the current value returns early so the handler is never attached twice.
        /// </summary>
        private BookmarkItemViewModel CurrentEditableItem
        {
            get
            {
                return this._currentEditableItem;
            }
            set
            {
                if(this._currentEditableItem == value)
                {
                    return;
                }

                if(this._currentEditableItem != null)
                {
                    this._currentEditableItem.PropertyChanged -= this.CurrentEditableItem_OnPropertyChanged;
                }

                this._currentEditableItem = value;

                if (this._currentEditableItem != null)
                {
                    this._currentEditableItem.PropertyChanged += this.CurrentEditableItem_OnPropertyChanged;
                }
            }
        }
       
    }
}
