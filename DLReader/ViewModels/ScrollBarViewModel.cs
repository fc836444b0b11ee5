using System.ComponentModel;
using System.Windows.Controls.Primitives;
using DLReader.Presentation.Interfaces;

namespace DLReader.ViewModels
{
    /// <summary>
    /// State of the reader's scroll bar (scrollBar in BookReader.xaml binds to it). The presenter
    /// fills it through IScrollable and asks InProgress while the user drags the thumb.
    /// </summary>
    internal sealed class ScrollBarViewModel : IScrollable, INotifyPropertyChanged
    {
        private double minimum;
        private double maximum;
        private double value;
        private double viewportSize;
        private double largeChange;
        private bool enabled;
        private bool visible;

        public event PropertyChangedEventHandler PropertyChanged;

        public double Minimum
        {
            get { return minimum; }
            private set { minimum = value; RaisePropertyChanged("Minimum"); }
        }

        public double Maximum
        {
            get { return maximum; }
            private set { maximum = value; RaisePropertyChanged("Maximum"); }
        }

        public double Value
        {
            get { return value; }
            set { this.value = value; RaisePropertyChanged("Value"); }
        }

        public double ViewportSize
        {
            get { return viewportSize; }
            private set { viewportSize = value; RaisePropertyChanged("ViewportSize"); }
        }

        /// <summary>
        /// One screen: the page commands move the scroll by this much.
        /// </summary>
        public double LargeChange
        {
            get { return largeChange; }
            private set { largeChange = value; RaisePropertyChanged("LargeChange"); }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; RaisePropertyChanged("Enabled"); }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; RaisePropertyChanged("Visible"); }
        }

        /// <summary>
        /// The thumb of the scroll bar's track, handed in by the view once its template is applied.
        /// </summary>
        public Thumb Thumb { get; set; }

        public bool InProgress
        {
            get { return Thumb != null && Thumb.IsDragging; }
        }

        public void SetScroll(double min, double max, double value, double extent)
        {
            Minimum = min;
            Maximum = max;
            Value = value;
            ViewportSize = extent;
            LargeChange = extent;
        }

        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
