/*
 * Manages one ad slot as a two-ad buffer: _CurrentAd is the ad being shown and _NextAd is a
 * prefetched one. GetAdAsync promotes the prefetched ad, fetching first if none is ready, then
 * starts another fetch in the background. RequestAdAsync fills _NextAd from the service,
 * downloading images where needed, and notifies AdManager when the buffered ad differs. ToXml and
 * FromXml persist the slot with the ad that would be served next, so a restored unit serves it on
 * its first request.
 */
using SeldaLor.Service;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Threading.Tasks;
using Windows.Data.Xml.Dom;

namespace SeldaLor.Advertising
{
    internal class AdUnit
    {
        /// <summary>
        /// Set for the span of a service call so that GetAdAsync refuses overlapping requests.
        /// </summary>
        private bool _IsLoading = false;
        private Advertisement _CurrentAd = null;
        private Advertisement _NextAd = null;
        internal int StopFlag { get; set; }
        internal double Width { get; set; }
        internal double Height { get; set; }
        internal int Type { get; set; }
        internal string AdUnitId { get; private set; }
        internal int ResourceType { get; set; }
        internal int ShowType { get; set; }

        internal AdUnit(string adUnitId)
        {
            if (string.IsNullOrEmpty(adUnitId))
            {
                throw new ArgumentException("adUnitId must not be null or an empty string.", "adUnitId");
            }
            AdUnitId = adUnitId;
        }

        internal void SetCurrentAd(Advertisement ad)
        {
            if (ad == null)
            {
                throw new ArgumentNullException("ad");
            }
            _CurrentAd = ad;
        }

