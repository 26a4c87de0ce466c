/*
 * Declares the interfaces reserved for one class each. Their classes' members are reached through
 * the classes themselves, so these carry no members of their own.
 */
namespace SeldaLor
{
    internal interface ITestClass { }

    internal interface IAppInformationClass { }
}

namespace SeldaLor.Advertising
{
    internal interface IAdvertisingManagerClass { }

    internal interface IAdRewardsChangedEventArgsClass { }

    internal interface IAdErrorEventArgsClass { }
}

namespace SeldaLor.Advertising.UI
{
    internal interface ICloseButtonClass { }
}

namespace SeldaLor.Payment
{
    internal interface IMSPayingEventArgsClass { }

    internal interface IDigitalGoodsClass { }

    internal interface IAssetsChangedEventArgsClass { }

    internal interface IAssetClass { }
}

namespace SeldaLor.Payment.UI
{
    internal interface IStoreUIClass { }
}

namespace SeldaLor.User
{
    internal interface IUserInformationClass { }

    internal interface INewAccountAsyncResultClass { }

    internal interface IAuthenticationAsyncResultClass { }
}
