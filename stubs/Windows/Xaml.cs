// Stand-in for the Windows Runtime platform's XAML (Windows.UI.Xaml and its Controls, Media, Input, Navigation, Documents)
// on plain .NET: controls are plain objects that hold their properties, keep their children and raise their events;
// nothing is rendered. The program that plays the app gives input through the Raise/Perform methods (a typed text,
// a pressed button, a page's message).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;

namespace Windows.UI.Xaml
{
    public enum Visibility { Visible, Collapsed }
    public enum HorizontalAlignment { Left, Center, Right, Stretch }
    public enum VerticalAlignment { Top, Center, Bottom, Stretch }
    public enum TextWrapping { NoWrap = 1, Wrap = 2, WrapWholeWords = 3 }
    public enum GridUnitType { Auto, Pixel, Star }
    public enum ElementTheme { Default, Light, Dark }

    public struct Thickness
    {
        public Thickness(double uniform) : this(uniform, uniform, uniform, uniform) { }
        public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }

    public struct GridLength
    {
        public GridLength(double pixels) : this(pixels, GridUnitType.Pixel) { }
        public GridLength(double value, GridUnitType type) { Value = value; GridUnitType = type; }
        public double Value { get; }
        public GridUnitType GridUnitType { get; }
        public static GridLength Auto => new GridLength(1, GridUnitType.Auto);
    }

    public struct CornerRadius
    {
        public CornerRadius(double uniform) { TopLeft = TopRight = BottomRight = BottomLeft = uniform; }
        public double TopLeft, TopRight, BottomRight, BottomLeft;
    }

    public struct Duration
    {
        public Duration(TimeSpan timeSpan) { TimeSpan = timeSpan; }
        public TimeSpan TimeSpan { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class TemplatePartAttribute : Attribute
    {
        public string Name { get; set; }
        public Type Type { get; set; }
    }

    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
    public delegate void ExceptionRoutedEventHandler(object sender, ExceptionRoutedEventArgs e);
    public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);

    public enum FocusState { Unfocused, Pointer, Keyboard, Programmatic }

    public class RoutedEventArgs : EventArgs
    {
        public RoutedEventArgs() { }
        public object OriginalSource { get; internal set; }
    }

    public sealed class ExceptionRoutedEventArgs : RoutedEventArgs
    {
        public ExceptionRoutedEventArgs(string errorMessage) { ErrorMessage = errorMessage; }
        public string ErrorMessage { get; }
    }

    public sealed class SizeChangedEventArgs : RoutedEventArgs
    {
        public Size NewSize { get; internal set; }
        public Size PreviousSize { get; internal set; }
    }

