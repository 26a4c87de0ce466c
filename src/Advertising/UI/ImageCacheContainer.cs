/*
 * Holds one shared list of cached advertisement images. Each entry pairs a remote address with a
 * local file and a last-use time. The first lookup loads the saved XML list from local app data
 * and keeps only entries used within seven days. It then deletes files in the cache folder that no
 * kept entry points to. Lookups match by Uri equality, and a hit through LookUpAsync renews that
 * entry's time. Append and that renewal mark the list as changed, and the list is written back as
 * XML when the app suspends or reports an unhandled error while changes are pending.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.ApplicationModel.Core;
using Windows.Data.Xml.Dom;
using Windows.Storage;

namespace SeldaLor.Advertising.UI
{
    class ImageCacheContainer
    {

        /// <summary>
        /// The load the first caller of WaitProcess starts; every caller awaits the same one.
        /// </summary>
        private Task _Loading;

        /// <summary>
        /// Set by Append and by a LookUpAsync hit, and cleared after SaveAsync has written its XML;
        /// Save writes nothing while it is false.
        /// </summary>
        private bool _CacheChanged;

        /// <summary>
        /// Guards the lazy creation of the single instance in Container.
        /// </summary>
        private static System.Threading.Mutex _ContainerMutex = new System.Threading.Mutex();

        /// <summary>
        /// Name of the subfolder of local app data whose files LoadAsync compares against the
        /// entries' local paths.
        /// </summary>
        internal static string Folder
        {
            get { return "ImageCache_F271EC8A-CE7F-4A6C-A215-C486AC26BC35"; }
        }

        private static string CacheFile
        {
            get { return "Image_5FB11DC5-BE19-4F98-9550-FEBB0134A231.cache"; }
        }

        private static ImageCacheContainer _Container;

        /// <summary>
        /// Creates the instance on first access; holding the mutex makes concurrent first calls
        /// share one instance.
        /// </summary>
        internal static ImageCacheContainer Container
        {
            get
            {
                _ContainerMutex.WaitOne();
                if (_Container == null)
                {
                    _Container = new ImageCacheContainer();
                }
                _ContainerMutex.ReleaseMutex();
                return _Container;
            }
        }

        /// <summary>
        /// Hooks the app lifecycle events so pending changes get saved; because Container builds
        /// the instance once, these handlers are attached once.
        /// </summary>
        private ImageCacheContainer()
        {
            this._Items = new List<ImageCacheItem>();
            CoreApplication.Suspending += OnSuspending;
            CoreApplication.UnhandledErrorDetected += OnUnhandledErrorDetected;
        }

        private IList<ImageCacheItem> _Items;
        /// <summary>
        /// A null item is ignored and leaves the changed flag as it was. Duplicates are not
        /// checked, so lookups return the first matching entry.
        /// </summary>
        internal void Append(ImageCacheItem item)
        {
            if (item == null)
            {
                return;
            }
            this._Items.Add(item);
            this._CacheChanged = true;
        }

        /// <summary>
        /// Returns the first entry whose original address equals uri and renews its time, so it
        /// passes the seven-day check at the next load; a null uri or no match gives null.
        /// </summary>
        internal Task<ImageCacheItem> LookUpAsync(Uri uri)
        {
            return Task.Run(async () =>
            {
                await this.WaitProcess();
                if (uri != null)
                {
                    for (int i = 0; i < this._Items.Count; i++)
                    {
                        ImageCacheItem item = this._Items[i];
                        if (item != null && item.OriginalUri.Equals(uri))
                        {
                            item.Refresh();
                            this._CacheChanged = true;
                            return item;
                        }
                    }
                }
                return null;
            });
        }

        /// <summary>
        /// Same search as LookUpAsync, but it only reports whether a match exists and leaves the
        /// entry's time unchanged.
        /// </summary>
        internal Task<bool> HaveCacheAsync(Uri uri)
        {
            return Task.Run(async () =>
            {
                await this.WaitProcess();
                if (uri != null)
                {
                    for (int i = 0; i < this._Items.Count; i++)
                    {
                        ImageCacheItem item = this._Items[i];
                        if (item != null && item.OriginalUri.Equals(uri))
                        {
                            return true;
                        }
                    }
                }
                return false;
            });
        }

        private async Task WaitProcess()
        {
            lock (this._Items)
            {
                if (this._Loading == null)
                {
                    this._Loading = this.LoadAsync();
                }
            }
            await this._Loading;
        }

        /// <summary>
        /// Saves only when an instance exists and has unsaved changes. On suspend a deferral is
        /// taken and completed after SaveAsync, keeping the app running meanwhile; the error path
        /// passes null and takes no deferral.
        /// </summary>
        private static async void Save(Windows.ApplicationModel.SuspendingEventArgs args)
        {
            if (ImageCacheContainer._Container != null && ImageCacheContainer.Container._CacheChanged)
            {
                Windows.ApplicationModel.SuspendingDeferral deferral = null;
                if (args != null)
                {
                    deferral = args.SuspendingOperation.GetDeferral();
                }
                await ImageCacheContainer._Container.SaveAsync();
                if (deferral != null)
                {
                    deferral.Complete();
                }
            }
        }

        private static void OnSuspending(Object sender, Windows.ApplicationModel.SuspendingEventArgs args)
        {
            Save(args);
        }

        private static void OnUnhandledErrorDetected(Object sender, UnhandledErrorDetectedEventArgs args)
        {
            Save(null);
        }

        /// <summary>
        /// Builds an ImageCache root with one Image element per entry. Any exception is swallowed
        /// before the changed flag is cleared, so the flag stays set.
        /// </summary>
        private Task SaveAsync()
        {
            return Task.Run(() =>
            {
                XmlDocument dom = null;
                try
                {
                    dom = new XmlDocument();
                    XmlElement root = dom.CreateElement("ImageCache");
                    dom.AppendChild(root);
                    foreach (ImageCacheItem item in this._Items)
                    {
                        var element = dom.CreateElement("Image");
                        element.SetAttribute("Original", item.OriginalUri.OriginalString);
                        element.SetAttribute("Local", item.LocalUri.OriginalString);
                        // This format string must match the one LoadAsync parses.
                        element.SetAttribute("Refresh", item.RefreshTime.ToString("yyyyMMddHHmmss"));
                        root.AppendChild(element);
                    }
                    string xml = dom.GetXml();
                    var localFolder = ApplicationData.Current.LocalFolder;
                    Tools.Utility.SaveStringAsync(xml, localFolder, ImageCacheContainer.CacheFile, CreationCollisionOption.ReplaceExisting).Wait();
                    this._CacheChanged = false;
                }
                catch
                {
                }
            });
        }

        /// <summary>
        /// A null string from LoadStringAsync leaves the list empty and skips the folder cleanup.
        /// </summary>
        private Task LoadAsync()
        {
            return Task.Run(async () =>
            {
                StorageFolder folder = null;
                try
                {
                    folder = ApplicationData.Current.LocalFolder;
                    var xml = await Tools.Utility.LoadStringAsync(folder, CacheFile);
                    if (xml != null)
                    {
                        var dom = new XmlDocument();
                        dom.LoadXml(xml);
                        var nodes = dom.DocumentElement.SelectNodes("Image");
                        foreach (var node in nodes)
                        {
                            // A missing attribute or malformed value throws into the outer catch,
                            // which stops reading further entries but keeps those already added.
                            Uri original = new Uri(node.Attributes.GetNamedItem("Original").InnerText);
                            Uri local = new Uri(node.Attributes.GetNamedItem("Local").InnerText);
                            DateTime refresh = DateTime.ParseExact(node.Attributes.GetNamedItem("Refresh").InnerText, "yyyyMMddHHmmss", null);
                            // Example: an entry refreshed eight days ago fails this check and is
                            // not added, so its file no longer matches any entry and is removed
                            // below.
                            if (DateTime.Now - refresh <= TimeSpan.FromDays(7))
                            {
                                var item = ImageCacheItem.Create(original, local, refresh);
                                this._Items.Add(item);
                            }
                        }
                        try
                        {
                            // Errors opening the folder or listing its files are caught here, so
                            // the loaded entries remain either way.
                            StorageFolder cacheFolder = await folder.GetFolderAsync(Folder);
                            var files = await cacheFolder.GetFilesAsync();
                            var removedFiles = new List<StorageFile>();
                            // A file is kept only if some entry's local address text equals its
                            // path by ordinal comparison; any difference in characters or case
                            // marks the file for deletion.
                            foreach (var file in files)
                            {
                                bool found = false;
                                foreach (var item in this._Items)
                                {
                                    if (string.CompareOrdinal(item.LocalUri.OriginalString, file.Path) == 0)
                                    {
                                        found = true;
                                        break;
                                    }
                                }
                                if (!found)
                                {
                                    removedFiles.Add(file);
                                }
                            }
                            foreach (var file in removedFiles)
                            {
                                file.DeleteAsync();
                            }
                        }
                        catch
                        {
                        }
                    }

                }
                catch
                {
                }
            });
        }
    }
}
