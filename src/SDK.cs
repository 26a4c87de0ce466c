using System;
using System.Collections.Generic;

namespace SeldaLor
{
    #region Enumerations

    internal sealed partial class AsyncError2 : IAsyncErrorClass
    {
        internal AsyncError2(Int32 errorCode, String errorMessage, System.Exception exception)
        {
            this.ErrorCode = errorCode;
            this.ErrorMessage = errorMessage;
            this.Exception = exception;
        }

        internal Int32 ErrorCode { get; private set; }

        internal String ErrorMessage { get; private set; }

        internal System.Exception Exception { get; private set; }

        public override String ToString()
        {
            if (null != this.Exception)
            {
                return String.Format("ErroCode: {0}\r\nMessage: {1} \r\n{2}", this.ErrorCode, this.ErrorMessage, this.Exception);
            }
            else
            {
                return String.Format("ErroCode: {0} \r\nMessage: {1}", this.ErrorCode, this.ErrorMessage);
            }
        }
    }

    /// <summary>
    /// 2.6.1. returned by some of huge methods
    /// </summary>
    internal class AsyncResult : IAsyncResult
    {
        internal AsyncResult(AsyncError2 error)
        {
            Error = error;
        }

        public AsyncError2 Error { get; private set; }

        public Boolean IsCompleted
        {
            get
            {
                return (null == this.Error);
            }
        }

        public override String ToString()
        {
            if (this.IsCompleted)
            {
                return String.Format("IsCompleted: {0}", this.IsCompleted);
            }
            else
            {
                return String.Format("IsCompleted: {0} \r\n{1}", this.IsCompleted, this.Error);
            }
        }

        internal static TResult Package<TResult>(AsyncError2 error) where TResult : IAsyncResult
        {
            IAsyncResult result = null;
            if (typeof(TResult) == typeof(AsyncResult) || typeof(TResult) == typeof(IAsyncResult))
            {
                result = new AsyncResult(error);
            }
            else if (typeof(TResult) == typeof(InitAsyncResult))
            {
                result = new InitAsyncResult(null, null, error);
            }
            else if (typeof(TResult) == typeof(Advertising.AdUnitAsyncResult))
            {
                result = new Advertising.AdUnitAsyncResult(null, error);
            }
            else if (typeof(TResult) == typeof(Advertising.AdTasksAsyncResult))
            {
                result = new Advertising.AdTasksAsyncResult(null, error);
            }
            else if (typeof(TResult) == typeof(Advertising.AdRewardsAsyncResult))
            {
                result = new Advertising.AdRewardsAsyncResult(null, error);
            }
            else if (typeof(TResult) == typeof(Payment.AssetsAsyncResult))
            {
                result = new Payment.AssetsAsyncResult(null, error);
            }
            else if (typeof(TResult) == typeof(User.AuthenticationAsyncResult2))
            {
                result = new User.AuthenticationAsyncResult2(User.AuthenticationAction.None, error);
            }
            else if (typeof(TResult) == typeof(User.NewAccountAsyncResult2))
            {
                result = new User.NewAccountAsyncResult2(null, null, error);
            }

            if (null == result)
            {
                throw new System.InvalidCastException();
            }

            return (TResult)result;
        }
    }
    #endregion

    #region NavigationCommands

    /// <summary>
    /// authentication
    /// </summary>
    internal sealed partial class AuthenticationNavigationCommand2 : INavigationCommand, IAuthenticationNavigationCommandClass
    {
        public AuthenticationNavigationCommand2()
        {
            this.CanHandleBackRequest = true;
            this.IsBackgroundLayerVisible = true;
        }

        #region IAuthenticationCommand Members

        public String CallbackId { get; set; }

        public Boolean CanHandleBackRequest { get; set; }

        public String Comment { get; set; }

        public Object ParentContainer { get; set; }

        public DisplayLocation Type { get; set; }

        public bool H5 { get; set; }

        public Boolean IsBackgroundLayerVisible { get; set; }

        public Windows.UI.Color BackgroundLayerColor { get; set; }

        #endregion

        #region Overriden Membres

        public override String ToString()
        {
            return String.Concat("AuthenticationNavigationCommand[CallbackId=", this.CallbackId, ",CanHandleBackRequest=", this.CanHandleBackRequest, ",Comment=", this.Comment, ",ParentContainer=", this.ParentContainer, ",IsBackgroundLayerVisible=", this.IsBackgroundLayerVisible, ",BackgroundLayerColor=", this.BackgroundLayerColor, ",H5=", this.H5, ",Type=", this.Type, "]");
        }

