/*
 * Fields from a verified, decrypted payment notification: app id, trade numbers, trade type, state
 * and description, bank type, attachment, success time, and amount and payer as SDK resource
 * types. GetWechatPayTransactionResponseDto extends it.
 */
using SKIT.FlurlHttpClient.Wechat.TenpayV3.Events;

namespace QuaviNia.XTime.Site.Pay.WechatPay.Dto
{
    /// <summary>
    /// 支付成功回调解密结果
    /// </summary>
    public class WechatPayNotifyTransactionValidDecryptResponseDto
    {
        public string AppId { get; set; }

        public string OutTradeNumber { get; set; }

        public string TransactionId { get; set; }

        public string TradeType { get; set; }

        public string TradeState { get; set; }

        public string TradeStateDescription { get; set; }

        public string BankType { get; set; }

        public string Attachment { get; set; }

        public TransactionResource.Types.Amount Amount { get; set; }

        public TransactionResource.Types.Payer Payer { get; set; }

        public DateTimeOffset? SuccessTime { get; set; }
    }
}