    public sealed class DependencyPropertyChangedEventArgs
    {
        internal DependencyPropertyChangedEventArgs(DependencyProperty property, object oldValue, object newValue) { Property = property; OldValue = oldValue; NewValue = newValue; }
        public DependencyProperty Property { get; }
        public object OldValue { get; }
        public object NewValue { get; }
    }

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue) { DefaultValue = defaultValue; }
        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback) { DefaultValue = defaultValue; Callback = propertyChangedCallback; }
        public object DefaultValue { get; }
        internal PropertyChangedCallback Callback { get; }
    }

    public sealed class DependencyProperty
    {
        internal readonly string Name;
        internal readonly Type PropertyType;
        internal readonly PropertyMetadata Metadata;
        DependencyProperty(string name, Type type, PropertyMetadata metadata) { Name = name; PropertyType = type; Metadata = metadata ?? new PropertyMetadata(null); }
        public static object UnsetValue { get; } = new object();
        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata) => new DependencyProperty(name, propertyType, typeMetadata);
        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata) => new DependencyProperty(name, propertyType, defaultMetadata);
        internal object Default => Metadata.DefaultValue ?? (PropertyType.IsValueType ? Activator.CreateInstance(PropertyType) : null);
    }

    public class DependencyObject
    {
        readonly Dictionary<DependencyProperty, object> _Values = new();

        public Windows.UI.Core.CoreDispatcher Dispatcher => Windows.ApplicationModel.Core.CoreApplication.MainView.CoreWindow.Dispatcher;

        public object GetValue(DependencyProperty dp) => _Values.TryGetValue(dp, out var v) ? v : dp.Default;

        public void SetValue(DependencyProperty dp, object value)
        {
            object old = GetValue(dp);
            _Values[dp] = value;
            if (!Equals(old, value)) dp.Metadata.Callback?.Invoke(this, new DependencyPropertyChangedEventArgs(dp, old, value));
        }

        /// <summary>
        /// ClearValue here only drops the local value and never calls the property's changed
        /// callback. The platform raises that callback when clearing changes the effective value.
        /// For example, a HorizontalAlignment set to Left and then cleared falls back to Stretch
        /// with no callback.
        /// </summary>
        public void ClearValue(DependencyProperty dp) => _Values.Remove(dp);
    }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
        public double Opacity { get; set; } = 1;
        public bool IsHitTestVisible { get; set; } = true;
        public bool IsTapEnabled { get; set; } = true;
        public bool IsRightTapEnabled { get; set; } = true;
        public Transform RenderTransform { get; set; }
        public ManipulationModes ManipulationMode { get; set; }
        public Windows.Foundation.Size DesiredSize { get; internal set; }

        public event TappedEventHandler Tapped;
        public event PointerEventHandler PointerPressed;
        public event PointerEventHandler PointerReleased;
        public event PointerEventHandler PointerEntered;
        public event PointerEventHandler PointerExited;
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;
        public event ManipulationDeltaEventHandler ManipulationDelta;

        /// <summary>The user taps the element.</summary>
        public void PerformTap()
        {
            // The tap bubbles from the element up through its parents until a handler marks it handled.
            var e = new TappedRoutedEventArgs { OriginalSource = this };
            for (DependencyObject element = this; element != null && !e.Handled; element = (element as FrameworkElement)?.Parent)
                (element as UIElement)?.Tapped?.Invoke(element, e);
        }
        /// <summary>
        /// Pointer presses and releases here, and key events in PerformKey, reach only this
        /// element's handlers. On the platform, PointerPressed, PointerReleased, KeyDown and KeyUp
        /// bubble on to the parents until handled.
        /// </summary>
        public void PerformPointer(bool pressed) { if (pressed) PointerPressed?.Invoke(this, new PointerRoutedEventArgs()); else PointerReleased?.Invoke(this, new PointerRoutedEventArgs()); }
        public void PerformPointerOver(bool entered) { if (entered) PointerEntered?.Invoke(this, new PointerRoutedEventArgs()); else PointerExited?.Invoke(this, new PointerRoutedEventArgs()); }
        public void PerformKey(Windows.System.VirtualKey key, bool down = true) { var e = new KeyRoutedEventArgs(key); if (down) KeyDown?.Invoke(this, e); else KeyUp?.Invoke(this, e); }
        public void PerformDrag(double x, double y) => ManipulationDelta?.Invoke(this, new ManipulationDeltaRoutedEventArgs(new Point(x, y)));

        /// <summary>
        /// UpdateLayout does nothing here, while the platform runs a layout pass at once.
        /// </summary>
        public void UpdateLayout() { }
        /// <summary>
        /// Measure copies the offered size into DesiredSize instead of sizing the content, so an
        /// element measured with infinite room reports an infinite size. The platform reports what
        /// the content needs within that room.
        /// </summary>
        public void Measure(Size availableSize) { DesiredSize = availableSize; }
    }

    public class FrameworkElement : UIElement
    {
        public static readonly DependencyProperty HorizontalAlignmentProperty = DependencyProperty.Register("HorizontalAlignment", typeof(HorizontalAlignment), typeof(FrameworkElement), new PropertyMetadata(HorizontalAlignment.Stretch));
        public static readonly DependencyProperty VerticalAlignmentProperty = DependencyProperty.Register("VerticalAlignment", typeof(VerticalAlignment), typeof(FrameworkElement), new PropertyMetadata(VerticalAlignment.Stretch));

        public string Name { get; set; }
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        public double MaxWidth { get; set; } = double.PositiveInfinity;
        public double MaxHeight { get; set; } = double.PositiveInfinity;
        public double MinWidth { get; set; }
        public double MinHeight { get; set; }
        /// <summary>
        /// ActualWidth and ActualHeight are not layout results here. An explicit Width or Height
        /// wins, else the parent's value, else the window bounds, and Margin, Min/Max sizes and
        /// alignment are ignored. A stretched child with no Width and Margin 10, inside a parent of
        /// Width 300, gets 300 here but 280 on the platform, which also gives 0 before the first
        /// layout.
        /// </summary>
        public double ActualWidth => double.IsNaN(Width) ? (Parent as FrameworkElement)?.ActualWidth ?? Window.Current.Bounds.Width : Width;
        public double ActualHeight => double.IsNaN(Height) ? (Parent as FrameworkElement)?.ActualHeight ?? Window.Current.Bounds.Height : Height;
        public Thickness Margin { get; set; }
        public HorizontalAlignment HorizontalAlignment { get => (HorizontalAlignment)GetValue(HorizontalAlignmentProperty); set => SetValue(HorizontalAlignmentProperty, value); }
        public VerticalAlignment VerticalAlignment { get => (VerticalAlignment)GetValue(VerticalAlignmentProperty); set => SetValue(VerticalAlignmentProperty, value); }
        public object DataContext { get; set; }
        public object Tag { get; set; }
        public ElementTheme RequestedTheme { get; set; }
        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();
        public DependencyObject Parent { get; internal set; }
        public bool IsLoaded { get; private set; }

        public event RoutedEventHandler Loaded;
        public event RoutedEventHandler Unloaded;
        public event SizeChangedEventHandler SizeChanged;

        /// <summary>Raised by the stand-in when the element joins or leaves the window's tree.</summary>
        internal void SetLoaded(bool loaded)
        {
            if (IsLoaded == loaded) return;
            IsLoaded = loaded;
            foreach (var child in VisualTreeHelper.Children(this)) (child as FrameworkElement)?.SetLoaded(loaded);
            if (loaded) Loaded?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
            else Unloaded?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
        }

        internal void RaiseSizeChanged(Size size) => SizeChanged?.Invoke(this, new SizeChangedEventArgs { NewSize = size });

        /// <summary>
        /// FindName here only walks FrameworkElements reached through VisualTreeHelper.Children.
        /// The platform searches the XAML namescope, which also finds named Runs, Hyperlinks and
        /// other elements outside that child walk.
        /// </summary>
        public object FindName(string name)
        {
            if (Name == name) return this;
            foreach (var child in VisualTreeHelper.Children(this))
            {
                var found = (child as FrameworkElement)?.FindName(name);
                if (found != null) return found;
            }
            return null;
        }

        internal static void Adopt(DependencyObject parent, object child)
        {
            if (child is FrameworkElement fe)
            {
                fe.Parent = parent;
                if ((parent as FrameworkElement)?.IsLoaded == true) fe.SetLoaded(true);
            }
        }

        internal static void Release(object child)
        {
            if (child is FrameworkElement fe)
            {
                fe.Parent = null;
                fe.SetLoaded(false);
            }
        }
    }

    public class ResourceDictionary : Dictionary<object, object> { }

    public class DataTemplate : DependencyObject { }

    public class Style : DependencyObject { }

    /// <summary>The app's one window: the program that plays the app sets its Content.</summary>
    public sealed class Window
    {
        static readonly Window _Current = new Window();
        public static Window Current => _Current;
        UIElement _Content;

        public UIElement Content
        {
            get => _Content;
            set
            {
                // Loaded and Unloaded run synchronously inside this setter (and in Adopt and
                // Release), before the setter returns. The platform raises Loaded later, once the
                // element has been laid out.
                if (_Content != null) FrameworkElement.Release(_Content);
                _Content = value;
                (value as FrameworkElement)?.SetLoaded(true);
            }
        }

        public Rect Bounds => Windows.ApplicationModel.Core.CoreApplication.MainView.CoreWindow.Bounds;
        public Windows.UI.Core.CoreDispatcher Dispatcher => Windows.ApplicationModel.Core.CoreApplication.MainView.CoreWindow.Dispatcher;
        /// <summary>
        /// Activate does nothing here; the platform shows and focuses the window.
        /// </summary>
        public void Activate() { }
    }

    public enum ApplicationTheme { Light, Dark }

    /// <summary>The app object; Exit is recorded (ExitRequested), for the host to end the program.</summary>
    public class Application
    {
        static Application _Current;
        public Application() { _Current = this; }
        public static Application Current => _Current ??= new Application();
        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();
        public bool ExitRequested { get; private set; }
        public event EventHandler<object> Exiting;

        /// <summary>
        /// Code after a call to Exit keeps running on this host, since Exit here only sets the flag
        /// and raises Exiting. The platform's Exit ends the app.
        /// </summary>
        public void Exit()
        {
            ExitRequested = true;
            Exiting?.Invoke(this, null);
        }

        /// <summary>Reads a screen's .xaml (embedded in the component's assembly) into the component: see XamlReader.</summary>
        public static void LoadComponent(object component, Uri resourceLocator) => Markup.XamlReader.LoadInto(component, resourceLocator);
    }

    public sealed class DispatcherTimer
    {
        global::System.Threading.Timer _Timer;
        public TimeSpan Interval { get; set; }
        public bool IsEnabled => _Timer != null;
        public event EventHandler<object> Tick;

        public void Start()
        {
            Stop();
            var dispatcher = Windows.ApplicationModel.Core.CoreApplication.MainView.CoreWindow.Dispatcher;
            long ms = Math.Max(1, (long)Interval.TotalMilliseconds);
            _Timer = new global::System.Threading.Timer(_ => dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, () => Tick?.Invoke(this, null)), null, ms, ms);
        }

        public void Stop()
        {
            _Timer?.Dispose();
            _Timer = null;
        }
    }
}

