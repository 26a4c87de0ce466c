/*
 * Holds one advertisement, possibly with a second creative in the fields ending in 2, and reports
 * its events to AdvertisingService. Display sends view reports. Click works out which creative was
 * tapped and reports the click. It then opens the matching store link, market web page or site,
 * usually with the placement key added to the link.
 */
using SeldaLor.Service;
using SeldaLor.Tools;
using SeldaLor.Utilities;
using System;
using System.Linq;
using Windows.ApplicationModel;
using Windows.Data.Xml.Dom;
using Windows.Foundation.Metadata;
using Windows.System;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;

namespace SeldaLor.Advertising
{
    public abstract class Advertisement
    {
        protected Advertisement()
        {

        }
        /// <summary>
        /// AdvertPlaceKey is sent with view and click reports and appended to most launched links.
        /// </summary>
        internal string AdvertPlaceKey { get; set; }
        internal string Id { get; set; }
        internal string Key { get; set; }
        internal string Key2 { get; set; }
        internal Uri Source { get; set; }
        internal Uri Source2 { get; set; }
        public int Type { get; internal set; }
        internal int ResourceType { get; set; }
        internal AdMethod Method { get; set; }
        internal AdMethod Method2 { get; set; }
        internal string Link { get; set; }
        internal string Link2 { get; set; }
        internal double Width { get; set; }
        internal double Height { get; set; }
        internal string MarketWebUrl { get; set; }
        internal string MarketWebUrl2 { get; set; }
        internal string MarketStoreUrl { get; set; }
        internal string MarketStoreUrl2 { get; set; }
        internal int RefreshTime { get; set; }
        internal bool IsForce { get; set; }

        /// <summary>
        /// adUnitId is checked for null or empty but not otherwise used, and views are not reported
        /// in the designer.
        /// </summary>
        internal void Display(string adUnitId)
        {
            if (String.IsNullOrEmpty(adUnitId))
            {
                throw new ArgumentException();
            }

            if(!DesignMode.DesignModeEnabled)
            {
                //给service发送广告被显示的行为
                var service = new AdvertisingService();
                // Not awaited, so Display returns without waiting for the report.
                service.ShowAdAsync(AdvertPlaceKey, Key);

                //如果是视频类型的广告，视频播放完成以后显示第二个广告，需要额外发送一次广告显示统计数据
                if (Type == 3)
                {
                    service.ShowAdAsync(AdvertPlaceKey, Key2);
                }
            }
        }

        internal int VideoTime { get; set; }
        internal int VideoTime2 { get; set; }

        /// <summary>
        /// The result of DoAction is discarded, so a failed launch shows only through the error
        /// ExceptionHelper displays.
        /// </summary>
        internal void Click(string adUnitId, object sender, TappedRoutedEventArgs e)
        {
            if (String.IsNullOrEmpty(adUnitId))
            {
                throw new ArgumentException();
            }
            DoAction(sender, e);
        }

