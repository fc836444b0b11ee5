/*
 * Provides a control panel for media overlay playback and forwards volume, play rate, colour,
 * skip, escape, previous/next and play/pause to the reader object at
 * MainDataProxy.Instance.MainReaderDataProxy.ReaderVO. On load it copies the reader's current
 * volume, rate, colour and playing state into the controls. It also starts a one-second
 * DispatcherTimer that switches the icon to pause when playback starts without the user pressing
 * play. Colours are passed as uint values and drawn on the "rect" shape through "#" plus hex text.
 * Closing clears ReadingView's _mediaOverlayShown flag and stops the timer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using WF = System.Windows.Forms;
using WM = System.Windows.Media;

using READER;
using READER.Model;
using READER.Model.IO;
using READER.Model.Utils;
using READER.Model.VO;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Forms;

using System.Speech.Synthesis;
using System.Media;
using System.Windows.Threading;

namespace READER.View
{
    public partial class MediaOverlayWindow : Window
    {
        /// <summary>
        /// This field is static, but onWindowLoad resets it to false for each new window before
        /// reading the reader's state.
        /// </summary>
        private static Boolean isPlayingIcon = false;
        /// <summary>
        /// Created in onWindowLoad, so it is null until the window loads; Window_Closed checks for
        /// that.
        /// </summary>
        private DispatcherTimer timer;
        /// <summary>
        /// Used when the reader reports colour 0, and by ResetColor.
        /// </summary>
        private uint defaultColor;

        public MediaOverlayWindow(uint color, float rate)
        {
            defaultColor = color;

            InitializeComponent();

            // The rate is set on the reader before the window loads, and onWindowLoad reads it
            // back into the speed slider.
            MainDataProxy.Instance.MainReaderDataProxy.ReaderVO.setPlayRate(rate);
        }

        private void FillColor(uint color)
        {
            // 0 means "use the default", so a stored colour of exactly 0 (black with no alpha
            // byte) also shows as the default.
            if (color == 0)
            {
                color = defaultColor;
            }
            
            System.Windows.Shapes.Rectangle r = (System.Windows.Shapes.Rectangle)this.FindName("rect");
            // "X6" pads to at least six hex digits, e.g. 0xFF8800 gives "#FF8800". A value with an
            // alpha byte gives eight digits, e.g. 0xFFFF0000 gives "#FFFF0000", which
            // BrushConverter reads as ARGB.
            string hexColorString = "#" + color.ToString("X6");

            System.Windows.Media.Brush newBrush;
            var converter = new System.Windows.Media.BrushConverter();
            newBrush = (System.Windows.Media.Brush)converter.ConvertFromString(hexColorString);

            r.Fill = newBrush;
        }

        private void onWindowLoad(object sender, RoutedEventArgs e)
        {
            float volume = MainDataProxy.Instance.MainReaderDataProxy.ReaderVO.getMediaVolume;

            System.Windows.Controls.Slider slider = (System.Windows.Controls.Slider)this.FindName("SliderVolume");
            slider.Value = volume;

            updatePlayRateUI();

            FillColor(MainDataProxy.Instance.MainReaderDataProxy.ReaderVO.getColor);

            Boolean isPlaying = MainDataProxy.Instance.MainReaderDataProxy.ReaderVO.IsMediaOverlayPlaying;
            // Reset because the field is static and may still hold a previous window's value.
            isPlayingIcon = false;
            if (isPlaying)
            {
                System.Windows.Controls.Button button = (System.Windows.Controls.Button)this.FindName("MediaButton");
                button.Template = (ControlTemplate)this.Resources["PauseTemplate"];
                isPlayingIcon = true;
            }

            //Track changes to MO
            timer = new DispatcherTimer();
            timer.Tick += new EventHandler(dispatcherTimer_Tick);
            timer.Interval = new System.TimeSpan(0, 0, 1);
            timer.Start();
        }

        /// <summary>
        /// Only the start of playback is synced here; if the reader stops playing on its own, the
        /// icon stays on pause until toggled.
        /// </summary>
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            if (MainDataProxy.Instance.MainReaderDataProxy.ReaderVO != null) {
                Boolean isPlaying = MainDataProxy.Instance.MainReaderDataProxy.ReaderVO.IsMediaOverlayPlaying;
                if (isPlaying && !isPlayingIcon)
                {
                    TogglePlayIcon();
                }
            }
        }
        
        private void VolumeChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
                Slider slider = sender as System.Windows.Controls.Slider;
                // The slider's double is narrowed to float for the reader.
                float value = (float)slider.Value;

                MainDataProxy.Instance.MainReaderDataProxy.ReaderVO.setMediaVolume(value);
        }

        private void PrevMedia(object sender, RoutedEventArgs e)
        {
                MainDataProxy.Instance.MainReaderDataProxy.ReaderVO.goToPreviousMediaOverlay();

        }

        private void NextMedia(object sender, RoutedEventArgs e)
        {
                MainDataProxy.Instance.MainReaderDataProxy.ReaderVO.goToNextMediaOverlay();

        }

        private void updatePlayRateUI()
        {
            float rate = MainDataProxy.Instance.MainReaderDataProxy.ReaderVO.getPlayRate;

            System.Windows.Controls.Slider slider = (System.Windows.Controls.Slider)this.FindName("SliderSpeed");
            slider.Value = rate;

            System.Windows.Controls.Label label = (System.Windows.Controls.Label)this.FindName("rateLabel");
            // Two decimals plus "x", e.g. a rate of 1.5 shows "1.50x"; the null check lets the
            // label be absent.
            if (label != null) label.Content = rate.ToString("0.00") + "x";
        }

        private void ResetPlayRate(object sender, RoutedEventArgs e)
        {
            MainDataProxy.Instance.MainReaderDataProxy.ReaderVO.setPlayRate(1);

            updatePlayRateUI();
        }

        private void RateChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

            Slider slider = sender as System.Windows.Controls.Slider;
            float value = (float)slider.Value;
           
            System.Windows.Controls.Label label = (System.Windows.Controls.Label)this.FindName("rateLabel");
            if (label != null) label.Content = value.ToString("0.00") + "x";
            MainDataProxy.Instance.MainReaderDataProxy.ReaderVO.setPlayRate(value);
        }
   
        private void EscapeMedia(object sender, RoutedEventArgs e)
        {
                MainDataProxy.Instance.MainReaderDataProxy.ReaderVO.escapeMOContext();
        }

        private void ToggleSkipBtn(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Button btn = sender as System.Windows.Controls.Button;

            // Compares the template object against the resource, so the first click switches to
            // SkipDownTemplate. The icon flips locally and is never compared with the reader's
            // skip state.
            if (btn.Template == (ControlTemplate)this.Resources["SkipTemplate"])
            {
                btn.Template = (ControlTemplate)this.Resources["SkipDownTemplate"];
            }
            else
            {
                btn.Template = (ControlTemplate)this.Resources["SkipTemplate"];
            }

            MainDataProxy.Instance.MainReaderDataProxy.ReaderVO.ToggleSkipability();
        }

        private void OpenPicker(object sender, RoutedEventArgs e)
        {
                ColorDialog colorChooser = new ColorDialog();
                
                if (colorChooser.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Converts the WinForms dialog colour, alpha included, into a WPF brush.
                    WM.SolidColorBrush colorBrush = new WM.SolidColorBrush(WM.Color.FromArgb(colorChooser.Color.A, colorChooser.Color.R, colorChooser.Color.G, colorChooser.Color.B));
                    fillRect(colorBrush);
                }
        }

        private void ResetColor(object sender, RoutedEventArgs e)
        {
                FillColor(defaultColor);
                MainDataProxy.Instance.MainReaderDataProxy.ReaderVO.setColor(defaultColor);


                // Resetting the colour also resets the play rate to 1.
                ResetPlayRate(sender, e);
        }

        private void fillRect(WM.Brush brush)
        {
            Rectangle r = this.FindName("rect") as System.Windows.Shapes.Rectangle;

            if (brush != null)
            {
                r.Fill = brush;
            }
            else
            {
                // A null brush falls back to black, so the reader always receives a colour.
                brush = new WM.SolidColorBrush(WM.Colors.Black);
                r.Fill = brush;
            }

            WM.SolidColorBrush scb = brush as WM.SolidColorBrush;
            // Color.ToString gives "#AARRGGBB"; without '#' it parses as hex, e.g. opaque red
            // "#FFFF0000" becomes 0xFFFF0000.
            string hex = scb.Color.ToString();
            hex = hex.Substring(1, hex.Length - 1);
            uint color = Convert.ToUInt32(hex, 16);

            MainDataProxy.Instance.MainReaderDataProxy.ReaderVO.setColor(color);
        }

        private void TogglePlayIcon()
        {

            System.Windows.Controls.Button btn = this.FindName("MediaButton") as System.Windows.Controls.Button;

            // The template currently in use decides the direction, and isPlayingIcon is kept in
            // step so the timer does not flip the icon again.
            if (btn.Template == (ControlTemplate)this.Resources["PlayTemplate"])
            {
                btn.Template = (ControlTemplate)this.Resources["PauseTemplate"];
                isPlayingIcon = true;
            }
            else
            {
                btn.Template = (ControlTemplate)this.Resources["PlayTemplate"];
                isPlayingIcon = false;
            }
        }

        private void TogglePlayBtn(object sender, RoutedEventArgs e)
        {

                // The icon flips before the reader toggles, and the two are not checked against
                // each other.
                TogglePlayIcon();
                MainDataProxy.Instance.MainReaderDataProxy.ReaderVO.ToggleMediaOverlay();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Reaches ReadingView through the MainWindow singleton.
            MainWindow.Instance.ReadingView._mediaOverlayShown = false;
            if (timer != null)
            {
                timer.Stop();
            }
        }
    }
}