namespace Windows.UI.Xaml.Input
{
    [Flags]
    public enum ManipulationModes { None = 0, TranslateX = 1, TranslateY = 2, System = 0x10000, All = 0xFFFF }

    public delegate void TappedEventHandler(object sender, TappedRoutedEventArgs e);
    public delegate void PointerEventHandler(object sender, PointerRoutedEventArgs e);
    public delegate void KeyEventHandler(object sender, KeyRoutedEventArgs e);
    public delegate void ManipulationDeltaEventHandler(object sender, ManipulationDeltaRoutedEventArgs e);

    public sealed class TappedRoutedEventArgs : RoutedEventArgs { public bool Handled { get; set; } }
    public sealed class PointerRoutedEventArgs : RoutedEventArgs { public bool Handled { get; set; } }

    public sealed class KeyRoutedEventArgs : RoutedEventArgs
    {
        internal KeyRoutedEventArgs(Windows.System.VirtualKey key) { Key = key; }
        public Windows.System.VirtualKey Key { get; }
        public bool Handled { get; set; }
    }

    public struct ManipulationDelta
    {
        public Point Translation;
        public float Scale;
    }

    public sealed class ManipulationDeltaRoutedEventArgs : RoutedEventArgs
    {
        internal ManipulationDeltaRoutedEventArgs(Point translation) { Delta = new ManipulationDelta { Translation = translation, Scale = 1 }; }
        public ManipulationDelta Delta { get; }
        public bool Handled { get; set; }
    }

