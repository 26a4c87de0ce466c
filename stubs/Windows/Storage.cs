// Stand-in for the Windows Runtime platform's Windows.Storage and Windows.Storage.Streams on plain .NET: hands on to System.IO.
// Paths are reported in the Windows form the SDK parses (backslashes, ...\Packages\<name>\LocalState);
// the local folder lies under SELDALOR_LOCAL_FOLDER, else under the temp folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage.Streams;

namespace Windows.Storage
{
    public enum CreationCollisionOption { GenerateUniqueName, ReplaceExisting, FailIfExists, OpenIfExists }
    public enum FileAccessMode { Read, ReadWrite }

    public interface IStorageItem
    {
        string Name { get; }
        string Path { get; }
    }

    internal static class HostPath
    {
        /// <summary>Windows form of a path of this machine: a rooted path gets the C: drive.</summary>
        internal static string ToWindows(string native) => (native.StartsWith("/") ? "C:" : "") + native.Replace('/', '\\');
        internal static string ToNative(string windows) => global::System.IO.Path.DirectorySeparatorChar == '\\' ? windows
            : (windows.StartsWith("C:\\", StringComparison.OrdinalIgnoreCase) || windows.StartsWith("C:/", StringComparison.OrdinalIgnoreCase) ? windows.Substring(2) : windows).Replace('\\', '/');
    }

    public sealed class ApplicationData
    {
        static readonly ApplicationData _Current = new ApplicationData();
        public static ApplicationData Current => _Current;

        ApplicationData()
        {
            string root = Environment.GetEnvironmentVariable("SELDALOR_LOCAL_FOLDER");
            if (string.IsNullOrEmpty(root))
            {
                root = global::System.IO.Path.Combine(global::System.IO.Path.GetTempPath(), "SeldaLor", "Packages", ApplicationModel.Package.Current.Id.FamilyName, "LocalState");
            }
            Directory.CreateDirectory(root);
            LocalFolder = new StorageFolder(root);
        }

        public StorageFolder LocalFolder { get; }
    }

    public sealed class StorageFolder : IStorageItem
    {
        internal readonly string Native;
        internal StorageFolder(string native) { Native = native; }

        public string Name => global::System.IO.Path.GetFileName(Native);
        public string Path => HostPath.ToWindows(Native);

        public IAsyncOperation<StorageFile> CreateFileAsync(string desiredName, CreationCollisionOption options) => Task.Run(() =>
        {
            string path = global::System.IO.Path.Combine(Native, desiredName);
            if (File.Exists(path))
            {
                switch (options)
                {
                    case CreationCollisionOption.FailIfExists: throw new IOException("The file exists: " + desiredName);
                    case CreationCollisionOption.ReplaceExisting: File.WriteAllBytes(path, new byte[0]); break;
                    case CreationCollisionOption.GenerateUniqueName:
                        // The unique name adds a GUID in parentheses, whereas the platform adds a
                        // counter such as " (2)".
                        path = global::System.IO.Path.Combine(Native, global::System.IO.Path.GetFileNameWithoutExtension(desiredName) + " (" + Guid.NewGuid().ToString("N") + ")" + global::System.IO.Path.GetExtension(desiredName));
                        File.WriteAllBytes(path, new byte[0]);
                        break;
                }
            }
            else
            {
                File.WriteAllBytes(path, new byte[0]);
            }
            return new StorageFile(path);
        }).AsAsyncOperation();

        public IAsyncOperation<StorageFolder> CreateFolderAsync(string desiredName, CreationCollisionOption options) => Task.Run(() =>
        {
            string path = global::System.IO.Path.Combine(Native, desiredName);
            // An existing folder is opened as it is for every option but FailIfExists, whereas the
            // platform empties it for ReplaceExisting and picks a new name for GenerateUniqueName.
            if (Directory.Exists(path) && options == CreationCollisionOption.FailIfExists) throw new IOException("The folder exists: " + desiredName);
            Directory.CreateDirectory(path);
            return new StorageFolder(path);
        }).AsAsyncOperation();

        public IAsyncOperation<StorageFolder> GetFolderAsync(string name) => Task.Run(() =>
        {
            string path = global::System.IO.Path.Combine(Native, name);
            if (!Directory.Exists(path)) throw new FileNotFoundException(name);
            return new StorageFolder(path);
        }).AsAsyncOperation();

        public IAsyncOperation<StorageFile> GetFileAsync(string name) => Task.Run(() =>
        {
            string path = global::System.IO.Path.Combine(Native, HostPath.ToNative(name));
            if (!File.Exists(path)) throw new FileNotFoundException(name);
            return new StorageFile(path);
        }).AsAsyncOperation();

        public IAsyncOperation<IStorageItem> TryGetItemAsync(string name) => Task.Run<IStorageItem>(() =>
        {
            string path = global::System.IO.Path.Combine(Native, name);
            if (File.Exists(path)) return new StorageFile(path);
            if (Directory.Exists(path)) return new StorageFolder(path);
            return null;
        }).AsAsyncOperation();

        public IAsyncOperation<IReadOnlyList<StorageFile>> GetFilesAsync() => Task.Run<IReadOnlyList<StorageFile>>(() =>
            Directory.GetFiles(Native).Select(f => new StorageFile(f)).ToList()).AsAsyncOperation();
    }

    public sealed class StorageFile : IStorageItem
    {
        internal readonly string Native;
        internal StorageFile(string native) { Native = native; }

        public string Name => global::System.IO.Path.GetFileName(Native);
        public string Path => HostPath.ToWindows(Native);