        #endregion
    }

    /// <summary>
    /// 2.6.10.
    /// </summary>
    internal class DataCache
    {
        #region Fields

        List<String> _Cache = new List<String>();
        object _SyncObj = new object();

        #endregion

        #region Constructors

        internal DataCache() { }

        #endregion

        #region Methods

        internal Boolean Remove(String id)
        {
            lock (_SyncObj)
            {
                return this._Cache.Remove(id);
            }
        }

        internal IList<T> GetDistinct<T>(IList<T> source)
        {
            if (null == source)
            {
                throw new ArgumentNullException("source");
            }

            lock (this._SyncObj)
            {
                Boolean? isAd = null;
                if (typeof(T) == typeof(Advertising.AdReward2))
                {
                    isAd = true;
                }
                else if (typeof(T) == typeof(Payment.PaymentAsset))
                {
                    isAd = false;
                }

                if (null == isAd)
                {
                    throw new InvalidCastException();
                }

                IList<T> newItems = new List<T>();
                foreach (T item in source)
                {
                    String id = this.GetId<T>(item, isAd.Value);
                    if (!this._Cache.Contains(id))
                    {
                        newItems.Add(item);
                        this._Cache.Add(id);
                    }
                }

                for (Int32 i = 0; i < this._Cache.Count; i++)
                {
                    String id = this._Cache[i];
                    Boolean exist = false;
                    foreach (T item in source)
                    {
                        String itemId = this.GetId<T>(item, isAd.Value);
                        if (id == itemId)
                        {
                            exist = true;
                            break;
                        }
                    }

                    if (!exist)
                    {
                        this._Cache.RemoveAt(i);
                        i--;
                    }
                }

                return newItems;
            }
        }

        private String GetId<T>(T item, Boolean isAdReward)
        {
            String id = null;
            if (isAdReward)
            {
                id = (item as Advertising.AdReward2).Id;
            }
            else
            {
                id = (item as Payment.PaymentAsset).Id;
            }

            return id;
        }
        #endregion
    }

    internal class InitAsyncResult : IAsyncResult
    {
        internal InitAsyncResult(AsyncError2 error)
        {
            this.Error = error;
        }

        internal InitAsyncResult(IList<Payment.PaymentAsset> assets, IList<Advertising.AdReward2> adRewards, AsyncError2 error)
        {
            this.Assets = assets;
            this.AdRewards = adRewards;
            this.Error = error;
        }

        internal IList<Payment.PaymentAsset> Assets
        {
            get;
            private set;
        }

        internal IList<Advertising.AdReward2> AdRewards
        {
            get;
            private set;
        }

        public AsyncError2 Error
        {
            get;
            private set;
        }

        public Boolean IsCompleted
        {
            get
            {
                return (null == this.Error);
            }
        }

        public override string ToString()
        {
            if (null != this.Error)
            {
                return String.Format("InitAsyncResult[Error={0}]", this.Error.ToString());
            }

            return "no error";
        }
    }

    internal sealed class NavigationCommand : INavigationCommand
    {
        public NavigationCommand()
        {
        }

        #region INavigationCommand Members

        /// <summary>
        /// 应用使用
        /// </summary>
        public DisplayLocation Type { get; set; }

        public string Comment { get; set; }

        /// <summary>
        /// 主线程调用CommandManager.ShowPageAsync时提供
        /// 如果由XAML容器产生Pop命令，该参数必须设置为XAML容器
        ///     APP使用
        /// </summary>
        public object ParentContainer { get; set; }

        /// <summary>
        /// 游戏主程序是否能处理OFFICE的返回请求
        /// 如果仅广告页面支持，游戏主程序不支持，该值设为false
        /// APP使用
        /// </summary>
        public Boolean CanHandleBackRequest { get; set; }

        public String CallbackId { get; set; }

        public bool H5 { get; set; }

        #endregion

        #region Static Methods

