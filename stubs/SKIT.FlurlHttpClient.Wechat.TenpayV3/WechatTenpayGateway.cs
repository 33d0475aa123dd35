// Stand-in for the WeChat Pay v3 service itself, answered in-process: orders stay unpaid, so there are no transactions, refunds, bills or transfers.
using System.Collections.Concurrent;
using System.Security.Cryptography.X509Certificates;
using SKIT.FlurlHttpClient.Wechat.TenpayV3.Models;
using SKIT.FlurlHttpClient.Wechat.TenpayV3.Utilities;

namespace SKIT.FlurlHttpClient.Wechat.TenpayV3;

public static class WechatTenpayGateway
{
    private static readonly ConcurrentDictionary<string, GetPayTransactionByOutTradeNumberResponse> Orders = new();
    private static readonly ConcurrentDictionary<string, List<X509Certificate2>> PlatformCertificates = new();

    /// <summary>
    /// Adds a platform certificate to a merchant's list; whoever holds its key signs that merchant's notifications.
    /// </summary>
    public static void AddPlatformCertificate(string merchantId, X509Certificate2 certificate) =>
        PlatformCertificates.GetOrAdd(merchantId, _ => new()).Add(certificate);

    private static T Refuse<T>(int status, string code, string message) where T : WechatTenpayResponse, new() =>
        new() { RawStatus = status, ErrorCode = code, ErrorMessage = message };

    internal static CreatePayTransactionJsapiResponse CreateOrder(string merchantId, CreatePayTransactionJsapiRequest request)
    {
        var order = new GetPayTransactionByOutTradeNumberResponse
        {
            RawStatus = 200,
            MerchantId = merchantId,
            AppId = request.AppId,
            OutTradeNumber = request.OutTradeNumber,
            TradeType = "JSAPI",
            TradeState = "NOTPAY",
            TradeStateDescription = "订单未支付",
            Amount = new() { Total = request.Amount.Total, Currency = request.Amount.Currency },
            Payer = new() { OpenId = request.Payer.OpenId },
        };
        // Unlike WeChat Pay, which checks the request's fields and signature, this stub keeps only
        // the app, amount and payer, accepts any out trade number new to the merchant, and returns
        // a random prepay id.
        return Orders.TryAdd(merchantId + "/" + request.OutTradeNumber, order)
            ? new() { RawStatus = 200, PrepayId = "wx" + Guid.NewGuid().ToString("N") }
            : Refuse<CreatePayTransactionJsapiResponse>(403, "OUT_TRADE_NO_USED", "商户订单号重复");
    }

    internal static GetPayTransactionByOutTradeNumberResponse GetOrder(string merchantId, string outTradeNumber) =>
        Orders.TryGetValue(merchantId + "/" + outTradeNumber, out var order) ? order : Refuse<GetPayTransactionByOutTradeNumberResponse>(404, "ORDER_NOT_EXIST", "订单不存在");

    internal static ClosePayTransactionResponse CloseOrder(string merchantId, string outTradeNumber)
    {
        var order = GetOrder(merchantId, outTradeNumber);
        if (!order.IsSuccessful())
        {
            return Refuse<ClosePayTransactionResponse>(order.RawStatus, order.ErrorCode, order.ErrorMessage);
        }
        order.TradeState = "CLOSED";
        order.TradeStateDescription = "订单已关闭";
        return new() { RawStatus = 204 };
    }

    // A transaction id is given on payment, and nothing is ever paid.
    internal static GetPayTransactionByIdResponse GetOrderById() => Refuse<GetPayTransactionByIdResponse>(404, "ORDER_NOT_EXIST", "订单不存在");

    /// <summary>
    /// Refunds always fail here, whereas WeChat Pay refunds a paid order.
    /// </summary>
    internal static CreateRefundDomesticRefundResponse Refund() => Refuse<CreateRefundDomesticRefundResponse>(400, "INVALID_REQUEST", "订单未支付，不能退款");

    internal static GetRefundDomesticRefundByOutRefundNumberResponse GetRefund() => Refuse<GetRefundDomesticRefundByOutRefundNumberResponse>(404, "RESOURCE_NOT_EXISTS", "退款单不存在");

    /// <summary>
    /// Bill and transfer requests always fail here, whereas WeChat Pay returns a bill's download
    /// address when the bill exists and runs transfers for merchants who have them enabled.
    /// </summary>
    internal static T NoBill<T>() where T : WechatTenpayResponse, new() => Refuse<T>(400, "NO_STATEMENT_EXIST", "账单不存在");

    internal static T NoTransfer<T>() where T : WechatTenpayResponse, new() => Refuse<T>(403, "NO_AUTH", "商户号未开通商家转账到零钱");

    /// <summary>
    /// The merchant's platform certificates, each PEM encrypted with the merchant v3 key.
    /// </summary>
    internal static QueryCertificatesResponse QueryCertificates(string merchantId, string merchantV3Secret) => new()
    {
        RawStatus = 200,
        CertificateList = PlatformCertificates.GetValueOrDefault(merchantId, []).Select(certificate =>
        {
            var nonce = Guid.NewGuid().ToString("N")[..12];
            return new QueryCertificatesResponse.Types.Certificate
            {
                SerialNumber = certificate.SerialNumber,
                ExpireTime = certificate.NotAfter,
                EncryptCertificate = new()
                {
                    Nonce = nonce,
                    AssociatedData = "certificate",
                    CipherText = AESUtility.Encrypt(merchantV3Secret, nonce, "certificate", certificate.ExportCertificatePem()),
                },
            };
        }).ToArray(),
    };
}
