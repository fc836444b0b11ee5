/*
 * Collects a password modally: OK stores the box's contents as a SecureString, empties the box and
 * closes the dialog.
 */
namespace DLReader.Views.Dialogs
{
  using System.Windows;
  using System.Security;
  using Extensions;

  public partial class PasswordDialog : Window
  {
    private SecureString password;

    public PasswordDialog()
    {
      this.InitializeComponent();
    }

    public SecureString Password
    {
      get
      {
        // Returns a copy, so Clear cannot wipe one a caller already holds. Before OK is clicked
        // the field is still null.
        return password.Copy();
      }
    }

    public void Clear()
    {
      this.password.Clear();
    }

    private void OkButton_Click(object sender, RoutedEventArgs e)
    {
      password = passwordTextBox.GetPassword();
      passwordTextBox.Clear();
      this.DialogResult = true;
    }
  }
}
