/*
 * Hosts the reader's side panels. It builds the contents, bookmarks, search and rendering-settings
 * panels once, files them under string keys, and lets the SetFilter command pick the panel shown
 * through SelectedControl. The bookmark list and the rendering settings are each filed under two
 * keys, so switching between a pair keeps the same panel and, for the bookmark pair, changes only
 * the list's filter. The presenters passed in are attached to the panels at construction, and the
 * reader presenter also answers IsPdf and IsEpub.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DLReader.Logic;
using Dalrifen.BookEngine;
using DLReader.Presentation;
using DLReader.Presentation.Interfaces;
using DLReader.Views;

namespace DLReader.ViewModels
{
    internal sealed class BookSideToolbarViewModel : INotifyPropertyChanged
    {
        private readonly TOCTree tocTree;
        private readonly BookmarkList bookmarkList;
        private readonly SearchPanel searchPanel;
        private readonly BookReaderPresenter readerPresenter;

        /// <summary>
        /// Six keys for four panels: Bookmarks and Notes both map to the bookmark list, and
        /// PdfSettings and EpubSettings both map to the rendering settings. Add throws on a
        /// duplicate key.
        /// </summary>
        private readonly Dictionary<String, UserControl> controls = new Dictionary<string, UserControl>();

        private RelayCommand setFilterCommand;
        private readonly RenderingSettings renderingSettings;
        private UserControl selectedControl;

        public event PropertyChangedEventHandler PropertyChanged;

        public BookSideToolbarViewModel(SearchPresenter searchPresenter, BookmarkListPresenter bookmarkPresenter, BookReaderPresenter readerPresenter)
        {
            // Each panel is built once here, and later selections reuse these instances.
            tocTree = new TOCTree();
            bookmarkList = new BookmarkList {Presenter = bookmarkPresenter};
            searchPanel = new SearchPanel {Presenter = searchPresenter};
            renderingSettings = new RenderingSettings { BookReaderPresenter = readerPresenter };
            this.readerPresenter = readerPresenter;

            //Register views in dict
            controls.Add("Toc", tocTree);
            controls.Add("Bookmarks", bookmarkList);
            controls.Add("Notes", bookmarkList);
            controls.Add("Search", searchPanel);
            controls.Add("PdfSettings", renderingSettings);
            controls.Add("EpubSettings", renderingSettings);
        }


        #region Commands
        public ICommand SetFilter
        {
            [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
            get
            {
                // The parameter must be a string key from the table. A non-string fails the cast,
                // and an unknown key makes the indexer throw KeyNotFoundException before the
                // filter is touched.
                return setFilterCommand ?? (setFilterCommand = new RelayCommand(filterType =>
                {
                    // The parameter is the key of the panel to show (the side toolbar's button).
                    SelectedControl = controls[(string)filterType];
                    // Only the exact string "Bookmarks" selects bookmarks; any other key shows
                    // highlights.
                    if ("Bookmarks".Equals(filterType))
                    {
                        // The filter casts every item to BookmarkPresentation, so the list must
                        // hold only that type.
                        bookmarkList.Filter = obj => ((BookmarkPresentation) obj).IsBookmark;
                        bookmarkList.ItemsType = BookmarkType.Bookmark;
                    }
                    else
                    {
                        // This branch also runs for the Toc, Search and settings keys, so the
                        // bookmark list is left filtered to highlights while another panel is
                        // shown.
                        bookmarkList.Filter = obj => ((BookmarkPresentation) obj).IsHighlight;
                        bookmarkList.ItemsType = BookmarkType.Highlight;
                    }
                }));
            }
        }

        
        #endregion

        #region Prop setters

        public bool IsPdf
        {
            get { return readerPresenter.IsPdf; }
        }

        public bool IsEpub
        {
            get { return readerPresenter.IsEpub; }
        }

        internal BookToolbarViewModel BookToolbar
        {
            // Write-only pass-through to the bookmark list; nothing is kept here.
            set { bookmarkList.BookToolbar = value; }
        }
        #endregion

        public ITOCView TOCView
        {
            get { return tocTree; }
        }

        public IBookmarkListView BookmarkListView
        {
            get { return bookmarkList; }
        }

        public SearchPanel SearchView
        {
            get { return searchPanel; }
        }

        public RenderingSettings RenderingSettings
        {
            get { return renderingSettings; }
        }

        /// <summary>
        /// The panel chosen through SetFilter, hosted beside the side toolbar's buttons.
        /// </summary>
        public UserControl SelectedControl
        {
            get { return selectedControl; }
            // Raises the change on every assignment, including when the same panel is chosen
            // again.
            private set
            {
                selectedControl = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("SelectedControl"));
            }
        }
    }
}
