/*
 * Hosts the reader's navigation bar: previous and next buttons, a slider and a page-number text
 * box, all forwarding to a view model that the control creates and uses as its DataContext. Button
 * clicks and the slider's large-step events become PrevScreen or NextScreen calls. Pressing Enter
 * in the text box asks the view model to navigate by page name. The control subscribes to a shared
 * high-contrast detector and rebuilds its resources and button images on every status change.
 * Right-to-left books mirror the slider and swap the buttons' tab order and artwork.
 */
using System;

using System.Windows.Controls;
using System.Windows;

using READER.Model;
using READER.Model.Events;
using READER.Model.Resources;
using READER.Model.Utils;
using READER.View.Dialogs;
using READER.ViewModel;


namespace READER.View
{
    /// <summary>
    /// Interaction logic for ReadingViewNavigationPanel.xaml
    /// </summary>

    public partial class ReadingViewNavigationPanel : UserControl, IDisposable
    {
        /// <summary>
        /// Because the detector is a shared instance, its event keeps a reference to this control
        /// until Dispose unsubscribes.
        /// </summary>
        readonly HighContrastDetector _highContrastDetector = HighContrastDetector.Instance;
        private ReadingViewNavigatationPanelViewModel _viewModel;
        public ReadingViewNavigationPanel()
        {
            InitializeComponent();
            _viewModel = new ReadingViewNavigatationPanelViewModel();
            this.DataContext = _viewModel;

            // Subscribing and then applying the current status at once means the control starts
            // with the right theme, not only after the first change.
            _highContrastDetector.HighContrastStatusChanged += HighContrastChanged;
            UpdateHighContrast();

            // Only the right-to-left case is handled here; otherwise the slider direction and tab
            // order come from the XAML.
            if (_viewModel.ReaderVO.PageDirection == PAGE_DIRECTION.PPD_RTL)
            {
                GridNavSlider.FlowDirection = FlowDirection.RightToLeft;

                // Next gets tab index 0 and Prev gets 1, reversing the tab order for right-to-left
                // books.
                NextBtn.TabIndex = 0;
                PrevBtn.TabIndex = 1;
            }
        }



        /// <summary>
        /// Kept separate from construction, so the view model's InitData runs only when the owner
        /// calls Init.
        /// </summary>
        public void Init()
        {
            _viewModel.InitData();
        }

        /// <summary>
        /// Only the detector subscription is released; the view model is left as it is.
        /// </summary>
        public void Dispose()
        {
            _highContrastDetector.HighContrastStatusChanged -= HighContrastChanged;
        }


        public void PrevScreen()
        {
            _viewModel.PrevScreen();
        }

        public void NextScreen()
        {
            _viewModel.NextScreen();
        }

        private void HighContrastChanged(object sender, HighContrastEventArgs e)
        {
            UpdateHighContrast();
        }

