/*
 * Collects device, OS, app-package, advertising, locale and display details into one lazily
 * created shared instance, reading each value from Windows Runtime APIs and often falling back to
 * a fixed default when a read fails. The constructor runs Initialize, which fills the instance
 * properties in a fixed sequence of helper calls. Screen metrics, the device sign and the device
 * tag live in static fields shared across instances and are filled by separate static calls.
 * InitialScreenInfo has to run before ViewWidth, ViewHeight and ScaleFactor move off their
 * starting values of 480, 800 and -1.
 */
using SeldaLor.Tools;
using System;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Core;
using Windows.Graphics.Display;
using Windows.Security.Cryptography;
using Windows.Security.ExchangeActiveSyncProvisioning;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.System.Profile;
using Windows.System.UserProfile;
using Windows.UI.Core;
using Windows.UI.ViewManagement;

namespace SeldaLor.Utilities
{
    /// <summary>
    /// This class provides information about the device on which your app is running.
    /// </summary>
    internal sealed class DeviceInfo
    {
        #region Properties

        /// <summary>
        /// The device information object.
        /// </summary>
        internal static DeviceInfo Info
        {
            get
            {                
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops a thread that waited on the lock from building a second
                // instance after another thread already built one.
                if (_Info == null)
                {
                    lock (syncObj)
                    {
                        if (_Info == null)
                        {
                            _Info = new DeviceInfo();
                        }
                    }
                }

                return _Info;
            }
        }
        /// <summary>
        /// Set on the first read of Info, so all the platform queries in Initialize run at that
        /// moment and never again.
        /// </summary>
        private static DeviceInfo _Info = null;
        private static readonly object syncObj = new object();

        /// <summary>
        /// The name of the operating system running on the device represented by the DeviceInfo object.
        /// </summary>
        internal string OSName { get; private set; }

        /// <summary>
        /// The operating system version of the device on which the application is running.
        /// </summary>
        internal string OSVersion { get; private set; }

        /// <summary>
        /// The SDK version number.
        /// </summary>
        internal string SDKVersion
        {
            get
            {
                return "2.8.4.1";
            }
        }

        /// <summary>
        /// The manufacturer of the device on which the application is running.
        /// </summary>
        internal string DeviceManufacturer { get; private set; }

        /// <summary>
        /// The hardware ID of the device.
        /// </summary>
        internal string DeviceId { get; private set; }

        /// <summary>
        /// The name of the device running the application.
        /// </summary>
        internal string DeviceName { get; private set; }
        
        /// <summary>
        /// The version number of the application running on the device.
        /// </summary>
        internal string AppVersion { get; private set; }

        /// <summary>
        /// The package name of the application running on the device.
        /// </summary>
        internal string AppUrl { get; private set; }

        /// <summary>
        /// The local of the application running on the device.
        /// </summary>
        internal string Win10Local { get; private set; }

        /// <summary>
        /// The version number of the system running on the device.
        /// </summary>
        internal string AppPlatformVersion
        {
            get
            {
                return "10.0";
            }
        }

        /// <summary>
        /// The system firmware version number of the device on which the application is running.
        /// </summary>
        internal string DeviceFirmwareVersion { get; private set; }
        
        /// <summary>
        /// The device hardware version number of the device on which the application is running.
        /// </summary>
        internal string DeviceHardwareVersion { get; private set; }
        
        /// <summary>
        /// The total memory of the device on which the application is running.
        /// </summary>
        internal long DeviceTotalMemory { get; private set; }

        /// <summary>
        /// Static, so one value is shared by every DeviceInfo; it keeps 480 until InitialScreenInfo
        /// overwrites it, and likewise the height keeps 800.
        /// </summary>
        private static double _ViewWidth = 480.0d;
        /// <summary>
        /// App view width. Unemployed.
        /// </summary>
        internal double ViewWidth
        {
            get
            {
                return _ViewWidth;
            }
        }

        private static double _ViewHeight = 800.0d;
        /// <summary>
        /// App view height. Unemployed.
        /// </summary>
        internal double ViewHeight
        {
            get
            {
                return _ViewHeight;
            }
        }

