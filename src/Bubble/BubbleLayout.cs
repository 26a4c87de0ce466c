/*
 * Gives the bubble layout a fixed maximum size of 1024 by 768.
 */
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using SeldaLor.Bubble;
using Windows.Foundation.Metadata;
using Windows.Storage;

namespace SeldaLor.Bubble
{
    public sealed partial class BubbleLayout
    {
        public BubbleLayout()
        {
            MaxWidth = 1024; MaxHeight = 768;
        }

        public double MaxWidth { get; set; }

        public double MaxHeight { get; set; }

        public string Url { get; set; }
    }
}
