/*
 * Shows an advertisement image with a yellow countdown label over its top-right corner, built from
 * a Grid that holds an Image and a TextBlock. Setting Source calls LoadImage, which first asks
 * ImageCacheContainer for a cached local copy and otherwise downloads through ImageTransport, then
 * wraps the local Uri in a BitmapImage whose open and failure events are passed on through the
 * base class. The countdown runs separately: TimeStart starts a one-second DispatcherTimer, and
 * when the count reaches zero the timer stops and FireImageOverEvent is raised.
 */
using System;
using Windows.ApplicationModel.Core;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
namespace SeldaLor.Advertising.UI
{
    class AdImage : AdvertisementControlBase
    {
        public AdImage()
        {
            // The count starts at 5 and the label stays empty until the first tick, which shows
            // "4s"; the fifth tick clears the label and ends the countdown, five seconds after
            // TimeStart.
            this.secondsLeft = 5;

            this.timer = new DispatcherTimer();
            this.timer.Interval = TimeSpan.FromSeconds(1);
            this.timer.Tick += this.Timer_Tick;
            this.HorizontalContentAlignment = HorizontalAlignment.Stretch;
            this.VerticalContentAlignment = VerticalAlignment.Stretch;

            _Image = new Image();
            _Image.Stretch = Stretch.Fill;

            // The Image goes in as child 0 and the TextBlock as child 1, so the TextBlock draws
            // over the image and the index-based alignment below depends on this order.
            Grid grid = new Grid();
            grid.Children.Add(_Image);
            countdownText = new TextBlock();
            countdownText.FontSize = 40;
            countdownText.Foreground = new SolidColorBrush(Colors.Yellow);
            grid.Children.Add(countdownText);

            grid.Children[0].SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Stretch);
            grid.Children[0].SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Stretch);
            grid.Children[1].SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right);
            grid.Children[1].SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Top);
            Content = grid;
        }

        private TextBlock countdownText;
        private DispatcherTimer timer;
        /// <summary>
        /// The count of seconds left is never reset, so calling TimeStart again after the countdown
        /// has ended drops it below zero on the next tick and raises the over event again.
        /// </summary>
        private int secondsLeft;

        private void Timer_Tick(object sender, object e)
        {
            this.secondsLeft--;
            countdownText.Text = secondsLeft > 0 ? secondsLeft.ToString()+"s" : string.Empty;

            // Using <= rather than == also catches counts that are already below zero.
            if (this.secondsLeft <= 0)
            {
                timer.Stop();
                FireImageOverEvent();
            }
        }

        internal override void TimeStart()
        {
            timer.Start();
        }


        ~AdImage()
        {
        }


        /// <summary>
        /// The callback runs only when the value changes, so the default null never triggers a
        /// load; each new Uri starts a fresh LoadImage.
        /// </summary>
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(Uri), typeof(AdImage),
                new PropertyMetadata(null, SourceChangedCallback));

        /// <summary>
        /// Gets or sets the Uri to the content.
        /// </summary>
        public Uri Source
        {
            get { return (Uri)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        private static void SourceChangedCallback(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            (o as AdImage).LoadImage();
        }


        /// <summary>
        /// The default is Uniform, but the constructor sets the inner image to Fill and the
        /// callback runs only on a change, so the image fills the control until Stretch is set.
        /// </summary>
        public static readonly DependencyProperty StretchProperty =
           DependencyProperty.Register("Stretch", typeof(Stretch), typeof(AdImage),
               new PropertyMetadata(Stretch.Uniform, StretchChangedCallback));

        /// <summary>
        /// Gets or sets how the image is stretched.
        /// </summary>
        public Stretch Stretch
        {
            get { return (Stretch)GetValue(StretchProperty); }
            set { SetValue(StretchProperty, value); }
        }

        private static void StretchChangedCallback(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            AdImage control = o as AdImage;
            control._Image.Stretch = control.Stretch;
        }
        

        private static void OnSourceChangedCallback(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            (o as AdImage).LoadImage();
        }

        private static void OnStretchChangedCallback(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            AdImage control = o as AdImage;
            control._Image.Stretch = control.Stretch;
        }

        private const string ContentImage = "content";
        private Image _Image;

        private void ClearImage()
        {
            if (_Image == null)
            {
                return;
            }

            // The clear is queued on the main view's dispatcher and not awaited, so ClearImage
            // returns before the source is actually cleared.
            CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, delegate
            {
                _Image.Source = null;
            });
        }

        /// <summary>
        /// The handler removes itself so a given bitmap reports its opening only once;
        /// OnImageFailed does the same for failures.
        /// </summary>
        private void OnImageOpened(object sender, RoutedEventArgs e)
        {
            (sender as BitmapImage).ImageOpened -= OnImageOpened;
            FireImageOpenedEvent();
        }

        private void OnImageFailed(object sender, ExceptionRoutedEventArgs e)
        {
            (sender as BitmapImage).ImageFailed -= OnImageFailed;
            FireImageFailedEvent(new Exception(e.ErrorMessage));
        }

        /// <summary>
        /// A null or empty Uri clears the image. A download failure is reported here, while a
        /// downloaded file that cannot be decoded is reported later through OnImageFailed.
        /// </summary>
        private async void LoadImage()
        {
            if (this._Image == null)
            {
                return;
            }

            if (Source == null || string.IsNullOrEmpty(Source.AbsoluteUri))
            {
                ClearImage();
            }
            else
            {
                Uri source = Source;
                // We try to find it from our own cache container.
                var cacheItem = await ImageCacheContainer.Container.LookUpAsync(source);
                // A Source set again meanwhile has started its own load, which shows its image.
                if (source != Source)
                {
                    return;
                }
                if (cacheItem != null)
                {
                    _Image.Source = CreateBitmapImage(cacheItem.LocalUri);
                }
                else
                {
                    // Transport the image.
                    var transport = new ImageTransport(source);
                    ImageTransportResult result = await transport.GetAsync();
                    if (source != Source)
                    {
                        return;
                    }
                    if (result.Exception == null)
                    {
                        _Image.Source = CreateBitmapImage(result.LocalUri);
                    }
                    else
                    {
                        // The transport's own exception is not passed on; listeners get this
                        // generic message instead.
                        FireImageFailedEvent(new Exception("Can not get specified content."));
                    }
                }
            }
        }

        private BitmapImage CreateBitmapImage(Uri source)
        {
            var bmp = new BitmapImage();
            bmp.CreateOptions = BitmapCreateOptions.None;
            // The handlers are attached before UriSource is assigned so they are in place when
            // loading starts.
            bmp.ImageFailed += OnImageFailed;
            bmp.ImageOpened += OnImageOpened;
            // With an empty Uri the bitmap gets no source, and neither of its events is raised.
            if (!string.IsNullOrEmpty(source.AbsoluteUri))
            {
                bmp.UriSource = source;
            }

            return bmp;
        }
    }
}
