/*
 * Holds an application key in a settable property that debugger variable windows never display.
 */
using System.Diagnostics;

namespace SeldaLor
{
    internal sealed class AppInformation2 : IAppInformationClass
    {
        internal AppInformation2()
        {
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string Key { get; set; }

        internal int PlayerLevel { get; set; }

        internal string Name { get; set; }

        internal string Version { get; set; }

        internal string Id { get; set; }
    }
}
