/*
 * Keeps the app's ad units in one shared instance, fills it from an XML cache file in local
 * storage on first use, and writes the file back when the cache is flagged as changed. The Manager
 * getter creates the instance, starts LoadAsync and blocks on syncEvent until loading ends, so
 * callers see the loaded list. CacheChanged sets a static flag. The suspending and unhandled-error
 * handlers call Save, which writes through SaveAsync only while that flag is set.
 */
using SeldaLor.Tools;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Core;
using Windows.Data.Xml.Dom;
using Windows.Storage;

namespace SeldaLor.Advertising
{
    internal class AdManager
    {
        internal static AdManager Manager
        {
            get
            {
                // The assignment inside the parentheses runs before LoadAsync, so the load task
                // can already add units through _Manager.
                if (_Manager == null)
                {
                    (_Manager = new AdManager()).LoadAsync();
                }
                // syncEvent is a manual-reset event set at the end of LoadAsync, so only the first
                // callers wait and later calls pass straight through.
                _Manager.syncEvent.WaitOne();
                return _Manager;
            }
        }

        /// <summary>
        /// Hooks the app lifecycle events so a changed ad cache is saved, as ImageCacheContainer
        /// does; Manager builds the instance once, so they are attached once.
        /// </summary>
        private AdManager()
        {
            CoreApplication.Suspending += OnSuspending;
            CoreApplication.UnhandledErrorDetected += OnUnhandledErrorDetected;
        }

        internal static void CacheChanged()
        {
            _CacheChanged = true;
        }

        private static void Save(SuspendingEventArgs args)
        {
            if (_Manager != null && _CacheChanged)
            {
                // With suspension args, a deferral keeps the app from suspending until the
                // synchronous save below has finished. The unhandled-error path passes null and
                // saves without one.
                SuspendingDeferral deferral = null;
                if (args != null)
                {
                    deferral = args.SuspendingOperation.GetDeferral();
                }
                _Manager.SaveAsync().Wait();
                if (deferral != null)
                {
                    deferral.Complete();
                }
            }
        }

        private static void OnSuspending(object sender, SuspendingEventArgs args)
        {
            Save(args);
        }

        private static void OnUnhandledErrorDetected(object sender, UnhandledErrorDetectedEventArgs args)
        {
            Save(null);
        }

        internal Task<KeyValuePair<Advertisement, AdErrorArgs>> GetAdvertisementAsync(string adUnitId)
        {
            return Task.Run(async () =>
            {
                AdUnit unit = null;

                // Linear search by exact id. The first match is the only one, because Add rejects
                // duplicate ids.
                for (int i = 0; i < _AdUnits.Count; i++)
                {
                    var item = _AdUnits[i];

                    if (item.AdUnitId.Equals(adUnitId))
                    {
                        unit = item;
                        break;
                    }
                }

                if (unit == null)
                {
                    // An id with no registered unit yields a null ad with an Unknown error instead
                    // of a thrown exception.
                    return new KeyValuePair<Advertisement, AdErrorArgs>(null,
                        AdErrorArgs.MakeArgs(AdErrorKind.Unknown, "Unknown error occured when get advertisement."));
                }

                return await unit.GetAdAsync();
            });


          

        }

        internal void Add(AdUnit unit)
        {
            if (unit == null)
            {
                return;
            }

            // A unit whose id is already present is dropped, so the first unit added for an id is
            // kept.
            for (int i = 0; i < _AdUnits.Count; i++)
            {
                if (_AdUnits[i].AdUnitId == unit.AdUnitId)
                    return;
            }
            _AdUnits.Add(unit);
        }

        internal bool AdUnitExist(string adUnitId)
        {
            for (int i = 0; i < _AdUnits.Count; i++)
            {
                if (_AdUnits[i].AdUnitId == adUnitId)
                    return true;
            }
            return false;
        }

        private List<AdUnit> _AdUnits = new List<AdUnit>();

        internal Task SaveAsync()
        {
            return Task.Run(() =>
            {
                XmlDocument xmlDoc = null;
                try
                {
                    xmlDoc = new XmlDocument();
                    XmlElement root = xmlDoc.CreateElement("AdsCache");
                    xmlDoc.AppendChild(root);
                    int count = _AdUnits.Count;
                    // Units whose ToXml returns null are left out of the file.
                    for (int i = 0; i < count; i++)
                    {
                        var node = _AdUnits[i].ToXml(xmlDoc);
                        if (node != null)
                            root.AppendChild(node);
                    }
                    String content = xmlDoc.GetXml();
                    var folder = ApplicationData.Current.LocalFolder;

                    //这个地方需要同步等待, 否则当进入OnSuspending时, 这个地方还没有执行完成.
                    Utility.SaveStringAsync(content, folder, AdsFile, CreationCollisionOption.ReplaceExisting).Wait();
                    // Cleared only after the file write has finished. Any exception skips this
                    // line and leaves the flag set, so the next suspend tries again.
                    _CacheChanged = false;
                }
                catch { }
            });
        }

        internal Task LoadAsync()
        {
            return Task.Run(async () =>
            {
                try
                {
                    var folder = ApplicationData.Current.LocalFolder;
                    var xml = await Utility.LoadStringAsync(folder, AdsFile);
                    if (xml != null)
                    {
                        XmlDocument document = new XmlDocument();
                        document.LoadXml(xml);
                        // Each AdUnit child of the root becomes a unit through AdUnit.FromXml.
                        // Null results are skipped, and duplicates go through Add's id check.
                        var nodes = document.DocumentElement.SelectNodes("AdUnit");
                        foreach (IXmlNode node in nodes)
                        {
                            var adUnit = AdUnit.FromXml(node);
                            if (adUnit != null)
                            {
                                _Manager.Add(adUnit);
                            }
                        }
                    }
                }
                catch { }
                // Reached after any failure too, because the catch swallows everything. A missing
                // or unreadable file therefore gives an empty list, not a blocked Manager getter.
                syncEvent.Set();
            });
        }

        private ManualResetEvent syncEvent = new ManualResetEvent(false);

        private static bool _CacheChanged = false;

        private static AdManager _Manager = null;

        private const string AdsFile = "00E3F7B0-6587-4C74-A798-C6599F7C8760.cache";
    }
}
