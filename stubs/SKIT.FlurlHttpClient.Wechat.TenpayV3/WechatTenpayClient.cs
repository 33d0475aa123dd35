// Stand-in for SKIT.FlurlHttpClient.Wechat.TenpayV3's client: options, settings, the calls this project makes, and the SDK's local signing, verifying and decrypting.
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Newtonsoft.Json;
using SKIT.FlurlHttpClient.Wechat.TenpayV3.Events;
using SKIT.FlurlHttpClient.Wechat.TenpayV3.Models;
using SKIT.FlurlHttpClient.Wechat.TenpayV3.Settings;
using SKIT.FlurlHttpClient.Wechat.TenpayV3.Utilities;

namespace SKIT.FlurlHttpClient.Wechat.TenpayV3;

public class WechatTenpayClientOptions
{
    public string MerchantId { get; set; }
    public string MerchantV3Secret { get; set; }
    public string MerchantCertificateSerialNumber { get; set; }
    public string MerchantCertificatePrivateKey { get; set; }
    public CertificateManager PlatformCertificateManager { get; set; }
    /// <summary>
    /// Nothing in this stub reads this flag, so no request field is ever encrypted; in the SDK,
    /// true makes it encrypt sensitive request properties with the platform certificate.
    /// </summary>
    public bool AutoEncryptRequestSensitiveProperty { get; set; }
}

public class WechatTenpayClientSettings
{
    public Flurl.Http.Configuration.IHttpClientFactory FlurlHttpClientFactory { get; set; }
}

public abstract class WechatTenpayResponse
{
    public int RawStatus { get; set; }
    public byte[] RawBytes { get; set; }
    public string ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public bool IsSuccessful() => RawStatus >= 200 && RawStatus < 300 && ErrorCode == null;
}

public class WechatTenpayClient
{
    private readonly WechatTenpayClientOptions _options;
    private readonly WechatTenpayClientSettings _settings = new();

    public WechatTenpayClient(WechatTenpayClientOptions options) => _options = options;

    public CertificateManager PlatformCertificateManager => _options.PlatformCertificateManager;

    /// <summary>
    /// The settings are kept but never read here, so a factory set on them changes nothing; in the
    /// SDK they configure its Flurl HTTP client.
    /// </summary>
    public void Configure(Action<WechatTenpayClientSettings> configure) => configure(_settings);

    // WeChat Pay is answered in-process by WechatTenpayGateway; nothing goes over the network.
    private string Mch => _options.MerchantId;

    public Task<CreatePayTransactionJsapiResponse> ExecuteCreatePayTransactionJsapiAsync(CreatePayTransactionJsapiRequest request) => Task.FromResult(WechatTenpayGateway.CreateOrder(Mch, request));
    /// <summary>
    /// The request is ignored, unlike the SDK, which looks the order up by its transaction id.
    /// </summary>
    public Task<GetPayTransactionByIdResponse> ExecuteGetPayTransactionByIdAsync(GetPayTransactionByIdRequest request) => Task.FromResult(WechatTenpayGateway.GetOrderById());
    public Task<GetPayTransactionByOutTradeNumberResponse> ExecuteGetPayTransactionByOutTradeNumberAsync(GetPayTransactionByOutTradeNumberRequest request) => Task.FromResult(WechatTenpayGateway.GetOrder(Mch, request.OutTradeNumber));
    public Task<ClosePayTransactionResponse> ExecuteClosePayTransactionAsync(ClosePayTransactionRequest request) => Task.FromResult(WechatTenpayGateway.CloseOrder(Mch, request.OutTradeNumber));
    /// <summary>
    /// Both refund calls ignore their requests, unlike the SDK, which sends the refund fields and
    /// looks a refund up by its out-refund number.
    /// </summary>
    public Task<CreateRefundDomesticRefundResponse> ExecuteCreateRefundDomesticRefundAsync(CreateRefundDomesticRefundRequest request) => Task.FromResult(WechatTenpayGateway.Refund());
    public Task<GetRefundDomesticRefundByOutRefundNumberResponse> ExecuteGetRefundDomesticRefundByOutRefundNumberAsync(GetRefundDomesticRefundByOutRefundNumberRequest request) => Task.FromResult(WechatTenpayGateway.GetRefund());
    public Task<QueryCertificatesResponse> ExecuteQueryCertificatesAsync(QueryCertificatesRequest request) => Task.FromResult(WechatTenpayGateway.QueryCertificates(Mch, _options.MerchantV3Secret));
    /// <summary>
    /// The bill and transfer calls ignore their requests, unlike the SDK, which sends them to
    /// WeChat Pay.
    /// </summary>
    public Task<GetBillTradeBillResponse> ExecuteGetBillTradeBillAsync(GetBillTradeBillRequest request) => Task.FromResult(WechatTenpayGateway.NoBill<GetBillTradeBillResponse>());
    public Task<GetBillFundflowBillResponse> ExecuteGetBillFundflowBillAsync(GetBillFundflowBillRequest request) => Task.FromResult(WechatTenpayGateway.NoBill<GetBillFundflowBillResponse>());
    public Task<DownloadBillFileResponse> ExecuteDownloadBillFileAsync(DownloadBillFileRequest request) => Task.FromResult(WechatTenpayGateway.NoBill<DownloadBillFileResponse>());
    public Task<CreateTransferBatchResponse> ExecuteCreateTransferBatchAsync(CreateTransferBatchRequest request) => Task.FromResult(WechatTenpayGateway.NoTransfer<CreateTransferBatchResponse>());
    public Task<GetTransferBatchByBatchIdResponse> ExecuteGetTransferBatchByBatchIdAsync(GetTransferBatchByBatchIdRequest request) => Task.FromResult(WechatTenpayGateway.NoTransfer<GetTransferBatchByBatchIdResponse>());