    public static class FocusManager
    {
        internal static object Focused;
        public static object GetFocusedElement() => Focused;
    }
}

namespace Windows.System
{
    public enum VirtualKey { None = 0, Back = 8, Enter = 13, Escape = 27 }
}

namespace Windows.UI.Xaml.Media
{
    public enum Stretch { None, Fill, Uniform, UniformToFill }

    public class Brush : DependencyObject { public double Opacity { get; set; } = 1; }

    public sealed class SolidColorBrush : Brush
    {
        public SolidColorBrush() { }
        public SolidColorBrush(Windows.UI.Color color) { Color = color; }
        public Windows.UI.Color Color { get; set; }
    }

    public class ImageSource : DependencyObject { }

    public sealed class ImageBrush : Brush
    {
        public ImageSource ImageSource { get; set; }
        public Stretch Stretch { get; set; } = Stretch.Fill;
    }

    public class Transform : DependencyObject { }

    public sealed class CompositeTransform : Transform
    {
        public double TranslateX { get; set; }
        public double TranslateY { get; set; }
        public double ScaleX { get; set; } = 1;
        public double ScaleY { get; set; } = 1;
        public double Rotation { get; set; }
        public double CenterX { get; set; }
        public double CenterY { get; set; }
    }

    public sealed class TranslateTransform : Transform
    {
        public double X { get; set; }
        public double Y { get; set; }
    }