        private void UpdateHighContrast()
        {
            // A new dictionary replaces Resources entirely on each call, so resources from the
            // previous theme do not linger.
            var dict = new ResourceDictionary();

            // A status other than these three leaves Source unset, so the control gets an empty
            // dictionary.
            switch (_highContrastDetector.Status)
            {
                case HIGH_CONTRAST_STATUS.NONE:
                    dict.Source = new Uri("View\\Resources\\ReadingViewNavigationPanelNormal.xaml", UriKind.Relative);
                    break;

                case HIGH_CONTRAST_STATUS.BLACK:
                case HIGH_CONTRAST_STATUS.WHITE:
                    dict.Source = new Uri("View\\Resources\\ReadingViewNavigationPanelHC.xaml", UriKind.Relative);
                    break;
            }

            this.Resources = dict;

            switch (HighContrastDetector.Instance.Status)
            {
                case HIGH_CONTRAST_STATUS.NONE:
                    // For right-to-left books the artwork is swapped: NextBtn gets the Prev images
                    // and PrevBtn gets the Next images, so each arrow points the opposite way from
                    // its button's name.
                    if (_viewModel.ReaderVO.PageDirection == PAGE_DIRECTION.PPD_RTL)
                    {
                        NextBtn.BackgroundNormal = READERResources.PrevBtn_Normal;
                        NextBtn.BackgroundOver = READERResources.PrevBtn_Over;
                        NextBtn.BackgroundPress = READERResources.PrevBtn_Press;
                        NextBtn.BackgroundDisable = READERResources.PrevBtn_Disable;

                        PrevBtn.BackgroundNormal = READERResources.NextBtn_Normal;
                        PrevBtn.BackgroundOver = READERResources.NextBtn_Over;
                        PrevBtn.BackgroundPress = READERResources.NextBtn_Press;
                        PrevBtn.BackgroundDisable = READERResources.NextBtn_Disable;
                    }
                    else
                    {
                        PrevBtn.BackgroundNormal = READERResources.PrevBtn_Normal;
                        PrevBtn.BackgroundOver = READERResources.PrevBtn_Over;
                        PrevBtn.BackgroundPress = READERResources.PrevBtn_Press;
                        PrevBtn.BackgroundDisable = READERResources.PrevBtn_Disable;

                        NextBtn.BackgroundNormal = READERResources.NextBtn_Normal;
                        NextBtn.BackgroundOver = READERResources.NextBtn_Over;
                        NextBtn.BackgroundPress = READERResources.NextBtn_Press;
                        NextBtn.BackgroundDisable = READERResources.NextBtn_Disable;
                    }
                    break;

                // In high contrast only the normal image is set. Over, press and disable are set
                // to null so that images left over from the normal theme are cleared.
                case HIGH_CONTRAST_STATUS.BLACK:
                    if (_viewModel.ReaderVO.PageDirection == PAGE_DIRECTION.PPD_RTL)
                    {
                        NextBtn.BackgroundNormal = READERResources.PrevBtn_HC_Black;
                        NextBtn.BackgroundOver = null;
                        NextBtn.BackgroundPress = null;
                        NextBtn.BackgroundDisable = null;

                        PrevBtn.BackgroundNormal = READERResources.NextBtn_HC_Black;
                        PrevBtn.BackgroundOver = null;
                        PrevBtn.BackgroundPress = null;
                        PrevBtn.BackgroundDisable = null;
                    }
                    else
                    {
                        PrevBtn.BackgroundNormal = READERResources.PrevBtn_HC_Black;
                        PrevBtn.BackgroundOver = null;
                        PrevBtn.BackgroundPress = null;
                        PrevBtn.BackgroundDisable = null;

                        NextBtn.BackgroundNormal = READERResources.NextBtn_HC_Black;
                        NextBtn.BackgroundOver = null;
                        NextBtn.BackgroundPress = null;
                        NextBtn.BackgroundDisable = null;
                    }
                    break;

                // Same layout as the black case, but with the white high-contrast images.
                case HIGH_CONTRAST_STATUS.WHITE:
                    if (_viewModel.ReaderVO.PageDirection == PAGE_DIRECTION.PPD_RTL)
                    {
                        NextBtn.BackgroundNormal = READERResources.PrevBtn_HC_White;
                        NextBtn.BackgroundOver = null;
                        NextBtn.BackgroundPress = null;
                        NextBtn.BackgroundDisable = null;

                        PrevBtn.BackgroundNormal = READERResources.NextBtn_HC_White;
                        PrevBtn.BackgroundOver = null;
                        PrevBtn.BackgroundPress = null;
                        PrevBtn.BackgroundDisable = null;
                    }
                    else
                    {
                        PrevBtn.BackgroundNormal = READERResources.PrevBtn_HC_White;
                        PrevBtn.BackgroundOver = null;
                        PrevBtn.BackgroundPress = null;
                        PrevBtn.BackgroundDisable = null;

                        NextBtn.BackgroundNormal = READERResources.NextBtn_HC_White;
                        NextBtn.BackgroundOver = null;
                        NextBtn.BackgroundPress = null;
                        NextBtn.BackgroundDisable = null;
                    }
                    break;
            }
        }

        /// <summary>
        /// A large step on the slider moves one screen, the same as the buttons.
        /// </summary>
        private void Slider_OnDecreaseLarged(object sender, EventArgs e)
        {
            PrevScreen();
        }
        private void Slider_OnIncreaseLarged(object sender, EventArgs e)
        {
            NextScreen();
        }

        private void PrevBtn_Click(object sender, RoutedEventArgs e)
        {
            PrevScreen();
        }

        private void NextBtn_Click(object sender, RoutedEventArgs e)
        {
            NextScreen();
        }

        //Navigate To Page
        private void CurrentPageTextBox_PressEnter(object sender, EventArgs e)
        {
            // The raw text is passed unparsed; the view model decides whether it names a valid
            // page.
            var valid = _viewModel.NavigateToPageName(CurrentPageTextBox.Text);

            if (valid)
            {
                // When navigation succeeds, focus returns to the content area, so keyboard input
                // goes back to the page.
                Commands.SetFocusToContentArea.Execute(null, null);
            }
            else
            {
                // The dialog is given the text as typed; the text box is not cleared or reset
                // here.
                DialogFactory.GoToInvalidPage(CurrentPageTextBox.Text);
            }            
        }
    }
}
