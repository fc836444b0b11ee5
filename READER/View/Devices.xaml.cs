/*
 * Code-behind for a WPF user control that lists connected devices and lets the user pick one as
 * the current library. It binds to a DeviceViewModel and swaps the options grid's resource
 * dictionary whenever the system high-contrast mode changes. Selecting a device looks up its
 * library through MainDataProxy, and deviceList records which libraries have already been made
 * current. When the view model reports a removed device, the library is forgotten, and if it was
 * selected the reading view is closed and focus moves to the bookshelves. The authorization
 * commands ask DeviceActivationManager whether the selected device has activations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using READER.ViewModel;
using READER.Model.VO;
using READER.Model;
using READER.Model.Device;
using READER.Model.Events;
using READER.Model.MSRights;
using READER.Model.Activation;

namespace READER.View
{
    /// <summary>
    /// Interaction logic for Devices.xaml
    /// </summary>
    public partial class Devices : UserControl
    {
        #region Variables
        public DeviceViewModel _viewModel;
        #endregion

        #region Variables (PRIVATE)
        private HighContrastDetector _highContrastDetector = HighContrastDetector.Instance;

        /// <summary>
        /// Libraries already passed to SetCurrentLibrary. Later selections of the same library call
        /// SelectDeviceLibrary instead, and OnDeviceRemoved prunes entries from this list.
        /// </summary>
        private List<DeviceLibraryVO> deviceList = new List<DeviceLibraryVO>();

        #endregion

        #region Constructor
        public Devices()
        {

            // Registers Ctrl+Shift+E as a gesture for the erase-authorization command each time
            // the control is constructed.
            Commands.EraseDeviceAuth.InputGestures.Add(new KeyGesture(Key.E, ModifierKeys.Control | ModifierKeys.Shift));
            InitializeComponent();
            _viewModel = new READER.ViewModel.DeviceViewModel();
            this.DataContext = _viewModel;
            // Init runs after the DataContext is set and before DeviceRemoved is subscribed.
            _viewModel.Init();
            _viewModel.DeviceRemoved += OnDeviceRemoved;

            // Applied once here so the starting theme matches the current mode; later changes
            // arrive through HighContrastStatusChanged.
            UpdateHighContrast();

            _highContrastDetector.HighContrastStatusChanged += HighContrastChanged;

        }

        private void HighContrastChanged(object sender, HighContrastEventArgs e)
        {
            UpdateHighContrast();
        }

        private void UpdateHighContrast()
        {

            ResourceDictionary d = new ResourceDictionary();

            // For a status outside these three cases, d keeps no Source, and an empty dictionary
            // replaces the grid's resources.
            switch (_highContrastDetector.Status)
            {

                case Model.Events.HIGH_CONTRAST_STATUS.NONE:
                    d.Source = new Uri("View\\Resources\\ReadingViewResourcesNormal.xaml", UriKind.Relative);
                    break;
                case Model.Events.HIGH_CONTRAST_STATUS.BLACK:
                    d.Source = new Uri("View\\Resources\\ReadingViewResourcesHCBlack.xaml", UriKind.Relative);
                    break;
                case Model.Events.HIGH_CONTRAST_STATUS.WHITE:
                    d.Source = new Uri("View\\Resources\\ReadingViewResourcesHCWhite.xaml", UriKind.Relative);
                    break;

            }

            gridDeviceOptions.Resources = d;


        }
        #endregion

        private void listBoxDevices_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting the first item when focus arrives with no selection fires
            // SelectionChanged, which loads that device's library.
            if (this.listBoxDevices.SelectedIndex == -1) this.listBoxDevices.SelectedIndex = 0;

            // Clears the bookshelf selection so only the device list shows a selection. The sort
            // combo box is moved to its fifth entry.
            MainWindow.Instance.listBoxBookshelves.SelectedIndex = -1;
            MainWindow.Instance.comboBoxSort.SelectedIndex = 4; 
        }

        private void listBoxDevices_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.listBoxDevices.SelectedItem != null)
            {
                // Treats the selected item as a DeviceVO and uses its LibHandle to find the
                // matching device library.
                IntPtr handle = (listBoxDevices.SelectedItem as DeviceVO).LibHandle;
                DeviceLibraryVO library = MainDataProxy.Instance.ApplicationVO.FindDeviceLibrary(handle);

                // The first selection of a library makes it current and records it; any later
                // selection only selects it.
                if (deviceList.Contains(library))
                {
                    MainDataProxy.Instance.SelectDeviceLibrary(library);
                }
                else
                {
                    MainDataProxy.Instance.SetCurrentLibrary(library);
                    deviceList.Add(library);
                }
            }
        }

        void OnDeviceRemoved(object sender, DeviceLibraryEventArgs e)
        {
            bool b = true;

            // The library is forgotten even when it is not selected, so reconnecting it goes
            // through SetCurrentLibrary again.
            deviceList.Remove(e.DeviceLibrary);

            //Remove the library and move to another item in the list
            if (this.listBoxDevices.SelectedItem != null)
            {
                var hDevice = (listBoxDevices.SelectedItem as DeviceVO).LibHandle;

                // The remaining steps run only when the removed library belongs to the selected
                // device.
                if (hDevice == e.DeviceLibrary.Handle)
                {
                    if (MainWindow.Instance.ReadingView != null)
                        MainWindow.Instance.ReadingView.requestToClose();

                    // Focus cannot move into a disabled window, so the window is enabled briefly
                    // and b records that it must be disabled again.
                    if (!MainWindow.Instance.IsEnabled)
                    {
                        b = false;
                        MainWindow.Instance.IsEnabled = true;
                    }

                    MainWindow.Instance.listBoxBookshelves.Focus();

                    if(!b)
                    {
                        MainWindow.Instance.IsEnabled = false;
                        if (MainWindow.Instance.ViewModel.cs != null && MainWindow.Instance.ViewModel.cs.CurrentCopyDialog != null)
                        {
                            // Setting Topmost on and then off brings the copy dialog back in front
                            // of the main window without leaving it always on top.
                            MainWindow.Instance.ViewModel.cs.CurrentCopyDialog.Topmost = true;
                            MainWindow.Instance.ViewModel.cs.CurrentCopyDialog.Topmost = false;
                        }
                    }

                }
            }
        }

        private void AuthorizeDevice_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Authorize is enabled only for a selected device with no activations, while Erase and
            // Info need existing activations, so these commands never enable together for one
            // device.
            e.CanExecute = (this.listBoxDevices.SelectedItem != null) && !DeviceActivationManager.Instance.HasDeviceActivations((this.listBoxDevices.SelectedItem as DeviceVO).DeviceHandle);
        }

        public void AuthorizeDevice_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // With no selection, this falls back to the first device in the view model.
            var device = this.listBoxDevices.SelectedItem == null ? _viewModel.Devices[0] : this.listBoxDevices.SelectedItem as Model.VO.DeviceVO;
            DeviceActivationManager.Instance.StartDeviceActivations(device.DeviceHandle);
        }

        private void EraseDeviceAuth_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (this.listBoxDevices.SelectedItem != null) && DeviceActivationManager.Instance.HasDeviceActivations((this.listBoxDevices.SelectedItem as DeviceVO).DeviceHandle);
        }

        public void EraseDeviceAuth_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var device = this.listBoxDevices.SelectedItem == null ? _viewModel.Devices[0] : this.listBoxDevices.SelectedItem as Model.VO.DeviceVO;
            DeviceActivationManager.Instance.DeactivateDevice(device.DeviceHandle);
        }

        private void DeviceAuthInfo_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (this.listBoxDevices.SelectedItem != null) && DeviceActivationManager.Instance.HasDeviceActivations((this.listBoxDevices.SelectedItem as DeviceVO).DeviceHandle);
        }

        private void DeviceAuthInfo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Unlike the other Executed handlers, there is no fallback here; this relies on
            // CanExecute having required a selection.
            DeviceActivationManager.Instance.ShowDeviceActivationInfo((this.listBoxDevices.SelectedItem as DeviceVO).DeviceHandle);
        }
    }
}
