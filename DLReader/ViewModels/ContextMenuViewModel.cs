/*
 * Backs the reading view's right-click menu. The reader view model stores the selection and the
 * highlight found under the pointer in Selection and Highlight and then sets IsOpen. The commands
 * here enable themselves from those two values and call the bookmark list presenter to add, edit
 * or delete highlights. The color command goes through the reader presenter and a color picker
 * dialog instead.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Input;
using Dalrifen.BookEngine;
using DLReader.Presentation;
using DLReader.Presentation.Interfaces;
using DLReader.Views;

namespace DLReader.ViewModels
{
    internal sealed class ContextMenuViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private BookmarkListPresenter presenter;
        private readonly BookReaderPresenter readerPresenter;
        private readonly IDialogs dialogs;

        private RelayCommand addHighlightCommand;
        private RelayCommand deleteHighlightCommand;
        private RelayCommand editHighlightCommand;
        private RelayCommand changeHighlightColorCommand;

        /// <summary>
        /// Changed through IsOpen, which raises a notification on every write so a bound menu can
        /// open or close.
        /// </summary>
        private bool isOpen;

        public ContextMenuViewModel(BookmarkListPresenter presenter, BookReaderPresenter readerPresenter, IDialogs dialogs)
        {
            this.presenter = presenter;
            this.readerPresenter = readerPresenter;
            this.dialogs = dialogs;
        }

        public bool IsOpen
        {
            get { return isOpen; }
            set { isOpen = value; RaisePropertyChanged("IsOpen"); }
        }

        #region Commands
        public ICommand AddHighlightCommand
        {
            [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
            get
            {
                // Enabled only when a selection was found under the pointer. The presenter call
                // takes no argument, so the stored selection only gates the command here.
                return addHighlightCommand ?? (addHighlightCommand = new RelayCommand(a => presenter.AddHighlight(), a => Selection != null));
            }
        }

        public ICommand EditHighlightCommand
        {
            [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
            get
            {
                // Edit and delete act on the highlight found under the pointer and are disabled
                // when none was found.
                return editHighlightCommand ?? (editHighlightCommand = new RelayCommand(a => presenter.EditBookmark(Highlight), a => Highlight != null));
            }
        }

        public ICommand DeleteHighlightCommand
        {
            [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
            get
            {
                return deleteHighlightCommand ?? (deleteHighlightCommand = new RelayCommand(a => presenter.DeleteBookmark(Highlight), a => Highlight != null));
            }
        }

        public ICommand ChangeHighlightColorCommand
        {
            [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
            get
            {
                // No can-execute predicate is passed, so nothing here ties this command to a
                // highlight being found.
                return changeHighlightColorCommand ?? (changeHighlightColorCommand = new RelayCommand(a =>
                {
                    // The current color seeds the dialog, and the dialog's result is written back
                    // as returned. Color here is System.Drawing.Color.
                    Color c = readerPresenter.BookmarkHighlightColor;
                    readerPresenter.BookmarkHighlightColor = dialogs.ColorPickerDialog(c);
                }));
            }
        }
        #endregion
        
        /// <summary>
        /// Set from outside before IsOpen is set. Neither property raises change notifications.
        /// </summary>
        internal Selection Selection { get; set; }
        internal BookmarkPresentation Highlight { get; set; }

        #region Utility methods
        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
