// Stand-in for SKIT.FlurlHttpClient.Wechat.TenpayV3.Models: the requests and responses this project uses, with the members it uses.
namespace SKIT.FlurlHttpClient.Wechat.TenpayV3.Models;

public class CreatePayTransactionJsapiRequest
{
    public string AppId { get; set; }
    public string Description { get; set; }
    public string OutTradeNumber { get; set; }
    public string NotifyUrl { get; set; }
    public Types.Amount Amount { get; set; }
    public Types.Payer Payer { get; set; }

    public static class Types
    {
        public class Amount : Events.TransactionResource.Types.Amount { }

        public class Payer : Events.TransactionResource.Types.Payer { }
    }
}

public class CreatePayTransactionJsapiResponse : WechatTenpayResponse
{
    public string PrepayId { get; set; }
}

public class GetPayTransactionByIdRequest
{
    public string TransactionId { get; set; }
}

public class GetPayTransactionByIdResponse : GetPayTransactionByOutTradeNumberResponse
{
}

public class GetPayTransactionByOutTradeNumberRequest
{
    public string OutTradeNumber { get; set; }
}

public class GetPayTransactionByOutTradeNumberResponse : WechatTenpayResponse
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
    public Types.Payer Payer { get; set; }
    public Types.Amount Amount { get; set; }
    public Types.Scene Scene { get; set; }
    public Types.Promotion[] PromotionList { get; set; }

    public static class Types
    {
        public class Payer : Events.TransactionResource.Types.Payer { }

        public class Amount : Events.TransactionResource.Types.Amount { }

        public class Scene
        {
            public string DeviceId { get; set; }
        }

        public class Promotion
        {
            public string PromotionId { get; set; }
            public int Amount { get; set; }
        }
    }
}

public class ClosePayTransactionRequest
{
    public string OutTradeNumber { get; set; }
}

public class ClosePayTransactionResponse : WechatTenpayResponse
{
}

public class CreateRefundDomesticRefundRequest
{
    public string TransactionId { get; set; }
    public string OutRefundNumber { get; set; }
    public string Reason { get; set; }
    public string NotifyUrl { get; set; }
    public Types.Amount Amount { get; set; }

    public static class Types
    {
        public class Amount : Events.RefundResource.Types.Amount { }
    }
}

public class CreateRefundDomesticRefundResponse : WechatTenpayResponse
{
}

public class GetRefundDomesticRefundByOutRefundNumberRequest
{
    public string OutRefundNumber { get; set; }
}

public class GetRefundDomesticRefundByOutRefundNumberResponse : WechatTenpayResponse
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
    public Types.Amount Amount { get; set; }
    public Types.Promotion[] PromotionList { get; set; }

    public static class Types
    {
        public class Amount : Events.RefundResource.Types.Amount { }

        public class Promotion : GetPayTransactionByOutTradeNumberResponse.Types.Promotion { }
    }
}

public class QueryCertificatesRequest
{
}

public class QueryCertificatesResponse : WechatTenpayResponse
{
    public Types.Certificate[] CertificateList { get; set; }

    public static class Types
    {
        public class Certificate
        {
            public string SerialNumber { get; set; }
            public DateTimeOffset ExpireTime { get; set; }
            public EncryptCertificate EncryptCertificate { get; set; }
        }

        public class EncryptCertificate
        {
            public string Nonce { get; set; }
            public string AssociatedData { get; set; }
            public string CipherText { get; set; }
        }
    }
}

public class GetBillTradeBillRequest
{
    public string BillDateString { get; set; }
    public string BillType { get; set; }
}

public class GetBillTradeBillResponse : WechatTenpayResponse
{
    public string DownloadUrl { get; set; }
}

public class GetBillFundflowBillRequest
{
    public string BillDateString { get; set; }
    public string AccountType { get; set; }
}

public class GetBillFundflowBillResponse : WechatTenpayResponse
{
    public string DownloadUrl { get; set; }
}

public class DownloadBillFileRequest
{
    public string DownloadUrl { get; set; }
}

public class DownloadBillFileResponse : WechatTenpayResponse
{
}

public class CreateTransferBatchRequest
{
    public string WechatpayCertificateSerialNumber { get; set; }
}

public class CreateTransferBatchResponse : WechatTenpayResponse
{
}

public class GetTransferBatchByBatchIdRequest
{
}

public class GetTransferBatchByBatchIdResponse : WechatTenpayResponse
{
}
