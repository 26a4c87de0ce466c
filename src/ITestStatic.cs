/*
 * Declares the single static member of Test, a parameterless Debug call with no result, which Test
 * exposes as its static method.
 */
#pragma warning disable 0108 // new keyword hiding
namespace SeldaLor
{
    [global::Windows.Foundation.Metadata.Guid(4086728882u, 24094, 21135, 75, 253, 77, 186, 64, 62, 99, 22)]
    [global::Windows.Foundation.Metadata.Version(17301504u)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(global::SeldaLor.Test))]
    internal interface ITestStatic 
    {
        void Debug();
    }
}
#pragma warning restore 0108 // new keyword hiding
