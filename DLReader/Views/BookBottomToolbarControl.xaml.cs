/*
 * Code-behind for a toolbar page-number box that accepts only digits from typing and pasting. On
 * Enter it sends the page to the view model's scroll command and pushes the text through its
 * binding. On losing focus it resets the text to the view model's current page; every handler
 * assumes DataContext is a BookReaderBottomToolbarViewModel.
 */
using DLReader.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace DLReader.Views
{
    /// <summary>
    /// Interaction logic for BookBottomToolbarControl.xaml
    /// </summary>
    public partial class BookBottomToolbarControl : UserControl
    {
        public BookBottomToolbarControl()
        {
            InitializeComponent();
        }

        private void PageNumberBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter commits a page; other keys are left to normal editing.
            if (e.Key != Key.Return)
                return;
                int i;
            if (Int32.TryParse(PageNumberBox.Text, out i))
            {
                BookReaderBottomToolbarViewModel vm = (BookReaderBottomToolbarViewModel)DataContext;

                // The box shows one-based pages while the command gets a zero-based value, so
                // typing 5 sends 4.
                vm.ChangeScrollCommand.Execute(double.Parse(PageNumberBox.Text) - 1);

                //Update source for two way binding.
                BindingExpression be = PageNumberBox.GetBindingExpression(TextBox.TextProperty);
                be.UpdateSource();
            }
        }

        private void PageNumberBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !IsInputAllowed(e.Text);
        }

        private void PageNumberBox_LostFocus(object sender, RoutedEventArgs e)
        {
            BookReaderBottomToolbarViewModel vm = (BookReaderBottomToolbarViewModel)DataContext;
            // Any uncommitted edit is discarded by restoring the view model's page.
            PageNumberBox.Text = vm.CurrentPage.ToString();
        }

        private bool IsInputAllowed(string str)
        {
            // The six-character cap is checked against the box's existing text before the new
            // input is added.
            if (this.PageNumberBox.Text.Length >= 6)
                return false;

            foreach (char c in str.ToCharArray())
            {
                if (!char.IsDigit(c))
                    return false;
            }
            return true;
        }

        private void PageNumberBox_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // Pastes that are not text, or that contain any non-digit, are cancelled.
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                String text = (String)e.DataObject.GetData(typeof(String));
                if (!this.IsInputAllowed(text))
                    e.CancelCommand();
            }
            else e.CancelCommand();
        }
    }
}
