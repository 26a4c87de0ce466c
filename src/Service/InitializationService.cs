/*
 * Registers the running app and device with the store's server. InitializeAsync runs on the thread
 * pool and collects request arguments: screen metrics, app and device identity, the push channel
 * URI, the package family name, culture settings and the cached user id. It sends them through
 * HttpXmlRequest and parses the XML reply with XmlParser.ParseInitialize. An exception anywhere on
 * that path, including the device tag and sign lookups, is reported through ExceptionHelper and
 * turned into a failed InitAsyncResult instead of faulting the task.
 */
using Windows.ApplicationModel;
using SeldaLor.Service.Http;
using SeldaLor.Tools;
using SeldaLor.User;
using SeldaLor.Utilities;
using System;
using System.Threading.Tasks;

namespace SeldaLor.Service
{
    class InitializationService
    {
        internal InitializationService()
        {
        }

        /// <summary>
        /// appKey becomes the Key argument and uri the pushuri argument; both are added even when
        /// null, because HttpArg stores a null value as an empty string.
        /// </summary>
        internal Task<InitAsyncResult> InitializeAsync(string appKey, string uri)
        {
            return Task.Run(async () =>
            {
                try
                {
                    HttpRequestData requestData = new HttpRequestData(UrlInvariant.InitUrl);

                    requestData.HttpArgs.Add(new HttpArg("ViewWidth", DeviceInfo.Info.ViewWidth.ToString()));
                    requestData.HttpArgs.Add(new HttpArg("ViewHeight", DeviceInfo.Info.ViewHeight.ToString()));
                    requestData.HttpArgs.Add(new HttpArg("ScaleFactor", DeviceInfo.Info.ScaleFactor.ToString()));
                    requestData.HttpArgs.Add(new HttpArg("Key", appKey));
                    requestData.HttpArgs.Add(new HttpArg("DeviceId", DeviceInfo.Info.DeviceId));
                    requestData.HttpArgs.Add(new HttpArg("SDKVersion", DeviceInfo.Info.SDKVersion));
                    requestData.HttpArgs.Add(new HttpArg("OSName", DeviceInfo.Info.OSName));
                    requestData.HttpArgs.Add(new HttpArg("OSVersion", DeviceInfo.Info.OSVersion));
                    requestData.HttpArgs.Add(new HttpArg("AppVersion", DeviceInfo.Info.AppVersion));
                    requestData.HttpArgs.Add(new HttpArg("AppUrl", DeviceInfo.Info.AppUrl));
                    requestData.HttpArgs.Add(new HttpArg("AppPlatformVersion", DeviceInfo.Info.AppPlatformVersion));
                    requestData.HttpArgs.Add(new HttpArg("DeviceName", DeviceInfo.Info.DeviceName));
                    requestData.HttpArgs.Add(new HttpArg("DeviceFirmwareVersion", DeviceInfo.Info.DeviceFirmwareVersion));
                    requestData.HttpArgs.Add(new HttpArg("DeviceHardwareVersion", DeviceInfo.Info.DeviceHardwareVersion));
                    requestData.HttpArgs.Add(new HttpArg("DeviceManufacturer", DeviceInfo.Info.DeviceManufacturer));
                    requestData.HttpArgs.Add(new HttpArg("AdvertisingId", DeviceInfo.Info.AdvertisingId));
                    requestData.HttpArgs.Add(new HttpArg("pushuri", uri));
                    requestData.HttpArgs.Add(new HttpArg("appuid", Package.Current.Id.FamilyName));

                    // TickCount is sent only when nonzero; a zero value leaves the argument out
                    // entirely rather than sending "0".
                    if (DeviceInfo.Info.TickCount != 0)
                        requestData.HttpArgs.Add(new HttpArg("TickCount", DeviceInfo.Info.TickCount.ToString()));

                    // The tag and the sign are awaited one after the other, so DeviceSign is
                    // requested only after DeviceTag has completed; a failure in either lands in
                    // the catch below.
                    requestData.HttpArgs.Add(new HttpArg("DeviceTag", await DeviceInfo.GetDeviceTagAsync()));

                    requestData.HttpArgs.Add(new HttpArg("DeviceSign", await DeviceInfo.GetDeviceSignAsync()));

                    requestData.HttpArgs.Add(new HttpArg("IsDebug", DeviceInfo.Info.IsDebug.ToString()));
                    requestData.HttpArgs.Add(new HttpArg("Region", DeviceInfo.Info.Region));
                    requestData.HttpArgs.Add(new HttpArg("Language", DeviceInfo.Info.UILanguage));

                    // The user id comes from the cached sign-in state, so initialization does not
                    // wait for a fresh sign-in.
                    requestData.HttpArgs.Add(new HttpArg("UserId", AuthenticationManager2.CachedUserId));

                    HttpXmlRequest<InitAsyncResult> request = new HttpXmlRequest<InitAsyncResult>(requestData);
                    return await request.RequestAsync(XmlParser.ParseInitialize);
                }
                catch (Exception exp)
                {
                    ExceptionHelper.ShowError("发送初始化请求失败", exp);
                    // The failure is packaged with code -1, which gives callers a result object to
                    // inspect rather than an exception.
                    return AsyncResult.Package<InitAsyncResult>(Error.Throw(ErrorCode.Unknown));
                }
            });
        }
    }
}
