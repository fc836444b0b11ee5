using System.Windows.Input;
using System.ComponentModel;
using DLReader.Presentation;
using DLReader.Presentation.Interfaces;
using Dalrifen.BookEngine;

using DLReader.Localization;

namespace DLReader.ViewModels
{
	/// <summary>
	/// View model for the reader's bottom toolbar. It exposes page counts, account and activation
	/// state, and the page direction, raising PropertyChanged from each setter so bindings refresh.
	/// Its commands are created on first access and then reused. Page commands move the scroll
	/// position by one LargeChange through the reader presenter. The settings and about commands
	/// open dialogs through the injected IDialogs.
	/// </summary>
	internal sealed class BookReaderBottomToolbarViewModel : INotifyPropertyChanged
	{
		private readonly BookReaderPresenter readerPresenter;
		private readonly IDialogs dialogs;

		private int totalPages;
		private int currentPage;

		private RelayCommand nextPageCommand;
		private RelayCommand previousPageCommand;
		private RelayCommand showSettingsCommand;
		private RelayCommand showAboutDialogCommand;
		private RelayCommand changeScrollCommand;

		private string accountUserName;
		private bool isActivated = false;

	    private PageProgressionDirection pageProgressionDirection;

		public BookReaderBottomToolbarViewModel(BookReaderPresenter readerPresenter, IDialogs dialogs)
		{
			this.readerPresenter = readerPresenter;
			this.dialogs = dialogs;
		}

		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Must be assigned before NextPageCommand or PreviousPageCommand runs, because both read
		/// Value and LargeChange from it.
		/// </summary>
		public ScrollBarViewModel ScrollViewModel
		{
			private get;
			set;
		}

		public int TotalPages
		{
			get
			{
				return totalPages;
			}

			// TotalPagesText is rebuilt here, with the count placed into the localized
			// "page_separator" format. Notifications are raised for both properties.
			set
			{
				totalPages = value;
				TotalPagesText = string.Format(Localizer.GetTranslation("page_separator"), totalPages);
				RaisePropertyChanged("TotalPages");
				RaisePropertyChanged("TotalPagesText");
			}
		}

		/// <summary>
		/// Set only by the TotalPages setter, so it is null until TotalPages is first assigned.
		/// </summary>
		public string TotalPagesText
		{
			get;
			private set;
		}
		
		public int CurrentPage
		{
			get
			{
				return currentPage;
			}
			
			set
			{
				currentPage = value;
				RaisePropertyChanged("CurrentPage");
			}
		}

        public ICommand NextPageCommand
        {
            get
            {
                if (nextPageCommand == null)
                {
                    // Moves forward one LargeChange from the current scroll value. No bounds are
                    // checked here; the presenter receives the raw sum.
                    nextPageCommand = new RelayCommand(a => readerPresenter.ScrollChanged(this.ScrollViewModel.Value
                                                                                          + this.ScrollViewModel.LargeChange));
                }

                return nextPageCommand;
            }
        }

        public ICommand PreviousPageCommand
        {
            get
            {
                if (previousPageCommand == null)
                {
                    // Same as the next-page command, but subtracts LargeChange.
                    previousPageCommand = new RelayCommand(a => readerPresenter.ScrollChanged(this.ScrollViewModel.Value
                                                                                              - this.ScrollViewModel.LargeChange));
                }

                return previousPageCommand;
            }
        }

		public ICommand ShowSettingsCommand
		{
			get
			{
				if (showSettingsCommand == null)
				{
					// Despite its name, opens the file-association dialog.
					showSettingsCommand = new RelayCommand(a => dialogs.FileAssociationDialog());
				}

				return showSettingsCommand;
			}
		}

		public ICommand ShowAboutDialogCommand
		{
			get
			{
				if (showAboutDialogCommand == null)
				{
					showAboutDialogCommand = new RelayCommand(a => dialogs.AboutDialog());
				}

				return showAboutDialogCommand;
			}
		}

		public ICommand ChangeScrollCommand
		{
			get
			{
				if (changeScrollCommand == null)
				{
					// The command parameter must be a boxed double. Any other type makes the cast
					// throw when the command runs.
					changeScrollCommand = new RelayCommand(scroll => readerPresenter.ScrollChanged((double)scroll));
				}

				return changeScrollCommand;
			}
		}

		public string AccountUserName
		{
			private get
			{
				return accountUserName;
			}

			set
			{
				accountUserName = value;
				RaisePropertyChanged("AccountUserName");
			}
		}

		public bool IsActivated
		{
			private get
			{
				return isActivated;
			}

			set
			{
				isActivated = value;
				RaisePropertyChanged("IsActivated");
			}
		}

        public PageProgressionDirection PageProgressionDirection
        {
            get
            {
                return pageProgressionDirection;
            }

            set
            {
                pageProgressionDirection = value;
                RaisePropertyChanged("PageProgressionDirection");
            }
        }

		/// <summary>
		/// Does nothing when no handler is attached.
		/// </summary>
		private void RaisePropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