        /// <summary>
        /// Returns false when the tap is ignored or the link cannot be launched. Returns true
        /// otherwise, including for AdMethod values with no branch below.
        /// </summary>
        private bool DoAction(object sender, TappedRoutedEventArgs e)
        {
            // The sender's type name picks how to find the tapped element, and that element's Name
            // selects the creative, "first" by default.
            string senderType = sender.GetType().Name;
            string creative = "first";
            if (e == null) return false;
            //都在实用FrameWorkElement.Name 来区分点击的第一个广告片和第二个
            switch (senderType)
            {
                case "AdVideo":
                    creative = (sender as UI.AdVideo).Name;
                    break;
                case "AdControl":
                    string sourceType = e.OriginalSource.GetType().Name;
                    //点到控件最下面黑边影响，不执行点击事件
                    if (sourceType == "Border" || sourceType == "TextBlock" || sourceType == "Grid") 
                        return false;
                    else if (sourceType == "Image")  //判断是否是Image, 最无奈办法
                    {
                        // Climbs from the tapped Image to its parent Grid and then to the AdImage,
                        // whose Name tells the creatives apart.
                        creative = (((e.OriginalSource as Windows.UI.Xaml.Controls.Image)
                                   .Parent as Windows.UI.Xaml.Controls.Grid).Parent as UI.AdImage).Name;  //剥洋葱
                    }
                    else
                        return false;
                    break;
                default:
                    return false;
            }

            // A Name of exactly "second" selects Method2, Link2, MarketStoreUrl2, MarketWebUrl2
            // and Key2; any other name selects the unnumbered fields.
            var method = (creative == "second") ? Method2 : Method;
            var link = (creative == "second") ? Link2 : Link;

            var storeLink = (creative == "second") ? MarketStoreUrl2 : MarketStoreUrl;
            var webMarketLink = (creative == "second") ? MarketWebUrl2 : MarketWebUrl;

            //给service发送广告被点击的行为
            var service = new AdvertisingService();
            var targetId = (creative == "second") ? Key2 : Key;
            var deviceId = string.Empty;

            // The click is reported with an empty device id before any launch, so it counts even
            // when the link later fails.
            service.ClickAdAsync(AdvertPlaceKey, targetId, deviceId);

            switch (method)
            {
                // Store prefers the store link, then the market web link, then the plain link.
                case AdMethod.Store:
                    if (!String.IsNullOrEmpty(storeLink))
                    {
                        try
                        {
                            // Only links containing http, in any case, get the placement key;
                            // other store links are launched as given.
                            if (storeLink.ToLower().Contains("http"))
                            {
                                // A link with a query gets "&advertplacekey=" plus the key, and
                                // one without gets "?&advertplacekey=" plus the key; for example,
                                // key P1 adds "?&advertplacekey=P1".
                                if (storeLink.Contains("?")) {
                                    storeLink = storeLink + "&advertplacekey=" + AdvertPlaceKey;
                                }
                                else {
                                    storeLink = storeLink + "?&advertplacekey=" + AdvertPlaceKey;
                                }
                                    
                            }
                            // The launch is not awaited, so the catch sees only synchronous
                            // failures such as a malformed Uri.
                            Launcher.LaunchUriAsync(new Uri(storeLink));
                        }
                        catch (Exception exception)
                        {
                            ExceptionHelper.ShowError("市场投放地址有问题", exception);
                            return false;
                        }
                    }
                    else if (!String.IsNullOrEmpty(webMarketLink))
                    {
                        try
                        {
                            if (webMarketLink.Contains("?"))
                            {
                                webMarketLink = webMarketLink + "&advertplacekey=" + AdvertPlaceKey;
                            }
                            else
                            {
                                webMarketLink = webMarketLink + "?&advertplacekey=" + AdvertPlaceKey;
                            }
                            Launcher.LaunchUriAsync(new Uri(webMarketLink));
                        }
                        catch (Exception exception)
                        {
                            ExceptionHelper.ShowError("市场投放地址有问题", exception);
                            return false;
                        }
                    }
                    else //web site
                    {
                        try
                        {
                            // A null plain link throws here and is handled like a bad link,
                            // returning false.
                            if(link.Contains("?"))
                            {
                                link = link + "&advertplacekey=" + AdvertPlaceKey;
                            }
                            else
                            {
                                link = link + "?&advertplacekey=" + AdvertPlaceKey;
                            }
                            Launcher.LaunchUriAsync(new Uri(link));
                        }
                        catch (Exception exception)
                        {
                            ExceptionHelper.ShowError("市场投放地址有问题", exception);
                            return false;
                        }
                    }
                    break;
                case AdMethod.Web:
                    try
                    {
                        if (link.Contains("?"))
                        {
                            link = link + "&advertplacekey=" + AdvertPlaceKey;
                        }
                        else
                        {
                            link = link + "?&advertplacekey=" + AdvertPlaceKey;
                        }
                        // Web links must be absolute, so a relative link fails here and returns
                        // false.
                        Launcher.LaunchUriAsync(new Uri(link, UriKind.Absolute));
                    }
                    catch (Exception exception)
                    {
                        ExceptionHelper.ShowError("网址投放地址有问题", exception);
                        return false;
                    }
                    break;

            }
            return true;
        }
    }


}
