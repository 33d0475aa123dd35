using SKIT.FlurlHttpClient.Wechat.TenpayV3.Models;

namespace QuaviNia.XTime.Site.Pay.WechatPay.Dto
{
    /// <summary>
    /// 微信支付订单
    /// </summary>
    public class GetWechatPayTransactionResponseDto
    {
        public string MerchantId { get; set; }

        public string AppId { get; set; }

        public string OutTradeNumber { get; set; }

        public string TransactionId { get; set; }

        public string TradeType { get; set; }

        public string TradeState { get; set; }

        public string TradeStateDescription { get; set; }

        public string BankType { get; set; }

        public string Attachment { get; set; }

        public DateTimeOffset? SuccessTime { get; set; }

        public GetPayTransactionByOutTradeNumberResponse.Types.Payer Payer { get; set; }

        public GetPayTransactionByOutTradeNumberResponse.Types.Amount Amount { get; set; }

        public GetPayTransactionByOutTradeNumberResponse.Types.Scene Scene { get; set; }

        public GetPayTransactionByOutTradeNumberResponse.Types.Promotion[] PromotionList { get; set; }
    }
}
