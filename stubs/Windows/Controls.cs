// Stand-in for the Windows Runtime platform's Windows.UI.Xaml.Controls on plain .NET: plain objects holding their
// properties and children, raising their events; the program that plays the app gives input through Perform methods.
// WebView is no browser: it loads a page's text over System.Net.Http, keeps the scripts called on it, and a page's
// message (window.external.notify) is given by PostMessage.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;

namespace Windows.UI.Xaml.Controls
{
    /// <summary>
    /// Plain .NET objects stand in for the XAML controls. A setter that takes a child releases the
    /// old child and adopts the new one through FrameworkElement. Frame builds each page with
    /// Activator and stacks type and parameter pairs for going back. Deferred events are queued on
    /// the element's Dispatcher.
    /// </summary>
    public enum Orientation { Vertical, Horizontal }
    public enum WebViewExecutionMode { SameThread, SeparateThread, SeparateProcess }

    public class Control : FrameworkElement
    {
        public Brush Background { get; set; }
        public Brush Foreground { get; set; }
        public Brush BorderBrush { get; set; }
        public Thickness BorderThickness { get; set; }
        public Thickness Padding { get; set; }
        public double FontSize { get; set; } = 15;
        public Media.FontFamily FontFamily { get; set; }
        public bool IsEnabled { get; set; } = true;
        public bool IsTabStop { get; set; } = true;
        public HorizontalAlignment HorizontalContentAlignment { get; set; }
        public VerticalAlignment VerticalContentAlignment { get; set; }
        public Style Style { get; set; }
        public ControlTemplate Template { get; set; }
        protected DependencyObject GetTemplateChild(string childName) => FindName(childName) as DependencyObject;
        protected virtual void OnApplyTemplate() { }
        public bool ApplyTemplate() { OnApplyTemplate(); return true; }
        /// <summary>
        /// Always returns true and sets FocusManager.Focused, even when IsEnabled or IsTabStop is
        /// false; the platform's Focus returns false for a control that cannot take focus.
        /// </summary>
        public bool Focus(FocusState value) { Input.FocusManager.Focused = this; return true; }
    }


    public sealed class ControlTemplate : DependencyObject { }

    public class ContentControl : Control
    {
        object _Content;
        public object Content
        {
            get => _Content;
            set { if (_Content != null) Release(_Content); _Content = value; Adopt(this, value); }
        }
        public DataTemplate ContentTemplate { get; set; }
    }

    public class UserControl : Control
    {
        UIElement _Content;
        public UIElement Content
        {
            get => _Content;
            set { if (_Content != null) Release(_Content); _Content = value; Adopt(this, value); }
        }
    }

    public class Page : UserControl
    {
        public Frame Frame { get; internal set; }
        public NavigationCacheMode NavigationCacheMode { get; set; }
        protected virtual void OnNavigatedTo(NavigationEventArgs e) { }
        internal void RaiseOnNavigatedTo(NavigationEventArgs e) => OnNavigatedTo(e);
        protected virtual void OnNavigatedFrom(NavigationEventArgs e) { }
        internal void RaiseOnNavigatedFrom(NavigationEventArgs e) => OnNavigatedFrom(e);
        protected virtual void OnNavigatingFrom(NavigatingCancelEventArgs e) { }
        internal void RaiseOnNavigatingFrom(NavigatingCancelEventArgs e) => OnNavigatingFrom(e);
    }

    /// <summary>Shows one page at a time and keeps the back stack.</summary>
    public class Frame : ContentControl
    {
        readonly Stack<(Type Type, object Parameter)> _BackStack = new();
        (Type Type, object Parameter)? _Current;

        public event NavigatingCancelEventHandler Navigating;
        public event NavigatedEventHandler Navigated;

        public bool CanGoBack => _BackStack.Count > 0;
        public int BackStackDepth => _BackStack.Count;
        public Type CurrentSourcePageType => _Current?.Type;

        public bool Navigate(Type sourcePageType) => Navigate(sourcePageType, null);

        public bool Navigate(Type sourcePageType, object parameter)
        {
            if (!Leave(NavigationMode.New, sourcePageType, parameter)) return false;
            if (_Current != null) _BackStack.Push(_Current.Value);
            Show(sourcePageType, parameter, NavigationMode.New);
            return true;
        }

        public void GoBack()
        {
            if (!CanGoBack) return;
            var previous = _BackStack.Peek();
            if (!Leave(NavigationMode.Back, previous.Type, previous.Parameter)) return;
            _BackStack.Pop();
            Show(previous.Type, previous.Parameter, NavigationMode.Back);
        }

