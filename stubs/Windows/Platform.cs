// Stand-in for the Windows Runtime platform's device-side namespaces on plain .NET: Windows.System (launcher, profile),
// Windows.Networking (connectivity, push), Windows.Graphics (display, imaging), Windows.UI.Notifications, Windows.UI.Popups,
// Windows.UI.ViewManagement, Windows.Media. Nothing is shown: a launched URI, a shown dialog or toast is recorded for the
// program that plays the app to read.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Foundation;

namespace Windows.System
{
    /// <summary>Opens URIs in the system's handler; here they are kept in Launched.</summary>
    public static class Launcher
    {
        public static ConcurrentQueue<Uri> Launched { get; } = new();
        public static event EventHandler<Uri> UriLaunched;

        public static IAsyncOperation<bool> LaunchUriAsync(Uri uri)
        {
            Launched.Enqueue(uri);
            UriLaunched?.Invoke(null, uri);
            // Nothing is launched and the result is always true, whereas on the platform the
            // result tells whether a handler was launched.
            return Task.FromResult(true).AsAsyncOperation();
        }
    }
}

namespace Windows.System.Profile
{
    public sealed class AnalyticsVersionInfo
    {
        public string DeviceFamily => "Windows.Desktop";
        /// <summary>
        /// This is a fixed value, not read from the host system, whereas the platform packs the
        /// running system's version into this number.
        /// </summary>
        public string DeviceFamilyVersion => ((ulong)10 << 48 | (ulong)19045 << 16).ToString();
    }

    public static class AnalyticsInfo
    {
        public static AnalyticsVersionInfo VersionInfo { get; } = new AnalyticsVersionInfo();
    }

    public sealed class HardwareToken
    {
        public Windows.Storage.Streams.IBuffer Id { get; internal set; }
    }

    public static class HardwareIdentification
    {
        /// <summary>
        /// The nonce is ignored, and the Id comes from the machine name and the package family name
        /// rather than from hardware.
        /// </summary>
        public static HardwareToken GetPackageSpecificToken(Windows.Storage.Streams.IBuffer nonce) => new HardwareToken
        {
            Id = Windows.Security.Cryptography.CryptographicBuffer.ConvertStringToBinary(Environment.MachineName + "|" + Windows.ApplicationModel.Package.Current.Id.FamilyName, Windows.Security.Cryptography.BinaryStringEncoding.Utf8),
        };
    }
}

namespace Windows.System.UserProfile
{
    public static class AdvertisingManager
    {
        /// <summary>
        /// This is always empty, as the platform gives when the user has turned the advertising ID
        /// off.
        /// </summary>
        public static string AdvertisingId => "";
    }

    public static class GlobalizationPreferences
    {
        public static string HomeGeographicRegion => global::System.Globalization.RegionInfo.CurrentRegion.TwoLetterISORegionName;
        public static IReadOnlyList<string> Languages => new[] { global::System.Globalization.CultureInfo.CurrentUICulture.Name };
    }
}

namespace Windows.Networking.Connectivity
{
    public enum NetworkConnectivityLevel { None, LocalAccess, ConstrainedInternetAccess, InternetAccess }
    public delegate void NetworkStatusChangedEventHandler(object sender);

    public sealed class ConnectionProfile
    {
        /// <summary>
        /// Any available network counts as full internet access, whereas the platform also reports
        /// local-only and constrained levels.
        /// </summary>
        public NetworkConnectivityLevel GetNetworkConnectivityLevel() =>
            global::System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() ? NetworkConnectivityLevel.InternetAccess : NetworkConnectivityLevel.None;
    }

    public static class NetworkInformation
    {
        public static event NetworkStatusChangedEventHandler NetworkStatusChanged;
        static NetworkInformation()
        {
            global::System.Net.NetworkInformation.NetworkChange.NetworkAvailabilityChanged += (s, e) => NetworkStatusChanged?.Invoke(null);
        }
        /// <summary>
        /// This is never null here, whereas the platform returns null when no internet connection
        /// profile exists.
        /// </summary>
        public static ConnectionProfile GetInternetConnectionProfile() => new ConnectionProfile();
    }
}

namespace Windows.Networking.PushNotifications
{
    using Windows.UI.Notifications;

    public enum PushNotificationType { Toast, Tile, Badge, Raw, TileFlyout }

    public sealed class PushNotificationReceivedEventArgs
    {
        public PushNotificationType NotificationType { get; set; }
        public ToastNotification ToastNotification { get; set; }
    }

    /// <summary>A channel of this machine: the push service is not here, so nothing arrives unless the program that plays the app calls Receive.</summary>
    public sealed class PushNotificationChannel
    {
        public string Uri { get; } = "https://push.invalid/channel/" + Guid.NewGuid().ToString("N");
        public event TypedEventHandler<PushNotificationChannel, PushNotificationReceivedEventArgs> PushNotificationReceived;
        public void Receive(PushNotificationReceivedEventArgs args) => PushNotificationReceived?.Invoke(this, args);
    }

    public static class PushNotificationChannelManager
    {
        public static IAsyncOperation<PushNotificationChannel> CreatePushNotificationChannelForApplicationAsync() => Task.FromResult(new PushNotificationChannel()).AsAsyncOperation();
    }
}

namespace Windows.UI.Notifications
{
    public sealed class ToastNotification
    {
        public ToastNotification(Windows.Data.Xml.Dom.XmlDocument content) { Content = content; }
        public Windows.Data.Xml.Dom.XmlDocument Content { get; }
    }

