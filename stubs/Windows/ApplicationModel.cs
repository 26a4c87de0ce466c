// Stand-in for the Windows Runtime platform's Windows.ApplicationModel (package, core application, activation,
// resources, store) and Windows.UI.Core (dispatcher, window, back navigation) on plain .NET.
// The host's one UI thread is a dispatcher thread with its own queue; the store answers unpaid.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage;

namespace Windows.ApplicationModel
{
    public struct PackageVersion
    {
        public ushort Major;
        public ushort Minor;
        public ushort Build;
        public ushort Revision;
    }

    public sealed class PackageId
    {
        public string Name { get; internal set; } = "SeldaLor.StandInApp";
        public string FamilyName => Name + "_8wekyb3d8bbwe";
        public PackageVersion Version { get; internal set; } = new PackageVersion { Major = 1, Minor = 0, Build = 0, Revision = 0 };
    }

    /// <summary>The app's package: its install folder is the folder the program runs from.</summary>
    public sealed class Package
    {
        public static Package Current { get; } = new Package();
        public PackageId Id { get; } = new PackageId();
        public StorageFolder InstalledLocation { get; } = new StorageFolder(AppContext.BaseDirectory.TrimEnd('/', '\\'));
    }

    public sealed class SuspendingOperation
    {
        /// <summary>
        /// Each read returns a new time five seconds ahead, so this deadline keeps moving and never
        /// passes; on the platform the deadline is fixed when suspension starts.
        /// </summary>
        public DateTimeOffset Deadline => DateTimeOffset.Now.AddSeconds(5);
        public SuspendingDeferral GetDeferral() => new SuspendingDeferral();
    }

    /// <summary>
    /// Complete does nothing here, and nothing waits for deferrals; the platform holds suspension
    /// until every deferral it handed out is completed.
    /// </summary>
    public sealed class SuspendingDeferral { public void Complete() { } }

    public sealed class SuspendingEventArgs
    {
        public SuspendingOperation SuspendingOperation { get; } = new SuspendingOperation();
    }
}

namespace Windows.ApplicationModel
{
    /// <summary>No designer runs on this host.</summary>
    public static class DesignMode
    {
        public static bool DesignModeEnabled => false;
    }
}

namespace Windows.ApplicationModel.Chat
{
    public sealed class ChatMessage
    {
        public string Body { get; set; }
        public global::System.Collections.Generic.IList<string> Recipients { get; } = new global::System.Collections.Generic.List<string>();
    }

    /// <summary>No messaging app on this host: the composed message is kept for the host to read.</summary>
    public static class ChatMessageManager
    {
        public static ChatMessage LastComposed { get; private set; }

        public static Windows.Foundation.IAsyncAction ShowComposeSmsMessageAsync(ChatMessage message)
        {
            LastComposed = message;
            return global::System.Threading.Tasks.Task.CompletedTask.AsAsyncAction();
        }
    }
}

namespace Windows.Globalization
{
    /// <summary>The app's languages: this host's UI culture.</summary>
    public static class ApplicationLanguages
    {
        public static global::System.Collections.Generic.IReadOnlyList<string> Languages =>
            string.IsNullOrEmpty(global::System.Globalization.CultureInfo.CurrentUICulture.Name) ? new string[0] : new[] { global::System.Globalization.CultureInfo.CurrentUICulture.Name };
    }
}

namespace Windows.ApplicationModel.Core
{
    using Windows.UI.Core;

    public sealed class UnhandledError
    {
        internal UnhandledError(Exception exception) { Exception = exception; }
        internal Exception Exception;
        public bool Handled { get; private set; }
        public void Propagate() { Handled = false; throw Exception; }
    }

    public sealed class UnhandledErrorDetectedEventArgs
    {
        internal UnhandledErrorDetectedEventArgs(Exception exception) { UnhandledError = new UnhandledError(exception); }
        public UnhandledError UnhandledError { get; }
    }

    public sealed class CoreApplicationView
    {
        internal CoreApplicationView() { }
        public CoreWindow CoreWindow { get; } = new CoreWindow();
        public CoreDispatcher Dispatcher => CoreWindow.Dispatcher;
    }

    /// <summary>The app's life cycle; the program that plays the app raises its events through the Raise methods.</summary>
    public static class CoreApplication
    {
        public static CoreApplicationView MainView { get; } = new CoreApplicationView();
        public static event EventHandler<object> Resuming;
        public static event EventHandler<SuspendingEventArgs> Suspending;
        public static event EventHandler<UnhandledErrorDetectedEventArgs> UnhandledErrorDetected;

        public static void RaiseResuming() => Resuming?.Invoke(null, null);
        public static void RaiseSuspending() => Suspending?.Invoke(null, new SuspendingEventArgs());
        public static void RaiseUnhandledError(Exception exception) => UnhandledErrorDetected?.Invoke(null, new UnhandledErrorDetectedEventArgs(exception));
    }
}