    public class Geometry : DependencyObject
    {
        internal string Data;
    }

    public static class VisualTreeHelper
    {
        /// <summary>The children an element holds: a panel's Children, a content's Content, a border's Child.</summary>
        internal static IEnumerable<object> Children(object element)
        {
            switch (element)
            {
                case Panel p: foreach (var c in p.Children) yield return c; break;
                case ContentControl c when c.Content != null: yield return c.Content; break;
                case UserControl u when u.Content != null: yield return u.Content; break;
                case Border b when b.Child != null: yield return b.Child; break;
                case Windows.UI.Xaml.Controls.Primitives.Popup pop when pop.Child != null: yield return pop.Child; break;
            }
        }

        /// <summary>
        /// Children yields logical content, so for a ContentControl, GetChild(0) returns its
        /// Content itself. The platform returns the root of the control's template. Elements of
        /// other kinds, such as a TextBlock or a Path, report zero children here.
        /// </summary>
        public static int GetChildrenCount(DependencyObject reference) { int n = 0; foreach (var _ in Children(reference)) n++; return n; }
        public static DependencyObject GetChild(DependencyObject reference, int childIndex) { int i = 0; foreach (var c in Children(reference)) if (i++ == childIndex) return c as DependencyObject; return null; }
        public static DependencyObject GetParent(DependencyObject reference) => (reference as FrameworkElement)?.Parent;
    }
}

namespace Windows.UI.Xaml.Media.Imaging
{
    public enum BitmapCreateOptions { None, IgnoreImageCache }

    /// <summary>Nothing is drawn on this host: a rendered element gives a blank BGRA8 picture of its size.</summary>
    public sealed class RenderTargetBitmap : ImageSource
    {
        public int PixelWidth { get; private set; }
        public int PixelHeight { get; private set; }

        public Windows.Foundation.IAsyncAction RenderAsync(UIElement element)
        {
            var fe = element as FrameworkElement;
            PixelWidth = fe == null ? 0 : (int)fe.ActualWidth;
            PixelHeight = fe == null ? 0 : (int)fe.ActualHeight;
            return global::System.Threading.Tasks.Task.CompletedTask.AsAsyncAction();
        }

        public Windows.Foundation.IAsyncOperation<Windows.Storage.Streams.IBuffer> GetPixelsAsync() =>
            global::System.Threading.Tasks.Task.FromResult<Windows.Storage.Streams.IBuffer>(new Windows.Storage.Streams.Buffer(new byte[PixelWidth * PixelHeight * 4])).AsAsyncOperation();
    }

    public sealed class BitmapImage : ImageSource
    {
        public BitmapImage() { }
        public BitmapImage(Uri uriSource) { UriSource = uriSource; }
        public Uri UriSource { get; set; }
        public BitmapCreateOptions CreateOptions { get; set; }
        public int DecodePixelWidth { get; set; }
        public int DecodePixelHeight { get; set; }
        public int PixelWidth { get; internal set; }
        public int PixelHeight { get; internal set; }
        public event RoutedEventHandler ImageOpened;
        public event ExceptionRoutedEventHandler ImageFailed;

