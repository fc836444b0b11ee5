/*
 * View model for a toolbar's account and cloud-sync controls. Bound commands become calls on the
 * injected IDialogs and IActivation services and on LibraryPresenter, and state comes back through
 * the ICloudServiceView and IActivationView setters. The constructor seeds a two-entry
 * account-type map and requests the vendor list, which SetVendorIdList later replaces. Choosing
 * the translated "other" account type shows the provider panel and hides the signup message. Some
 * commands and the user name are also copied into static fields, so the last instance or setter to
 * write them wins.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

using DLReader.Extensions;
using DLReader.Localization;
using DLReader.Logic;
using DLReader.Presentation;
using DLReader.Presentation.Interfaces;

namespace DLReader.ViewModels {
  internal sealed class LibraryBottomToolbarViewModel : ICloudServiceView, IActivationView, INotifyPropertyChanged {
    #region Attributes

    private IDialogs dialogs;
    private IActivation activation;

    #region Input

    /// <summary>
    /// Static copies of this instance's commands, assigned in the constructor; every new instance
    /// overwrites them.
    /// </summary>
    public static ICommand desactivar; //Metodo de desactivacion
    public static ICommand cambiarPopup; //Mostrar/ocultar popup con formulario de login
    public static ICommand acercaDe;
    public static bool popupAbierto;
    public static string NombreUsuario;

    private RelayCommand showSettingsCommand;
    private RelayCommand activateCommand;
    private RelayCommand deactivateCommand;
    private RelayCommand togglePopupCommand;
    private RelayCommand showAboutCommand;
    private RelayCommand navigateToUrlCommand;
    private RelayCommand syncCommand;

    /// <summary>
    /// Each command property builds its RelayCommand on first read and caches it, so bindings
    /// always get the same instance.
    /// </summary>
    public ICommand ShowSettingsCommand {
      get {
        return showSettingsCommand ?? (showSettingsCommand = new RelayCommand(a => dialogs.FileAssociationDialog()));
      }
    }

    public ICommand DeactivateCommand {
      get {
        return deactivateCommand ?? (deactivateCommand = new RelayCommand(a => activation.Deactivate()));
      }
    }

    public ICommand ActivateCommand {
      get {
        // The parameter must be the PasswordBox itself, or the cast throws. The popup closes
        // first. The password is read into a disposable value that is disposed once Activate
        // returns, and then the box is cleared. When "other" is selected, the typed Provider is
        // sent instead of the selected key.
        return activateCommand ?? (activateCommand = new RelayCommand(passwordBox => {
          IsPopupOpen = false;

          using (var password = ((System.Windows.Controls.PasswordBox)passwordBox).GetPassword()) {
            activation.Activate(UserName, password, AccountTypeIndex == Localizer.GetTranslation("other") ? Provider : AccountTypeIndex);
          }

          ((System.Windows.Controls.PasswordBox)passwordBox).Clear();
        }));
      }
    }

    public ICommand TogglePopupCommand {
      get {
        return togglePopupCommand ?? (togglePopupCommand = new RelayCommand(a => IsPopupOpen = !IsPopupOpen));
      }
    }

    public ICommand ShowAboutCommand {
      get {
        return showAboutCommand ?? (showAboutCommand = new RelayCommand(a => dialogs.AboutDialog()));
      }
    }

    public ICommand NavigateToUrlCommand {
      get {
        return navigateToUrlCommand ?? (navigateToUrlCommand = new RelayCommand(url => dialogs.OpenUrl((string)url, true)));
      }
    }

    public ICommand SyncCommand {
      get {
        // LibraryPresenter must be assigned before this runs; can-execute is false only while
        // SyncState is ErrorNotActivated.
        return syncCommand ?? (syncCommand = new RelayCommand(a => {
          LibraryPresenter.SyncWithCloud(false);
        }, a => SyncState != CloudSyncState.ErrorNotActivated));
      }
    }

    #endregion

    private string accountUserName;
    private bool isActivated;
    private bool isPopupOpen;
    private bool isProviderPanelVisible;
    private string accountTypeIndex;
    /// <summary>
    /// Translated key and display name of the built-in vendor; every AccountTypes map built here
    /// contains this pair.
    /// </summary>
    private readonly string DefaultVendorIDMethod;
    private readonly string DefaultVendorIDName;
    private IDictionary<string, string> accountTypes;
    private DateTime lastSyncDate;
    private CloudSyncState syncState;

    #endregion

    public LibraryBottomToolbarViewModel(IDialogs dialogs, IActivation activation) {
      this.dialogs = dialogs;
      this.activation = activation;

      DefaultVendorIDMethod = Localizer.GetTranslation("vendor_id_method");
      DefaultVendorIDName = Localizer.GetTranslation("vendor_id_name");

      // Starting map before any vendor list arrives; the "other" entry uses the translated word as
      // both key and display text.
      accountTypes = new Dictionary<string, string>() {
        { DefaultVendorIDMethod, DefaultVendorIDName },
        { Localizer.GetTranslation("other"), Localizer.GetTranslation("other") }
      };

      // Not awaited; the constructor continues at once.
      this.activation.RequestVendorIdListAsync();

      // Assigned through the property so the panel visibility flags are computed and raised.
      AccountTypeIndex = DefaultVendorIDMethod;

      try {
        VendorUri = new Uri(Localizer.GetTranslation("vendor_site_uri"));
      }
      catch (Exception) {
        // A malformed translated URI makes the Uri constructor throw, so a fixed address is used
        // instead.
        VendorUri = new Uri("http://www.adobe.com");
      }

      VendorUriText = Localizer.GetTranslation("vendor_site_name");

      desactivar = DeactivateCommand;
      cambiarPopup = TogglePopupCommand;
      acercaDe = ShowAboutCommand;
    }

    #region ICloudServiceView members

    /// <summary>
    /// Opening the popup through the setter also requests a fresh vendor list.
    /// </summary>
    public void Focus() {
      IsPopupOpen = true;
    }

    /// <summary>
    /// Write-only for callers: the view pushes the typed name, and only ActivateCommand reads it.
    /// </summary>
    public string UserName {
      private get; set;
    }

    /// <summary>
    /// Holds the selected AccountTypes key, not a number. The setter recomputes the panel flag and
    /// raises both dependent properties; for example, selecting "other" shows the provider panel
    /// and hides the signup message.
    /// </summary>
    public string AccountTypeIndex {
      get {
        return accountTypeIndex;
      }

      set {
        accountTypeIndex = value;
        var other = Localizer.GetTranslation("other");
        isProviderPanelVisible = accountTypeIndex == other;
        RaisePropertyChanged("IsSignupMessageVisible");
        RaisePropertyChanged("IsProviderPanelVisible");
      }
    }

    /// <summary>
    /// These two flags are always opposite and are read from activation.UseSingleVendor on every
    /// get, with no change notification.
    /// </summary>
    public bool IsVendorListShown {
      get {
        return !activation.UseSingleVendor;
      }
    }

    public bool IsSingleVendorShown {
      get {
        return activation.UseSingleVendor;
      }
    }

    public string DefaultVendorName {
      get {
        return DefaultVendorIDName;
      }
    }

    public Uri VendorUri {
      get; internal set;
    }

    public string VendorUriText {
      get; internal set;
    }

    public DLReader.Presentation.Interfaces.ILibrary LibraryPresenter {
      get; internal set;
    }

    /// <summary>
    /// Free-text provider, sent to Activate only when "other" is selected.
    /// </summary>
    public string Provider {
      private get; set;
    }

    public bool IsSignupMessageVisible {
      get { 
        return !isProviderPanelVisible; 
      }
    } 
    
    public bool IsProviderPanelVisible {
      get {
        return isProviderPanelVisible;
      }
    }

    public bool IsPopupOpen {
      get {
        return isPopupOpen;
      }

      // Every opening, including toggles and Focus, requests the vendor list again; the change is
      // raised even when the value did not change.
      set {
        isPopupOpen = value;
        if (isPopupOpen) {
          activation.RequestVendorIdListAsync();
        }
        RaisePropertyChanged("IsPopupOpen");
      }
    }

    public string AccountUserName {
      get {
        return accountUserName;
      }

      set {
        accountUserName = value;
        // The store toolbar's account popup reads the name from here.
        NombreUsuario = value;
        RaisePropertyChanged("AccountUserName");
      }
    }

    public bool IsActivated {
      get { 
        return isActivated; 
      } 
      
      set {
        // Unlike IsPopupOpen, this setter and those of SyncState and LastSyncDate raise only on a
        // real change.
        if (isActivated == value)
          return;
          
        isActivated = value;
        
        RaisePropertyChanged("IsActivated");
      }
    }

    public CloudSyncState SyncState {
      get { 
        return syncState; 
      } 
      
      set {
        if (syncState == value)
          return;

        syncState = value;
        RaisePropertyChanged("SyncState");
      }
    }

    public DateTime LastSyncDate {
      get {
        return lastSyncDate;
      }

      set {
        if (lastSyncDate == value) 
          return;
          
        lastSyncDate = value;
        RaisePropertyChanged("LastSyncDate");
        
      }
    }

    public IDictionary<string, string> AccountTypes {
      get {
        return accountTypes;
      }

      // The map is replaced whole rather than mutated, so the change event hands bindings a new
      // dictionary.
      private set {
        accountTypes = value;
        RaisePropertyChanged("AccountTypes");
      }
    }

    /// <summary>
    /// Rebuilds the map from the default vendor, each listed vendor whose Method differs from the
    /// default key (a repeated Method keeps its last Name), and "other". A null list yields only
    /// the two fixed entries. For example, vendors [default, {A, "Alpha"}] give default, A→Alpha
    /// and other. AccountTypeIndex is raised again so the selection rebinds against the new map.
    /// </summary>
    public void SetVendorIdList(IList<VendorInfo> vendorIdList) {
      var accountTypesList = new Dictionary<string, string>();

      accountTypesList[DefaultVendorIDMethod] = DefaultVendorIDName;

      if (vendorIdList != null) {
        foreach (var vendor in vendorIdList) {
          if (vendor.Method != DefaultVendorIDMethod) {
            accountTypesList[vendor.Method] = vendor.Name;
          }
        }
      }

      var other = Localizer.GetTranslation("other");
      accountTypesList[other] = other;
      AccountTypes = accountTypesList;

      RaisePropertyChanged("AccountTypeIndex");
    }

    #endregion

    #region INotifyPropertyChanged members

    public event PropertyChangedEventHandler PropertyChanged;

    private void RaisePropertyChanged(string propertyName) {
      // The null check means raising with no subscribers does nothing instead of throwing.
      if (PropertyChanged != null) {
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    #endregion
  }
}