        public IAsyncAction DeleteAsync() => Task.Run(() => File.Delete(Native)).AsAsyncAction();

        public IAsyncOperation<IRandomAccessStream> OpenAsync(FileAccessMode accessMode) => Task.Run<IRandomAccessStream>(() =>
            new RandomAccessStream(new FileStream(Native, FileMode.OpenOrCreate, accessMode == FileAccessMode.Read ? FileAccess.Read : FileAccess.ReadWrite))).AsAsyncOperation();

        /// <summary>ms-appx:/// is the app's install folder, ms-appdata:///local/ its local folder.</summary>
        public static IAsyncOperation<StorageFile> GetFileFromApplicationUriAsync(Uri uri) => Task.Run(() =>
        {
            string relative = Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/');
            string root = ApplicationModel.Package.Current.InstalledLocation.Native;
            if (uri.Scheme == "ms-appdata" && relative.StartsWith("local/"))
            {
                root = ApplicationData.Current.LocalFolder.Native;
                relative = relative.Substring("local/".Length);
            }
            string path = global::System.IO.Path.Combine(root, relative);
            if (!File.Exists(path)) throw new FileNotFoundException(uri.ToString());
            return new StorageFile(path);
        }).AsAsyncOperation();
    }

    public static class KnownFolders
    {
        /// <summary>
        /// This is a Pictures folder inside the app's local folder, created on first use, in place
        /// of the user's Pictures library.
        /// </summary>
        public static StorageFolder PicturesLibrary
        {
            get
            {
                string path = global::System.IO.Path.Combine(ApplicationData.Current.LocalFolder.Native, "Pictures");
                Directory.CreateDirectory(path);
                return new StorageFolder(path);
            }
        }
    }

    public static class FileIO
    {
        public static IAsyncOperation<IBuffer> ReadBufferAsync(StorageFile file) => Task.Run<IBuffer>(() => new Streams.Buffer(File.ReadAllBytes(file.Native))).AsAsyncOperation();
        public static IAsyncAction WriteBufferAsync(StorageFile file, IBuffer buffer) => Task.Run(() => File.WriteAllBytes(file.Native, ((Streams.Buffer)buffer).Data.ToArray())).AsAsyncAction();
        public static IAsyncOperation<string> ReadTextAsync(StorageFile file) => Task.Run(() => File.ReadAllText(file.Native)).AsAsyncOperation();
        public static IAsyncAction WriteTextAsync(StorageFile file, string contents) => Task.Run(() => File.WriteAllText(file.Native, contents)).AsAsyncAction();
        public static IAsyncAction AppendTextAsync(StorageFile file, string contents) => Task.Run(() => File.AppendAllText(file.Native, contents)).AsAsyncAction();
    }
}

namespace Windows.Storage.Streams
{
    public interface IBuffer
    {
        uint Capacity { get; }
        uint Length { get; set; }
    }

    public sealed class Buffer : IBuffer
    {
        internal List<byte> Data;
        public Buffer(uint capacity) { Data = new List<byte>((int)capacity); }
        internal Buffer(byte[] data) { Data = new List<byte>(data); }
        public uint Capacity => (uint)Data.Capacity;
        /// <summary>
        /// Only shrinking takes effect, and a larger Length is ignored, whereas the platform lets
        /// Length grow up to Capacity.
        /// </summary>
        public uint Length { get => (uint)Data.Count; set { if (value < Data.Count) Data.RemoveRange((int)value, Data.Count - (int)value); } }
    }

    public enum UnicodeEncoding { Utf8, Utf16LE, Utf16BE }

    public sealed class DataReader
    {
        readonly byte[] _Data;
        int _Position;
        DataReader(byte[] data) { _Data = data; }
        public static DataReader FromBuffer(IBuffer buffer) => new DataReader(((Buffer)buffer).Data.ToArray());
        public uint UnconsumedBufferLength => (uint)(_Data.Length - _Position);
        /// <summary>
        /// This always decodes UTF-8 and counts codeUnitCount in bytes, since this stub's reader
        /// has no UnicodeEncoding setting to choose UTF-16.
        /// </summary>
        public string ReadString(uint codeUnitCount)
        {
            string s = Encoding.UTF8.GetString(_Data, _Position, (int)codeUnitCount);
            _Position += (int)codeUnitCount;
            return s;
        }
        public void ReadBytes(byte[] value)
        {
            Array.Copy(_Data, _Position, value, 0, value.Length);
            _Position += value.Length;
        }
    }

    public sealed class DataWriter
    {
        readonly List<byte> _Data = new List<byte>();
        public uint WriteString(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            _Data.AddRange(bytes);
            return (uint)bytes.Length;
        }
        public void WriteBytes(byte[] value) => _Data.AddRange(value);
        public IBuffer DetachBuffer()
        {
            var buffer = new Buffer(_Data.ToArray());
            _Data.Clear();
            return buffer;
        }
    }

    public interface IRandomAccessStream : IDisposable
    {
        ulong Size { get; }
        Stream AsStream();
    }

    public sealed class RandomAccessStream : IRandomAccessStream
    {
        readonly Stream _Stream;
        internal RandomAccessStream(Stream stream) { _Stream = stream; }
        public ulong Size => (ulong)_Stream.Length;
        public Stream AsStream() => _Stream;
        public void Dispose() => _Stream.Dispose();
    }

    public sealed class InMemoryRandomAccessStream : IRandomAccessStream
    {
        readonly MemoryStream _Stream = new MemoryStream();
        public ulong Size => (ulong)_Stream.Length;
        public Stream AsStream() => _Stream;
        public void Dispose() => _Stream.Dispose();
    }
}