namespace Windows.ApplicationModel.Activation
{
    public enum ActivationKind { Launch = 0, Protocol = 4, ToastNotification = 1010 }
    public enum ApplicationExecutionState { NotRunning, Running, Suspended, Terminated, ClosedByUser }

    public interface IActivatedEventArgs
    {
        ActivationKind Kind { get; }
        ApplicationExecutionState PreviousExecutionState { get; }
    }

    public sealed class ToastNotificationActivatedEventArgs : IActivatedEventArgs
    {
        public ToastNotificationActivatedEventArgs(string argument) { Argument = argument; }
        public string Argument { get; }
        public ActivationKind Kind => ActivationKind.ToastNotification;
        public ApplicationExecutionState PreviousExecutionState => ApplicationExecutionState.NotRunning;
    }

    public sealed class LaunchActivatedEventArgs : IActivatedEventArgs
    {
        public LaunchActivatedEventArgs(string arguments) { Arguments = arguments; }
        public string Arguments { get; }
        public ActivationKind Kind => ActivationKind.Launch;
        /// <summary>
        /// PreviousExecutionState is always NotRunning in this stub, unlike the platform, which
        /// reports how the app last ended.
        /// </summary>
        public ApplicationExecutionState PreviousExecutionState => ApplicationExecutionState.NotRunning;
    }
}

namespace Windows.ApplicationModel.Resources
{
    /// <summary>Reads strings from a .resw file (resource XML) named after the map, in the app's install folder or among the assembly's resources.</summary>
    public sealed class ResourceLoader
    {
        static readonly ConcurrentDictionary<string, ResourceLoader> _Loaders = new();
        readonly Dictionary<string, string> _Strings = new();

        ResourceLoader(string name)
        {
            string file = name.Replace('\\', '/').Split('/')[^1] + ".resw";
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic) continue;
                foreach (var resource in assembly.GetManifestResourceNames())
                {
                    if (resource.EndsWith("." + file, StringComparison.OrdinalIgnoreCase) || resource == file)
                    {
                        using var stream = assembly.GetManifestResourceStream(resource);
                        Read(global::System.Xml.Linq.XDocument.Load(stream));
                    }
                }
            }
        }

        void Read(global::System.Xml.Linq.XDocument doc)
        {
            foreach (var data in doc.Root.Elements("data"))
            {
                _Strings[(string)data.Attribute("name")] = (string)data.Element("value");
            }
        }

        public static ResourceLoader GetForCurrentView(string name) => _Loaders.GetOrAdd(name, n => new ResourceLoader(n));
        public static ResourceLoader GetForCurrentView() => GetForCurrentView("Resources");
        public string GetString(string resource) => _Strings.TryGetValue(resource, out var value) ? value : "";
    }
}

namespace Windows.ApplicationModel.Store
{
    public enum ProductPurchaseStatus { Succeeded, AlreadyPurchased, NotFulfilled, NotPurchased }
    public enum FulfillmentResult { Succeeded, NothingToFulfill, PurchasePending, PurchaseReverted, ServerError }

    public sealed class ProductListing
    {
        public string ProductId { get; set; }
        public string Name { get; set; }
        public string FormattedPrice { get; set; }
    }

    public sealed class ListingInformation
    {
        internal ListingInformation(IReadOnlyDictionary<string, ProductListing> listings) { ProductListings = listings; }
        public IReadOnlyDictionary<string, ProductListing> ProductListings { get; }
    }

    public sealed class PurchaseResults
    {
        internal PurchaseResults(ProductPurchaseStatus status) { Status = status; }
        public ProductPurchaseStatus Status { get; }
        public Guid TransactionId { get; } = Guid.NewGuid();
    }

    public sealed class UnfulfilledConsumable
    {
        public string ProductId { get; set; }
        public Guid TransactionId { get; set; }
    }

    /// <summary>
    /// The store's billing stand-in: it lists the products the app registers, and no purchase is ever made: every request answers NotPurchased.
    /// </summary>
    public static class CurrentApp
    {
        public static Dictionary<string, ProductListing> Products { get; } = new();
        public static IAsyncOperation<ListingInformation> LoadListingInformationAsync() => Task.FromResult(new ListingInformation(new Dictionary<string, ProductListing>(Products))).AsAsyncOperation();
        public static IAsyncOperation<PurchaseResults> RequestProductPurchaseAsync(string productId) => Task.FromResult(new PurchaseResults(ProductPurchaseStatus.NotPurchased)).AsAsyncOperation();
        public static IAsyncOperation<IReadOnlyList<UnfulfilledConsumable>> GetUnfulfilledConsumablesAsync() => Task.FromResult<IReadOnlyList<UnfulfilledConsumable>>(new List<UnfulfilledConsumable>()).AsAsyncOperation();
        public static IAsyncOperation<FulfillmentResult> ReportConsumableFulfillmentAsync(string productId, Guid transactionId) => Task.FromResult(FulfillmentResult.NothingToFulfill).AsAsyncOperation();
        public static void ReportProductFulfillment(string productId) { }
    }
}