        bool Leave(NavigationMode mode, Type type, object parameter)
        {
            var e = new NavigatingCancelEventArgs(mode, type) { Parameter = parameter };
            Navigating?.Invoke(this, e);
            if (Content is Page old && !e.Cancel) old.RaiseOnNavigatingFrom(e);
            if (e.Cancel) return false;
            if (Content is Page left) left.RaiseOnNavigatedFrom(new NavigationEventArgs(left, parameter, type, mode));
            return true;
        }

        void Show(Type type, object parameter, NavigationMode mode)
        {
            // A new page is built on every navigation, back included, whatever NavigationCacheMode
            // says; the platform reuses a cached page when that mode is Enabled or Required.
            var page = Activator.CreateInstance(type);
            if (page is Page p) p.Frame = this;
            Content = page;
            _Current = (type, parameter);
            var args = new NavigationEventArgs(page, parameter, type, mode);
            (page as Page)?.RaiseOnNavigatedTo(args);
            Navigated?.Invoke(this, args);
        }
    }

    public class UIElementCollection : Collection<UIElement>
    {
        readonly DependencyObject _Owner;
        internal UIElementCollection(DependencyObject owner) { _Owner = owner; }
        protected override void InsertItem(int index, UIElement item) { base.InsertItem(index, item); FrameworkElement.Adopt(_Owner, item); }
        protected override void RemoveItem(int index) { FrameworkElement.Release(this[index]); base.RemoveItem(index); }
        protected override void ClearItems() { foreach (var item in this) FrameworkElement.Release(item); base.ClearItems(); }
    }

    public class Panel : FrameworkElement
    {
        public Panel() { Children = new UIElementCollection(this); }
        public UIElementCollection Children { get; }
        public Brush Background { get; set; }
    }

    public sealed class RowDefinition : DependencyObject
    {
        public GridLength Height { get; set; } = new GridLength(1, GridUnitType.Star);
        public double MinHeight { get; set; }
        public double MaxHeight { get; set; } = double.PositiveInfinity;
    }

    public sealed class ColumnDefinition : DependencyObject
    {
        public GridLength Width { get; set; } = new GridLength(1, GridUnitType.Star);
    }

    public class Grid : Panel
    {
        public static readonly DependencyProperty RowProperty = DependencyProperty.RegisterAttached("Row", typeof(int), typeof(Grid), new PropertyMetadata(0));
        public static readonly DependencyProperty ColumnProperty = DependencyProperty.RegisterAttached("Column", typeof(int), typeof(Grid), new PropertyMetadata(0));
        public static readonly DependencyProperty RowSpanProperty = DependencyProperty.RegisterAttached("RowSpan", typeof(int), typeof(Grid), new PropertyMetadata(1));
        public static readonly DependencyProperty ColumnSpanProperty = DependencyProperty.RegisterAttached("ColumnSpan", typeof(int), typeof(Grid), new PropertyMetadata(1));
        public IList<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();
        public IList<ColumnDefinition> ColumnDefinitions { get; } = new List<ColumnDefinition>();
        public static void SetRow(FrameworkElement element, int value) => element.SetValue(RowProperty, value);
        public static int GetRow(FrameworkElement element) => (int)element.GetValue(RowProperty);
        public static void SetColumn(FrameworkElement element, int value) => element.SetValue(ColumnProperty, value);
        public static int GetColumn(FrameworkElement element) => (int)element.GetValue(ColumnProperty);
        public static void SetRowSpan(FrameworkElement element, int value) => element.SetValue(RowSpanProperty, value);
        public static void SetColumnSpan(FrameworkElement element, int value) => element.SetValue(ColumnSpanProperty, value);
    }

    public class Canvas : Panel
    {
        public static readonly DependencyProperty LeftProperty = DependencyProperty.RegisterAttached("Left", typeof(double), typeof(Canvas), new PropertyMetadata(0.0));
        public static readonly DependencyProperty TopProperty = DependencyProperty.RegisterAttached("Top", typeof(double), typeof(Canvas), new PropertyMetadata(0.0));
        public static readonly DependencyProperty ZIndexProperty = DependencyProperty.RegisterAttached("ZIndex", typeof(int), typeof(Canvas), new PropertyMetadata(0));
        public static void SetLeft(UIElement element, double length) => element.SetValue(LeftProperty, length);
        public static double GetLeft(UIElement element) => (double)element.GetValue(LeftProperty);
        public static void SetTop(UIElement element, double length) => element.SetValue(TopProperty, length);
        public static double GetTop(UIElement element) => (double)element.GetValue(TopProperty);
        public static void SetZIndex(UIElement element, int value) => element.SetValue(ZIndexProperty, value);
        public static int GetZIndex(UIElement element) => (int)element.GetValue(ZIndexProperty);
    }

