/*
 * Hosts web pages in a Frame whose toolbar binds to this page's commands. Each time the page
 * becomes visible, the next Frame navigation clears the history, so Back walks only pages visited
 * since then before handing over to the main window. After each navigation, reflection hooks the
 * hosted content's Navigated event, which copies the document title into PageTitle and announces
 * the change.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Reflection;
using DLReader.Presentation.Interfaces;
using DLReader.ViewModels;
using DLReader.Extensions;

namespace DLReader.Views {
  
  public partial class InternalBrowserControl : System.Windows.Controls.Page, INotifyPropertyChanged
	{
    public event PropertyChangedEventHandler PropertyChanged;
    RelayCommand goBackCommand;
    RelayCommand gotoLibViewCommand;
    readonly INavigationProvider mainWindow;
    private bool clearHistoryNeeded;

    public InternalBrowserControl(INavigationProvider mainWindow)
	  {
      this.clearHistoryNeeded = false;
      this.InitializeComponent();
      this.mainWindow = mainWindow;
      this.Toolbar.DataContext = this;
      // This runs after every Frame navigation. Clearing the history here, once the new page is
      // entered, keeps that page as the current entry and drops only earlier ones.
      this.Frame.Navigated +=
        delegate(object sender, NavigationEventArgs args) {
          if (this.clearHistoryNeeded) {
            this.ClearHistory();
          }
          //attach a handler to the hosted content's "Navigated" event
          Type webBrowserType = this.Frame.Content.GetType();
          EventInfo navigatedEvent = webBrowserType.GetEvent("Navigated");
          // Content types without a Navigated event get no title updates, so PageTitle keeps its
          // last value.
          if (navigatedEvent == null) return;

          Delegate navigatedHandler =
              Delegate.CreateDelegate(navigatedEvent.EventHandlerType,
                  this,
                  this.GetType().GetMethod("BrowserNavigatedHandler", BindingFlags.Instance | BindingFlags.NonPublic)
              );
          navigatedEvent.AddEventHandler(Frame.Content, navigatedHandler);
        };
      this.IsVisibleChanged += delegate(object sender, DependencyPropertyChangedEventArgs args) {
        var visible = (bool)args.NewValue;
        if (visible) this.clearHistoryNeeded = true;
      };
    }    

    public string PageTitle { get; private set; }
    public string Url { get; set; }

    public bool TryNavigateToCurrent() {
      var navigated = true;
      try {
        // A null Url throws ArgumentNullException and a relative or malformed one throws
        // UriFormatException. Both become false, as does a navigation that the Frame cancels.
        navigated = Frame.Navigate(new Uri(this.Url, UriKind.Absolute));
      }
      catch (ArgumentNullException) {
        navigated = false;
      }
      catch (UriFormatException) {
        navigated = false;
      }
      return navigated;
    }

    public ICommand GoBackCommand {
      get {
        if (goBackCommand == null)
          goBackCommand = new RelayCommand(a => this.GoBack());
        return goBackCommand;
      }
    }

    public ICommand GotoLibViewCommand {
      get {
        if (gotoLibViewCommand == null)
          gotoLibViewCommand = new RelayCommand(a => mainWindow.GotoLibraryViewCommand.Execute(null), a => {
            return (true);
          });
        return gotoLibViewCommand;
      }
    }

    private void GoBack() {
      // Back steps through the Frame's history first. At its start, for example right after the
      // history was cleared, the main window goes back instead.
      if (Frame.CanGoBack) {
        Frame.GoBack();
      } else {
        mainWindow.GoBack();
      }
    }

    private void ClearHistory() {
      this.clearHistoryNeeded = false;
      this.Frame.ClearHistory();
    }

    private void BrowserNavigatedHandler(object sender, EventArgs args) {
      PropertyInfo documentInfo = sender.GetType().GetProperty("Document");
      if (documentInfo == null) {
        return;
      }

      var document = documentInfo.GetValue(Frame.Content, null);
      if (document != null) {
        var titleInfo = document.GetType().GetProperty("title");
        // A missing title property or a non-string value gives an empty title. A null document
        // leaves PageTitle unchanged, yet the change is still announced below.
        PageTitle = ((titleInfo == null ? null : titleInfo.GetValue(document, null)) as string) ?? string.Empty;
      }

      NotifyPropertyChanged("PageTitle");
    }

    private void NotifyPropertyChanged(string propertyName) {
      if (this.PropertyChanged != null) {
        this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }
  }
}
