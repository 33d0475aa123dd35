/*
 * Drives the WeChat Pay application service against WechatTenpayGateway with merchant settings
 * made inside the test. Each test stores an application client whose config holds a freshly made
 * self-signed merchant certificate in PKCS#12 form, the merchant id and the v3 key. It then calls
 * the service in its own DI scope with that application's id. Notifications are built the way the
 * gateway sends them, encrypted with the v3 key and signed by a platform certificate registered
 * under the merchant id. The tests cover pay signatures, order and refund answers, notification
 * checks, bill routes and transfers.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuaviNia.XTime.Enum;
using QuaviNia.XTime.Site.Pay.WechatPay;
using QuaviNia.XTime.Site.Pay.WechatPay.Dto;
using SKIT.FlurlHttpClient.Wechat.TenpayV3;
using SKIT.FlurlHttpClient.Wechat.TenpayV3.Models;
using SKIT.FlurlHttpClient.Wechat.TenpayV3.Utilities;
using Volo.Abp;

namespace QuaviNia.XTime.Site.Tests;

public class WechatPayTests : SiteTestBase
{
    /// <summary>
    /// The same key goes into the client config and encrypts notification resources, so the service
    /// can decrypt what Notification builds.
    /// </summary>
    private const string V3Key = "0123456789abcdef0123456789abcdef";
    /// <summary>
    /// A fresh merchant id for each test instance. It serves both as the PKCS#12 export password
    /// and as the key under which platform certificates are added, so tests never share
    /// certificates.
    /// </summary>
    private readonly string _merchantId = "19" + Random.Shared.NextInt64(10000000, 99999999);
    /// <summary>
    /// Set by every MakeClientAsync call and replaced by the next one, so the signature check
    /// always uses the most recent merchant certificate.
    /// </summary>
    private X509Certificate2 _merchantCertificate;

    /// <summary>
    /// Self-signed RSA 2048 certificate, valid from a day ago for a year, so it is already valid
    /// when used.
    /// </summary>
    private static X509Certificate2 MakeCertificate(string name) =>
        new CertificateRequest($"CN={name}", RSA.Create(2048), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
            .CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));

    /// <summary>The admin stores an application and its client whose Config holds a merchant certificate made here.</summary>
    private async Task<Guid> MakeClientAsync(string code, string password = null, bool withConfig = true)
    {
        // Each call inserts a new application with a random site id, plus a client with the given
        // code. Calling again with the same code gives a client with the same platform app id but
        // a new certificate, which is how tests renew it.
        await SignInAdminAsync();
        var application = await CallAsync("ApplicationsAdmin/Insert", new { input = new { siteId = Guid.NewGuid(), name = "商城", code, sort = 1 } });
        _merchantCertificate = MakeCertificate("merchant");
        // With withConfig false the client is stored without config, and orders then throw
        // BusinessException. A password other than the merchant id leaves the certificate
        // unopenable by the service.
        var config = withConfig ? new
        {
            platformAppId = "wx" + code,
            pkcsCert = Convert.ToBase64String(_merchantCertificate.Export(X509ContentType.Pkcs12, password ?? _merchantId)),
            platfromPayId = _merchantId,
            platfromPaySecret = V3Key,
        } : null;
        await CallAsync("ApplicationClientsAdmin/Insert", new { input = new { applicationId = application["id"], name = "小程序", code, config } });
        return (Guid)application["id"];
    }

    /// <summary>
    /// Resolves the service from a fresh scope on every call, so each call gets scoped dependencies
    /// of its own.
    /// </summary>
    private async Task<T> PayAsync<T>(Func<IWechatPayAppService, Task<T>> call)
    {
        using var scope = Factory.Services.CreateScope();
        return await call(scope.ServiceProvider.GetRequiredService<IWechatPayAppService>());
    }

    /// <summary>
    /// Every order is 100 CNY for the same open id; only the application and the out trade number
    /// change. Reusing a number for the same client is refused by the gateway.
    /// </summary>
    private Task<ResponseData<IDictionary<string, string>>> OrderAsync(Guid appId, string outTradeNumber) =>
        PayAsync(s => s.CreateOrderByJsapiAsync(new() { AppId = appId, OutTradeNumber = outTradeNumber, Description = "会员", Amount = 100, Currency = "CNY", OpenId = "o1", NotifyUrl = "https://shop/notify" }));

    /// <summary>A notification as WeChat Pay sends it: the resource encrypted with the v3 key, the body signed by a platform key.</summary>
    private static WechatPayNotifyValidDecryptRequestDto Notification(Guid appId, X509Certificate2 platform, string eventType, object resource, X509Certificate2 signer = null)
    {
        // The fixed nonce goes both into the encrypted resource and into the Wechatpay-Nonce
        // header. The signed message is the timestamp, nonce and body, each followed by a newline.
        const string nonce = "n0nce0123456";
        var body = JsonConvert.SerializeObject(new { event_type = eventType, resource = new { nonce, associated_data = "transaction", ciphertext = AESUtility.Encrypt(V3Key, nonce, "transaction", JsonConvert.SerializeObject(resource)) } });
        var timestamp = DateTimeOffset.Now.ToUnixTimeSeconds().ToString();
        // When signer is given, the serial still names platform but the signature comes from
        // another key, which builds a forged notification that fails to verify.
        var signature = (signer ?? platform).GetRSAPrivateKey().SignData(Encoding.UTF8.GetBytes($"{timestamp}\n{nonce}\n{body}\n"), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        return new()
        {
            AppId = appId,
            Content = body,
            Heads = new HeaderDictionary { ["Wechatpay-Timestamp"] = timestamp, ["Wechatpay-Nonce"] = nonce, ["Wechatpay-Signature"] = Convert.ToBase64String(signature), ["Wechatpay-Serial"] = platform.SerialNumber },
        };
    }

    /// <summary>
    /// Registers a new platform certificate for this merchant id. It is the certificate a
    /// notification's serial names and the one a transfer takes its serial from.
    /// </summary>
    private X509Certificate2 AddPlatformCertificate()
    {
        var platform = MakeCertificate("platform");
        WechatTenpayGateway.AddPlatformCertificate(_merchantId, platform);
        return platform;
    }

    /// <summary>
    /// The returned pay parameters must verify with the merchant certificate's public key over
    /// appId, timeStamp, nonceStr and package joined by newlines. A second order with T1 fails with
    /// the gateway's duplicate message. A client with no config throws BusinessException before any
    /// order is made.
    /// </summary>
    [Fact]
    public async Task Jsapi_order_returns_pay_parameters_signed_with_the_merchant_key()
    {
        bool SignedByMerchant(IDictionary<string, string> p) => _merchantCertificate.GetRSAPublicKey().VerifyData(Encoding.UTF8.GetBytes($"{p["appId"]}\n{p["timeStamp"]}\n{p["nonceStr"]}\n{p["package"]}\n"),
            Convert.FromBase64String(p["paySign"]), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        var appId = await MakeClientAsync("shop");
        var order = await OrderAsync(appId, "T1");

        Assert.Equal(ResponseStatus.SUCCESS, order.Status);
        var p = order.Data;
        Assert.Equal("wxshop", p["appId"]);
        Assert.StartsWith("prepay_id=wx", p["package"]);
        Assert.True(SignedByMerchant(p));

        var again = await OrderAsync(appId, "T1");
        Assert.Equal(ResponseStatus.FAIL, again.Status);
        Assert.Equal("商户订单号重复", again.Message);

        // A renewed certificate under the same app id signs from then on.
        Assert.True(SignedByMerchant((await OrderAsync(await MakeClientAsync("shop"), "T3")).Data));

        var bare = await MakeClientAsync("bare", withConfig: false);
        await Assert.ThrowsAsync<BusinessException>(() => OrderAsync(bare, "T2"));
    }

    /// <summary>
    /// A success notification verifies and decrypts into the order fields. One signed by another
    /// key fails with the signature message. A TRANSACTION.CLOSED event is refused with the event
    /// type appended to the message, so the transaction check accepts only success events.
    /// </summary>
    [Fact]
    public async Task Payment_notification_is_verified_with_a_fetched_platform_certificate_and_decrypted()
    {
        var appId = await MakeClientAsync("shop");
        var platform = AddPlatformCertificate();

        var paid = await PayAsync(s => s.TransactionValidAndDecryptMessageAsync(Notification(appId, platform, "TRANSACTION.SUCCESS",
            new { out_trade_no = "T1", transaction_id = "4200", trade_state = "SUCCESS", amount = new { total = 100 } })));
        Assert.Equal(ResponseStatus.SUCCESS, paid.Status);
        Assert.Equal("T1", paid.Data.OutTradeNumber);
        Assert.Equal("SUCCESS", paid.Data.TradeState);
        Assert.Equal(100, paid.Data.Amount.Total);

        var forged = await PayAsync(s => s.TransactionValidAndDecryptMessageAsync(Notification(appId, platform, "TRANSACTION.SUCCESS", new { }, MakeCertificate("other"))));
        Assert.Equal(ResponseStatus.FAIL, forged.Status);
        Assert.Equal("验签失败", forged.Message);

        var closed = await PayAsync(s => s.TransactionValidAndDecryptMessageAsync(Notification(appId, platform, "TRANSACTION.CLOSED", new { })));
        Assert.Equal(ResponseStatus.FAIL, closed.Status);
        Assert.Equal("回调类型错误TRANSACTION.CLOSED", closed.Message);
    }

    /// <summary>
    /// The refund of transaction 4200 fails because the gateway holds no paid transaction with that
    /// id. A REFUND.SUCCESS notification is then decrypted, and its refund of 60 out of 100 comes
    /// back intact.
    /// </summary>
    [Fact]
    public async Task Refund_of_an_unpaid_transaction_is_refused_and_a_refund_notification_is_decrypted()
    {
        var appId = await MakeClientAsync("shop");
        var refund = await PayAsync(s => s.RefundAsync(new() { AppId = appId, TransactionId = "4200", OutRefundNumber = "R1", OrderAmount = 100, RefundAmount = 100 }));
        Assert.Equal(ResponseStatus.FAIL, refund.Status);
        Assert.Equal("订单未支付，不能退款", refund.Message);

        var platform = AddPlatformCertificate();
        var refunded = await PayAsync(s => s.RefundValidAndDecryptMessageAsync(Notification(appId, platform, "REFUND.SUCCESS",
            new { out_refund_no = "R1", refund_status = "SUCCESS", amount = new { total = 100, refund = 60 } })));
        Assert.Equal(ResponseStatus.SUCCESS, refunded.Status);
        Assert.Equal("R1", refunded.Data.OutRefundNumber);
        Assert.Equal(60, refunded.Data.Amount.Refund);
    }

    /// <summary>
    /// After order T1, the query by out trade number shows NOTPAY and amount 100. Close answers
    /// with the string true, and the state then reads CLOSED. T9, transaction 4200 and refund R1
    /// were never created, so each answers FAIL with its not-found message.
    /// </summary>
    [Fact]
    public async Task Queries_find_the_unpaid_order_and_close_closes_it()
    {
        var appId = await MakeClientAsync("shop");
        await OrderAsync(appId, "T1");

        var found = await PayAsync(s => s.GetPayTransactionsByOutTradeNoAsync(appId, "T1"));
        Assert.Equal("NOTPAY", found.Data.TradeState);
        Assert.Equal(100, found.Data.Amount.Total);
        Assert.Equal("true", (await PayAsync(s => s.ClosePayTransactionsByOutTradeNoAsync(appId, "T1"))).Data);
        Assert.Equal("CLOSED", (await PayAsync(s => s.GetPayTransactionsByOutTradeNoAsync(appId, "T1"))).Data.TradeState);

        var unknown = await PayAsync(s => s.GetPayTransactionsByOutTradeNoAsync(appId, "T9"));
        Assert.Equal((ResponseStatus.FAIL, "订单不存在"), (unknown.Status, unknown.Message));
        var byId = await PayAsync(s => s.GetPayTransactionsByIdAsync(appId, "4200"));
        Assert.Equal((ResponseStatus.FAIL, "订单不存在"), (byId.Status, byId.Message));
        var refund = await PayAsync(s => s.GetRefundsByOutRefundNoAsync(appId, "R1"));
        Assert.Equal((ResponseStatus.FAIL, "退款单不存在"), (refund.Status, refund.Message));
    }

    /// <summary>
    /// The bill routes are plain GETs on the default client, and GetStringAsync throws on a
    /// non-success status, so every answer here is a success carrying JSON. An unknown clientId
    /// answers with status APPLICATIONCLIENT_APPID_NOTHAVE. For the shop client, the gateway's
    /// NO_STATEMENT_EXIST error is passed back as the body.
    /// </summary>
    [Fact]
    public async Task Bill_routes_answer_the_unknown_client_and_the_gateway_error_as_json()
    {
        await MakeClientAsync("shop");
        async Task<JToken> GetAsync(string url) => JToken.Parse(await Client.GetStringAsync(url));

        var unknown = await GetAsync("/api/admin/pay/wechat-trade-bill?clientId=none&billDate=2024-01-31&billType=SUCCESS");
        Assert.Equal((int)ResponseStatus.APPLICATIONCLIENT_APPID_NOTHAVE, (int)unknown["status"]);
        var trade = await GetAsync("/api/admin/pay/wechat-trade-bill?clientId=shop&billDate=2024-01-31&billType=SUCCESS");
        Assert.Equal("NO_STATEMENT_EXIST", (string)trade["code"]);
        var fund = await GetAsync("/api/admin/pay/wechat-fund-flow-bill?clientId=shop&billDate=2024-01-31&accountType=OPERATION");
        Assert.Equal("NO_STATEMENT_EXIST", (string)fund["code"]);
    }

    /// <summary>
    /// TransferAsync writes the registered platform certificate's serial into the request before
    /// sending it. The gateway then refuses transfers for this merchant, so Data is null. A
    /// transfer-batch query gets the same refusal.
    /// </summary>
    [Fact]
    public async Task Transfer_takes_the_platform_certificate_serial_and_is_refused()
    {
        var appId = await MakeClientAsync("shop");
        var platform = AddPlatformCertificate();
        var request = new CreateTransferBatchRequest();

        var transfer = await PayAsync(s => s.TransferAsync(appId, request));
        Assert.Equal(platform.SerialNumber, request.WechatpayCertificateSerialNumber);
        Assert.Null(transfer.Data);
        Assert.Equal((ResponseStatus.FAIL, "商户号未开通商家转账到零钱"), (transfer.Status, transfer.Message));

        var batch = await PayAsync(s => s.GetTransferBatchByBatchIdAsync(appId, new()));
        Assert.Null(batch.Data);
        Assert.Equal((ResponseStatus.FAIL, "商户号未开通商家转账到零钱"), (batch.Status, batch.Message));

        // The certificate the transfer fetched still verifies a later notification.
        var paid = await PayAsync(s => s.TransactionValidAndDecryptMessageAsync(Notification(appId, platform, "TRANSACTION.SUCCESS",
            new { out_trade_no = "T1", transaction_id = "4200", trade_state = "SUCCESS", amount = new { total = 100 } })));
        Assert.Equal((ResponseStatus.SUCCESS, "T1"), (paid.Status, paid.Data?.OutTradeNumber));
    }

    /// <summary>
    /// The certificate is exported with the password "other", which the service cannot open with
    /// the merchant id, so the order throws with the parse-failure message. T1 can be ordered again
    /// afterwards because the failed attempt never reached the gateway.
    /// </summary>
    [Fact]
    public async Task A_merchant_certificate_not_opened_by_the_merchant_id_is_refused()
    {
        var appId = await MakeClientAsync("shop", password: "other");
        var e = await Assert.ThrowsAsync<BusinessException>(() => OrderAsync(appId, "T1"));
        Assert.Equal("商户证书解析失败", e.Message);
        // The corrected certificate under the same app id is parsed anew.
        Assert.Equal(ResponseStatus.SUCCESS, (await OrderAsync(await MakeClientAsync("shop"), "T1")).Status);
    }
}
