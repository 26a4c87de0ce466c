/*
 * Static parsers that each take the root element of a server reply and turn it into a result
 * object, or copy its values into the shared static state of ApplicationManager2,
 * AuthenticationManager2, PaymentManager2 and AdvertisingManager2. ParseInitialize fills most of
 * that state and hands the User, Assets and Rewards sections to ParseUserInfo, ParseAssets and
 * ParseRewards. The status-only replies go through ParseResult, NewParseResult or ParseNewResult,
 * each of which expects a different reply layout. Only a few values are treated as optional; a
 * missing required element or attribute yields null and throws when read, and that exception
 * reaches the caller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading.Tasks;
using SeldaLor.Advertising;
using SeldaLor.Payment;
using SeldaLor.User;
using Windows.Data.Xml.Dom;
using Windows.Storage;
using Windows.UI.Xaml.Resources;

namespace SeldaLor.Utilities
{
    /// <summary>
    /// Xml数据解析
    /// </summary>
    static class XmlParser
    {
        /// <summary>
        /// Reads the startup reply in a fixed order: token, app info, player level, user, sign-in
        /// URL, payment, promotion URL, assets, rewards, then Debug. The token is read first but
        /// stored only after everything else has parsed, so a throw part-way leaves
        /// ApplicationManager2.Token at its earlier value, even though some Info fields may already
        /// be overwritten.
        /// </summary>
        internal static InitAsyncResult ParseInitialize(XmlElement root)
        {
            string initToken = root.SelectSingleNode("Token").Attributes.GetNamedItem("Id").InnerText;

            var app = root.SelectSingleNode("App");
            // The name arrives percent-encoded; for example "My%20Game" becomes "My Game".
            ApplicationManager2.Info.Name = Uri.UnescapeDataString(app.Attributes.GetNamedItem("Name").InnerText);
            ApplicationManager2.Info.Version = app.Attributes.GetNamedItem("Version").InnerText;
            ApplicationManager2.Info.Id = app.Attributes.GetNamedItem("AppId").InnerText;

            // A missing PlayerLevel element (null node) or a non-numeric value throws inside this
            // block and sets the level to 0, so this is the one optional value in the reply.
            try

            {
                ApplicationManager2.Info.PlayerLevel = Convert.ToInt32(root.SelectSingleNode("PlayerLevel").InnerText);

            }
            catch (Exception e)
            {
                ApplicationManager2.Info.PlayerLevel = 0;
            }
            // The cast needs the User node to be an element; if Id or Token is blank,
            // ParseUserInfo leaves the profile unchanged.
            ParseUserInfo((XmlElement)root.SelectSingleNode("User"));
            AuthenticationManager2.AuthenticationUri = new Uri(root.SelectSingleNode("Authentication").Attributes.GetNamedItem("Url").InnerText);

            var payment = root.SelectSingleNode("Payment");
            PaymentManager2.SetCurrency(EnumConverter.Convert<CurrencyKind>(payment.Attributes.GetNamedItem("Currency").InnerText, true));
            PaymentManager2.StoreUri = new Uri(payment.Attributes.GetNamedItem("Url").InnerText);

            AdvertisingManager2.IntegralWallUri = new Uri(root.SelectSingleNode("Promotion").Attributes.GetNamedItem("Url").InnerText);

            var assetsList = ParseAssets(root.SelectSingleNode("Assets"));
            var rewardsList = ParseRewards(root.SelectSingleNode("Rewards"));
            // The Debug element is required; it is read before the token is stored.
            ApplicationManager2.Debug = root.SelectSingleNode("Debug").InnerText;
            ApplicationManager2.Token = initToken;
            return new InitAsyncResult(assetsList, rewardsList, null);
        }

        /// <summary>
        /// Unlike ParseInitialize, this receives the Assets element itself as the root.
        /// </summary>
        internal static AssetsAsyncResult ParseUpdateAssets(XmlElement root)
        {
            return new AssetsAsyncResult(ParseAssets(root), null);
        }

        static async Task<StorageFile> GetXml()
        {
            StorageFile sampleFile = await StorageFile.GetFileFromApplicationUriAsync(new Uri("ms-appx:///dxml.xml"));
            return sampleFile;
        }

        /// <summary>
        /// Builds an ad slot from the root's attributes, and from its first Ad child (plus the
        /// second when there are exactly two) builds one ImageAd. Type, Width, Height and StopFlag
        /// are required and must be numeric.
        /// </summary>
        internal static AdUnitAsyncResult ParseAdUnit(XmlElement root)
        {
            var myKey = root.Attributes.GetNamedItem("AdvertPlaceKey").InnerText;

            AdUnit adUnitRes = new AdUnit(myKey);
            adUnitRes.Type = Convert.ToInt32(root.Attributes.GetNamedItem("Type").InnerText);
            adUnitRes.Width = Convert.ToDouble(root.Attributes.GetNamedItem("Width").InnerText);
            adUnitRes.Height = Convert.ToDouble(root.Attributes.GetNamedItem("Height").InnerText);
            adUnitRes.StopFlag = Convert.ToInt32(root.Attributes.GetNamedItem("StopFlag").InnerText);

            XmlNodeList ads = root.SelectNodes("Ad");

            // A slot with no Ad children is returned without a current ad.
            if (ads == null || ads.Count == 0)
            {
                return new AdUnitAsyncResult(adUnitRes, null);
            }

            ImageAd ad1 = new ImageAd();
            ad1.AdvertPlaceKey = myKey;
            ad1.Type = adUnitRes.Type;

            if (ads[0].Attributes.GetNamedItem("Id") != null)
            {
                ad1.Id = ads[0].Attributes.GetNamedItem("Id").InnerText;
            }

            if (ads[0].Attributes.GetNamedItem("Key") != null)
            {
                ad1.Key = ads[0].Attributes.GetNamedItem("Key").InnerText;
            }

            // A VideoTime that is present but not an integer falls back to 15 seconds; when it is
            // absent, the ImageAd default is kept.
            if (ads[0].Attributes.GetNamedItem("VideoTime") != null)
            {
                try
                {
                    ad1.VideoTime = Int32.Parse(ads[0].Attributes.GetNamedItem("VideoTime").InnerText);
                }
                catch
                {
                    ad1.VideoTime = 15;
                }
            }

            if (ads[0].Attributes.GetNamedItem("IsForce") != null)
            {
                try
                {
                    // Only the exact text "1" means true; "true" or "yes" give false.
                    ad1.IsForce = ads[0].Attributes.GetNamedItem("IsForce").InnerText == "1" ? true : false;
                }
                catch
                {
                    ad1.IsForce = false;

                }
            }

            // Source must be an absolute URI; Method must match an AdMethod name, ignoring case,
            // or Enum.Parse throws.
            ad1.Source = new Uri(ads[0].Attributes.GetNamedItem("Source").InnerText, UriKind.Absolute);
            ad1.Method = (AdMethod)Enum.Parse(typeof(AdMethod), ads[0].Attributes.GetNamedItem("Method").InnerText, true);
            ad1.Link = ads[0].Attributes.GetNamedItem("Link").InnerText;
            ad1.ResourceType = Convert.ToInt32(ads[0].Attributes.GetNamedItem("ResourceType").InnerText);
            // The refresh time defaults to 10 and is replaced only by a non-empty RefreshTime on
            // the slot element (not on the Ad), e.g. RefreshTime="30" gives 30.
            ad1.RefreshTime = 10;
            if (root.Attributes.GetNamedItem("RefreshTime") != null && root.Attributes.GetNamedItem("RefreshTime").InnerText != "")
            {
                var refreshtime = root.Attributes.GetNamedItem("RefreshTime").InnerText;
                ad1.RefreshTime = Convert.ToInt32(refreshtime);
            }
            // MarketStoreUrl is read without a null check, so the first Ad must carry it; an empty
            // value is stored as string.Empty. MarketWebUrl, below, is optional.
            var marketStoreUrl = ads[0].Attributes.GetNamedItem("MarketStoreUrl").InnerText;
            if (!string.IsNullOrEmpty(marketStoreUrl))
            {
                ad1.MarketStoreUrl = marketStoreUrl;
            }
            else
            {
                ad1.MarketStoreUrl = string.Empty;
            }
            var itemNode = ads[0].Attributes.GetNamedItem("MarketWebUrl");
            if (itemNode != null)
            {
                ad1.MarketWebUrl = itemNode.InnerText;
            }
            else
            {
                ad1.MarketWebUrl = string.Empty;
            }


            // The second ad is read only when there are exactly two Ad elements; with three or
            // more, only the first is used. Its values go into the "2" fields of the same ImageAd.
            if (ads.Count == 2)
            {
                ad1.Method2 =
                    (AdMethod)Enum.Parse(typeof(AdMethod), ads[1].Attributes.GetNamedItem("Method").InnerText, true);

                IXmlNode marketStoreUrlNode = ads[1].Attributes.GetNamedItem("MarketStoreUrl");
                if (marketStoreUrlNode != null)
                {
                    ad1.MarketStoreUrl2 = marketStoreUrlNode.InnerText;
                }
                else
                {
                    ad1.MarketStoreUrl2 = string.Empty;
                }
                IXmlNode marketWebUrlNode = ads[1].Attributes.GetNamedItem("MarketWebUrl");
                if (marketWebUrlNode != null)
                {
                    ad1.MarketWebUrl2 = marketWebUrlNode.InnerText;
                }
                else
                {
                    ad1.MarketWebUrl2 = string.Empty;
                }

                IXmlNode sourceNode = ads[1].Attributes.GetNamedItem("Source");
                if (sourceNode != null)
                {
                    ad1.Source2 = new Uri(sourceNode.InnerText, UriKind.Absolute);
                }
                if (ads[1].Attributes.GetNamedItem("Key") != null)
                {
                    ad1.Key2 = ads[1].Attributes.GetNamedItem("Key").InnerText;
                }
                // This overwrites the first ad's VideoTime, so when both ads have it, the second
                // one's value wins.
                if (ads[1].Attributes.GetNamedItem("VideoTime") != null)
                {
                    try
                    {
                        ad1.VideoTime = Int32.Parse(ads[1].Attributes.GetNamedItem("VideoTime").InnerText);
                    }
                    catch
                    {
                        ad1.VideoTime = 15;
                    }
                }
            }



            // The ad is attached only after all its fields are set, so a throw above leaves the
            // slot without it.
            adUnitRes.SetCurrentAd(ad1);

            return new AdUnitAsyncResult(adUnitRes, null);
        }

        /// <summary>
        /// Show and click replies both use the result/"success" layout that NewParseResult checks.
        /// </summary>
        internal static AsyncResult ParseShowAd(XmlElement root)
        {
            return NewParseResult(root);
        }

        internal static AsyncResult ParseClickAd(XmlElement root)
        {
            return NewParseResult(root);
        }

        internal static AdRewardsAsyncResult ParseUpdateAdRewards(XmlElement root)
        {
            return new AdRewardsAsyncResult(ParseRewards(root), null);
        }

        /// <summary>
        /// Reward claims and asset use both use the root/boolean layout that ParseResult checks.
        /// </summary>
        internal static AsyncResult ParseGetAdReward(XmlElement root)
        {
            return ParseResult(root);
        }

        internal static AsyncResult ParseUseAsset(XmlElement root)
        {
            return ParseResult(root);
        }

        /// <summary>
        /// Makes one AdTask per Task child from its AdvertKey and PfnName attributes, both
        /// required; no Task children gives an empty list.
        /// </summary>
        internal static AdTasksAsyncResult ParseAdTasks(XmlElement root)
        {
            var moResult = new List<AdTask>();
            XmlNodeList xnUserList = root.SelectNodes("Task");
            
            var currency = string.Empty;
            foreach (IXmlNode item2 in xnUserList)
            {
                string Id = item2.Attributes.GetNamedItem("AdvertKey").InnerText;
                currency = item2.Attributes.GetNamedItem("PfnName").InnerText;

                AdTask aTask = new AdTask(Id, currency);

                moResult.Add(aTask);
            }

            return new AdTasksAsyncResult(moResult, null);
        }
        /// <summary>
        /// Makes one AdTask for each attribute of a Task other than Id, pairing it with the Id. For
        /// example, Task Id="7" A="x" B="y" gives ("7","x") and ("7","y"), while a Task with only
        /// Id gives none.
        /// </summary>
        internal static AdTasksAsyncResult ParseWallTasks(XmlElement root)
        {
            var moResult = new List<AdTask>();
            XmlNodeList xnUserList = root.SelectNodes("Task");

            var currency = string.Empty;
            foreach (IXmlNode item2 in xnUserList)
            {
                string Id = item2.Attributes.GetNamedItem("Id").InnerText;
                XmlNamedNodeMap xnmUserList = item2.Attributes;
                foreach (var item in xnmUserList)
                {
                    if (item.NodeName != "Id")
                    {
                        currency = item.NodeValue.ToString();
                        AdTask aTask = new AdTask(Id, currency);

                        moResult.Add(aTask);
                    }
                }

            }

            return new AdTasksAsyncResult(moResult, null);
        }

        /// <summary>
        /// The task-status reply carries result, errCode and errMsg, so it uses the layout that
        /// passes on the server's error code.
        /// </summary>
        internal static AsyncResult ParseUpdateAdTaskStatus(XmlElement root)
        {
            return ParseNewResult(root);
        }

        /// <summary>
        /// Ignores the reply content and always reports completion without an error.
        /// </summary>
        internal static IAsyncResult ParseNullResult(XmlElement root)
        {
            return new AsyncResult(null);
        }

        /// <summary>
        /// Reads the text of a child element named "root". Convert.ToBoolean accepts "True" or
        /// "false" in any case and throws on other text, and false maps to error 10004.
        /// </summary>
        private static AsyncResult ParseResult(XmlElement result)
        {
            if (Convert.ToBoolean(result.SelectSingleNode("root").InnerText))
            {
                return new AsyncResult(null);
            }

            return new AsyncResult(Error.Throw(10004));
        }

        /// <summary>
        /// Any result text other than exactly "success", case included, maps to error 10004.
        /// </summary>
        private static AsyncResult NewParseResult(XmlElement result)
        {
            if (result.SelectSingleNode("result").InnerText == "success")
            {
                return new AsyncResult(null);
            }

            return new AsyncResult(Error.Throw(10004));
        }

        /// <summary>
        /// Each Asset needs an Id and a DigitalGoods child with Name, Tag and a numeric Count;
        /// Comment is optional and is percent-decoded when present. The count is stored on the
        /// asset, not on the good.
        /// </summary>
        private static IList<PaymentAsset> ParseAssets(IXmlNode assetsElement)
        {
            var assetsList = new List<PaymentAsset>();
            var assetsNodes = assetsElement.SelectNodes("Asset");

            foreach (var assetNode in assetsNodes)
            {
                var asset = new PaymentAsset();
                asset.Id = assetNode.Attributes.GetNamedItem("Id").InnerText;
                IXmlNode commentNode = assetNode.Attributes.GetNamedItem("Comment");
                if (commentNode != null)
                {
                    asset.Comment = Uri.UnescapeDataString(commentNode.InnerText);
                }

                var goodsElement = assetNode.SelectSingleNode("DigitalGoods");
                DigitalGood goods = new DigitalGood();
                goods.Name = Uri.UnescapeDataString(goodsElement.Attributes.GetNamedItem("Name").InnerText);
                goods.Tag = Uri.UnescapeDataString(goodsElement.Attributes.GetNamedItem("Tag").InnerText);
                asset.Goods = goods;
                asset.Count = Convert.ToInt32(goodsElement.Attributes.GetNamedItem("Count").InnerText);
                assetsList.Add(asset);
            }
            return assetsList;
        }
        /// <summary>
        /// Each Reward needs Id, Count, Content and Comment. Count is parsed as a double, so "2.5"
        /// is accepted, and Content and Comment are percent-decoded.
        /// </summary>
        private static IList<AdReward2> ParseRewards(IXmlNode rewardsElement)
        {
            var rewardsList = new List<AdReward2>();
            var rewardsNodes = rewardsElement.SelectNodes("Reward");

            foreach (var rewardNode in rewardsNodes)
            {
                var reward = new AdReward2();
                reward.Id = rewardNode.Attributes.GetNamedItem("Id").InnerText;
                reward.Count = Convert.ToDouble(rewardNode.Attributes.GetNamedItem("Count").InnerText);
                reward.Content = Uri.UnescapeDataString(rewardNode.Attributes.GetNamedItem("Content").InnerText);
                reward.Comment = Uri.UnescapeDataString(rewardNode.Attributes.GetNamedItem("Comment").InnerText);

                rewardsList.Add(reward);
            }
            return rewardsList;
        }

        /// <summary>
        /// Returns the text of the result child as the URL, unchanged.
        /// </summary>
        internal static UrlAsyncResult ParsePriviniaUrl(XmlElement root)
        {
            return new UrlAsyncResult(root.SelectSingleNode("result").InnerText, null);
        }

        /// <summary>
        /// Updates the shared user profile only when both Id and Token text are non-blank;
        /// otherwise it returns success without changing anything. Every attribute is read before
        /// any field is written, so a bad flag throws with the profile untouched.
        /// </summary>
        internal static AsyncResult ParseUserInfo(XmlElement root)
        {
            var newId = root.SelectSingleNode("Id").InnerText;
            var newToken = root.SelectSingleNode("Token").InnerText;
            if (!string.IsNullOrWhiteSpace(newId) &&
                !string.IsNullOrWhiteSpace(newToken))
            {
                var bindPhone = Convert.ToBoolean(root.Attributes.GetNamedItem("BindPhone").InnerText);
                var bindEmail = Convert.ToBoolean(root.Attributes.GetNamedItem("BindEmail").InnerText);
                var PasswordProtected = Convert.ToBoolean(root.Attributes.GetNamedItem("PasswordProtected").InnerText);
                var Account = "";

                // AccountFull is preferred when present; otherwise the Account attribute is
                // required.
                if (root.Attributes.GetNamedItem("AccountFull") != null)
                {
                    Account = root.Attributes.GetNamedItem("AccountFull").InnerText;
                }
                else
                {
                    Account = root.Attributes.GetNamedItem("Account").InnerText;
                }
                AuthenticationManager2.UserProfile.BindPhone = bindPhone;
                AuthenticationManager2.UserProfile.BindEmail = bindEmail;
                AuthenticationManager2.UserProfile.PasswordProtected = PasswordProtected;
                AuthenticationManager2.UserProfile.Account = Account;
                AuthenticationManager2.UserProfile.Id = newId;
                AuthenticationManager2.UserProfile.Token = newToken;

                // The cached user id is updated only after all profile fields are set.
                AuthenticationManager2.UpdateCacheUserId(newId);
            }
            return new AsyncResult(null);
        }

        /// <summary>
        /// The msg element is read even on success, so it must be present. A failure keeps the
        /// server message but always carries error code 0.
        /// </summary>
        internal static AsyncResult ParseAllowRegister(XmlElement root)
        {
            string resultStr = root.SelectSingleNode("result").InnerText;
            string errMsg = root.SelectSingleNode("msg").InnerText;
            var errCode = 0;
            if (resultStr == "success")
            {
                return new AsyncResult(null);
            }
            else
            {
                return new AsyncResult(new AsyncError2(errCode, errMsg, null));
            }
        }

        internal static AsyncResult ParseGetCode(XmlElement root)
        {
            return ParseResult(root);
        }

        /// <summary>
        /// Price stays as the text of Goods/Price. Each Pay child needs all four attributes, and
        /// the list keeps the reply's order.
        /// </summary>
        internal static Payment.UI.OneGoodMode ParsePaymethod(XmlElement root)
        {
            var price = root.SelectSingleNode("Goods").SelectSingleNode("Price").InnerText;
            var paylist = new List<Payment.UI.PayMethodMode>();
            var payNoteList = root.SelectSingleNode("List").SelectNodes("Pay");

            var OtherPId = "";
            var OtherPresent = 0;
            // OtherPayment is optional: if it or its Id is missing, both values keep "" and 0. If
            // only Num is missing or non-numeric, the Id is kept and the count stays 0.
            try
            {
                OtherPId =
                    root.SelectSingleNode("OtherPayment").Attributes.GetNamedItem("Id").InnerText;

                OtherPresent =
                    Convert.ToInt32(
                        root.SelectSingleNode("OtherPayment").Attributes.GetNamedItem("Num").InnerText);
            }
            catch (Exception ex)
            {

            }

            foreach (var payNode in payNoteList)
            {
                var payMode = new Payment.UI.PayMethodMode();
                var icon = payNode.Attributes.GetNamedItem("Icon").InnerText; ;
                payMode.PaymentType = payNode.Attributes.GetNamedItem("PaymentType").InnerText; ;
                payMode.PaymentCode = payNode.Attributes.GetNamedItem("PaymentCode").InnerText; ;
                payMode.PaymentCountry = payNode.Attributes.GetNamedItem("PaymentCountry").InnerText;

                payMode.Icon = icon;
                paylist.Add(payMode);
            }

            return new Payment.UI.OneGoodMode(paylist, price, OtherPId, OtherPresent, null);
        }

        /// <summary>
        /// Returns the Account and Password texts exactly as sent.
        /// </summary>
        internal static NewAccountAsyncResult2 ParseNewAccount(XmlElement root)
        {
            var account = root.SelectSingleNode("Account").InnerText;
            var password = root.SelectSingleNode("Password").InnerText;
            return new NewAccountAsyncResult2(account, password, null);
        }

        /// <summary>
        /// All three child elements must exist even on success, because they are read before the
        /// check. For example, errCode "203" with errMsg "busy" gives AsyncError2(203, "busy"); a
        /// non-numeric errCode falls back to error 10004.
        /// </summary>
        internal static AsyncResult ParseNewResult(XmlElement result)
        {
            string resultStr = result.SelectSingleNode("result").InnerText;
            string errStr = result.SelectSingleNode("errCode").InnerText;
            string errMsg = result.SelectSingleNode("errMsg").InnerText;
            var errCode = 0;
            if (resultStr == "success")
            {
                return new AsyncResult(null);
            }

            if (Int32.TryParse(errStr, out errCode))
            {
                return new AsyncResult(new AsyncError2(errCode, errMsg, null));

            }

            return new AsyncResult(Error.Throw(10004));
        }

        /// <summary>
        /// Copies ten required child element texts, all as strings, into the payment mode without
        /// conversion or checks.
        /// </summary>
        internal static Payment.UI.MSPaymentMode ParseMSPaymethod(XmlElement root)
        {
            var result = root.SelectSingleNode("xmlResult").InnerText;
            var errorMsg = root.SelectSingleNode("xmlErrorMsg").InnerText;
            var productId = root.SelectSingleNode("productId").InnerText;
            var orderKey = root.SelectSingleNode("orderKey").InnerText;
            var amount = root.SelectSingleNode("amount").InnerText;
            var currency = root.SelectSingleNode("currencyCode").InnerText;
            var desc = root.SelectSingleNode("description").InnerText;
            var notifyurl = root.SelectSingleNode("notifyUrl").InnerText;
            var returnurl = root.SelectSingleNode("returnUrl").InnerText;
            var secretKey = root.SelectSingleNode("secretKey").InnerText;
            var mode = new Payment.UI.MSPaymentMode(null)
            {
                Result = result,
                ErrorMsg = errorMsg,
                ProductId = productId,
                OrderKey = orderKey,
                Amount = amount,
                CurrencyCode = currency,
                Description = desc,
                NotifyUrl = notifyurl,
                ReturnUrl = returnurl,
                SecretKey = secretKey
            };
            return mode;
        }
    }
}
