/*
 * Holds the server endpoint addresses used by the service layer. Each property rebuilds its URL
 * from Host on every read, so all of them follow a single base address, which the SELDALOR_BASE_URL
 * setting (an environment variable) replaces when it is set. The class also carries UwpFolderPath, a settable value that is
 * not an endpoint and stays null until something assigns it.
 */
using System.Runtime.CompilerServices;

namespace SeldaLor.Service
{
    class UrlInvariant
    {
        /// <summary>
        /// Base address shared by the interpolated endpoints below; because each getter reads it at
        /// call time, changing it moves every endpoint.
        /// </summary>
        static string Host = System.Environment.GetEnvironmentVariable("SELDALOR_BASE_URL") ?? "https://api.store.example";

        /// <summary>
        /// Used by InitializationService to register the app and device.
        /// </summary>
        internal static string InitUrl { get { return $"{Host}/init"; } }
        internal static string UpdateAssetsUrl { get { return $"{Host}/assets"; } }
        internal static string UseAssetUrl { get { return $"{Host}/asset/use"; } }
        internal static string UpdateAdRewardsUrl { get { return $"{Host}/rewards"; } }
        internal static string GetAdRewardUrl { get { return $"{Host}/reward/get"; } }
        internal static string GetAdUrl { get { return $"{Host}/advert"; } }
        internal static string ShowAdUrl { get { return $"{Host}/advert/show"; } }
        /// <summary>
        /// Used by ExitHttpRequest as the base of the click tracking link.
        /// </summary>
        internal static string ClickAdUrl { get { return $"{Host}/advert/click"; } }

        /// <summary>
        /// ScanTasksUrl and JifenTasksUrl both return wall task lists that are parsed the same way;
        /// GetAdTasksUrl and UpdateAdTaskStatusUrl below serve the separate advertising task list.
        /// </summary>
        internal static string ScanTasksUrl { get { return $"{Host}/ad/scantasks"; } }
        internal static string JifenTasksUrl { get { return $"{Host}/ad/tasks"; } }

        internal static string GetAdTasksUrl { get { return $"{Host}/advert/tasks"; } }
        /// <summary>
        /// Completed ad tasks are reported here as the lstadvertkey argument.
        /// </summary>
        internal static string UpdateAdTaskStatusUrl { get { return $"{Host}/advert/install"; } }
        internal static string GetUserProfileUrl { get { return $"{Host}/user/current"; } }
        internal static string SignInUrl { get { return $"{Host}/user/signin"; } }
        internal static string PriviniaSignInUrl { get { return $"{Host}/user/quwplogin"; } }
        internal static string SignOutUrl { get { return $"{Host}/user/signout"; } }
        internal static string NormalSignUpUrl { get { return $"{Host}/user/normalsignup"; } }
        internal static string PhoneSignUpUrl { get { return $"{Host}/user/phonesignup"; } }
        internal static string GetCodeUrl { get { return $"{Host}/user/getcode"; } }
        internal static string UploadMSPayUrl { get { return $"{Host}/microsoft/pay"; } }

        /// <summary>
        /// {0} is a composite format placeholder, so this URL is usable only after a token has been
        /// substituted into it, for example with string.Format(BubbleUrl, token).
        /// </summary>
        internal static string BubbleUrl { get { return $"{Host}/csd/index?token={{0}}"; } }





        /// <summary>
        /// The name lacks the Url suffix used elsewhere, but like the others this property returns
        /// an address built from Host.
        /// </summary>
        internal static string GetPayMethods { get { return $"{Host}/store/getGoodsPay"; } }

        #region 换绑账号请求地址
        /// <summary>
        /// 刷新账号请求地址
        /// </summary>
        internal static string GetNewAccount { get { return $"{Host}/user/getNewAccount"; } }
        /// <summary>
        /// 获取绑定手机的短信验证码请求地址
        /// </summary>
        internal static string GetCodeInBindPhone { get { return $"{Host}/user/sendIdentiCode/bind"; } }
        /// <summary>
        /// 获取绑定邮箱的邮件验证码请求地址
        /// </summary>
        internal static string GetCodeInBindEmail { get { return $"{Host}/user/sendIdentiEmail/bindEmailSave"; } }
        /// <summary>
        /// 绑定手机号码并登录账户的请求地址
        /// </summary>
        internal static string BindPhoneAndSignIn { get { return $"{Host}/user/bindTelSDK"; } }
        /// <summary>
        /// 绑定邮箱并登录账户的请求地址
        /// </summary>
        internal static string BindEmailAndSignIn { get { return $"{Host}/user/bindEmailSaveSDK"; } }
        /// <summary>
        /// 获取第三方登录接口地址的请求地址
        /// </summary>
        internal static string GetPriviniaUrl { get { return $"{Host}/user/getthirdloginurl"; } }

        #endregion

        #region 日志请求地址

        /// <summary>
        /// 记录日志的请求地址
        /// </summary>
        internal static string LogUrl { get { return $"{Host}/error/debug"; } }

        #endregion

        #region 应用评论
        /// <summary>
        /// 评论应用接口地址
        /// </summary>
        internal static string RatingReviewUrl { get { return $"{Host}/user/ratingReview"; } }
        /// <summary>
        /// 获取是否评论请求地址
        /// </summary>
        internal static string IsRatingReviewUrl { get { return $"{Host}/user/isRatingReview"; } }
        #endregion

        /// <summary>
        /// 轻快注册功能权限开关
        /// </summary>
        internal static string AllowRegisterUrl { get { return $"{Host}/user/allowRegister"; } }
        #region uwp设置文件夹地址
        /// <summary>
        /// uwp文件夹地址
        /// </summary>
        internal static string UwpFolderPath { get; set; }
        #endregion
    }
}
