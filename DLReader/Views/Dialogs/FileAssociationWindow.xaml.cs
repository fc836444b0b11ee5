/*
 * Lets the user turn default-program registration for pdf, epub and acsm files on or off with
 * three check boxes. Each box's Tag holds the state last read from or written to its
 * FileAssociation, so saving calls Register or Unregister only for boxes the user changed, then
 * closes the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DLReader.Presentation.Associations;

namespace DLReader.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for FileAssociationWindow.xaml
    /// </summary>
    public partial class FileAssociationWindow
    {
        private readonly FileAssociation pdfAssociation;
        private readonly FileAssociation epubAssociation;
        private readonly FileAssociation acsmAssociation;

        public FileAssociationWindow()
        {
            // These are built before InitializeComponent because OnInitialized reads them.
            pdfAssociation = new FileAssociation("pdf");
            epubAssociation = new FileAssociation("epub");
            acsmAssociation = new FileAssociation("acsm");

            InitializeComponent();
        }

        private void saveButton_Clicked(object sender, RoutedEventArgs e)
        {
            // The returned state becomes the new Tag baseline for later comparisons.
            pdfCheckBox.Tag = SetState(pdfCheckBox, pdfAssociation, (bool) pdfCheckBox.Tag);
            epubCheckBox.Tag = SetState(epubCheckBox, epubAssociation, (bool) epubCheckBox.Tag);
            acsmCheckBox.Tag = SetState(acsmCheckBox, acsmAssociation, (bool) acsmCheckBox.Tag);
            Close();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            GetState(pdfCheckBox, pdfAssociation);
            GetState(epubCheckBox, epubAssociation);
            GetState(acsmCheckBox, acsmAssociation);
        }

        private void GetState(CheckBox checkBox, FileAssociation fileAssociation)
        {
            checkBox.IsChecked = fileAssociation.IsDefaultProgram;
            // Tag keeps the starting state that SetState compares against.
            checkBox.Tag = checkBox.IsChecked;
        }

        private bool SetState(CheckBox checkBox, FileAssociation fileAssociation, bool previous)
        {
            // For example, unchecked at load and checked now gives previous false and IsChecked
            // true, so Register runs and true is returned; unchanged boxes touch nothing.
            if (checkBox.IsChecked == previous)
                return previous;

            if (checkBox.IsChecked == true)
            {
                fileAssociation.Register();
            }
            else
            {
                fileAssociation.Unregister();
            }

            // A null (indeterminate) box has already taken the Unregister branch and is recorded
            // as false.
            return checkBox.IsChecked ?? false;
        }
    }
}