    /// <summary>
    /// The parameters a JSAPI page passes to its pay call, signed with the merchant key.
    /// </summary>
    public IDictionary<string, string?> GenerateParametersForJsapiPayRequest(string appId, string prepayId)
    {
        var timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
        var nonce = Guid.NewGuid().ToString("N");
        var package = "prepay_id=" + prepayId;
        using var rsa = RSA.Create();
        rsa.ImportFromPem(_options.MerchantCertificatePrivateKey);
        var sign = rsa.SignData(Encoding.UTF8.GetBytes($"{appId}\n{timestamp}\n{nonce}\n{package}\n"), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        return new Dictionary<string, string?>
        {
            ["appId"] = appId,
            ["timeStamp"] = timestamp,
            ["nonceStr"] = nonce,
            ["package"] = package,
            ["signType"] = "RSA",
            ["paySign"] = Convert.ToBase64String(sign),
        };
    }

    public bool VerifyEventSignature(string timestamp, string nonce, string body, string signature, string serialNumber)
    {
        var entry = PlatformCertificateManager.GetEntry(serialNumber);
        if (entry == null)
        {
            return false;
        }
        try
        {
            using var certificate = X509Certificate2.CreateFromPem(entry.Value.Certificate);
            using var rsa = certificate.GetRSAPublicKey();
            return rsa.VerifyData(Encoding.UTF8.GetBytes($"{timestamp}\n{nonce}\n{body}\n"), Convert.FromBase64String(signature), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        }
        catch (Exception)
        {
            return false;
        }
    }

    public WechatTenpayEvent DeserializeEvent(string body) => JsonConvert.DeserializeObject<WechatTenpayEvent>(body);

    public T DecryptEventResource<T>(WechatTenpayEvent webhookEvent)
    {
        var resource = webhookEvent.Resource;
        return JsonConvert.DeserializeObject<T>(AESUtility.Decrypt(_options.MerchantV3Secret, resource.Nonce, resource.AssociatedData, resource.CipherText));
    }

    /// <summary>
    /// Replaces each certificate's cipher text by the certificate's PEM.
    /// </summary>
    public QueryCertificatesResponse DecryptResponseSensitiveProperty(QueryCertificatesResponse response)
    {
        foreach (var encrypted in response.CertificateList.Select(x => x.EncryptCertificate))
        {
            encrypted.CipherText = AESUtility.Decrypt(_options.MerchantV3Secret, encrypted.Nonce, encrypted.AssociatedData, encrypted.CipherText);
        }
        return response;
    }
}
