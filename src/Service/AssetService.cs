/*
 * Fetches the asset list, spends an asset, looks up pay methods and reports the outcome of a
 * Microsoft payment, each through one XML-over-HTTP request. Each method builds an HttpRequestData
 * with its query arguments, wraps it in an HttpXmlRequest and hands RequestAsync a matching
 * XmlParser method. The success and cancel calls take their URLs and order details from
 * MSPayResult, so that state must be filled in before they are called.
 */
using System;
using System.Threading.Tasks;
using SeldaLor.Utilities;
using Windows.Data.Xml.Dom;
using SeldaLor.Service.Http;
using SeldaLor.Payment;
using static SeldaLor.Payment.UI.PayChannel;
namespace SeldaLor.Service
{
    /// <summary>
    /// 虚拟资产服务。
    /// </summary>
    class AssetService
    {
        internal Task<AssetsAsyncResult> UpdateAssetsAsync()
        {
            // Task.Run unwraps the inner request task, so the returned task completes only when
            // the request and its parsing have finished.
            return Task.Run(() =>
            {
                var requester = new HttpXmlRequest<AssetsAsyncResult>(new HttpRequestData(UrlInvariant.UpdateAssetsUrl));
                return requester.RequestAsync(XmlParser.ParseUpdateAssets);
            });
        }


        internal Task<AsyncResult> UseAssetAsync(string assetId)
        {
            // Validation runs before Task.Run, so a blank id throws straight to the caller rather
            // than faulting the returned task.
            if (String.IsNullOrWhiteSpace(assetId))
            {
                throw new ArgumentException("assetId");
            }

            return Task.Run(() =>
            {
                var requestData = new HttpRequestData(UrlInvariant.UseAssetUrl);
                requestData.HttpArgs.Add(new HttpArg("AssetId", assetId));
                var requester = new HttpXmlRequest<AsyncResult>(requestData);
                return requester.RequestAsync(XmlParser.ParseUseAsset);
            });

        }

        internal Task<AsyncResult> GetPayChannelAsync(string goodsKey)
        {
            return Task.Run(() =>
            {
                var requestData = new HttpRequestData(UrlInvariant.GetPayMethods);
                requestData.HttpArgs.Add(new HttpArg("goodskey", goodsKey));
                // Region and UI language are read from DeviceInfo.Info when the background work
                // runs, not when the method is called.
                requestData.HttpArgs.Add(new HttpArg("Region", DeviceInfo.Info.Region));
                requestData.HttpArgs.Add(new HttpArg("language", DeviceInfo.Info.UILanguage));
                var requester = new HttpXmlRequest<AsyncResult>(requestData);
                return requester.RequestAsync(XmlParser.ParsePaymethod);
            });
        }

        internal Task<AsyncResult> ApplyMSPayAsync(string url, string goodsKey)
        {
            return Task.Run(() => {
                // The URL is requested exactly as given, with no arguments added.
                var requester = new HttpXmlRequest<AsyncResult>(new HttpRequestData(url));
                return requester.RequestAsync(XmlParser.ParseMSPaymethod);
            });
        }

        internal Task<IAsyncResult> ApplyMSPaySuccessAsync() 
        {
            return Task.Run(() => {
                // The signature text joins six fields with pipes, for example
                // "microsoft|amount|currency|transactionId|Succeeded|md5(secretKey)", and this
                // whole text is hashed again with MD5 for the sign argument below.
                var signText = String.Format("{0}|{1}|{2}|{3}|{4}|{5}",
                    "microsoft",MSPayResult.Amount,MSPayResult.CurrencyCode,MSPayResult.TransactionId,"Succeeded",StrHelper.Md5(MSPayResult.SecretKey));

                var requestData = new HttpRequestData(MSPayResult.NotifyUrl);
                requestData.HttpArgs.Add(new HttpArg("orderKey", MSPayResult.OrderKey));
                requestData.HttpArgs.Add(new HttpArg("transactionId", MSPayResult.TransactionId));
                requestData.HttpArgs.Add(new HttpArg("amount", MSPayResult.Amount));
                // Uri.EscapeDataString throws on a null Description, which faults the returned
                // task.
                requestData.HttpArgs.Add(new HttpArg("description", Uri.EscapeDataString( MSPayResult.Description)));
                requestData.HttpArgs.Add(new HttpArg("currencyCode", MSPayResult.CurrencyCode));
                requestData.HttpArgs.Add(new HttpArg("status", "Succeeded"));
                requestData.HttpArgs.Add(new HttpArg("version", "v1"));
                requestData.HttpArgs.Add(new HttpArg("sign", StrHelper.Md5(signText)));
                var requester = new HttpXmlRequest<IAsyncResult>(requestData);
                return requester.RequestAsync(XmlParser.ParseNullResult);

            });
        }

        internal Task<IAsyncResult> ApplyMSPayCancelAsync()
        {
            return Task.Run(() => {
                // The cancel notice sends no arguments and only requests MSPayResult.ReturnUrl.
                var requester = new HttpXmlRequest<IAsyncResult>(new HttpRequestData(MSPayResult.ReturnUrl));
                return requester.RequestAsync(XmlParser.ParseNullResult);

            });
        }


    }
}
