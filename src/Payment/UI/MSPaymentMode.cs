/*
 * Data object for a Microsoft Store payment: result and error message, product and order key,
 * amount, currency, description, notify and return URLs, secret key and transaction id. The
 * constructor sets none of them, so each stays null until assigned.
 */
namespace SeldaLor.Payment.UI
{
    /// <summary>
    /// Microsoft Store 支付数据对象
    /// </summary>
    class MSPaymentMode: AsyncResult
    {
        public MSPaymentMode(AsyncError2 error) : base(error)
        {

        }

        // 后台返回请求结果
        public string Result { get; set; }
        public string ErrorMsg { get; set; }

        public string ProductId { get; set; }
        public string OrderKey { get; set; }

        public string Amount { get; set; }
        public string CurrencyCode { get; set; }
        public string Description { get; set; }
        public string NotifyUrl { get; set; }
        public string ReturnUrl { get; set; }
        public string SecretKey { get; set; }

        public string TransactionId { get; set; }

        /// <summary>
        /// Joins the fields as Name=value pairs separated by commas, so a null field prints as
        /// nothing after its equals sign.
        /// </summary>
        public override string ToString()
        {
            return "MSPaymentMode:Result=" + this.Result + ",ErrorMsg=" + this.ErrorMsg
                + ",ProductId=" + this.ProductId + ",OrderKey=" + this.OrderKey
                + ",Amount=" + this.Amount + ",CurrencyCode=" + this.CurrencyCode
                + ",Description=" + this.Description + ",NotifyUrl=" + this.NotifyUrl
                + ",ReturnUrl=" + this.ReturnUrl
                + ",SecretKey=" + this.SecretKey
                + ",TransactionId=" + this.TransactionId;
        }
    }
}
