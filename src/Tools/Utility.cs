/*
 * Wraps Windows Runtime calls for the client: a connectivity check, a device-family check, the
 * display scale, and byte and text file I/O in a given storage folder. The text helpers sit on top
 * of the byte helpers: LoadStringAsync decodes what LoadBufferAsync returns, and SaveStringAsync
 * encodes into a buffer that SaveBufferAsync writes. The file helpers throw on null arguments but
 * turn file-system failures into a null result, so callers must check for null.
 */
using System;
using Windows.Graphics.Display;
using Windows.Networking.Connectivity;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.System.Profile;
using System.Threading.Tasks;

namespace SeldaLor.Tools
{
    internal class Utility
    {
        /// <summary>
        /// Returns physical pixels per view pixel for the current view; for example, 2.0 means each
        /// view pixel spans two device pixels along each axis.
        /// </summary>
        private static double GetControlScaleFactor()
        {
            return DisplayInformation.GetForCurrentView().RawPixelsPerViewPixel;
        }

        internal static bool IsNetworkAvailable()
        {
            try
            {
                ConnectionProfile connection = NetworkInformation.GetInternetConnectionProfile();
                // Only full internet access counts: a missing profile, local-only access or
                // constrained access all give false.
                bool isConnectivityLevelSatisfactory = connection != null && connection.GetNetworkConnectivityLevel() == NetworkConnectivityLevel.InternetAccess;
                return isConnectivityLevelSatisfactory;
            }
            catch
            {
                // If the query itself throws, the method reports the network as available rather
                // than unavailable.
                return true;
            }
        }

        internal static bool IsMobile()
        {
            // This is an exact, case-sensitive match, so desktop and every other device family
            // give false.
            if (AnalyticsInfo.VersionInfo.DeviceFamily == "Windows.Mobile")
            {
                return true;
            }
            return false;
        }

        internal static async Task<IBuffer> LoadBufferAsync(StorageFolder folder, string fileName)
        {
            if (folder == null)
            {
                throw new Exception("folder must not be null.");
            }
            if (fileName == null)
            {
                throw new Exception("fileName must not be null.");
            }
            IBuffer buffer = null;
            try
            {
                // TryGetItemAsync yields null instead of throwing for a missing name. An item that
                // is a folder fails the StorageFile cast. Both cases return null, as does any read
                // error caught below.
                var item = await folder.TryGetItemAsync(fileName);
                if (item != null)
                {
                    StorageFile file = item as StorageFile;
                    if (file != null)
                    {
                        buffer = await FileIO.ReadBufferAsync(file);
                    }
                }
            }
            catch (Exception) { }
            return buffer;
        }

        internal static async Task<StorageFile> SaveBufferAsync(IBuffer content, StorageFolder folder, string fileName, CreationCollisionOption option)
        {
            if (content == null)
            {
                throw new Exception("content must not be null.");
            }
            if (folder == null)
            {
                throw new Exception("folder must not be null.");
            }
            if (fileName == null)
            {
                throw new Exception("fileName must not be null.");
            }
            try
            {
                // With FailIfExists, an existing name makes this throw and the method returns
                // null. If the write that follows fails, the created file stays on disk but null
                // is still returned.
                StorageFile createdFile = await folder.CreateFileAsync(fileName, option);
                await FileIO.WriteBufferAsync(createdFile, content);
                return createdFile;
            }
            catch (Exception) { }
            return null;
        }

        internal static async Task<string> LoadStringAsync(StorageFolder folder, string fileName)
        {
            if (folder == null)
            {
                throw new Exception("folder must not be null.");
            }
            if (fileName == null)
            {
                throw new Exception("fileName must not be null.");
            }
            IBuffer buffer = await LoadBufferAsync(folder, fileName);
            if (buffer == null)
            {
                return null;
            }
            // DataReader decodes UTF-8 by default, and in UTF-8 code units equal bytes, so
            // buffer.Length reads the whole file. For example, "hé" is 3 bytes and reads back as 2
            // characters.
            return DataReader.FromBuffer(buffer).ReadString(buffer.Length);
        }

        internal static async Task<StorageFile> SaveStringAsync(string content, StorageFolder folder, string fileName, CreationCollisionOption option)
        {
            if (content == null)
            {
                throw new Exception("content must not be null.");
            }
            if (folder == null)
            {
                throw new Exception("folder must not be null.");
            }
            if (fileName == null)
            {
                throw new Exception("fileName must not be null.");
            }
            DataWriter writer = new DataWriter();
            writer.WriteString(content);
            return await SaveBufferAsync(writer.DetachBuffer(), folder, fileName, option);
        }
    }
}
