/*
 * Fields from a verified, decrypted refund notification: trade and refund numbers on both sides,
 * refund status, receiving account, optional success time and the SDK's refund amount type.
 */
using SKIT.FlurlHttpClient.Wechat.TenpayV3.Events;

namespace QuaviNia.XTime.Site.Pay.WechatPay.Dto
{
    /// <summary>
    /// 退款回调解密结果
    /// </summary>
    public class WechatPayNotifyRefundValidDecryptResponseDto
    {
        public string OutTradeNumber { get; set; }

        public string TransactionId { get; set; }

        public string OutRefundNumber { get; set; }

        public string RefundId { get; set; }

        public string RefundStatus { get; set; }

        public string UserReceivedAccount { get; set; }

        public DateTimeOffset? SuccessTime { get; set; }

        public RefundResource.Types.Amount Amount { get; set; }
    }
}
