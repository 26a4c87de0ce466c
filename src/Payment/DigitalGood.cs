/*
 * Constructs digital goods. The two-argument constructor requires a name with some non-white-space
 * text but accepts any tag, including null.
 */
using System;

namespace SeldaLor.Payment
{
    /// <summary>
    /// 表示数字商品。
    /// </summary>
    internal sealed partial class DigitalGood : IDigitalGoodsClass
    {
        #region Constructors

        internal DigitalGood() { }

        internal DigitalGood(String name, String tag)
        {
            if (name == null) throw new ArgumentNullException("name");
            if (String.IsNullOrWhiteSpace(name)) throw new ArgumentException("name must not be empty, or consists only of white-space characters.");

            this.Name = name;
            this.Tag = tag;
        }


        internal String Name { get; set; }

        internal String Tag { get; set; }

        internal String ProductId { get; set; }

        internal String TransactionId { get; set; }
        #endregion
    }
}
