/*
 * Side panel switcher: a set of radio buttons (Toc, Bookmarks, Notes, Search, Settings) plus a
 * panel of clickable names that is shown only while no panel is selected. Clicking a name checks
 * the matching radio button and runs its command.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DLReader.Views
{
    /// <summary>
    /// Interaction logic for BookSideToolbar.xaml
    /// </summary>
    public partial class BookSideToolbar : UserControl
    {
        public BookSideToolbar()
        {
            InitializeComponent();
            // Clearing and restoring DataContext after load forces every binding to re-evaluate
            // against the same object.
            Loaded += (a, b) =>
            {
                var dc = DataContext;
                DataContext = null;
                DataContext = dc;
            };
        }

        private void Opciones_click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Convert.ToBoolean turns a null IsChecked into false, so the names panel is visible
            // exactly when no radio button is checked.
            if (!Convert.ToBoolean(Toc.IsChecked) &&
                !Convert.ToBoolean(Bookmarks.IsChecked) &&
                !Convert.ToBoolean(Notes.IsChecked) &&
                !Convert.ToBoolean(Search.IsChecked) &&
                !Convert.ToBoolean(Settings.IsChecked))
            {
                nombres.Visibility = Visibility.Visible;
            }
            else nombres.Visibility = Visibility.Collapsed;
        }

        private void nombres_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any sender other than the four named labels selects Settings.
            if (sender == tdc) Toc.IsChecked = true;
            else if (sender == favoritos) Bookmarks.IsChecked = true;
            else if (sender == notas) Notes.IsChecked = true;
            else if (sender == busqueda) Search.IsChecked = true;
            else Settings.IsChecked = true;
            // A check set in code does not raise Click, so the label visibility is refreshed and
            // the chosen panel's command run here by hand.
            Opciones_click(sender, new RoutedEventArgs());
            foreach (RadioButton boton in new[] { Toc, Bookmarks, Notes, Search, Settings })
                if (boton.IsChecked == true) boton.Command.Execute(boton.CommandParameter);
        }
    }
}
