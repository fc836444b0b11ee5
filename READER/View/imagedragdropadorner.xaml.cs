/*
 * Drag-drop adorner that updates its visuals when three values change: the drop state picks the
 * indicator image, the book count sets the count text, and a flag shows or hides the count badge.
 * Each handler casts d to this type, so it must be an ImageDragDropAdorner.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WpfControls.Adorners;

namespace READER.View
{
    /// <summary>
    /// Lógica de interacción para ImageDragDropAdorner.xaml
    /// </summary>
    public partial class ImageDragDropAdorner : DragDropAdornerBase
    {
        public ImageDragDropAdorner()
        {
            InitializeComponent();
        }

        public override void StateChangedHandler(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ImageDragDropAdorner adorner = (ImageDragDropAdorner)d;

            // Only CanDrop and CannotDrop swap the image; any other state keeps the current
            // indicator.
            switch ((DropState)e.NewValue)
            {
                case DropState.CanDrop:
                    // The window resource must exist and be an Image, or reading Source fails.
                    adorner.indicator.Source = (MainWindow.Instance.Resources["dropIcon"] as Image).Source;
                    break;
                case DropState.CannotDrop:
                    adorner.indicator.Source = (MainWindow.Instance.Resources["noDropIcon"] as Image).Source;
                    break;
            }
        }

        public override void BookCountChangedHandler(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ImageDragDropAdorner adorner = (ImageDragDropAdorner)d;
            // The new value must be a string, since it is cast directly.
            adorner.bookCount.Text = (string)e.NewValue;
        }

        public override void BookCountVisibilityChangedHandler(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ImageDragDropAdorner adorner = (ImageDragDropAdorner)d;
            // Hidden still reserves the badge's layout space, unlike Collapsed.
            if ((Boolean)e.NewValue == false)
                adorner.bookCountBg.Visibility = Visibility.Hidden;
            else
                adorner.bookCountBg.Visibility = Visibility.Visible;
        }
    }
}
