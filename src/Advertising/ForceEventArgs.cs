/*
 * Event data that carries a single settable Force flag.
 */
using System;

namespace SeldaLor.Advertising
{
    internal class ForceEventArgs : EventArgs
    {
        public bool Force { get; set; }
    }
}