    public sealed class ToastNotifier
    {
        public static ConcurrentQueue<ToastNotification> Shown { get; } = new();
        public void Show(ToastNotification notification) => Shown.Enqueue(notification);
    }

    public static class ToastNotificationManager
    {
        public static ToastNotifier CreateToastNotifier() => new ToastNotifier();
    }
}

namespace Windows.UI.Popups
{
    public sealed class UICommand
    {
        public UICommand(string label) { Label = label; }
        public string Label { get; set; }
    }

    /// <summary>A message box: its text is kept in Shown and it closes at once.</summary>
    public sealed class MessageDialog
    {
        public static ConcurrentQueue<string> Shown { get; } = new();
        public MessageDialog(string content) { Content = content; }
        public MessageDialog(string content, string title) { Content = content; Title = title; }
        public string Content { get; set; }
        public string Title { get; set; }
        public IAsyncOperation<UICommand> ShowAsync()
        {
            Shown.Enqueue(Title == null ? Content : Title + ": " + Content);
            return Task.FromResult(new UICommand("Close")).AsAsyncOperation();
        }
    }
}

namespace Windows.UI.ViewManagement
{
    public sealed class ApplicationView
    {
        static readonly ApplicationView _Current = new ApplicationView();
        public static ApplicationView GetForCurrentView() => _Current;
        public Rect VisibleBounds => Windows.ApplicationModel.Core.CoreApplication.MainView.CoreWindow.Bounds;
    }
}

namespace Windows.Graphics.Display
{
    [Flags]
    public enum DisplayOrientations { None = 0, Landscape = 1, Portrait = 2, LandscapeFlipped = 4, PortraitFlipped = 8 }

    public sealed class DisplayInformation
    {
        static readonly DisplayInformation _Current = new DisplayInformation();
        public static DisplayInformation GetForCurrentView() => _Current;
        /// <summary>
        /// Scale, DPI and orientation are fixed at 1, 96 and Landscape, whatever the host display.
        /// </summary>
        public double RawPixelsPerViewPixel => 1.0;
        public float LogicalDpi => 96f;
        public DisplayOrientations CurrentOrientation => DisplayOrientations.Landscape;
        public uint ScreenWidthInRawPixels => (uint)Windows.ApplicationModel.Core.CoreApplication.MainView.CoreWindow.Bounds.Width;
        public uint ScreenHeightInRawPixels => (uint)Windows.ApplicationModel.Core.CoreApplication.MainView.CoreWindow.Bounds.Height;
    }
}

namespace Windows.Graphics.Imaging
{
    public enum BitmapPixelFormat { Unknown = 0, Rgba8 = 30, Bgra8 = 87 }
    public enum BitmapAlphaMode { Premultiplied, Straight, Ignore }

    /// <summary>Writes the pixels as they are (a raw BGRA dump with a small header), since no image codec is on this host.</summary>
    public sealed class BitmapEncoder
    {
        public static Guid JpegEncoderId { get; } = new Guid("1a34f5c1-4a5a-46dc-b644-1f4567e7a676");
        readonly Windows.Storage.Streams.IRandomAccessStream _Stream;
        byte[] _Pixels;
        uint _Width, _Height;
        BitmapEncoder(Windows.Storage.Streams.IRandomAccessStream stream) { _Stream = stream; }
        public static IAsyncOperation<BitmapEncoder> CreateAsync(Guid encoderId, Windows.Storage.Streams.IRandomAccessStream stream) => Task.FromResult(new BitmapEncoder(stream)).AsAsyncOperation();
        public void SetPixelData(BitmapPixelFormat pixelFormat, BitmapAlphaMode alphaMode, uint width, uint height, double dpiX, double dpiY, byte[] pixels)
        {
            _Width = width; _Height = height; _Pixels = pixels;
        }
        public IAsyncAction FlushAsync() => Task.Run(() =>
        {
            var s = _Stream.AsStream();
            s.Write(BitConverter.GetBytes(_Width)); s.Write(BitConverter.GetBytes(_Height)); s.Write(_Pixels ?? new byte[0]);
            s.Flush();
        }).AsAsyncAction();
    }
}

namespace Windows.Media.Core
{
    public sealed class MediaSource : IDisposable
    {
        MediaSource(Uri uri) { Uri = uri; }
        public Uri Uri { get; }
        public static MediaSource CreateFromUri(Uri uri) => new MediaSource(uri);
        public void Dispose() { }
    }
}

namespace Windows.UI
{
    public struct Color
    {
        public byte A, R, G, B;
        public static Color FromArgb(byte a, byte r, byte g, byte b) => new Color { A = a, R = r, G = g, B = b };
        public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
    }

    public static class Colors
    {
        public static Color Transparent => Color.FromArgb(0, 255, 255, 255);
        public static Color White => Color.FromArgb(255, 255, 255, 255);
        public static Color Black => Color.FromArgb(255, 0, 0, 0);
        public static Color Yellow => Color.FromArgb(255, 255, 255, 0);
        public static Color Blue => Color.FromArgb(255, 0, 0, 255);
        public static Color Purple => Color.FromArgb(255, 128, 0, 128);
        public static Color Red => Color.FromArgb(255, 255, 0, 0);
        public static Color Gray => Color.FromArgb(255, 128, 128, 128);
    }
}