    public class StackPanel : Panel { public Orientation Orientation { get; set; } }

    public class Border : FrameworkElement
    {
        UIElement _Child;
        public UIElement Child { get => _Child; set { if (_Child != null) Release(_Child); _Child = value; Adopt(this, value); } }
        public Brush Background { get; set; }
        public Brush BorderBrush { get; set; }
        public Thickness BorderThickness { get; set; }
        public CornerRadius CornerRadius { get; set; }
        public Thickness Padding { get; set; }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
        public Brush Foreground { get; set; }
        public double FontSize { get; set; } = 15;
        public Media.FontFamily FontFamily { get; set; }
        public TextWrapping TextWrapping { get; set; }
        public Windows.UI.Text.FontWeight FontWeight { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public IList<Documents.Inline> Inlines { get; } = new List<Documents.Inline>();
    }

    public enum TextAlignment { Center, Left, Right, Justify }

    public sealed class TextChangedEventArgs : RoutedEventArgs { }
    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public class TextBox : Control
    {
        string _Text = "";
        /// <summary>
        /// TextChanged is raised at once on every set, even when the text is unchanged; the
        /// platform raises it asynchronously and only after the text changes.
        /// </summary>
        public string Text { get => _Text; set { _Text = value ?? ""; TextChanged?.Invoke(this, new TextChangedEventArgs { OriginalSource = this }); } }
        public string PlaceholderText { get; set; }
        /// <summary>
        /// MaxLength is not enforced, and PerformTyping ignores IsReadOnly, so typed text is stored
        /// whole; the platform cuts user input at MaxLength when it is above zero and blocks typing
        /// into a read-only box.
        /// </summary>
        public int MaxLength { get; set; }
        public TextWrapping TextWrapping { get; set; }
        public bool IsReadOnly { get; set; }
        public Windows.UI.Xaml.Input.InputScope InputScope { get; set; }
        public event TextChangedEventHandler TextChanged;
        /// <summary>The user types into the box.</summary>
        public void PerformTyping(string text) { Focus(FocusState.Keyboard); Text = text; }
    }

    public class PasswordBox : Control
    {
        public string Password { get; set; } = "";
        public string PlaceholderText { get; set; }
        public event RoutedEventHandler PasswordChanged;
        public void PerformTyping(string text) { Focus(FocusState.Keyboard); Password = text; PasswordChanged?.Invoke(this, new RoutedEventArgs { OriginalSource = this }); }
    }

    public class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;
        /// <summary>The user presses the button.</summary>
        public void PerformClick() { if (IsEnabled) Click?.Invoke(this, new RoutedEventArgs { OriginalSource = this }); }
    }

    public class Button : ButtonBase { }

    public sealed class HyperlinkButton : ButtonBase { public Uri NavigateUri { get; set; } }

    public sealed class ComboBox : Control
    {
        public IList<object> Items { get; } = new List<object>();
        public object ItemsSource { get; set; }
        public string DisplayMemberPath { get; set; }
        public int SelectedIndex { get; set; } = -1;
        /// <summary>
        /// SelectedIndex and SelectedItem are independent here: setting either one leaves the other
        /// and raises no SelectionChanged, while the platform keeps them in step and raises the
        /// event.
        /// </summary>
        public object SelectedItem { get; set; }
        public string PlaceholderText { get; set; }
        public event SelectionChangedEventHandler SelectionChanged;
        public void PerformSelect(int index)
        {
            SelectedIndex = index;
            var list = ItemsSource as IList ?? (IList)Items;
            SelectedItem = index >= 0 && index < list.Count ? list[index] : null;
            // These args carry no added or removed items, unlike the platform's.
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
        }
    }

