/*
 * Hosts the book page view and forwards mouse, wheel, scroll bar and key input to commands on the
 * BookReaderViewModel held in DataContext. Mouse positions and the view size are converted from
 * WPF logical units to device pixels with a matrix read on load. Size and visibility changes are
 * debounced through a 10 ms DispatcherTimer before the surface size reaches the view model. Loaded
 * applies the reading theme from registry values and asks to keep the display on. Unloaded clears
 * the size, drops that request and saves the current page for the book title under the registry
 * value "libros".
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using DLReader.Common;
using DLReader.Resources;
using DLReader.ViewModels;
using System.Windows.Controls;
using System.Runtime;
using DLReader.Views;
using Microsoft.Win32;
using ScrollEventArgs = System.Windows.Controls.Primitives.ScrollEventArgs;
using ScrollEventType = System.Windows.Controls.Primitives.ScrollEventType;
using UserControl = System.Windows.Controls.UserControl;

namespace DLReader.Views
{
    /// <summary>
    /// Interaction logic for BookReader.xaml
    /// </summary>
    public partial class BookReader
    {
        /// <summary>
        /// Debounce timer: it stays disabled until ScheduleResize restarts it, and each tick runs
        /// one UpdateViewSize.
        /// </summary>
        private readonly DispatcherTimer resizeTimer;
        /// <summary>
        /// Scale from logical units to device pixels. At 150% scaling M11 and M22 are 1.5, so a
        /// logical width of 800 becomes 1200 pixels.
        /// </summary>
        private Matrix transformToDevice;

        /// <summary>
        /// Holds the side toolbar of the most recently constructed reader, so
        /// BookToolbar.opciones_Click can show or hide it without a reference to this control.
        /// </summary>
        public static BookSideToolbar barra;

        public BookReader()
        {
            InitializeComponent();
            resizeTimer = new DispatcherTimer {Interval = new TimeSpan(0, 0, 0, 0, 10), IsEnabled = false};
            resizeTimer.Tick += ResizeTimer_Tick;

            // Hands the context menu and side toolbar their own view models whenever the reader's
            // DataContext is replaced.
            DataContextChanged += (a, b) =>
            {
                var data = BookReaderViewModel;
                contextMenu.DataContext = data.ContextMenuViewModel;
                sideToolbar.DataContext = data.SideToolbarViewModel;
            };
            // Track is null until the scroll bar template is applied. After that, the current
            // Thumb is pushed to the scroll view model only when it differs, so repeated layout
            // passes do not reassign it.
            LayoutUpdated += (a, b) =>
            {
                if (scrollBar.Track != null && !scrollBar.Track.Thumb.Equals(BookReaderViewModel.ScrollBarViewModel.Thumb))
                {
                    BookReaderViewModel.ScrollBarViewModel.Thumb = scrollBar.Track.Thumb;
                }
            };
            barra = sideToolbar;
        }

        private void SetAppropriateScalingMode()
        {
            if (Enum.IsDefined(typeof(BitmapScalingMode), BitmapScalingMode.NearestNeighbor))
            {
                RenderOptions.SetBitmapScalingMode(image, BitmapScalingMode.NearestNeighbor);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The three registry values combine into one index: (modo-1)*12 + (fuente-1)*3 +
            // (interlineado-1). For example, modo 2, fuente 3 and interlineado 2 give 12+6+1 = 19.
            // Indices are distinct only while fuente stays within 1–4 and interlineado within 1–3.
            int modo = (int)Registry.GetValue(App.keyName, "modo", 1);
            int fuente = (int)Registry.GetValue(App.keyName, "fuente", 1);
            int interlineado = (int)Registry.GetValue(App.keyName, "interlineado", 1);
            int tipoModo = (modo - 1) * 4 * 3 + (fuente - 1) * 3 + interlineado - 1;
            Dalrifen.BookEngine.IRenderer renderer = BookReaderViewModel.Presenter.BookRenderer.Renderer;
            // Only the EPUB renderer takes the CSS index and a theme background: modo 1 is white,
            // modo 2 is black, and any other value uses the fixed hex colour. Other renderers use
            // the colour from Recursos.colorLector.
            if(renderer is Dalrifen.BookEngine.EpubRenderer)
            {
                ((Dalrifen.BookEngine.EpubRenderer)renderer).SetCSSMediaType(tipoModo);
                if (modo == 1)
                {
                    leftBorder.Background = new SolidColorBrush(Colors.White);
                    rightBorder.Background = new SolidColorBrush(Colors.White);
                    this.Background = new SolidColorBrush(Colors.White);
                }
                else if (modo == 2)
                {
                    leftBorder.Background = new SolidColorBrush(Colors.Black);
                    rightBorder.Background = new SolidColorBrush(Colors.Black);
                    this.Background = new SolidColorBrush(Colors.Black);
                }
                else
                {
                    leftBorder.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FEF0DB"));
                    rightBorder.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FEF0DB"));
                    this.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FEF0DB"));
                }
            }
            else
            {
                string theColor = Recursos.colorLector;
                leftBorder.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(theColor));
                rightBorder.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(theColor));
                this.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(theColor));
            }
            // The matrix must be read before UpdateViewSize, because GetPhysicalSize uses it.
            transformToDevice = GetTransformToDeviceMatrix();
            SetAppropriateScalingMode();
            ContextMenu.IsEnabled = true;
            contextMenu.FlowDirection = FlowDirection;
            var data = BookReaderViewModel;
            var scrollData = data.ScrollBarViewModel;
            // The scroll bar is shown only for PDF books. This must happen before UpdateViewSize,
            // because a visible bar's width is subtracted from the surface.
            scrollData.Visible = data.IsPdf;
            UpdateViewSize();
            resizeTimer.Tick += ResizeTimer_Tick;
            image.Focus();
            // ES_CONTINUOUS with ES_DISPLAY_REQUIRED keeps the display on until Unloaded resets
            // the state with ES_CONTINUOUS alone.
            App.SetThreadExecutionState(
            App.EXECUTION_STATE.ES_CONTINUOUS |
            App.EXECUTION_STATE.ES_DISPLAY_REQUIRED);

            toolbar.Titulo.Text = data.ToolbarViewModel.Title;
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Size.Empty skips the rounding in UpdateViewModelSize and is passed on unchanged.
            UpdateViewModelSize(Size.Empty);
            resizeTimer.Tick -= ResizeTimer_Tick;
            App.SetThreadExecutionState(App.EXECUTION_STATE.ES_CONTINUOUS);

            string titulo = BookReaderViewModel.ToolbarViewModel.Title;
            // Each stored line has the form "title|page|total". Every line whose title matches
            // gets its page replaced, and the list is rebuilt in its original order. Empty lines
            // are dropped, and each remaining line needs at least three '|' fields. If no line
            // matches, or the value is empty, a new line is added with the current page and the
            // total page count.
            string libros = (string)Registry.GetValue(App.keyName, "libros", "");
            string cambio = "";
            if(libros != "")
            {
                string[] x, uno = libros.Split('\n');
                bool encuentra = false;
                foreach (string linea in uno)
                {
                    if (linea == "") continue;
                    x = linea.Split('|');
                    if(x[0] == titulo)
                    {
                        x[1] = ""+BookReaderViewModel.Page;
                        encuentra = true;
                    }
                    cambio +=  x[0] + "|" + x[1] + "|" + x[2] + "\n";
                }
                if(!encuentra) cambio += titulo + "|" + BookReaderViewModel.Page + "|" + BookReaderViewModel.BottomToolbarViewModel.TotalPages + "\n";
            }
            else cambio = titulo + "|" + BookReaderViewModel.Page + "|" + BookReaderViewModel.BottomToolbarViewModel.TotalPages + "\n";
            Registry.SetValue(App.keyName, "libros", cambio);
        }

        private void scrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            BookReaderViewModel.SetScrollCommand.Execute(e.NewValue);
            image.Focus();
        }

        private void UserControl_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A positive Delta (wheel turned away from the user) lowers the scroll value by 0.1,
            // and a negative one raises it by 0.1.
            BookReaderViewModel.SetScrollCommand.Execute(scrollBar.Value - 0.1 * Math.Sign(e.Delta));
            image.Focus();
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ScheduleResize();
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible)
            {
                ScheduleResize();
            }
        }

        /// <summary>
        /// Disabling the timer makes it fire once per burst of resize events.
        /// </summary>
        private void ResizeTimer_Tick(object sender, EventArgs e)
        {
            resizeTimer.IsEnabled = false;
            UpdateViewSize();
        }

        private void Image_OnKeyDown(object sender, KeyEventArgs e)
        {
            // Handled starts true and is cleared only in the default case, so unhandled keys keep
            // routing. F11 and Escape return early and stay handled without scrolling.
            e.Handled = true;
            double newValue = 0;
            var scrollMode = ScrollEventType.ThumbPosition;
            switch (e.Key)
            {
                case Key.Home:
                    scrollMode = ScrollEventType.First;
                    newValue = scrollBar.Minimum;
                    break;
                case Key.Prior:
                    scrollMode = ScrollEventType.LargeDecrement;
                    newValue = scrollBar.Value - scrollBar.LargeChange;
                    break;
                case Key.Up:
                    scrollMode = ScrollEventType.SmallDecrement;
                    newValue = scrollBar.Value - ViewModels.BookReaderViewModel.ScrollLineChange;
                    break;
                case Key.Left :
                    scrollMode = ScrollEventType.LargeDecrement;
                    // Moves to the previous whole value: 3.0 gives Floor(2.99) = 2, and 3.4 gives
                    // 3.
                    newValue = Math.Floor(scrollBar.Value - .01);
                    break;
                case Key.Next:
                    scrollMode = ScrollEventType.LargeIncrement;
                    newValue = scrollBar.Value + scrollBar.LargeChange;
                    break;
                case Key.Down:
                    scrollMode = ScrollEventType.SmallIncrement;
                    newValue = scrollBar.Value + ViewModels.BookReaderViewModel.ScrollLineChange;
                    break;
                    case Key.Right:
                    scrollMode = ScrollEventType.LargeIncrement;
                    // Moves to the next whole value: 3.0 gives Ceiling(3.01) = 4, and 3.4 gives 4.
                    newValue = Math.Ceiling(scrollBar.Value + .01);
                    break;
                case Key.End:
                    scrollMode = ScrollEventType.Last;
                    newValue = scrollBar.Maximum;
                    break;
                case Key.F11:
                    Functions.PerformClick(toolbar.pantCompleta);
                    return;
                case Key.Escape:
                    // Escape only leaves full screen and never enters it.
                    if(toolbar.pantallaCompleta) Functions.PerformClick(toolbar.pantCompleta);
                    return;
                default:
                    e.Handled = false;
                    break;
            }
            if (e.Handled)
            {
                scrollBar_Scroll(this, new ScrollEventArgs(scrollMode, newValue));
            }
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            e.Handled = true;
            image.Focus();
            MouseEventModifiers mouseEventModifiers;
            // When both buttons are down, the left button wins. Presses with neither button down
            // still take focus and are marked handled, but are not sent to the view model.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                mouseEventModifiers = MouseEventModifiers.LeftButtonPressed;
            }
            else if (e.RightButton == MouseButtonState.Pressed)
            {
                mouseEventModifiers = MouseEventModifiers.RightButtonPressed;
            }
            else
                return;
            Point position = GetMousePosition(e);
            BookReaderViewModel.MouseDownCommand.Execute(new MouseEventArguments
            {
                Position = position,
                Modifiers = mouseEventModifiers
            });
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            e.Handled = true;
            Point position = GetMousePosition(e);
            // Mouse up sends the position only, with no button modifier.
            BookReaderViewModel.MouseUpCommand.Execute(new MouseEventArguments
            {
                Position = position,
            });
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            e.Handled = true;
            var position = GetMousePosition(e);
            // During a move only the left button is reported, for dragging. Any other state is
            // sent as None.
            var modifiers = e.LeftButton == MouseButtonState.Pressed
                ? MouseEventModifiers.LeftButtonPressed
                : MouseEventModifiers.None;
            BookReaderViewModel.MoveMouseCommand.Execute(new MouseEventArguments
            {
                Position = position,
                Modifiers = modifiers
            });
        }

        private BookReaderViewModel BookReaderViewModel
        {
            get { return (BookReaderViewModel)DataContext; }
        }

        private void ScheduleResize()
        {
            // Stopping and restarting resets the 10 ms interval, so the resize runs only after
            // size changes have stopped for that long.
            resizeTimer.IsEnabled = true;
            resizeTimer.Stop();
            resizeTimer.Start();
        }

        private Matrix GetTransformToDeviceMatrix()
        {
            // A temporary HwndSource is created only to read the device transform for the current
            // DPI, and it is disposed straight after.
            using (var source = new System.Windows.Interop.HwndSource(new System.Windows.Interop.HwndSourceParameters()))
            {
                return source.CompositionTarget.TransformToDevice;
            }
        }

        private Size GetPhysicalSize(Size logicalSize)
        {
            return (Size)transformToDevice.Transform((Vector)logicalSize);
        }

        private Point GetPhysicalPoint(Point logicalPoint)
        {
            return (Point)transformToDevice.Transform((Vector)logicalPoint);
        }

        private void UpdateViewSize()
        {
            var surfaceSize = GetPhysicalSize(CalcSurfaceSize());
            UpdateViewModelSize(surfaceSize);
        }

        private Size CalcSurfaceSize()
        {
            var logicalViewFullSize = grid.RenderSize;
            double widthOfScrollBar = scrollBar.Visibility == Visibility.Visible ? scrollBar.Width : 0;
            var surfaceSize = logicalViewFullSize;
            // Only the width is reduced: it loses the borders and, when the scroll bar is visible,
            // its width, and is clamped at 0. For example, 1000 − 17 − 100 − 100 = 783. The height
            // is passed through unchanged.
            surfaceSize.Width = Math.Max(logicalViewFullSize.Width - widthOfScrollBar - leftBorder.ActualWidth - rightBorder.ActualWidth, 0);
            return surfaceSize;
        }

        private Point GetMousePosition(MouseEventArgs e)
        {
            // The position is taken relative to the page image, not the whole control.
            var logicalMousePosition = e.GetPosition(image);
            return GetPhysicalPoint(logicalMousePosition);
        }

        private void UpdateViewModelSize(Size newSize)
        {
            // DPI is reported on every update, including the Size.Empty sent on unload.
            BookReaderViewModel.UpdateActualDpi(transformToDevice.M11, transformToDevice.M22);
            if (!newSize.IsEmpty)
            {
                // Pixel sizes are rounded up, so 782.4 × 600.2 becomes 783 × 601.
                newSize.Width = Math.Ceiling(newSize.Width);
                newSize.Height = Math.Ceiling(newSize.Height);
            }
            BookReaderViewModel.UpdateSize(newSize);
        }
    }
}
