// Stand-in for SKIT.FlurlHttpClient.Wechat.TenpayV3.Events: a notification and its decrypted resources, under WeChat Pay's JSON names.
using Newtonsoft.Json;

namespace SKIT.FlurlHttpClient.Wechat.TenpayV3.Events;

public class WechatTenpayEvent
{
    [JsonProperty("event_type")]
    public string EventType { get; set; }
    public Types.Resource Resource { get; set; }

    public static class Types
    {
        public class Resource
        {
            public string Nonce { get; set; }
            [JsonProperty("associated_data")]
            public string AssociatedData { get; set; }
            public string CipherText { get; set; }
        }
    }
}

public class TransactionResource
{
    public string AppId { get; set; }
    [JsonProperty("out_trade_no")]
    public string OutTradeNumber { get; set; }
    [JsonProperty("transaction_id")]
    public string TransactionId { get; set; }
    [JsonProperty("trade_type")]
    public string TradeType { get; set; }
    [JsonProperty("trade_state")]
    public string TradeState { get; set; }
    [JsonProperty("trade_state_desc")]
    public string TradeStateDescription { get; set; }
    [JsonProperty("bank_type")]
    public string BankType { get; set; }
    [JsonProperty("attach")]
    public string Attachment { get; set; }
    [JsonProperty("success_time")]
    public DateTimeOffset? SuccessTime { get; set; }
    public Types.Amount Amount { get; set; }
    public Types.Payer Payer { get; set; }

    public static class Types
    {
        public class Amount
        {
            public int Total { get; set; }
            public string Currency { get; set; }
        }

        public class Payer
        {
            public string OpenId { get; set; }
        }
    }
}

public class RefundResource
{
    [JsonProperty("out_trade_no")]
    public string OutTradeNumber { get; set; }
    [JsonProperty("transaction_id")]
    public string TransactionId { get; set; }
    [JsonProperty("out_refund_no")]
    public string OutRefundNumber { get; set; }
    [JsonProperty("refund_id")]
    public string RefundId { get; set; }
    [JsonProperty("refund_status")]
    public string RefundStatus { get; set; }
    [JsonProperty("user_received_account")]
    public string UserReceivedAccount { get; set; }
    [JsonProperty("success_time")]
    public DateTimeOffset? SuccessTime { get; set; }
    public Types.Amount Amount { get; set; }

    public static class Types
    {
        public class Amount
        {
            public int Total { get; set; }
            public int Refund { get; set; }
        }
    }
}