        /// <summary>
        /// Stays -1 until InitialScreenInfo reads the display, so a negative ScaleFactor means the
        /// display was never read.
        /// </summary>
        private static double _ScaleFactor = -1d;
        /// <summary>
        /// The scale factor reported by the system.
        /// </summary>
        internal double ScaleFactor
        {
            get
            {
                return _ScaleFactor;
            }
        }

        private static string _DeviceSign = null;
        /// <summary>
        /// Device sign.
        /// </summary>
        internal string DeviceSign
        {
            get
            {
                // A null sign is replaced with an empty string on first read, so this getter never
                // returns null; DiscardSign puts it back to null.
                if (_DeviceSign == null)
                {
                    _DeviceSign = "";
                }
                return _DeviceSign;
            }
        }

        /// <summary>
        /// A unique advertising ID for the current user. The ID is exposed to apps to help developers monetize their applications. 
        /// </summary>
        internal string AdvertisingId { get; private set; }

        /// <summary>
        /// The language of the active system UI language.
        /// </summary>
        internal string UILanguage { get; private set; }

        /// <summary>
        /// The home geographic region of the user.
        /// </summary>
        internal string Region { get; private set; }

        /// <summary>
        /// Determines whether the application is running in a debugger.
        /// </summary>
        internal bool IsDebug { get; private set; }

        /// <summary>
        /// Holds Environment.TickCount, the milliseconds since system start, as captured during
        /// Initialize; unlike the other properties it can also be set from outside.
        /// </summary>
        public int TickCount { get; set; }

        #endregion

        #region Refresh DeviceInfo

        /// <summary>
        /// Constructs an instance of the DeviceInfo class.
        /// </summary>
        internal DeviceInfo()
        {
            Initialize();
        }

        /// <summary>
        /// To re create the device signature.
        /// </summary>
        internal static void DiscardSign()
        {
            // Clearing the field makes the next DeviceSign read or GetDeviceSignAsync call rebuild
            // the sign.
            _DeviceSign = null;
        }

        /// <summary>
        /// Initial the current device display information.
        /// </summary>
        internal static void InitialScreenInfo()
        {
            // GetForCurrentView reads the view of the calling thread, so this method has to run on
            // a thread that owns a view.
            DisplayInformation currentDisplayInformation = DisplayInformation.GetForCurrentView();
            // Raw pixels per view pixel, e.g. 2.0 when each view pixel covers two physical pixels.
            _ScaleFactor = currentDisplayInformation.RawPixelsPerViewPixel;

            // On mobile the window bounds are used and, in landscape, width and height are swapped
            // so the stored pair is always portrait-oriented; e.g. landscape bounds 800 wide by
            // 480 high give ViewWidth 480 and ViewHeight 800.
            if (Utility.IsMobile())
            {
                CoreWindow window = CoreApplication.MainView.CoreWindow;
                switch (currentDisplayInformation.CurrentOrientation)
                {
                    case DisplayOrientations.Landscape:
                    case DisplayOrientations.LandscapeFlipped:
                        _ViewWidth = window.Bounds.Height;
                        _ViewHeight = window.Bounds.Width;
                        break;
                    case DisplayOrientations.None:
                    case DisplayOrientations.Portrait:
                    case DisplayOrientations.PortraitFlipped:
                        _ViewWidth = window.Bounds.Width;
                        _ViewHeight = window.Bounds.Height;
                        break;
                    // Any other orientation value leaves the previously stored size unchanged.
                    default:
                        break;
                }
            }
            else
            {
                ApplicationView appView = ApplicationView.GetForCurrentView();
                // The visible area's own size, wherever the window stands on the screen.
                _ViewWidth = appView.VisibleBounds.Width;
                _ViewHeight = appView.VisibleBounds.Height;
            }
        }

