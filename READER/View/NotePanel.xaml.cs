/*
 * A WPF note control for one annotation. Mouse and focus gestures on its title bar, resize handle,
 * text box and hide button are raised as the StartMove, StartResize, StartEdit and RequestClose
 * events, and the host acts on them. Text box edits are written into the view model's Notes. Its
 * resource dictionary is swapped to match the system high-contrast status. Call Init after
 * construction to load the resources and subscribe to the shared detector; Dispose unsubscribes
 * and detaches the view model, whose back-reference to this panel is kept by the ViewModel setter.
 */
using READER.Base;
using READER.ViewModel;
using Svg;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;

namespace READER.View {
    public partial class NotePanel : UserControl {

        /// <summary>
        /// Shared singleton detector; the handler added in Init keeps this panel referenced by it
        /// until Dispose removes that handler.
        /// </summary>
        READER.Model.HighContrastDetector _highContrastDetector = READER.Model.HighContrastDetector.Instance;

        public NotePanel() {
            InitializeComponent();
        }

        public void Init(){
            
            // Resources are loaded for the current status first, so the panel is styled even if
            // the status never changes afterwards.
            UpdateHighContrast();

            _highContrastDetector.HighContrastStatusChanged += HighContrastChanged;
        }

        public void Dispose(){

            _highContrastDetector.HighContrastStatusChanged -= HighContrastChanged;

            // Going through the ViewModel setter also clears the view model's NotePanel
            // back-reference.
            ViewModel = null;
        }

        #region Action Handler

        /// <summary>
        /// Hides UIElement.IsFocused so the panel also counts as focused when the focused element
        /// of its focus scope is a descendant, such as the notes text box while the user types.
        /// </summary>
        public new bool IsFocused {
            get {
                if (base.IsFocused)
                    return true;

                DependencyObject scope = FocusManager.GetFocusScope(this);
                IInputElement focusedElement = FocusManager.GetFocusedElement(scope);

                // IInputElement is not a DependencyObject, so the element is type-checked and cast
                // before IsAncestorOf can test it.
                if (focusedElement is DependencyObject && IsAncestorOf((DependencyObject)(object)focusedElement))
                    return true;

                return false;
            }

        }

        public void FocusIntoTextBox(){
            NotesTextBox.Focus();
        }

        /// <summary>
        /// Each event is raised with this panel as sender and null args; moving, resizing, editing
        /// and closing are left to the subscriber.
        /// </summary>
        public event EventHandler StartResize;
        public event EventHandler StartMove;
        public event EventHandler StartEdit;

        public event EventHandler RequestClose;

        private void TitlePanel_MouseDown(object sender, MouseButtonEventArgs e) {
            Console.WriteLine("title click");
            if (StartMove != null) {
                StartMove(this, null);
            }
        }

        private void ResizeHandler_MouseDown(object sender, MouseButtonEventArgs e) {
            if (StartResize != null) {
                StartResize(this, null);
            }
        }

        /// <summary>
        /// Focusing the box by any route, including FocusIntoTextBox, raises StartEdit.
        /// </summary>
        private void NotesTextBox_GotFocus(object sender, RoutedEventArgs e) {
            if (StartEdit != null) {
                StartEdit(this, null);
            }
        }

        private void HideBtn_Click(object sender, RoutedEventArgs e) {
            if (RequestClose != null) {
                RequestClose(this, null);
            }
        }

        #endregion

        #region Binding Variables

        /// <summary>
        /// The DataContext typed as NotePanelViewModel; a DataContext of any other type reads as
        /// null.
        /// </summary>
        public new NotePanelViewModel ViewModel {
            get { return DataContext as NotePanelViewModel; }
            set {
                if (DataContext == value)
                    return;

                // The old view model's NotePanel is cleared before DataContext is replaced, and
                // the new one then receives this panel, so only the current view model points
                // here.
                if (DataContext != null){
                    ViewModel.NotePanel = null;
                }
                DataContext = value;

                if (DataContext != null){
                    ViewModel.NotePanel = this;
                }
            }
        }

        #endregion

        #region Changing highlight propeties

        private void RemoveHighlight_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
        }

        /// <summary>
        /// RemoveBookmarks takes a list, so the current annotation goes in as a one-item list; a
        /// non-null AnnotationVO that is not a BookmarkVOBase makes the cast throw
        /// InvalidCastException.
        /// </summary>
        private void RemoveHighlight_Executed(object sender, ExecutedRoutedEventArgs e) {
            
            List<READER.Model.VO.BookmarkVOBase> lst = new List<READER.Model.VO.BookmarkVOBase>();
            lst.Add((READER.Model.VO.BookmarkVOBase)ViewModel.AnnotationVO);

            READER.Model.MainDataProxy.Instance.MainReaderDataProxy.RemoveBookmarks(lst);

            lst = null;
        }
        #endregion


        #region Change Font Size

        private void HighContrastChanged(object sender, READER.Model.Events.HighContrastEventArgs e) {
            UpdateHighContrast();
        }

        /// <summary>
        /// Replaces, rather than merges, the control's Resources with one dictionary per status; a
        /// status outside the three cases leaves an empty dictionary.
        /// </summary>
        private void UpdateHighContrast() {
            ResourceDictionary resource = new ResourceDictionary();
            switch (_highContrastDetector.Status) {
                case READER.Model.Events.HIGH_CONTRAST_STATUS.NONE:
                    resource.Source = new Uri("View\\Resources\\NotePanelResourcesNormal.xaml", UriKind.Relative);
                    break;
                case READER.Model.Events.HIGH_CONTRAST_STATUS.BLACK:
                    resource.Source = new Uri("View\\Resources\\NotePaneResourcesHCBlack.xaml", UriKind.Relative);
                    break;
                case READER.Model.Events.HIGH_CONTRAST_STATUS.WHITE:
                    resource.Source = new Uri("View\\Resources\\NotePaneResourcesHCWhite.xaml", UriKind.Relative);
                    break;
            }

            this.Resources = resource;
        }

        private void NotePanel_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e) {
            // Marking the wheel event handled stops it from routing on to ancestor elements.
            e.Handled = true;
        }

        private void NotePanel_MouseMove(object sender, System.Windows.Input.MouseEventArgs e) {
        }

        private void ClearAnnotationNotes_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e) {
            // Clearing is enabled only when the box holds text; null or empty Text disables it.
            e.CanExecute = this.NotesTextBox.Text != null && this.NotesTextBox.Text != "";
        }

        private void ClearAnnotationNotes_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e) {
            // Notes is set to null, then the host is asked to close the panel.
            this.ViewModel.Notes = null;
            if (RequestClose != null) {
                RequestClose(this, null);
            }
        }

        private void NotesTextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e) {
            TextBox textBox = sender as TextBox;
            // The view model is only updated when one is set, which skips TextChanged raised
            // before a view model is assigned or after Dispose.
            if (textBox != null && ViewModel != null) {
                ViewModel.Notes = textBox.Text;
            }
        }

        #endregion

        private void UserControl_MouseMove(object sender, System.Windows.Input.MouseEventArgs e) {

        }
    }
}
