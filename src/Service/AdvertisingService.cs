/*
 * Wraps the ad endpoints of the platform server: fetching an ad for a placement, reporting a view
 * or click, listing rewards for this device and claiming one. Each call checks its string
 * arguments before starting, so bad input throws at the call site rather than inside the task. The
 * request then runs on the thread pool. An HttpRequestData holds the endpoint URL and named
 * arguments, and HttpXmlRequest sends it and hands the XML reply to the matching XmlParser method.
 * The service keeps no state between calls.
 */
using SeldaLor.Advertising;
using SeldaLor.Service.Http;
using SeldaLor.Utilities;
using System;
using System.Threading.Tasks;

namespace SeldaLor.Service
{
    internal class AdvertisingService
    {
        internal AdvertisingService()
        {
        }

        internal Task<AdUnitAsyncResult> GetAdAsync(string adUnitId)
        {
            if (String.IsNullOrWhiteSpace(adUnitId))
            {
                throw new ArgumentException("advertPlaceKey");
            }
            return Task.Run<AdUnitAsyncResult>(() =>
            {
                try
                {
                    HttpRequestData requestData = new HttpRequestData(UrlInvariant.GetAdUrl);
                    requestData.HttpArgs.Add(new HttpArg("advertPlaceKey", adUnitId));
                    HttpXmlRequest<AdUnitAsyncResult> request = new HttpXmlRequest<AdUnitAsyncResult>(requestData);
                    return request.RequestAsync(XmlParser.ParseAdUnit);
                }
                catch (Exception)
                {
                    // Any failure to build or send the request ends in a null result rather than a
                    // faulted task, so callers must check for null.
                    return null;
                }
            });
        }

        internal Task<AsyncResult> ShowAdAsync(string advertPlaceKey, string advertKey)
        {
            if (String.IsNullOrWhiteSpace(advertPlaceKey))
            {
                throw new ArgumentException("advertPlaceKey");
            }
            if (String.IsNullOrWhiteSpace(advertKey))
            {
                throw new ArgumentException("advertKey");
            }
            return Task.Run<AsyncResult>(() =>
            {
                HttpRequestData requestData = new HttpRequestData(UrlInvariant.ShowAdUrl);
                // The ad ID goes in advertplacekey and the ad unit ID in advertkey, the same
                // mapping ClickAdAsync uses. Unlike GetAdAsync, request errors are not caught here
                // and fault the returned task.
                requestData.HttpArgs.Add(new HttpArg("advertplacekey", advertPlaceKey));
                requestData.HttpArgs.Add(new HttpArg("advertkey", advertKey));
                HttpXmlRequest<AsyncResult> request = new HttpXmlRequest<AsyncResult>(requestData);
                return request.RequestAsync(XmlParser.ParseShowAd);
            });
        }

        internal Task<AsyncResult> ClickAdAsync(string advertPlaceKey, string advertKey, string exitAdUrl)
        {
            if (String.IsNullOrWhiteSpace(advertPlaceKey))
            {
                throw new ArgumentException("advertPlaceKey");
            }
            if (String.IsNullOrWhiteSpace(advertKey))
            {
                throw new ArgumentException("advertKey");
            }
            return Task.Run<AsyncResult>(() =>
            {
                HttpRequestData requestData = new HttpRequestData(UrlInvariant.ClickAdUrl);
                requestData.HttpArgs.Add(new HttpArg("advertplacekey", advertPlaceKey));
                requestData.HttpArgs.Add(new HttpArg("advertkey", advertKey));
                // Only an exactly empty string drops the argument; a null or whitespace exitadurl
                // is still added.
                if (exitAdUrl != String.Empty)
                {
                    requestData.HttpArgs.Add(new HttpArg("exitadurl", exitAdUrl));
                }
                HttpXmlRequest<AsyncResult> request = new HttpXmlRequest<AsyncResult>(requestData);
                return request.RequestAsync(XmlParser.ParseClickAd);
            });
        }

        internal Task<AdRewardsAsyncResult> UpdateAdRewardsAsync()
        {
            return Task.Run<AdRewardsAsyncResult>(() =>
            {
                HttpRequestData requestData = new HttpRequestData(UrlInvariant.UpdateAdRewardsUrl);
                // The device signature is read when the task runs, not when the method is called.
                requestData.HttpArgs.Add(new HttpArg("DeviceSign", DeviceInfo.Info.DeviceSign));

                HttpXmlRequest<AdRewardsAsyncResult> request = new HttpXmlRequest<AdRewardsAsyncResult>(requestData);
                return request.RequestAsync(XmlParser.ParseUpdateAdRewards);
            });
        }

        internal Task<AsyncResult> GetAdRewardAsync(string adRewardId)
        {
            if (String.IsNullOrWhiteSpace(adRewardId))
            {
                throw new ArgumentException("adRewardId");
            }

            return Task.Run<AsyncResult>(() =>
            {
                HttpRequestData requestData = new HttpRequestData(UrlInvariant.GetAdRewardUrl);
                // No device argument is sent here; the reward is named only by its ID.
                requestData.HttpArgs.Add(new HttpArg("RewardId", adRewardId));
                HttpXmlRequest<AsyncResult> request = new HttpXmlRequest<AsyncResult>(requestData);
                return request.RequestAsync(XmlParser.ParseGetAdReward);
            });
        }
    }
}
