/*
 * Refund lookup result. It holds the WeChat and merchant refund and trade numbers, channel,
 * receiving account, status and funds account as strings, plus creation and optional success
 * times. Amount and promotion details keep the SKIT TenpayV3 SDK's nested response types.
 */
using SKIT.FlurlHttpClient.Wechat.TenpayV3.Models;

namespace QuaviNia.XTime.Site.Pay.WechatPay.Dto
{
    /// <summary>
    /// 微信支付退款单
    /// </summary>
    public class GetWechatPayRefundResponseDto
    {
        public string RefundId { get; set; }

        public string OutRefundNumber { get; set; }

        public string TransactionId { get; set; }

        public string OutTradeNumber { get; set; }

        public string Channel { get; set; }

        public string UserReceivedAccount { get; set; }

        public string Status { get; set; }

        public string FundsAccount { get; set; }

        public DateTimeOffset CreateTime { get; set; }

        public DateTimeOffset? SuccessTime { get; set; }

        public GetRefundDomesticRefundByOutRefundNumberResponse.Types.Amount Amount { get; set; }

        public GetRefundDomesticRefundByOutRefundNumberResponse.Types.Promotion[] PromotionList { get; set; }
    }
}
