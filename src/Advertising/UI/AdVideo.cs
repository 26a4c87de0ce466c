/*
 * Plays an ad video and overlays a yellow countdown in seconds at the top-left. Changing Source
 * runs LoadVideo. A non-null source is assigned to the MediaElement, a one-second DispatcherTimer
 * is created on first use, and ImageOpened is raised. A null source is cleared through the UI
 * dispatcher. MediaOpened starts the timer. Each tick decrements videotime and shows the whole
 * seconds left, then stops and raises VideoCompleted once it drops below 1. The countdown only
 * runs if other code has set videotime.
 */
using System;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.Media.Core;
using System.Threading.Tasks;
using Windows.Media.Playback;
using SeldaLor.Tools;

namespace SeldaLor.Advertising.UI
{
    internal class AdVideo : AdvertisementControlBase
    {
        public static readonly DependencyProperty SourceProperty =
        DependencyProperty.Register("Source", typeof(Uri), typeof(AdVideo), new PropertyMetadata(null, SourceChangedCallback));
        public Uri Source
        {
            get { return (Uri)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }
        /// <summary>
        /// Runs on every change of Source, including a change to null; because it is async void,
        /// the setter does not wait for loading.
        /// </summary>
        static async void SourceChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            await (d as AdVideo).LoadVideo();
        }
        private Grid grid;
        public AdVideo()
        {
            Background = new SolidColorBrush(Colors.Blue);
            HorizontalContentAlignment = HorizontalAlignment.Stretch;
            VerticalContentAlignment = VerticalAlignment.Stretch;
            HorizontalAlignment = HorizontalAlignment.Stretch;
            VerticalAlignment = VerticalAlignment.Stretch;

            // The MediaElement must be child 0, because LoadVideo and ClearVideo look it up by
            // that index.
            var mediaElement = new Windows.UI.Xaml.Controls.MediaElement();
            mediaElement.Tapped += (sender, e) =>
            {
                // Raises the tap with the control itself as sender, not the MediaElement.
                FireVideoTappedEvent(this, e);
            };

            mediaElement.AutoPlay = true;

            mediaElement.MediaOpened += OnMediaOpened;

            grid = new Grid();
            grid.Children.Add(mediaElement);


            countdownText = new TextBlock();
            countdownText.FontSize = 40;
            countdownText.Foreground = new SolidColorBrush(Colors.Yellow);
            grid.Children.Add(countdownText);
            // Child 1 is the countdown text, pinned to the top-left over the video.
            grid.Children[1].SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Left);
            grid.Children[1].SetValue(VerticalAlignmentProperty, VerticalAlignment.Top);

            Content = grid;



            Background = new SolidColorBrush(Colors.Purple);



        }


        private TextBlock countdownText;
        /// <summary>
        /// Seconds left in the countdown; while null, timer ticks change nothing.
        /// </summary>
        internal double? videotime;

        private void OnMediaOpened(object sender, RoutedEventArgs e)
        {
            // LoadVideo creates the timer in the same synchronous step as assigning the source, so
            // it already exists when MediaOpened is handled.
            timer.Start();
           
        }

        ~AdVideo()
        {
        }

        async Task LoadVideo()
        {
            // A source without "mp4" in its text is only logged; loading still goes ahead.
            if (Source != null && !Source.ToString().Contains("mp4"))
            {
                await Log.WriteAsync("视频地址错误" + Source.ToString());
            }

            var mediaElement = grid.Children[0] as Windows.UI.Xaml.Controls.MediaElement;
            if (mediaElement != null)
            {
                if (Source == null || string.IsNullOrEmpty(Source.AbsoluteUri))
                {
                    // A cleared video counts down no more.
                    timer?.Stop();
                    await ClearVideo();
                }
                else
                {
                    CreateMedia(Source).Dispose();
                    mediaElement.Source = Source;
                    // Only one timer is ever created, and it is reused for later sources;
                    // videotime is not reset here.
                    if (timer == null)
                    {
                        timer = new Windows.UI.Xaml.DispatcherTimer();
                        timer.Interval = TimeSpan.FromSeconds(1);
                        timer.Tick += Timer_Tick;
                    }

                    FireImageOpenedEvent();
                }
            }

           
        }

        private Windows.UI.Xaml.DispatcherTimer timer;

        private void Timer_Tick(object sender, object e)
        {
            if (videotime == null)
                return;
            // For example, starting at 2.5: the first tick gives 1.5 and shows "1秒"; the next
            // gives 0.5, shows "0秒", stops the timer and raises VideoCompleted.
            this.videotime = this.videotime - 1;

            countdownText.Text = Math.Floor(this.videotime.Value).ToString() + "秒";
            if (this.videotime < 1 && this.videotime != null)
            {
                timer.Stop();
                FireVideoCompletedEvent();
            }
        }

        async Task ClearVideo()
        {
            var mediaElement = grid.Children[0] as Windows.UI.Xaml.Controls.MediaElement;
            if (mediaElement != null)
            {
                // The source is cleared on the main view's UI thread through its dispatcher, and
                // the method awaits that call.
                await Windows.ApplicationModel.Core.CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(CoreDispatcherPriority.Normal,
                 () =>
                 {
                     mediaElement.Source = null;
                 });
            }
        }

        private MediaSource CreateMedia(Uri uri)
        {
         
            return MediaSource.CreateFromUri(uri);
        }
    }
}
