/*
 * The package version of the app, in its four parts, as setup reads it from the package.
 */
using Windows.ApplicationModel;

namespace SeldaLor
{
    public sealed class AppVersion
    {
        internal AppVersion(PackageVersion version)
        {
            this.Major = version.Major;
            this.Minor = version.Minor;
            this.Build = version.Build;
            this.Revision = version.Revision;
        }

        public ushort Major { get; private set; }

        public ushort Minor { get; private set; }

        public ushort Build { get; private set; }

        public ushort Revision { get; private set; }

        public override string ToString()
        {
            return string.Format("{0}.{1}.{2}.{3}", this.Major, this.Minor, this.Build, this.Revision);
        }
    }
}