    public sealed class SelectionChangedEventArgs : RoutedEventArgs { }
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public sealed class Image : FrameworkElement
    {
        ImageSource _Source;
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(ImageSource), typeof(Image), new PropertyMetadata(null));
        public static readonly DependencyProperty StretchProperty = DependencyProperty.Register("Stretch", typeof(Stretch), typeof(Image), new PropertyMetadata(Stretch.Uniform));
        public ImageSource Source
        {
            get => _Source;
            set
            {
                _Source = value;
                SetValue(SourceProperty, value);
                if (value is Media.Imaging.BitmapImage bitmap)
                {
                    Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, () =>
                    {
                        bitmap.Open();
                        if (ReferenceEquals(_Source, bitmap)) ImageOpened?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
                    });
                }
            }
        }
        public Stretch Stretch { get => (Stretch)GetValue(StretchProperty); set => SetValue(StretchProperty, value); }
        public event RoutedEventHandler ImageOpened;
        /// <summary>
        /// Nothing in this stub raises ImageFailed; the platform raises it when a source cannot be
        /// loaded.
        /// </summary>
        public event ExceptionRoutedEventHandler ImageFailed;
    }

    public sealed class ProgressBar : Control
    {
        public bool IsIndeterminate { get; set; }
        public double Value { get; set; }
        public double Maximum { get; set; } = 100;
    }

    public sealed class ProgressRing : Control { public bool IsActive { get; set; } }

    /// <summary>Plays nothing: a source opens, and the media ends when the program that plays the app calls PerformMediaEnded.</summary>
    public sealed class MediaElement : FrameworkElement
    {
        Uri _Source;
        /// <summary>As with AutoPlay, a non-null source opens the media once the setter has returned.</summary>
        public Uri Source
        {
            get => _Source;
            set
            {
                _Source = value;
                if (value != null) Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, () => MediaOpened?.Invoke(this, new RoutedEventArgs { OriginalSource = this }));
            }
        }
        public bool AutoPlay { get; set; } = true;
        public bool IsLooping { get; set; }
        public bool IsMuted { get; set; }
        public double Volume { get; set; } = 0.5;
        public Stretch Stretch { get; set; }
        public bool AreTransportControlsEnabled { get; set; }
        public Windows.Media.Core.MediaSource PlaybackSource { get; private set; }
        public event RoutedEventHandler MediaOpened;
        public event RoutedEventHandler MediaEnded;
        public event ExceptionRoutedEventHandler MediaFailed;
        /// <summary>
        /// MediaOpened is raised synchronously inside this call, while the platform raises it
        /// later, once the media has opened.
        /// </summary>
        public void SetPlaybackSource(Windows.Media.Core.MediaSource source) { PlaybackSource = source; MediaOpened?.Invoke(this, new RoutedEventArgs { OriginalSource = this }); }
        /// <summary>
        /// Play, Pause and Stop do nothing, and no playback state is kept.
        /// </summary>
        public void Play() { }
        public void Pause() { }
        public void Stop() { }
        public void PerformMediaEnded() => MediaEnded?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
        public void PerformMediaFailed(string message) => MediaFailed?.Invoke(this, new ExceptionRoutedEventArgs(message));
    }

    public sealed class WebViewSettings
    {
        /// <summary>
        /// These settings have no effect here, since no script ever runs.
        /// </summary>
        public bool IsJavaScriptEnabled { get; set; } = true;
        public bool IsIndexedDBEnabled { get; set; } = true;
    }

    public sealed class WebViewNavigationStartingEventArgs
    {
        internal WebViewNavigationStartingEventArgs(Uri uri) { Uri = uri; }
        public Uri Uri { get; }
        public bool Cancel { get; set; }
    }

    public enum WebErrorStatus { Unknown = 0, NotFound = 404, ServerUnreachable = 11 }

    public sealed class WebViewNavigationCompletedEventArgs
    {
        internal WebViewNavigationCompletedEventArgs(Uri uri, bool isSuccess, WebErrorStatus status) { Uri = uri; IsSuccess = isSuccess; WebErrorStatus = status; }
        public Uri Uri { get; }
        public bool IsSuccess { get; }
        public WebErrorStatus WebErrorStatus { get; }
    }

    public sealed class WebViewNewWindowRequestedEventArgs
    {
        internal WebViewNewWindowRequestedEventArgs(Uri uri, Uri referrer) { Uri = uri; Referrer = referrer; }
        public Uri Uri { get; }
        public Uri Referrer { get; }
        public bool Handled { get; set; }
    }

    public sealed class NotifyEventArgs
    {
        internal NotifyEventArgs(string value, Uri callingUri) { Value = value; CallingUri = callingUri; }
        public string Value { get; }
        public Uri CallingUri { get; }
    }

    public delegate void NotifyEventHandler(object sender, NotifyEventArgs e);

    public sealed class WebView : FrameworkElement
    {
        static readonly global::System.Net.Http.HttpClient _Http = new global::System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        readonly Dictionary<string, object> _AllowedObjects = new();
        readonly Stack<Uri> _History = new();

        public WebView() { }
        /// <summary>
        /// The execution mode is ignored.
        /// </summary>
        public WebView(WebViewExecutionMode executionMode) { }

        public Uri Source { get => _Source; set => Navigate(value); }
        Uri _Source;
        public WebViewSettings Settings { get; } = new WebViewSettings();
        public Windows.UI.Color DefaultBackgroundColor { get; set; }
        public bool CanGoBack => _History.Count > 0;
        /// <summary>The text of the page last loaded.</summary>
        public string DocumentText { get; private set; }
        /// <summary>The scripts called on the page, as "name(arg1,arg2)".</summary>
        public ConcurrentQueue<string> ScriptCalls { get; } = new();
        public IReadOnlyDictionary<string, object> WebAllowedObjects => _AllowedObjects;

        public event TypedEventHandler<WebView, WebViewNavigationStartingEventArgs> NavigationStarting;
        public event TypedEventHandler<WebView, WebViewNavigationCompletedEventArgs> NavigationCompleted;
        public event TypedEventHandler<WebView, WebViewNewWindowRequestedEventArgs> NewWindowRequested;
        public event NotifyEventHandler ScriptNotify;

        public void Navigate(Uri source)
        {
            var starting = new WebViewNavigationStartingEventArgs(source);
            NavigationStarting?.Invoke(this, starting);
            if (starting.Cancel) return;
            if (_Source != null) _History.Push(_Source);
            _Source = source;
            var dispatcher = Dispatcher;
            Task.Run(async () =>
            {
                bool ok = true;
                WebErrorStatus status = WebErrorStatus.Unknown;
                string text = "";
                // Only http and https pages are fetched; any other scheme completes as a success
                // with empty text.
                if (source.Scheme == "http" || source.Scheme == "https")
                {
                    try
                    {
                        var response = await _Http.GetAsync(source);
                        text = await response.Content.ReadAsStringAsync();
                        ok = response.IsSuccessStatusCode;
                        // The HTTP status code is cast straight to WebErrorStatus, so a code such
                        // as 500 gives a value with no named member.
                        status = (WebErrorStatus)(int)response.StatusCode;
                    }
                    catch (Exception) { ok = false; status = WebErrorStatus.ServerUnreachable; }
                }
                await dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, () =>
                {
                    DocumentText = text;
                    NavigationCompleted?.Invoke(this, new WebViewNavigationCompletedEventArgs(source, ok, status));
                });
            });
        }

        public void GoBack() { if (_History.Count > 0) { _Source = null; Navigate(_History.Pop()); } }
        public void Refresh() { if (_Source != null) { var s = _Source; _Source = null; Navigate(s); } }

        public IAsyncOperation<string> InvokeScriptAsync(string scriptName, IEnumerable<string> arguments)
        {
            // No script runs: the call is only recorded and always completes with an empty string,
            // where the platform returns the script's result.
            ScriptCalls.Enqueue(scriptName + "(" + string.Join(",", arguments ?? Array.Empty<string>()) + ")");
            return Task.FromResult("").AsAsyncOperation();
        }

        public void AddWebAllowedObject(string name, object pObject) => _AllowedObjects[name] = pObject;

        /// <summary>The page calls window.external.notify(value).</summary>
        public void PostMessage(string value) => ScriptNotify?.Invoke(this, new NotifyEventArgs(value, _Source));

        /// <summary>The page opens a new window.</summary>
        public bool RequestNewWindow(Uri uri)
        {
            var e = new WebViewNewWindowRequestedEventArgs(uri, _Source);
            NewWindowRequested?.Invoke(this, e);
            return e.Handled;
        }
    }
}

namespace Windows.UI.Xaml.Controls.Primitives
{
    public sealed class Popup : FrameworkElement
    {
        UIElement _Child;
        public UIElement Child { get => _Child; set { if (_Child != null) Release(_Child); _Child = value; Adopt(this, value); } }
        /// <summary>
        /// Setting IsOpen raises neither Opened nor Closed here, unlike the platform.
        /// </summary>
        public bool IsOpen { get; set; }
        public double HorizontalOffset { get; set; }
        public double VerticalOffset { get; set; }
        public bool IsLightDismissEnabled { get; set; }
        public event EventHandler<object> Closed;
        public event EventHandler<object> Opened;
    }
}

namespace Windows.UI.Xaml.Media
{
    public sealed class FontFamily
    {
        public FontFamily(string familyName) { Source = familyName; }
        public string Source { get; }
    }
}

namespace Windows.UI.Xaml.Input
{
    public sealed class InputScope { }
}

namespace Windows.UI.Text
{
    public struct FontWeight { public ushort Weight; }
    public static class FontWeights
    {
        public static FontWeight Normal => new FontWeight { Weight = 400 };
        public static FontWeight Bold => new FontWeight { Weight = 700 };
    }
}
