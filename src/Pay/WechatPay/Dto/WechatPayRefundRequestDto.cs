/*
 * Refund request: app record id, WeChat transaction id, merchant refund number, order and refund
 * amounts as integers, reason and notification URL.
 */
namespace QuaviNia.XTime.Site.Pay.WechatPay.Dto
{
    /// <summary>
    /// 申请退款
    /// </summary>
    public class WechatPayRefundRequestDto
    {
        public Guid AppId { get; set; }

        public string TransactionId { get; set; }

        public string OutRefundNumber { get; set; }

        public int OrderAmount { get; set; }

        public int RefundAmount { get; set; }

        public string Reason { get; set; }

        public string NotifyUrl { get; set; }
    }
}
