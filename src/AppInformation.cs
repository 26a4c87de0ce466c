/*
 * Holds the app identity values that ApplicationManager fills during setup and renders them as
 * text through reflection; the constructor is internal, so only this assembly creates instances.
 * It also declares DisplayLocation with the two values InApp and InSystem.
 */
using Windows.ApplicationModel;
using System;

namespace SeldaLor {
    internal enum DisplayLocation { InApp, InSystem }

    /// <summary>
    /// ApplicationInformation Class
    /// </summary>
    public sealed partial class AppInformation {
        internal AppInformation() { }

        /// <summary>
        /// App Id 
        /// Example: SampleApp1.SampleApp1_0000000000000!App
        /// Determined from the package name and its publisher ID. The app ID is 
        /// equal to the package name combined with the package publisher ID. 
        /// Listing the app ID as the source might make it more obvious that it is the 
        /// combination of these two items.
        /// </summary>
        public string ID { get; internal set; }

        /// <summary>
        /// Package version string 
        /// Example: 1.0.0.0
        /// From the package's manifest file, without modification.
        /// </summary>
        public string PackageVersion { get; internal set; }

        /// <summary>
        /// Package version. 
        /// </summary>
        public ulong PackageVersionCode { get; internal set; }

        /// <summary>
        /// Package version. 
        /// </summary>
        public AppVersion Version { get; internal set; }

        /// <summary>
        /// Static name of the package from the package's app manifest. 
        /// Example: SampleApp1, AppxPackage.Name
        /// This value is not localized.
        /// </summary>
        public string PackageName { get; internal set; }

        public override string ToString() {
            string text = "";
            // The check is on ApplicationManager.Info, not on this instance, so the text stays
            // empty until setup has produced Info, even if this object already has values.
            if (ApplicationManager.Info == null)
                return "";

            foreach (var property in this.GetType().GetProperties())
                text += string.Format("Name: {0}, Value: {1} \n", property.Name, property.GetValue(this));

            return text;
        }
    }
}
