/*
 * Shows the account joining instructions with their placeholders filled in, and closes with a true
 * result when OK is pressed.
 */
using DLReader.Common;
using System;
using System.Windows;

namespace DLReader.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for AccountJoiningDialog.xaml
    /// </summary>
    public partial class AccountJoiningDialog : Window
    {
        public AccountJoiningDialog()
        {
            InitializeComponent();
            string instruction = Localization.Localizer.GetTranslation("account_joining_dialog_instructions");
            // %APP_NAME% becomes the app name, and %ADD_BOOK_BUTTON% becomes the translated
            // add_book label.
            instruction = instruction.Replace("%APP_NAME%", Properties.Resources.nombreApp);
            this.instructionLabel.Text = instruction.Replace("%ADD_BOOK_BUTTON%", Localization.Localizer.GetTranslation("add_book"));
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
    }
}