        /// <summary>A local image opens when its file is there, a web image always (it is not fetched); else it fails.</summary>
        internal void Open()
        {
            var uri = UriSource;
            bool ok = uri != null && (!uri.IsFile || global::System.IO.File.Exists(uri.LocalPath) || global::System.IO.File.Exists(Windows.Storage.HostPath.ToNative(uri.OriginalString)));
            if (ok) ImageOpened?.Invoke(this, new RoutedEventArgs());
            else ImageFailed?.Invoke(this, new ExceptionRoutedEventArgs("The image could not be opened: " + uri));
        }
    }
}

namespace Windows.UI.Xaml.Media.Animation
{
    public enum EasingMode { EaseOut, EaseIn, EaseInOut }
    public enum FillBehavior { HoldEnd, Stop }

    public class Timeline : DependencyObject
    {
        public Duration Duration { get; set; }
        public TimeSpan? BeginTime { get; set; }
        public bool AutoReverse { get; set; }
        public FillBehavior FillBehavior { get; set; }
        public event EventHandler<object> Completed;
        internal void RaiseCompleted() => Completed?.Invoke(this, null);
    }

    public struct KeyTime
    {
        public TimeSpan TimeSpan { get; private set; }
        public static KeyTime FromTimeSpan(TimeSpan timeSpan) => new KeyTime { TimeSpan = timeSpan };
    }

    public class EasingFunctionBase : DependencyObject { public EasingMode EasingMode { get; set; } }
    public sealed class CubicEase : EasingFunctionBase { }
    public sealed class ExponentialEase : EasingFunctionBase { public double Exponent { get; set; } }

    public class DoubleKeyFrame : DependencyObject
    {
        public double Value { get; set; }
        public KeyTime KeyTime { get; set; }
    }

    public sealed class EasingDoubleKeyFrame : DoubleKeyFrame { public EasingFunctionBase EasingFunction { get; set; } }
    public sealed class LinearDoubleKeyFrame : DoubleKeyFrame { }

    public class ObjectKeyFrame : DependencyObject
    {
        public object Value { get; set; }
        public KeyTime KeyTime { get; set; }
    }

    public sealed class DiscreteObjectKeyFrame : ObjectKeyFrame { }

    public sealed class DoubleAnimationUsingKeyFrames : Timeline
    {
        public IList<DoubleKeyFrame> KeyFrames { get; } = new List<DoubleKeyFrame>();
        public bool EnableDependentAnimation { get; set; }
    }

    public sealed class ObjectAnimationUsingKeyFrames : Timeline
    {
        public IList<ObjectKeyFrame> KeyFrames { get; } = new List<ObjectKeyFrame>();
    }

    public sealed class DoubleAnimation : Timeline
    {
        public double? From { get; set; }
        public double? To { get; set; }
        public EasingFunctionBase EasingFunction { get; set; }
        public bool EnableDependentAnimation { get; set; }
    }

    /// <summary>Runs its animations at once to their last values (no time passes on this host), then completes on the UI thread.</summary>
    public sealed class Storyboard : Timeline
    {
        static readonly Dictionary<Timeline, (DependencyObject Target, string Property)> _Targets = new();
        public IList<Timeline> Children { get; } = new List<Timeline>();

        public static void SetTarget(Timeline timeline, DependencyObject target) { lock (_Targets) _Targets[timeline] = (target, _Targets.TryGetValue(timeline, out var t) ? t.Property : null); }
        public static void SetTargetProperty(Timeline timeline, string path) { lock (_Targets) _Targets[timeline] = (_Targets.TryGetValue(timeline, out var t) ? t.Target : null, path); }

        public void Begin()
        {
            foreach (var child in Children)
            {
                (DependencyObject Target, string Property) target;
                lock (_Targets) _Targets.TryGetValue(child, out target);
                object last = child switch
                {
                    DoubleAnimationUsingKeyFrames d when d.KeyFrames.Count > 0 => d.KeyFrames[^1].Value,
                    ObjectAnimationUsingKeyFrames o when o.KeyFrames.Count > 0 => o.KeyFrames[^1].Value,
                    DoubleAnimation a => a.To,
                    _ => null,
                };
                // A child with no target or no property set, or a path whose part names no public
                // property (SetPath then returns quietly), is skipped here and still reports
                // Completed. The platform's Begin throws when it cannot resolve the target or the
                // property.
                if (target.Target != null && target.Property != null && last != null) SetPath(target.Target, target.Property, last);
                child.RaiseCompleted();
            }
            Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, RaiseCompleted);
        }

