// Stand-in for the Windows Runtime platform's Windows.Security.* on plain .NET: hands on to System.Security.Cryptography.
// Only the members the SDK calls.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage.Streams;
using Buffer = Windows.Storage.Streams.Buffer;

namespace Windows.Security.Cryptography
{
    public enum BinaryStringEncoding { Utf8, Utf16LE, Utf16BE }

    public static class CryptographicBuffer
    {
        internal static byte[] Bytes(IBuffer buffer) => ((Buffer)buffer).Data.ToArray();
        internal static IBuffer From(byte[] bytes) => new Buffer(bytes);

        static Encoding Of(BinaryStringEncoding encoding) => encoding switch
        {
            BinaryStringEncoding.Utf16LE => Encoding.Unicode,
            BinaryStringEncoding.Utf16BE => Encoding.BigEndianUnicode,
            _ => Encoding.UTF8,
        };

        public static IBuffer ConvertStringToBinary(string value, BinaryStringEncoding encoding) => From(Of(encoding).GetBytes(value));
        public static string ConvertBinaryToString(BinaryStringEncoding encoding, IBuffer buffer) => Of(encoding).GetString(Bytes(buffer));
        public static string EncodeToBase64String(IBuffer buffer) => Convert.ToBase64String(Bytes(buffer));
        public static string EncodeToHexString(IBuffer buffer) => Convert.ToHexString(Bytes(buffer)).ToLowerInvariant();
        public static IBuffer DecodeFromBase64String(string value) => From(Convert.FromBase64String(value));
    }
}

namespace Windows.Security.Cryptography.Core
{
    using Windows.Security.Cryptography;

    public static class HashAlgorithmNames
    {
        public static string Md5 => "MD5";
        public static string Sha1 => "SHA1";
        public static string Sha256 => "SHA256";
    }

    public static class MacAlgorithmNames
    {
        public static string HmacSha1 => "HMAC_SHA1";
        public static string HmacSha256 => "HMAC_SHA256";
    }

    public sealed class HashAlgorithmProvider
    {
        readonly string _Name;
        HashAlgorithmProvider(string name) { _Name = name; }
        /// <summary>
        /// Any name is accepted here, and an unknown one fails only when data is hashed, whereas
        /// the platform's OpenAlgorithm rejects an unknown name at once.
        /// </summary>
        public static HashAlgorithmProvider OpenAlgorithm(string algorithm) => new HashAlgorithmProvider(algorithm);
        public string AlgorithmName => _Name;
        internal byte[] Hash(byte[] data) => _Name switch
        {
            "MD5" => MD5.HashData(data),
            "SHA1" => SHA1.HashData(data),
            "SHA256" => SHA256.HashData(data),
            _ => throw new ArgumentException("Unknown algorithm " + _Name),
        };
        public IBuffer HashData(IBuffer data) => CryptographicBuffer.From(Hash(CryptographicBuffer.Bytes(data)));
        public CryptographicHash CreateHash() => new CryptographicHash(this);
    }

    public sealed class CryptographicHash
    {
        readonly HashAlgorithmProvider _Provider;
        readonly global::System.Collections.Generic.List<byte> _Data = new();
        internal CryptographicHash(HashAlgorithmProvider provider) { _Provider = provider; }
        public void Append(IBuffer data) => _Data.AddRange(CryptographicBuffer.Bytes(data));
        public IBuffer GetValueAndReset()
        {
            var hash = _Provider.Hash(_Data.ToArray());
            _Data.Clear();
            return CryptographicBuffer.From(hash);
        }
    }

    public sealed class MacAlgorithmProvider
    {
        readonly string _Name;
        MacAlgorithmProvider(string name) { _Name = name; }
        public static MacAlgorithmProvider OpenAlgorithm(string algorithm) => new MacAlgorithmProvider(algorithm);
        public CryptographicKey CreateKey(IBuffer keyMaterial) => new CryptographicKey(_Name, CryptographicBuffer.Bytes(keyMaterial));
    }