        /// <summary>
        /// The attributes in the DeviceInfo object are initialized.
        /// This method are invoked in the constructor of the DeviceInfo class.
        /// </summary>
        private void Initialize()
        {
            // Both values share one try, so a failure reading either one sets both to empty;
            // OSName is then repaired by the check below, AppVersion stays empty.
            try
            {
                PackageVersion temp = Package.Current.Id.Version;
                AppVersion = temp.Major.ToString() + "." + temp.Minor.ToString() + "." + temp.Build.ToString() + "." + temp.Revision.ToString();
                OSName = AnalyticsInfo.VersionInfo.DeviceFamily;
            }
            catch
            {
                AppVersion = "";
                OSName = "";
            }

            // Covers both the catch path and a device family that comes back blank.
            if (string.IsNullOrWhiteSpace(OSName))
            {
                OSName = "Windows.Universal";
            }

            InitializeDeviceVersion();

            // A failed advertising ID read leaves an empty string rather than null.
            try
            {
                AdvertisingId = Windows.System.UserProfile.AdvertisingManager.AdvertisingId;
            }
            catch
            {
                AdvertisingId = "";
            }

            // Captured here, so TickCount records when the singleton was built, not when it is
            // read.
            TickCount = Environment.TickCount;
            // InitDeviceId and InitializeAppUrl catch their own failures; InitializeDeviceInfo and
            // InitializeUILanguageAndRegion do not, so an exception there propagates out of the
            // constructor and out of the Info getter.
            InitializeDeviceInfo();
            InitDeviceId();
            InitializeAppUrl();
            InitializeUILanguageAndRegion();
        }

        /// <summary>
        /// The version number of the system running on the device.
        /// </summary>
        private void InitializeDeviceVersion()
        {
            try
            {
                // NOTE: ulong versionNumber definition as {majorv.minorv.buildv.[w][ww][ccccc] }
                ulong versionNumber = ulong.Parse(AnalyticsInfo.VersionInfo.DeviceFamilyVersion);
                // DeviceFamilyVersion is the decimal text of one 64-bit number holding four 16-bit
                // fields, highest first; each mask and shift isolates one field.
                ulong versionW = (versionNumber & 0xFFFF000000000000L) >> 48;
                ulong versionWW = (versionNumber & 0x0000FFFF00000000L) >> 32;
                ulong versionCCCCC = (versionNumber & 0x00000000FFFF0000L) >> 16;
                ulong versionBUILD = versionNumber & 0x000000000000FFFFL;
                // E.g. fields 10, 0, 10240 and 0 packed from high to low come out as
                // "10.0.10240.0".
                OSVersion = string.Format("{0}.{1}.{2}.{3}", versionW, versionWW, versionCCCCC, versionBUILD);
            }
            catch
            {
                // A missing or non-numeric version string falls back to this fixed value.
                OSVersion = "10.0.10240.0";
            }
        }

        /// <summary>
        /// Gets information about the current device.
        /// </summary>
        private void InitializeDeviceInfo()
        {
            // All four hardware properties come from this one EasClientDeviceInformation read.
            EasClientDeviceInformation deviceInfo = new EasClientDeviceInformation();
         
            DeviceManufacturer = deviceInfo.SystemManufacturer;
            DeviceName = deviceInfo.SystemProductName;
            DeviceFirmwareVersion = deviceInfo.SystemFirmwareVersion;
            DeviceHardwareVersion = deviceInfo.SystemHardwareVersion;
            
            // IsDebug is true when a debugger is attached, or otherwise when the product name
            // contains "Virtual" or the SKU contains the checked text, so a matching product name
            // alone also counts as debug.
            IsDebug = System.Diagnostics.Debugger.IsAttached;
            if (!IsDebug)
            {
                if (deviceInfo.SystemProductName.Contains("Virtual"))
                {
                    IsDebug = true;
                }
                if (deviceInfo.SystemSku.Contains("Microsoft Virtual"))
                {
                    IsDebug = true;
                }
            }
        }

