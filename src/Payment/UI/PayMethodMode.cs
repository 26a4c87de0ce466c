/*
 * Plain value object for one payment method, holding icon, type, country and code as strings, with
 * ToString joining all four into one bracketed string.
 */
namespace SeldaLor.Payment.UI
{
    /// <summary>
    /// 支付方式数据值对象
    /// </summary>
    class PayMethodMode
    {
        public string Icon { get; set; }

        public string PaymentType { get; set; }

        public string PaymentCountry { get; set; }

        public string PaymentCode { get; set; }

        public override string ToString()
        {
            return "PayMethodMode[Icon=" + Icon + ",PaymentType=" + PaymentType + ",PaymentCountry=" + PaymentCountry + ",PaymentCode=" + PaymentCode + "]";
        }
    }

}