        internal static Uri AppendCommand(Uri uri, INavigationCommand command)
        {
            Uri result = uri;
            try
            {
                System.Text.StringBuilder builder = new System.Text.StringBuilder(result.OriginalString);
                if (1 < result.Query.Length)
                {
                    builder.Append("&");
                }
                else if (0 == result.Query.Length)
                {
                    builder.Append("?");
                }

                if (!String.IsNullOrEmpty(command.Comment))
                {
                    builder.Append("comment=").Append(System.Uri.EscapeDataString(command.Comment)).Append("&");
                }

                if (!String.IsNullOrEmpty(command.CallbackId))
                {
                    builder.Append("&callback=").Append(System.Uri.EscapeDataString(command.CallbackId)).Append("&");
                }
                builder.Append("token=").Append(ApplicationManager2.Token).Append("&");
                builder.Append("_=").Append(DateTime.Now.Ticks.ToString());

                StoreNavigationCommand2 store = command as StoreNavigationCommand2;
                if (null != store)
                {
                    if (!String.IsNullOrWhiteSpace(store.DigitalGoodsKey) && 0 < store.DigitalGoodsCount)
                    {
                        builder.Append("&goodskey=").Append(System.Uri.EscapeDataString(store.DigitalGoodsKey)).Append("&goodsnum=").Append(store.DigitalGoodsCount.ToString());
                    }
                }

                result = new Uri(builder.ToString(), UriKind.Absolute);
            }
            catch (Exception ex)
            {
                Tools.ExceptionHelper.ShowError("NavigationCommand_AppendCommand", ex);
            }
            return result;
        }

        #endregion
    }

    /// <summary>
    /// 转入应用商店
    /// </summary>
    internal sealed partial class StoreNavigationCommand2 : INavigationCommand, IStoreNavigationCommandClass
    {
        public StoreNavigationCommand2()
        {
            this.CanHandleBackRequest = true;
        }

        #region IStoreCommand Members

        public DisplayLocation Type { get; set; }

        public String Comment { get; set; }

        public Object ParentContainer { get; set; }

        public Boolean CanHandleBackRequest { get; set; }

        public String CallbackId { get; set; }

        int _DigitalGoodsCount = 1;
        public Int32 DigitalGoodsCount { get { return this._DigitalGoodsCount; } set { if (0 >= value) { throw new ArgumentOutOfRangeException("DigitalGoodsCount must be greater than zero."); } this._DigitalGoodsCount = value; } }

        public String DigitalGoodsKey { get; set; }

        public Boolean IsOnlyShowMSPay { get; set; }

        public Int32 PlayerLevel { get; set; }

        bool _h5;
        public bool H5 { get { return this._h5; } set { _h5 = value; } }


        public override String ToString()
        {
            return String.Concat("Type=", this.Type, ",Comment=", this.Comment, ",CanHandleBackRequest=", this.CanHandleBackRequest, ",CallbackId=", this.CallbackId, ",DigitalGoodsKey=", this.DigitalGoodsKey, ",DigitalGoodsCount=", this.DigitalGoodsCount, ",IsOnlyShowMSPay=", this.IsOnlyShowMSPay, ",H5=", this.H5);
        }

        #endregion
    }

    internal class SecurityNavigation
    {
        internal SecurityNavigation(INavigationCommand command, Object parameter)
        {
            if (null == command)
            {
                throw new NullReferenceException("command must not be null.");
            }
            this.Command = command;
            this.Parameter = parameter;
        }

        public Object Parameter { get; private set; }

        public INavigationCommand Command { get; private set; }
    }
    #endregion
}

namespace SeldaLor.SeldaLor2_8_4_1_XamlTypeInfo
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", "14.0.0.0")]
    internal sealed class XamlMetadataProvider : Windows.UI.Xaml.Markup.IXamlMetadataProvider
    {
        private XamlTypeInfoProvider _provider;

        public Windows.UI.Xaml.Markup.IXamlType GetXamlType(Type type)
        {
            if (_provider == null)
            {
                _provider = new XamlTypeInfoProvider();
            }
            return _provider.GetXamlTypeByType(type);
        }

        public Windows.UI.Xaml.Markup.IXamlType GetXamlType(String fullName)
        {
            if (_provider == null)
            {
                _provider = new XamlTypeInfoProvider();
            }
            return _provider.GetXamlTypeByName(fullName);
        }

        public Windows.UI.Xaml.Markup.XmlnsDefinition[] GetXmlnsDefinitions()
        {
            return new Windows.UI.Xaml.Markup.XmlnsDefinition[0];
        }
    }
}
