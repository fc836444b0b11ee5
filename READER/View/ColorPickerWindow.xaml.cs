/*
 * Lets the user pick one of the predefined WPF brushes from a list and reports each choice through
 * a callback. When the window loads, it fills the list with the static properties of Brushes.
 * Selecting an item reads that property's brush and passes it to the action given to the
 * constructor.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Reflection;
using System.Windows.Controls;

namespace READER.View
{
    /// <summary>
    /// Interactions logic for ColorPickerWindow.xaml
    /// </summary>
    public partial class ColorPickerWindow : Window
    {
        Brush _selectedColor;
        Action<Brush> callback;

        public ColorPickerWindow()
        {
            InitializeComponent();
        }
        public ColorPickerWindow(Action<Brush> action)
        {
            InitializeComponent();
            callback = action;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Each list item is a PropertyInfo describing one static Brushes property, not a
            // Brush.
            colorList.ItemsSource = typeof(Brushes).GetProperties();
        }

        private void colorList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The property is static, so GetValue takes a null target.
            _selectedColor = (Brush)(e.AddedItems[0] as PropertyInfo).GetValue(null, null);
            callback.Invoke(_selectedColor);
        }
    }
}