        /// <summary>
        /// Writes the ad GetAdAsync would serve next, preferring _NextAd over _CurrentAd. Returns
        /// null when the slot has no ad or any step throws, for example on a null Source.
        /// </summary>
        internal IXmlNode ToXml(XmlDocument doc)
        {
            try
            {
                Advertisement availableAd = _CurrentAd;
                if (_NextAd != null)
                {
                    availableAd = _NextAd;
                }
                if (availableAd == null)
                {
                    return null;
                }
                XmlElement adUnitElement = doc.CreateElement("AdUnit");
                adUnitElement.SetAttribute("AdUnitId", AdUnitId);
                adUnitElement.SetAttribute("Type", Type.ToString());
                adUnitElement.SetAttribute("Width", Width.ToString(CultureInfo.InvariantCulture));
                adUnitElement.SetAttribute("Height", Height.ToString(CultureInfo.InvariantCulture));

                XmlElement adElement = doc.CreateElement("Ad");
                adElement.SetAttribute("Id", availableAd.Id);
                adElement.SetAttribute("Source", availableAd.Source.OriginalString);
                adElement.SetAttribute("Method", availableAd.Method.ToString());
                adElement.SetAttribute("Link", availableAd.Link);
                adElement.SetAttribute("Type", availableAd.Type.ToString());
                adUnitElement.AppendChild(adElement);
                return adUnitElement;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Rebuilds a unit from the node ToXml writes. A missing unit attribute or a bad number
        /// throws and yields null, while a missing Ad child still yields a unit with no buffered
        /// ad.
        /// </summary>
        internal static AdUnit FromXml(IXmlNode node)
        {
            try
            {
                AdUnit adUnit = new AdUnit(node.Attributes.GetNamedItem("AdUnitId").InnerText);
                adUnit.Type = Convert.ToInt32(node.Attributes.GetNamedItem("Type").InnerText);
                adUnit.Width = Convert.ToDouble(node.Attributes.GetNamedItem("Width").InnerText, CultureInfo.InvariantCulture);
                adUnit.Height = Convert.ToDouble(node.Attributes.GetNamedItem("Height").InnerText, CultureInfo.InvariantCulture);

                IXmlNode adElement = node.SelectSingleNode("Ad");
                if (adElement != null)
                {
                    // The stored ad is rebuilt as an ImageAd and placed in _NextAd, so the next
                    // GetAdAsync call serves it without a service request.
                    ImageAd ad = new ImageAd();
                    ad.Id = adElement.Attributes.GetNamedItem("Id").InnerText;
                    ad.Source = new Uri(adElement.Attributes.GetNamedItem("Source").InnerText);
                    ad.Method = Utilities.EnumConverter.Convert<AdMethod>(adElement.Attributes.GetNamedItem("Method").InnerText, true);
                    ad.Link = adElement.Attributes.GetNamedItem("Link").InnerText;
                    ad.Type = Convert.ToInt32(adElement.Attributes.GetNamedItem("Type").InnerText);
                    adUnit._NextAd = ad;

                }
                return adUnit;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null on success and an error otherwise. The flag is raised before the task
        /// starts, so a racing GetAdAsync call already sees it.
        /// </summary>
        private Task<AdErrorArgs> RequestAdAsync()
        {
            _IsLoading = true;
            return Task.Run<AdErrorArgs>(async () =>
            {
                var unit = await new AdvertisingService().GetAdAsync(AdUnitId);
                _IsLoading = false;
                if (unit.IsCompleted)
                {
                    // The slot's size, type and stop flag take the service's latest values even
                    // when no ad comes back.
                    CopyPropertyFromUnit(unit.Unit);
                    if (unit.Unit._CurrentAd == null)
                    {
                        return null;
                    }
                    var img = unit.Unit._CurrentAd as ImageAd;
                    // An image already cached is buffered at once. Otherwise only ResourceType 1
                    // is downloaded first, and other types, or a download that throws, are still
                    // buffered. A download that reports an error leaves _NextAd unchanged and
                    // returns that error.
                    if (await img.HaveCacheAsync())
                    {
                        _NextAd = img;
                        ReportChanged();
                        return null;
                    }
                    else
                    {
                        try
                        {
                            if (img.ResourceType == 1)
                            {
                                var result = await DownloadImageAsync(img);
                                if (result == null)
                                {
                                    _NextAd = img;
                                    ReportChanged();
                                }
                                return result;
                            }
                            else
                            {
                                _NextAd = img;
                                ReportChanged();
                                return null;
                            }
                        }
                        catch (Exception)
                        {
                            _NextAd = img;
                            ReportChanged();
                            return null;
                        }
                    }
                }
                // A service failure surfaces as an Unknown error carrying the service's message.
                return AdErrorArgs.MakeArgs(AdErrorKind.Unknown, unit.Error.ErrorMessage);
            });
        }

        /// <summary>
        /// Returns the ad to show with an optional error; a pair of (null, null) means a fetch is
        /// already running.
        /// </summary>
        internal Task<KeyValuePair<Advertisement, AdErrorArgs>> GetAdAsync()
        {
            return Task.Run<KeyValuePair<Advertisement, AdErrorArgs>>(async () =>
            {
                if (_IsLoading)
                {
                    return new KeyValuePair<Advertisement, AdErrorArgs>(null, null);
                }
                AdErrorArgs error = null;
                if (_NextAd == null)
                {
                    // With nothing prefetched the caller waits for a fetch. Its error is passed
                    // back alongside whatever ad it managed to buffer, possibly none.
                    error = await RequestAdAsync();
                }
                var availableAd = _NextAd;
                var result = new KeyValuePair<Advertisement, AdErrorArgs>(availableAd, error);
                try
                {
                    if (availableAd != null)
                    {
                        _CurrentAd = availableAd;
                        _NextAd = null;
                        // Not awaited: the next ad is prefetched in the background while this one
                        // is returned.
                        RequestAdAsync();
                    }
                }
                catch (Exception) { }

                if (availableAd == null)
                {
                    return result;
                }

                result.Key.Width = Width;
                result.Key.Height = Height;

                // StopFlag 1 still hands back the ad but pairs it with an InvalidPrameters error,
                // leaving the caller to decide whether to show it.
                if (this.StopFlag == 1)
                {
                    return new KeyValuePair<Advertisement, AdErrorArgs>(availableAd, AdErrorArgs.MakeArgs(AdErrorKind.InvalidPrameters, "Flag"));
                }
                return result;
            });
        }

        /// <summary>
        /// Fetches the image through ImageTransport. Returns null on success, or a ServerError when
        /// the transport result carries an exception.
        /// </summary>
        private Task<AdErrorArgs> DownloadImageAsync(ImageAd ad)
        {
            return Task.Run<AdErrorArgs>(async () =>
            {
                var transport = new UI.ImageTransport(ad.Source);
                var result = await transport.GetAsync();
                if (result.Exception != null)
                {
                    return AdErrorArgs.MakeArgs(AdErrorKind.ServerError, new Exception("Can not get specified ad content."));
                }
                return null;
            });
        }

        /// <summary>
        /// ResourceType and ShowType are not copied, and a null unit leaves the slot untouched.
        /// </summary>
        private void CopyPropertyFromUnit(AdUnit unit)
        {
            if (unit == null)
            {
                return;
            }
            Width = unit.Width;
            Height = unit.Height;
            Type = unit.Type;
            StopFlag = unit.StopFlag;
        }

        /// <summary>
        /// Raises AdManager.CacheChanged only when both ads exist and carry different Ids. The
        /// first fill of an empty slot and a refetch of the same ad stay silent.
        /// </summary>
        private void ReportChanged()
        {
            if (_CurrentAd == null)
            {
                return;
            }
            if (_NextAd == null)
            {
                return;
            }

            if (_NextAd.Id == _CurrentAd.Id)
            {
                return;
            }
           
            AdManager.CacheChanged();
        }
    }
}
