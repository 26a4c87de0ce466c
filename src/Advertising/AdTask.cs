/*
 * Decides whether an advertised app is installed by looking for its data folder under several path
 * templates. Detect derives the folder name from AppUrls and probes the templates in a fixed order
 * through DetectCore. It stops at the first hit and leaves the answer in IsCompleted.
 */
using SeldaLor.Service;
using System;
using System.Diagnostics;
using System.IO;

namespace SeldaLor.Advertising
{
    [DebuggerNonUserCode]
    internal class AdTask
    {
        //IO path string
        private const string WP8Local = @"C:\Data\Users\DefApps\AppData\{0}\Local";
        private const string WP8SDCard = @"D:\WPSystem\AppData\{0}\local";
        private const string WP81Local = @"C:\Data\Users\DefApps\APPDATA\Local\Packages\{0}\LocalState";
        private const string WP81SDCard = @"D:\WPSystem\AppData\Local\Packages\{0}\LocalState";
        private string UWPLocal = UrlInvariant.UwpFolderPath;
        internal AdTask(string id, string appUrls)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                throw new ArgumentException();
            }
            if (appUrls == null)
            {
                throw new ArgumentNullException();
            }

            Id = id;
            AppUrls = appUrls;
        }

        internal string Id { get; private set; }

        private string AppUrls { get; set; }

        internal bool IsCompleted { get; private set; }

        /// <summary>
        /// A folder that can be listed counts as present, and so does one that refuses access with
        /// UnauthorizedAccessException. Any other exception, such as a missing folder, counts as
        /// absent.
        /// </summary>
        private bool DetectCore(string path, string appurl)
        {
            try
            {
                Directory.GetDirectories(string.Format(path, appurl));
                return true;
            }
            catch (System.UnauthorizedAccessException)
            {
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        internal void Detect()
        {
            Guid? guid = null;
            try
            {
                // Text that is not a GUID makes the constructor throw. guid then stays null and
                // AppUrls is used unchanged as the folder name.
                guid = new Guid(AppUrls);
            }
            catch { }
            var urlString = AppUrls;
            int[] order;
            if (guid != null)
            {
                // The folder name becomes the braced uppercase GUID form, whatever the case or
                // braces of the input.
                urlString = guid.Value.ToString("B").ToUpper();
                order = new[] { 5, 1, 2, 3, 4 };
            }
            else
            {
                order = new[] { 5, 3, 4, 1, 2 };
            }

            // The loop visits the first four entries of order. With a GUID the order is UWPLocal,
            // WP8Local, WP8SDCard, WP81Local; otherwise it is UWPLocal, WP81Local, WP81SDCard,
            // WP8Local. Each probe overwrites IsCompleted, so it stays false unless one succeeds.
            for (int i = 0; i < 4; i++)
            {
                switch (order[i])
                {
                    case 1:
                        IsCompleted = DetectCore(WP8Local, urlString);
                        break;
                    case 2:
                        IsCompleted = DetectCore(WP8SDCard, urlString);
                        break;
                    case 3:
                        IsCompleted = DetectCore(WP81Local, urlString);
                        break;
                    case 4:
                        IsCompleted = DetectCore(WP81SDCard, urlString);
                        break;
                    case 5:
                        IsCompleted = DetectCore(UWPLocal, urlString);
                        break;
                    default:
                        break;
                }

                if (IsCompleted)
                {
                    break;
                }
            }
        }
    }
}
