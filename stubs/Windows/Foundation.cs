// Stand-in for the Windows Runtime platform (Windows.Foundation and its metadata attributes) on plain .NET.
// Only the members the SDK calls; async operations hand on to System.Threading.Tasks.
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Windows.Foundation
{
    /// <summary>
    /// Async results wrap a Task in TaskAsyncInfo, which serves as both IAsyncOperation and
    /// IAsyncAction, and the System extensions convert between tasks and these and let them be
    /// awaited. The metadata attributes keep none of their arguments. The token table keeps
    /// handlers in order under one lock.
    /// </summary>
    public interface IStringable { string ToString(); }

    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);

    public enum AsyncStatus { Started, Completed, Canceled, Error }

    public interface IAsyncInfo
    {
        AsyncStatus Status { get; }
        Exception ErrorCode { get; }
        void Cancel();
    }

    public interface IAsyncAction : IAsyncInfo
    {
        void GetResults();
        Task AsTask();
    }

    public interface IAsyncOperation<TResult> : IAsyncInfo
    {
        TResult GetResults();
        Task<TResult> AsTask();
    }

    /// <summary>An IAsyncAction or IAsyncOperation over a Task.</summary>
    internal sealed class TaskAsyncInfo<TResult> : IAsyncOperation<TResult>, IAsyncAction
    {
        readonly Task<TResult> _Task;
        internal TaskAsyncInfo(Task<TResult> task) { _Task = task; }
        public AsyncStatus Status => _Task.IsCanceled ? AsyncStatus.Canceled : _Task.IsFaulted ? AsyncStatus.Error : _Task.IsCompleted ? AsyncStatus.Completed : AsyncStatus.Started;
        public Exception ErrorCode => _Task.Exception?.InnerException;
        /// <summary>
        /// Does nothing, so the task runs on; the platform's Cancel asks the operation to stop.
        /// </summary>
        public void Cancel() { }
        public TResult GetResults() => _Task.GetAwaiter().GetResult();
        void IAsyncAction.GetResults() => _Task.GetAwaiter().GetResult();
        public Task<TResult> AsTask() => _Task;
        Task IAsyncAction.AsTask() => _Task;
    }

    public struct Point
    {
        public Point(double x, double y) { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
    }

    public struct Size
    {
        public Size(double width, double height) { Width = width; Height = height; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public struct Rect
    {
        public Rect(double x, double y, double width, double height) { X = x; Y = y; Width = width; Height = height; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }
}

namespace Windows.Foundation.Metadata
{
    public enum MarshalingType { None, Agile, Standard, InvalidMarshaling }
    public enum ThreadingModel { STA = 1, MTA, Both, InvalidThreading = 0 }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class MarshalingBehaviorAttribute : Attribute { public MarshalingBehaviorAttribute(MarshalingType behavior) { } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class ThreadingAttribute : Attribute { public ThreadingAttribute(ThreadingModel model) { } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class VersionAttribute : Attribute { public VersionAttribute(uint version) { } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class StaticAttribute : Attribute { public StaticAttribute(Type type, uint version) { } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class ExclusiveToAttribute : Attribute { public ExclusiveToAttribute(Type typeName) { } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class OverloadAttribute : Attribute { public OverloadAttribute(string method) { } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class WebHostHiddenAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class AllowForWebAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class ActivatableAttribute : Attribute
    {
        public ActivatableAttribute(uint version) { }
        public ActivatableAttribute(Type type, uint version) { }
    }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class GuidAttribute : Attribute
    {
        public GuidAttribute(uint a, ushort b, ushort c, byte d, byte e, byte f, byte g, byte h, byte i, byte j, byte k) { }
    }

    public static class ApiInformation
    {
        /// <summary>No Windows contract is present on this host.</summary>
        public static bool IsTypePresent(string typeName) => Type.GetType(typeName) != null;
        /// <summary>
        /// Always false, even for contracts the platform has on every Windows device.
        /// </summary>
        public static bool IsApiContractPresent(string contractName, ushort majorVersion) => false;
        /// <summary>
        /// Looks up the type only in this stub's assembly.
        /// </summary>
        public static bool IsMethodPresent(string typeName, string methodName) => typeof(ApiInformation).Assembly.GetType(typeName)?.GetMethod(methodName) != null;
    }
}

namespace System
{
    /// <summary>Task and Windows Runtime async conversions, as the .NET projection gives them.</summary>
    public static class WindowsRuntimeSystemExtensions
    {
        public static global::Windows.Foundation.IAsyncOperation<TResult> AsAsyncOperation<TResult>(this Task<TResult> source) => new global::Windows.Foundation.TaskAsyncInfo<TResult>(source);
        public static global::Windows.Foundation.IAsyncAction AsAsyncAction(this Task source) => new global::Windows.Foundation.TaskAsyncInfo<bool>(source.ContinueWith(t => { t.GetAwaiter().GetResult(); return true; }));
        public static Task<TResult> AsTask<TResult>(this global::Windows.Foundation.IAsyncOperation<TResult> source) => source.AsTask();
        public static Task AsTask(this global::Windows.Foundation.IAsyncAction source) => source.AsTask();
        public static TaskAwaiter<TResult> GetAwaiter<TResult>(this global::Windows.Foundation.IAsyncOperation<TResult> source) => source.AsTask().GetAwaiter();
        public static TaskAwaiter GetAwaiter(this global::Windows.Foundation.IAsyncAction source) => source.AsTask().GetAwaiter();
    }
}

namespace System.Runtime.InteropServices.WindowsRuntime
{
    public struct EventRegistrationToken
    {
        internal ulong Value;
    }

    /// <summary>Holds the handlers of one event, as the Windows Runtime projection's table does.</summary>
    public sealed class EventRegistrationTokenTable<T> where T : class
    {
        readonly object _Lock = new object();
        ulong _Next;
        readonly global::System.Collections.Generic.List<(EventRegistrationToken Token, T Handler)> _Handlers = new();

        public static EventRegistrationTokenTable<T> GetOrCreateEventRegistrationTokenTable(ref EventRegistrationTokenTable<T> refEventTable)
        {
            global::System.Threading.Interlocked.CompareExchange(ref refEventTable, new EventRegistrationTokenTable<T>(), null);
            return refEventTable;
        }

        public EventRegistrationToken AddEventHandler(T handler)
        {
            var token = new EventRegistrationToken();
            if (handler == null) return token;
            lock (_Lock) { token.Value = ++_Next; _Handlers.Add((token, handler)); }
            return token;
        }

        public void RemoveEventHandler(T handler)
        {
            lock (_Lock)
            {
                int i = _Handlers.FindLastIndex(h => h.Handler.Equals(handler));
                if (i >= 0) _Handlers.RemoveAt(i);
            }
        }

        public void RemoveEventHandler(EventRegistrationToken token)
        {
            lock (_Lock) { _Handlers.RemoveAll(h => h.Token.Value == token.Value); }
        }

        public T InvocationList
        {
            get
            {
                lock (_Lock)
                {
                    Delegate all = null;
                    foreach (var h in _Handlers) all = Delegate.Combine(all, (Delegate)(object)h.Handler);
                    return (T)(object)all;
                }
            }
        }
    }

    public static class WindowsRuntimeBufferExtensions
    {
        public static byte[] ToArray(this global::Windows.Storage.Streams.IBuffer source) => ((global::Windows.Storage.Streams.Buffer)source).Data.ToArray();
        public static global::Windows.Storage.Streams.IBuffer AsBuffer(this byte[] source) => new global::Windows.Storage.Streams.Buffer(source);
    }
}
