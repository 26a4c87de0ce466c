/*
 * Holds a product's price, its payment methods and an other-payment URL and count, beside the
 * error passed to the AsyncResult base. The error-only constructor sets an empty list and empty
 * price, and the full constructor throws ArgumentNullException for a null list or price, so
 * PayMethods and Price start non-null either way.
 */
using System;
using System.Collections.Generic;

namespace SeldaLor.Payment.UI
{
    /// <summary>
    /// 商品数据值对象
    /// </summary>
    class OneGoodMode : AsyncResult
    {
        public OneGoodMode(AsyncError2 error): base(error)
        {
            this.PayMethods = new List<PayMethodMode>();
            this.Price = "";
        }

        internal OneGoodMode(List<PayMethodMode> paymethods, string price, string otherPaymentUrl, int otherPaymentNum, AsyncError2 error): base(error)
        {
            if (paymethods == null)
            {
                throw new ArgumentNullException("paymethods");
            }
            if (price == null)
            {
                throw new ArgumentNullException("price");
            }
            this.PayMethods = paymethods;
            this.Price = price;
            this.OtherPaymentNum = otherPaymentNum;
            this.OtherPaymentUrl = otherPaymentUrl;
        }


        internal List<PayMethodMode> PayMethods { get; set; }

        internal string Price { get; set; }

        internal string OtherPaymentUrl { get; set; }

        internal int OtherPaymentNum { get; set; }

        public override string ToString()
        {
            string text = "OneGoodMode[Price=" + this.Price + ",OtherPaymentUrl=" + this.OtherPaymentUrl + ",OtherPaymentNum=" + this.OtherPaymentNum + ", PayMethods={";
            // Every entry, the last included, ends with a CR LF pair before "}]" is appended, so
            // an empty list gives "{}]".
            for(int i = 0; i < this.PayMethods.Count; i ++)
            {
                text += this.PayMethods[i].ToString() + "\r\n";
            }
            text += "}]";
            return text;
        }
    }

}