namespace Windows.Services.Store
{
    public sealed class StoreContext
    {
        public static StoreContext GetDefault() => new StoreContext();
    }

    public sealed class StoreSendRequestResult
    {
        internal StoreSendRequestResult(string response) { Response = response; }
        public string Response { get; }
        public Exception ExtendedError { get; }
    }

    /// <summary>
    /// The store's rating prompt (request 16): the user's answer is what the program that plays the app puts in RatingAnswer
    /// ("success" when the user rates, "aborted" when the prompt is closed).
    /// </summary>
    public static class StoreRequestHelper
    {
        public static string RatingAnswer { get; set; } = "aborted";

        public static IAsyncOperation<StoreSendRequestResult> SendRequestAsync(StoreContext context, uint requestKind, string parametersAsJson) =>
            Task.FromResult(new StoreSendRequestResult(requestKind == 16 ? "{\"status\":\"" + RatingAnswer + "\"}" : "{}")).AsAsyncOperation();
    }
}

namespace Windows.UI.Core
{
    public enum CoreDispatcherPriority { Idle = -2, Low = -1, Normal = 0, High = 1 }
    public delegate void DispatchedHandler();

    /// <summary>The UI thread: one thread running the handlers in the order they come, with a synchronization context that returns awaits to it.</summary>
    public sealed class CoreDispatcher
    {
        readonly BlockingCollection<Action> _Queue = new();
        readonly Thread _Thread;

        internal CoreDispatcher()
        {
            _Thread = new Thread(Run) { IsBackground = true, Name = "UI" };
            _Thread.Start();
        }

        void Run()
        {
            SynchronizationContext.SetSynchronizationContext(new DispatcherContext(this));
            foreach (var action in _Queue.GetConsumingEnumerable())
            {
                try { action(); }
                catch (Exception ex) { Windows.ApplicationModel.Core.CoreApplication.RaiseUnhandledError(ex); }
            }
        }

        public bool HasThreadAccess => Thread.CurrentThread == _Thread;

        internal void Post(Action action) => _Queue.Add(action);

        /// <summary>
        /// The priority argument is ignored: every handler joins one first-in, first-out queue,
        /// whereas the platform's dispatcher runs higher-priority work ahead of lower. An exception
        /// from the callback goes to the returned action rather than to UnhandledErrorDetected,
        /// because the catch here faults the task and the loop in Run never sees it.
        /// </summary>
        public IAsyncAction RunAsync(CoreDispatcherPriority priority, DispatchedHandler agileCallback)
        {
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() =>
            {
                try { agileCallback(); done.SetResult(true); }
                catch (Exception ex) { done.SetException(ex); }
            });
            return ((Task)done.Task).AsAsyncAction();
        }

        sealed class DispatcherContext : SynchronizationContext
        {
            readonly CoreDispatcher _Dispatcher;
            internal DispatcherContext(CoreDispatcher dispatcher) { _Dispatcher = dispatcher; }
            public override void Post(SendOrPostCallback d, object state) => _Dispatcher.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state)
            {
                if (_Dispatcher.HasThreadAccess) d(state);
                else _Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () => d(state)).AsTask().Wait();
            }
            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public sealed class CoreWindow
    {
        internal CoreWindow() { }
        public CoreDispatcher Dispatcher { get; } = new CoreDispatcher();
        /// <summary>
        /// Bounds stays at this fixed default until something sets it, unlike the platform, where
        /// Bounds is read-only and follows the real window's size.
        /// </summary>
        public Rect Bounds { get; set; } = new Rect(0, 0, 1280, 720);
    }

    public sealed class BackRequestedEventArgs
    {
        public bool Handled { get; set; }
    }

    public enum AppViewBackButtonVisibility { Visible, Collapsed }

    /// <summary>The system back button; the program that plays the app presses it with GoBack.</summary>
    public sealed class SystemNavigationManager
    {
        static readonly SystemNavigationManager _Current = new SystemNavigationManager();
        public static SystemNavigationManager GetForCurrentView() => _Current;
        public event EventHandler<BackRequestedEventArgs> BackRequested;
        public AppViewBackButtonVisibility AppViewBackButtonVisibility { get; set; }

        public bool GoBack()
        {
            var args = new BackRequestedEventArgs();
            BackRequested?.Invoke(this, args);
            return args.Handled;
        }
    }
}