    public sealed class CryptographicKey
    {
        internal readonly string Algorithm;
        internal readonly byte[] Material;
        internal CryptographicKey(string algorithm, byte[] material) { Algorithm = algorithm; Material = material; }
    }

    public static class CryptographicEngine
    {
        public static IBuffer Sign(CryptographicKey key, IBuffer data)
        {
            byte[] bytes = CryptographicBuffer.Bytes(data);
            byte[] mac = key.Algorithm switch
            {
                "HMAC_SHA1" => HMACSHA1.HashData(key.Material, bytes),
                "HMAC_SHA256" => HMACSHA256.HashData(key.Material, bytes),
                _ => throw new ArgumentException("Unknown algorithm " + key.Algorithm),
            };
            return CryptographicBuffer.From(mac);
        }
    }
}

namespace Windows.Security.Cryptography.DataProtection
{
    using Windows.Security.Cryptography;

    /// <summary>
    /// Protects data for this machine's user with AES-GCM under a key derived from the user and machine names;
    /// the protected form carries its descriptor, so the parameterless provider can unprotect it.
    /// </summary>
    public sealed class DataProtectionProvider
    {
        readonly string _Descriptor;
        public DataProtectionProvider() { }
        public DataProtectionProvider(string protectionDescriptor) { _Descriptor = protectionDescriptor; }

        static byte[] Key(string descriptor) => SHA256.HashData(Encoding.UTF8.GetBytes(descriptor + "|" + Environment.UserName + "|" + Environment.MachineName));

        public IAsyncOperation<IBuffer> ProtectAsync(IBuffer data) => Task.Run(() =>
        {
            byte[] plain = CryptographicBuffer.Bytes(data);
            byte[] descriptor = Encoding.UTF8.GetBytes(_Descriptor ?? throw new InvalidOperationException("A protection descriptor is needed to protect."));
            byte[] nonce = RandomNumberGenerator.GetBytes(12), tag = new byte[16], cipher = new byte[plain.Length];
            using (var aes = new AesGcm(Key(_Descriptor), 16)) aes.Encrypt(nonce, plain, cipher, tag);
            return CryptographicBuffer.From(new[] { (byte)descriptor.Length }.Concat(descriptor).Concat(nonce).Concat(tag).Concat(cipher).ToArray());
        }).AsAsyncOperation();

        public IAsyncOperation<IBuffer> UnprotectAsync(IBuffer data) => Task.Run(() =>
        {
            byte[] all = CryptographicBuffer.Bytes(data);
            int n = all[0];
            string descriptor = Encoding.UTF8.GetString(all, 1, n);
            byte[] nonce = all.Skip(1 + n).Take(12).ToArray(), tag = all.Skip(13 + n).Take(16).ToArray(), cipher = all.Skip(29 + n).ToArray();
            byte[] plain = new byte[cipher.Length];
            using (var aes = new AesGcm(Key(descriptor), 16)) aes.Decrypt(nonce, cipher, tag, plain);
            return CryptographicBuffer.From(plain);
        }).AsAsyncOperation();
    }
}

namespace Windows.Security.ExchangeActiveSyncProvisioning
{
    /// <summary>This machine's description, as the host reports it.</summary>
    public sealed class EasClientDeviceInformation
    {
        /// <summary>
        /// This is derived from the machine name alone, with the MD5 hash taken as the GUID's
        /// bytes.
        /// </summary>
        public Guid Id => new Guid(global::System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName)));
        public string FriendlyName => Environment.MachineName;
        /// <summary>
        /// This gives the name of the .NET platform enum value, such as Win32NT or Unix, whereas
        /// the platform reports an operating-system name such as WINDOWS.
        /// </summary>
        public string OperatingSystem => Environment.OSVersion.Platform.ToString();
        /// <summary>
        /// The manufacturer is fixed and the SKU and version strings are empty, whereas the
        /// platform reads them from the device's firmware.
        /// </summary>
        public string SystemManufacturer => "Stand-in";
        public string SystemProductName => Environment.MachineName;
        public string SystemSku => "";
        public string SystemFirmwareVersion => "";
        public string SystemHardwareVersion => "";
    }
}