        /// <summary>
        /// Stop does nothing here, so the values Begin wrote stay in place. The platform's Stop
        /// returns the animated properties to the values they had before the storyboard ran.
        /// </summary>
        public void Stop() { }

        /// <summary>Sets a path such as "Opacity" or "(UIElement.RenderTransform).(CompositeTransform.TranslateY)".</summary>
        static void SetPath(object target, string path, object value)
        {
            var parts = path.Replace("(", "").Replace(")", "").Split('.');
            for (int i = 1; i < parts.Length; i += 2)
            {
                var prop = target?.GetType().GetProperty(parts[i]);
                if (prop == null) return;
                if (i + 2 >= parts.Length)
                {
                    prop.SetValue(target, prop.PropertyType.IsEnum ? Enum.Parse(prop.PropertyType, value.ToString()) : Convert.ChangeType(value, prop.PropertyType));
                    return;
                }
                target = prop.GetValue(target);
            }
            var single = target?.GetType().GetProperty(parts[0]);
            if (parts.Length == 1 && single != null)
            {
                single.SetValue(target, single.PropertyType.IsEnum ? Enum.Parse(single.PropertyType, value.ToString()) : Convert.ChangeType(value, single.PropertyType));
            }
        }
    }
}

namespace Windows.UI.Xaml.Navigation
{
    public enum NavigationMode { New, Back, Forward, Refresh }
    public enum NavigationCacheMode { Disabled, Required, Enabled }

    public delegate void NavigatingCancelEventHandler(object sender, NavigatingCancelEventArgs e);
    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    public sealed class NavigationEventArgs : EventArgs
    {
        internal NavigationEventArgs(object content, object parameter, Type sourcePageType, NavigationMode mode) { Content = content; Parameter = parameter; SourcePageType = sourcePageType; NavigationMode = mode; }
        public object Content { get; }
        public object Parameter { get; }
        public Type SourcePageType { get; }
        public NavigationMode NavigationMode { get; }
        public Uri Uri { get; set; }
    }

    public sealed class NavigatingCancelEventArgs : EventArgs
    {
        internal NavigatingCancelEventArgs(NavigationMode mode, Type sourcePageType) { NavigationMode = mode; SourcePageType = sourcePageType; }
        public bool Cancel { get; set; }
        public NavigationMode NavigationMode { get; }
        public Type SourcePageType { get; }
        public object Parameter { get; internal set; }
    }
}

namespace Windows.UI.Xaml.Documents
{
    public class TextElement : DependencyObject
    {
        public string Name { get; set; }
        public Brush Foreground { get; set; }
        public double FontSize { get; set; }
    }

    public class Inline : TextElement { }

    public sealed class Run : Inline { public string Text { get; set; } }

    public sealed class LineBreak : Inline { }

    public class Span : Inline
    {
        public IList<Inline> Inlines { get; } = new List<Inline>();
    }

    public sealed class HyperlinkClickEventArgs : RoutedEventArgs { }

    public sealed class Hyperlink : Span
    {
        public Uri NavigateUri { get; set; }
        public event TypedEventHandler<Hyperlink, HyperlinkClickEventArgs> Click;
        /// <summary>The user follows the link.</summary>
        public void PerformClick() => Click?.Invoke(this, new HyperlinkClickEventArgs { OriginalSource = this });
    }
}

namespace Windows.UI.Xaml.Shapes
{
    public sealed class Path : FrameworkElement
    {
        public Geometry Data { get; set; }
        public Brush Fill { get; set; }
        public Brush Stroke { get; set; }
        public Stretch Stretch { get; set; }
    }
}