        /// <summary>
        /// Gets the unique ID of the device.
        /// </summary>
        private void InitDeviceId()
        {
            try
            {
                // The type check and the surrounding try mean that a device without
                // HardwareIdentification, or a failing call, leaves DeviceId null and drops to the
                // fallback below.
                if (Windows.Foundation.Metadata.ApiInformation.IsTypePresent("Windows.System.Profile.HardwareIdentification"))
                {                    
                    // Called with a null nonce; the token Id is a binary buffer, so it is
                    // Base64-encoded to get a string that can serve as a dictionary key.
                    var result = HardwareIdentification.GetPackageSpecificToken(null);
                    var hardwareId = result.Id;
                    // !!!	
                    // http://social.msdn.microsoft.com/Forums/en-US/winappswithcsharp/thread/e45e4542-af6b-489a-bab3-276e8b9ed2b5/
                    // need to be converted to a string if used as a key in a collection, 
                    DeviceId = CryptographicBuffer.EncodeToBase64String(hardwareId);
                    Log.Debug(DeviceId);
                }
            }
            catch { }

            // Fallback: the EAS client Guid is turned into text, ASCII-encoded and then
            // Base64-encoded; if this also fails, DeviceId stays null.
            if (string.IsNullOrEmpty(DeviceId))
            {
                try
                {
                    // WindowsStore 8.1 or WP 8.0 or WP 8.1
                    // for Windows Phone Sim in WindowsStore 8.1
                    EasClientDeviceInformation deviceInfo = new EasClientDeviceInformation();
                    DeviceId = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(deviceInfo.Id.ToString()));
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Gets the local of the application running on the device.
        /// </summary>
        private void InitializeAppUrl()
        {
            try
            {
                // Takes the package folder name between "Packages\" and "\LocalState" in the local
                // folder path, e.g. ...\Packages\Pkg_x\LocalState gives AppUrl "Pkg_x".
                var localUrl = ApplicationData.Current.LocalFolder.Path;
                string startTag = @"Packages\";
                string endTag = @"\LocalState";
                var startIndex = localUrl.IndexOf(startTag);
                var endIndex = localUrl.IndexOf(endTag);
                // If the end tag is missing, the computed length is negative and Substring throws;
                // the catch then leaves AppUrl and Win10Local null.
                string appUrl = localUrl.Substring(startIndex + startTag.Length, endIndex - startIndex - startTag.Length);
                AppUrl = appUrl;

                // Turns the path into a format template, e.g. ...\Packages\{0}\LocalState, by
                // replacing every occurrence of the package name with the placeholder.
                Win10Local = localUrl.Replace(AppUrl, "{0}");
            }
            catch { }
        }

        /// <summary>
        /// Gets the language of the active system UI language and Home geographic region of the user.
        /// </summary>
        private void InitializeUILanguageAndRegion()
        {
            // Get Language and Region
            this.Region = GlobalizationPreferences.HomeGeographicRegion;

            // "en-US" is used only when the app language list is empty.
            string defaultLang = "en-US";
            var languageList = Windows.Globalization.ApplicationLanguages.Languages;
            if (languageList.Count > 0)
            {
                defaultLang = languageList[0];
                // A three-part tag loses its middle part, e.g. "zh-Hans-CN" becomes "zh-CN"; tags
                // with any other number of parts are kept whole.
                string[] sames = defaultLang.Split('-');
                if (sames.Length == 3)
                {
                    defaultLang = sames[0] + "-" + sames[2];
                }
            }
            this.UILanguage = defaultLang;
        }

        #endregion

        #region Offer information

        /// <summary>
        /// Gets the signature of the device is returned asynchronous.
        /// </summary>
        /// <returns>The device signature.</returns>
        internal static Task<string> GetDeviceSignAsync()
        {            
            // Runs on a thread-pool thread and builds the sign only when it is null, e.g. after
            // DiscardSign; InitializeDeviceSign stores an empty string, so the task completes with
            // "".
            return Task.Run(()=> {
                if (_DeviceSign == null)
                {
                    InitializeDeviceSign();
                }
                return _DeviceSign;
            });            
        }


        /// <summary>
        /// The device signature.
        /// </summary>
        private static void InitializeDeviceSign()
        {
            _DeviceSign = "";
        }
        
        /// <summary>
        /// Gets the device label is returned asynchronous.
        /// </summary>
        /// <returns>The device label.</returns>
        internal static Task<string> GetDeviceTagAsync()
        {
            // Same lazy pattern as GetDeviceSignAsync, but nothing resets the tag, so once set it
            // keeps its value for the rest of the process.
            return Task.Run<string>(() =>
            {
                if (_DeviceTag == null)
                {
                    InitializeDeviceTag();
                }
                return _DeviceTag;
            });
        }
        /// <summary>
        /// Null until the first GetDeviceTagAsync call fills it.
        /// </summary>
        private static string _DeviceTag = null;

        /// <summary>
        /// Initializes the device tag.
        /// </summary>
        private static void InitializeDeviceTag()
        {            
            _DeviceTag = "";            
        }

        #endregion
    }
}
