/*
 * Holds one exit-screen ad and its target URL between saving and showing. SaveUrl stores the ad
 * and picks a URL by its Method. It appends the advertplacekey query parameter and, except for a
 * valid store URL, passes the result through ExitHttpRequest.ExitUrl. Show later launches the
 * stored URL, so it must be called after SaveUrl; otherwise it reports that there is no ad.
 */
using SeldaLor.Service;
using SeldaLor.Tools;
using System;
using Windows.System;

namespace SeldaLor.Advertising
{
    /// <summary>
    /// 退屏广告
    /// </summary>
    static class ExitAdUrl
    {
        /// <summary>
        /// Set by SaveUrl. Show treats null as meaning there is no exit ad.
        /// </summary>
        static Advertisement ExitAdvertisement { get; set; }
        static string AdUrl { get; set; }

        /// <summary>
        /// Appends to the ad's own MarketStoreUrl, MarketWebUrl or Link field, so saving the same
        /// object twice appends the parameter twice.
        /// </summary>
        internal static void SaveUrl(Advertisement ad)
        {
            string url = string.Empty;
            ExitAdvertisement = ad;
            ExitHttpRequest request = new ExitHttpRequest();
            switch (ExitAdvertisement.Method)
            {

                // Store ads use MarketStoreUrl first, then MarketWebUrl, then Link.
                case AdMethod.Store://应用商店
                    if (!string.IsNullOrEmpty(ExitAdvertisement.MarketStoreUrl))
                    {
                        try
                        {
                            // The parameter is added only when the store URL contains "http", in
                            // any letter case. Other store URLs are kept as they are.
                            if (ExitAdvertisement.MarketStoreUrl.ToLower().Contains("http"))
                            {
                                if (ExitAdvertisement.MarketStoreUrl.Contains("?"))
                                {
                                    ExitAdvertisement.MarketStoreUrl += "&advertplacekey=" + ExitAdvertisement.AdvertPlaceKey;
                                }
                                else
                                {
                                    ExitAdvertisement.MarketStoreUrl += "?&advertplacekey=" + ExitAdvertisement.AdvertPlaceKey;
                                }
                            }
                            url = ExitAdvertisement.MarketStoreUrl;
                         
                            // The store URL is stored directly and the method returns, so it does
                            // not go through ExitUrl like the other paths.
                            AdUrl = url;
                            return;
                        }
                        catch (Exception ex)
                        {
                            ExceptionHelper.ShowError("市场投放地址有问题", ex);
                        }
                    }
                    else if (!string.IsNullOrEmpty(ExitAdvertisement.MarketWebUrl))
                    {
                        try
                        {
                            if (ExitAdvertisement.MarketWebUrl.Contains("?"))
                            {
                                ExitAdvertisement.MarketWebUrl += "&advertplacekey=" + ExitAdvertisement.AdvertPlaceKey;
                            }
                            else
                            {
                                ExitAdvertisement.MarketWebUrl += "?&advertplacekey=" + ExitAdvertisement.AdvertPlaceKey;
                            }
                            url = ExitAdvertisement.MarketWebUrl;

                        }
                        catch (Exception ex)
                        {
                            ExceptionHelper.ShowError("市场投放地址有问题", ex);
                        }
                    }
                    else
                    {
                        try
                        {
                            if (ExitAdvertisement.Link.Contains("?"))
                            {
                                ExitAdvertisement.Link += "&advertplacekey=" + ExitAdvertisement.AdvertPlaceKey;
                            }
                            else
                            {
                                ExitAdvertisement.Link += "?&advertplacekey=" + ExitAdvertisement.AdvertPlaceKey;
                            }
                            url = ExitAdvertisement.Link;
                        }
                        catch (Exception ex)
                        {

                            ExceptionHelper.ShowError("市场投放地址有问题", ex);
                        }



                    }
                    break;

                // Web ads use Link with the same parameter rule.
                case AdMethod.Web://网页
                    try
                    {
                        if (ExitAdvertisement.Link.Contains("?"))
                        {
                            ExitAdvertisement.Link += "&advertplacekey=" + ExitAdvertisement.AdvertPlaceKey;
                        }
                        else
                        {
                            ExitAdvertisement.Link += "?&advertplacekey=" + ExitAdvertisement.AdvertPlaceKey;
                        }
                        url = ExitAdvertisement.Link;
                    }
                    catch (Exception ex)
                    {
                        ExceptionHelper.ShowError("网址投放地址有问题", ex);
                    }
                    break;
            }

            // Reached on every path except a successful store URL. For any other Method, or when
            // appending threw, url is still empty when it is passed here.
            AdUrl = request.ExitUrl(ExitAdvertisement.AdvertPlaceKey, ExitAdvertisement.Key, url);
        }

        internal static int Show()
        {
            // Return codes: 1 with no saved ad, 2 when the Uri constructor or launch call throws
            // synchronously, 0 otherwise.
            if (ExitAdvertisement == null)
            {
                return 1;
            }
            try
            {
                // Not awaited, so a launch that fails later still returns 0.
                Launcher.LaunchUriAsync(new Uri(AdUrl));
            }
            catch(Exception ex)
            {
                ExceptionHelper.ShowError("退屏", ex);
                return 2;
            }

            

            return 0;
        }

    }
}
