/*
 * Base content control for ad panels that holds the ad events and an "open scene" switch. Each
 * Fire method raises one event, with the control as sender except for the tap, which forwards the
 * sender it was given. Setting OpenScene to true calls the virtual TimeStart, so a subclass can
 * start its own timing when the scene opens.
 */
using System;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;

namespace SeldaLor.Advertising.UI
{
    /// <summary>
    /// 提供公用的处理逻辑
    /// </summary>
    internal class AdvertisementControlBase : ContentControl
    {
        /// <summary>
        /// These three are public delegate fields rather than events, so outside code can assign
        /// them directly, which replaces any earlier handler.
        /// </summary>
        public EventHandler VideoCompleted;
        public EventHandler<TappedRoutedEventArgs> VideoTapped;
        public EventHandler ImageOver;

        public event EventHandler ImageOpened;
        public event EventHandler<Exception> ImageFailed;
        public void FireImageOpenedEvent()
        {
            // Copying the delegate into a local before the call means a handler removed between
            // the check and the call cannot cause a null call.
            if (ImageOpened is EventHandler handler)
            {
                handler(this, EventArgs.Empty);
            }
        }
        public void FireImageFailedEvent(Exception ex)
        {
            ImageFailed?.Invoke(this, ex);
        }
        public void FireVideoCompletedEvent()
        {
            if (VideoCompleted is EventHandler handler)
            {
                handler(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Forwards the caller's sender unchanged, unlike the other Fire methods, which pass this.
        /// </summary>
        public void FireVideoTappedEvent(object sender, TappedRoutedEventArgs e)
        {
            VideoTapped?.Invoke(sender, e);
        }
        public void FireImageOverEvent()
        {
            if (ImageOver is EventHandler handler)
            {
                handler(this, EventArgs.Empty);
            }
        }

        internal bool _OpenScene= false;
        internal bool OpenScene {
            get { return _OpenScene;
            }
            // Setting true calls TimeStart every time, even when the value is already true;
            // setting false only stores the flag.
            set {
                _OpenScene = value;
                if (value)
                {
                    TimeStart();
                }
            }
       }

        /// <summary>
        /// Does nothing here; subclasses override it to start their timing.
        /// </summary>
        internal virtual void TimeStart()
        {
        }
    }
}
