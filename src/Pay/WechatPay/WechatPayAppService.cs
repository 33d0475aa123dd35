/*
 * Wraps WeChat Pay API v3 calls for placing JSAPI orders, checking and decrypting payment and
 * refund notifications, requesting and querying refunds, querying and closing orders, downloading
 * trade and fund-flow bills, and creating and querying transfer batches. Each operation asks the
 * injected factory for a WechatTenpayClient keyed by an application id. It then builds an SDK
 * request, runs it, and maps the SDK response into a ResponseData that is marked SUCCESS only when
 * IsSuccessful() holds. Query, bill and transfer calls run inside a Polly policy that repeats the
 * call while the raw HTTP status is 500. The two notification handlers and the transfer method
 * first refresh the client's platform certificate store when the certificate they need is missing
 * or near expiry. Exceptions are logged and rethrown unchanged, while API-level failures come back
 * as a failed result carrying the SDK error message.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Polly;
using SKIT.FlurlHttpClient.Wechat.TenpayV3;
using SKIT.FlurlHttpClient.Wechat.TenpayV3.Events;
using SKIT.FlurlHttpClient.Wechat.TenpayV3.Models;
using SKIT.FlurlHttpClient.Wechat.TenpayV3.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp;
using Volo.Abp.Application.Services;
using Volo.Abp.Domain.Repositories;
using QuaviNia.XTime.Enum;
using QuaviNia.XTime.Helper;
using QuaviNia.XTime.Site.Application;
using QuaviNia.XTime.Site.Application.App.Dtos;
using QuaviNia.XTime.Site.Pay.WechatPay.Dto;

namespace QuaviNia.XTime.Site.Pay.WechatPay
{
    /// <summary>
    /// 微信支付
    /// </summary>
    public class WechatPayAppService : ApplicationService, IWechatPayAppService
    {
        #region Private Fields
        /// <summary>
        /// Produces the WechatTenpayClient for an application id; each operation calls Create once
        /// and uses that one client for all its requests, including any certificate refresh it does
        /// first.
        /// </summary>
        private readonly IWechatTenpayHttpClientFactory _wechatTenpayHttpClientFactory;
        /// <summary>
        /// Queried in two ways: by ApplicationId for the JSAPI order, whose Config JSON supplies
        /// PlatformAppId, and by Code for the bill downloads, which turn a ClientId into the
        /// ApplicationId used to create the client.
        /// </summary>
        private readonly IApplicationClientsRepository _applicationClientsRepository;

        /// <summary>
        /// Receives progress, failure and exception entries from every operation; each catch block
        /// logs here before rethrowing.
        /// </summary>
        private readonly Microsoft.Extensions.Logging.ILogger<WechatPayAppService> _logger;

        #endregion
        /// <summary>
        /// Dependencies are stored as given; the service keeps no other state of its own between
        /// calls.
        /// </summary>
        public WechatPayAppService(IWechatTenpayHttpClientFactory wechatTenpayHttpClientFactory,
            IApplicationClientsRepository applicationClientsRepository, Microsoft.Extensions.Logging.ILogger<WechatPayAppService> logger)
        {
            _wechatTenpayHttpClientFactory = wechatTenpayHttpClientFactory;
            _applicationClientsRepository = applicationClientsRepository;
            _logger = logger;
        }

        /// <summary>
        /// 交易账单
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        [Microsoft.AspNetCore.Mvc.Route("/api/admin/pay/wechat-trade-bill")]
        [Microsoft.AspNetCore.Mvc.HttpGet]
        public async Task<IActionResult> GetTradeBill(WechatPayTradeBillRequestDto input)
        {
            // Routed GET entry point of the admin API; it hands the query-bound DTO to
            // DownLoadTradeBillAsync and returns that method's file or JSON result unchanged.
            return await DownLoadTradeBillAsync(input).ConfigureAwait(false);
        }
        /// <summary>
        /// 资金账单
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        [Microsoft.AspNetCore.Mvc.Route("/api/admin/pay/wechat-fund-flow-bill")]
        [Microsoft.AspNetCore.Mvc.HttpGet]
        public async Task<IActionResult> GetFundFlowBill(WechatPayFundFlowBillRequestDto input)
        {
            // Routed GET entry point of the admin API; it hands the query-bound DTO to
            // DownLoadFundFlowBillAsync and returns that method's file or JSON result unchanged.
            return await DownLoadFundFlowBillAsync(input).ConfigureAwait(false);
        }

        /// <summary>
        /// jsapi 下单
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        [RemoteService(false)]
        public async virtual Task<ResponseData<IDictionary<string, string?>>> CreateOrderByJsapiAsync(CreateOrderByJsapiRequestDto input)
        {
            // Status starts as FAIL, so any path that does not reach the success branch returns a
            // failure, with Message taken from the SDK error when the API call itself was
            // rejected.
            var responseDto = new ResponseData<IDictionary<string, string?>>
            {
                Status = ResponseStatus.FAIL,
            };
            try
            {
                _logger.LogInformation("--微信支付jsapi 下单开始--");
                // The client is created before the configuration lookup, so a missing application
                // config is only detected after this call.
                WechatTenpayClient client = _wechatTenpayHttpClientFactory.Create(input.AppId);

                // The application row is matched on ApplicationId equal to the same AppId used for
                // the client; its Config column holds JSON that is read into
                // ApplicationClientConfigDto.
                var applicationClient = await _applicationClientsRepository.FindAsync(x => x.ApplicationId == input.AppId).ConfigureAwait(false);
                // A missing row or an empty Config throws BusinessException at Warning level; the
                // catch below logs and rethrows it, so the caller gets the exception rather than a
                // FAIL response.
                if (applicationClient == null || applicationClient.Config.IsNullOrEmpty())
                {
                    throw new BusinessException(message: "applicationClient 配置信息不存在", logLevel: LogLevel.Warning);
                }
                // PlatformAppId from this config is used twice, as the AppId of the order request
                // and as the app id when building the signed pay parameters, so both steps refer
                // to the same platform app.
                ApplicationClientConfigDto clientConfigDto = JsonHelper.Deserialize<ApplicationClientConfigDto>(applicationClient.Config);

                CreatePayTransactionJsapiResponse response;

                // Fields are copied straight from the input; Amount.Total and Currency are passed
                // through with no conversion or validation here.
                var request = new CreatePayTransactionJsapiRequest()
                {
                    OutTradeNumber = input.OutTradeNumber,
                    AppId = clientConfigDto.PlatformAppId,
                    Description = input.Description,
                    Amount = new CreatePayTransactionJsapiRequest.Types.Amount
                    {
                        Total = input.Amount,
                        Currency = input.Currency
                    },
                    Payer = new CreatePayTransactionJsapiRequest.Types.Payer
                    {
                        OpenId = input.OpenId,
                    },
                    NotifyUrl = input.NotifyUrl,
                };

                // Sent once with no retry policy, unlike the query methods; the API result is
                // judged through IsSuccessful below.
                response = await client.ExecuteCreatePayTransactionJsapiAsync(request).ConfigureAwait(false);
                if (response.IsSuccessful())
                {
                    _logger.LogInformation("JSAPI 下单成功（状态码：{0}）。", response.RawStatus);

                    // JSAPI 的支付参数需要服务端生成签名，交由 SDK 的扩展方法完成。
                    string prepayId = response.PrepayId;
                    // Uses the prepay id returned by the order call to build the parameter
                    // dictionary the client side needs to start payment; this dictionary becomes
                    // Data, and Status becomes SUCCESS only on this branch.
                    var data = client.GenerateParametersForJsapiPayRequest(clientConfigDto.PlatformAppId, prepayId);
                    responseDto.Data = data;
                    responseDto.Status = ResponseStatus.SUCCESS;
                }
                else
                {
                    // On an unsuccessful response the SDK error message goes to Message and Data
                    // stays unset.
                    _logger.LogError("JSAPI 下单失败（状态码：{0}，错误代码：{1}，错误描述：{2}）。", response.RawStatus, response.ErrorCode, response.ErrorMessage);
                    responseDto.Message = response.ErrorMessage;
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, "微信支付 jsapi 下单出现异常");
                // Rethrowing keeps the original exception and stack; this method never turns an
                // exception into a FAIL response.
                throw;
            }
            return responseDto;
        }

        /// <summary>
        /// 验签和解密
        /// 交易回调
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        [RemoteService(false)]
        public async virtual Task<ResponseData<WechatPayNotifyTransactionValidDecryptResponseDto>> TransactionValidAndDecryptMessageAsync(WechatPayNotifyValidDecryptRequestDto input)
        {
            // Status starts as FAIL and becomes SUCCESS only when the certificate is available,
            // the signature verifies and the event type is TRANSACTION.SUCCESS.
            var response = new ResponseData<WechatPayNotifyTransactionValidDecryptResponseDto>(){
                Status = ResponseStatus.FAIL
            };
            try
            {
                _logger.LogInformation("--成功回调通知验签开始--");
                // The four signature headers are read from the forwarded header collection and
                // later passed to VerifyEventSignature together with input.Content, which
                // therefore has to be the body text exactly as received.
                string timestamp = input.Heads["Wechatpay-Timestamp"].ToString();
                string nonce = input.Heads["Wechatpay-Nonce"].ToString();
                string signature = input.Heads["Wechatpay-Signature"].ToString();
                string serialNumber = input.Heads["Wechatpay-Serial"].ToString();

                _logger.LogInformation("回调请求timestamp:" + timestamp);
                _logger.LogInformation("回调请求nonce:" + nonce);
                _logger.LogInformation("回调请求signature:" + signature);
                _logger.LogInformation("回调请求serialNumber:" + serialNumber);
                // The client for this AppId holds the platform certificate store used for the
                // signature check below.
                WechatTenpayClient client = _wechatTenpayHttpClientFactory.Create(input.AppId);

                // Looks up the platform certificate by the serial from the Wechatpay-Serial
                // header.
                var certificateEntry = client.PlatformCertificateManager.GetEntry(serialNumber);
                // A refresh runs when no entry exists or the expiry minus one day is already past;
                // a certificate expiring tomorrow at 10:00 is treated as stale from today at 10:00
                // onward.
                if (certificateEntry == null || certificateEntry.Value.ExpireTime.DateTime.AddDays(-1) < DateTime.Now)
                {
                    _logger.LogInformation("--成功回调刷新商品平台证书开始--");
                    // Fetches the current platform certificate list from the API.
                    var request = new QueryCertificatesRequest();
                    var queryCertificatesResponse = await client.ExecuteQueryCertificatesAsync(request).ConfigureAwait(false);
                    if (queryCertificatesResponse.IsSuccessful())
                    {
                        // Certificate contents arrive encrypted and are decrypted here, before
                        // they can be turned into CertificateEntry objects.
                        queryCertificatesResponse = client.DecryptResponseSensitiveProperty(queryCertificatesResponse);
                        foreach (var certificate in queryCertificatesResponse.CertificateList)
                        {
                            _logger.LogInformation("expireTime:{ExpireTimeDateTime}", certificate.ExpireTime.DateTime);
                            // Every returned certificate is added to the client's store; the loop
                            // does not check whether the requested serial is among them, so
                            // verification below runs against whatever the store now holds.
                            client.PlatformCertificateManager.AddEntry(new CertificateEntry(certificate));
                        }
                        _logger.LogInformation("--刷新微信商户平台证书成功--");
                    }
                    else
                    {
                        _logger.LogWarning("刷新微信商户平台证书失败（状态码：{0}，错误代码：{1}，错误描述：{2}）。",
                            queryCertificatesResponse.RawStatus, queryCertificatesResponse.ErrorCode, queryCertificatesResponse.ErrorMessage);
                        response.Message = "--刷新微信商户平台证书失败--";
                        // A failed refresh returns FAIL with a message at once and skips signature
                        // verification entirely.
                        return response;
                    }
                }

                // Verification uses the header values and the raw body; a false result leaves
                // Status FAIL and sets a message, with no parsing or decryption of the event.
                bool valid =  client.VerifyEventSignature(timestamp, nonce, input.Content, signature, serialNumber);
                if (valid)
                {
                    _logger.LogInformation("--成功回调验签成功--");

                    // The event envelope is parsed only after the signature passes; any event type
                    // other than TRANSACTION.SUCCESS returns FAIL with that type appended to
                    // Message.
                    WechatTenpayEvent callbackModel = client.DeserializeEvent(input.Content);
                    if ("TRANSACTION.SUCCESS".Equals(callbackModel.EventType))
                    {
                         _logger.LogInformation("--成功回调解密成功--");

                        // Decrypts the event's resource block into a TransactionResource; the
                        // decrypted payload is logged in full before it is mapped.
                        var callbackResource = client.DecryptEventResource<TransactionResource>(callbackModel);
                        _logger.LogInformation("解密参数:" + JsonHelper.SerializeObject(callbackResource));
                        // Copies the decrypted fields one to one into the DTO, keeping Amount and
                        // Payer as the SDK's own objects.
                        var decryptResponse = new WechatPayNotifyTransactionValidDecryptResponseDto()
                        {
                            AppId = callbackResource.AppId,
                            OutTradeNumber = callbackResource.OutTradeNumber,
                            TransactionId = callbackResource.TransactionId,
                            TradeType = callbackResource.TradeType,
                            TradeState = callbackResource.TradeState,
                            TradeStateDescription = callbackResource.TradeStateDescription,
                            BankType = callbackResource.BankType,
                            Attachment = callbackResource.Attachment,
                            Amount = callbackResource.Amount,
                            Payer = callbackResource.Payer,
                            SuccessTime = callbackResource.SuccessTime
                        };
                        // Only this branch sets SUCCESS and Data for a payment notification.
                        response.Status = ResponseStatus.SUCCESS;
                        response.Data = decryptResponse;
                    }
                    else {
                        response.Message = "回调类型错误" + callbackModel.EventType;
                    }
                }
                else {
                    response.Message = "验签失败";
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, "验签和解密支付成功回调数据遇到异常。");
                throw;
            }
            return response;
        }

        /// <summary>
        /// 申请退款
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        [RemoteService(false)]
        public async virtual Task<ResponseData<string>> RefundAsync(WechatPayRefundRequestDto input)
        {
            // Status starts as FAIL; on success Data is set to the string true, since the API
            // result carries nothing further that this method returns.
            var response = new ResponseData<string>
            {
                Status = ResponseStatus.FAIL,
            };
            try
            {
                _logger.LogInformation("-----App：RefundAsync，微信支付退款开始！");
                WechatTenpayClient client = _wechatTenpayHttpClientFactory.Create(input.AppId);
                // The refund is keyed by the WeChat TransactionId, not the merchant order number;
                // Amount.Total is the original order amount and Amount.Refund the part to return,
                // so refunding 30 of an order of 100 sends Total 100 and Refund 30.
                var request = new CreateRefundDomesticRefundRequest
                {
                    TransactionId = input.TransactionId,
                    OutRefundNumber = input.OutRefundNumber,
                    Amount = new CreateRefundDomesticRefundRequest.Types.Amount
                    {
                        Total = input.OrderAmount,
                        Refund = input.RefundAmount
                    },
                    Reason = input.Reason,
                    NotifyUrl = input.NotifyUrl
                };
                // The log shows the input DTO serialized with Newtonsoft, not the SDK request
                // built above.
                _logger.LogInformation("-----App：RefundAsync，微信支付退款，Request：" + JsonConvert.SerializeObject(input) + "！");

                // Sent once with no retry; the refund's later state can be read with
                // GetRefundsByOutRefundNoAsync by the same OutRefundNumber.
                var refundResponse = await client.ExecuteCreateRefundDomesticRefundAsync(request).ConfigureAwait(false);
                if (!refundResponse.IsSuccessful())
                {
                    _logger.LogWarning("-----App：RefundAsync，申请退款失败（状态码：{0}，错误代码：{1}，错误描述：{2}）。"
                        , refundResponse.RawStatus
                        , refundResponse.ErrorCode
                        , refundResponse.ErrorMessage);

                    // An unsuccessful response leaves Status FAIL with the SDK error message in
                    // Message.
                    response.Message = refundResponse.ErrorMessage;
                }
                else {
                    response.Status = ResponseStatus.SUCCESS;
                    response.Data = "true";
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, "微信退款申请异常！");
                throw;
            }
            return response;
        }
        /// <summary>
        /// 验签和解密
        /// 退款回调
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        [RemoteService(false)]
        public async virtual Task<ResponseData<WechatPayNotifyRefundValidDecryptResponseDto>> RefundValidAndDecryptMessageAsync(WechatPayNotifyValidDecryptRequestDto input)
        {
            // Follows the same steps as TransactionValidAndDecryptMessageAsync, but accepts only
            // REFUND.SUCCESS and decrypts a RefundResource; Status starts as FAIL.
            var response = new ResponseData<WechatPayNotifyRefundValidDecryptResponseDto>(){
                Status = ResponseStatus.FAIL
            };
            try
            {
                _logger.LogInformation("--微信支付退款回调通知结果验签开始--");
                // Same four signature headers as the payment notification; unlike that handler,
                // their values are not logged here.
                string timestamp = input.Heads["Wechatpay-Timestamp"].ToString();
                string nonce = input.Heads["Wechatpay-Nonce"].ToString();
                string signature = input.Heads["Wechatpay-Signature"].ToString();
                string serialNumber = input.Heads["Wechatpay-Serial"].ToString();

                WechatTenpayClient client = _wechatTenpayHttpClientFactory.Create(input.AppId);

                var certificateEntry = client.PlatformCertificateManager.GetEntry(serialNumber);
                // Refresh rule matches the payment handler: missing entry, or expiry minus one day
                // already past.
                if (certificateEntry == null || certificateEntry.Value.ExpireTime.DateTime.AddDays(-1) < DateTime.Now)
                {
                    _logger.LogInformation("--微信支付退款回调通知刷新商户平台证书开始--");
                    var request = new QueryCertificatesRequest();
                    var queryCertificatesResponse = await client.ExecuteQueryCertificatesAsync(request).ConfigureAwait(false);
                    if (queryCertificatesResponse.IsSuccessful())
                    {
                        // Certificates are decrypted before use and each one is added to the
                        // client's store.
                        queryCertificatesResponse = client.DecryptResponseSensitiveProperty(queryCertificatesResponse);
                        foreach (var certificate in queryCertificatesResponse.CertificateList)
                        {
                            client.PlatformCertificateManager.AddEntry(new CertificateEntry(certificate));
                        }
                        _logger.LogInformation("刷新微信商户平台证书成功。");
                    }
                    else
                    {
                        _logger.LogWarning("刷新微信商户平台证书失败（状态码：{0}，错误代码：{1}，错误描述：{2}）。",
                            queryCertificatesResponse.RawStatus, queryCertificatesResponse.ErrorCode, queryCertificatesResponse.ErrorMessage);
                        response.Message = "刷新微信商户平台证书失败";
                        // A failed refresh returns FAIL at once, without verifying the signature.
                        return response;
                    }
                }

                // A false result leaves Status FAIL with a message and nothing is decrypted.
                bool valid = client.VerifyEventSignature(timestamp, nonce, input.Content, signature, serialNumber);
                if (valid)
                {
                    _logger.LogInformation("--微信支付退款回调通知验签成功--");

                    WechatTenpayEvent callbackModel = client.DeserializeEvent(input.Content);
                    // Refund event types other than REFUND.SUCCESS return FAIL with the type in
                    // Message, so callers never receive decrypted data for them.
                    if ("REFUND.SUCCESS".Equals(callbackModel.EventType))
                    {
                        _logger.LogInformation("--微信支付退款回调通知解密成功--");

                        var callbackResource = client.DecryptEventResource<RefundResource>(callbackModel);
                        _logger.LogInformation("解密参数:" + JsonHelper.SerializeObject(callbackResource));
                        // Field-by-field copy of the decrypted refund, keeping Amount as the SDK
                        // object.
                        var decryptResponse = new WechatPayNotifyRefundValidDecryptResponseDto()
                        {
                            OutTradeNumber = callbackResource.OutTradeNumber,
                            TransactionId = callbackResource.TransactionId,
                            OutRefundNumber = callbackResource.OutRefundNumber,
                            RefundId = callbackResource.RefundId,
                            RefundStatus = callbackResource.RefundStatus,
                            UserReceivedAccount = callbackResource.UserReceivedAccount,
                            SuccessTime = callbackResource.SuccessTime,
                            Amount = callbackResource.Amount,
                        };
                        response.Status = ResponseStatus.SUCCESS;
                        response.Data = decryptResponse;
                    }
                    else {
                        response.Message = "回调类型错误" + callbackModel.EventType;
                    }
                }
                else {
                    response.Message = "验签失败";
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, "验签和解密退款回调数据遇到异常。");
                throw;
            }
            return response;
        }

        /// <summary>
        /// 微信支付订单号查询
        /// </summary>
        /// <param name="appId"></param>
        /// <param name="transactionId"></param>
        /// <returns></returns>
        [RemoteService(false)]
        public async virtual Task<ResponseData<GetWechatPayTransactionResponseDto>> GetPayTransactionsByIdAsync(Guid appId,string transactionId)
        {
            // Status starts as FAIL; Data is filled only on a successful query.
            var response = new ResponseData<GetWechatPayTransactionResponseDto>
            {
                Status = ResponseStatus.FAIL,
            };
            try {
                _logger.LogInformation("--微信支付订单号查询开始--");
                WechatTenpayClient client = _wechatTenpayHttpClientFactory.Create(appId);
                var payTransaction = new GetPayTransactionByIdRequest
                {
                    TransactionId = transactionId
                };
                // Attempt counter used only for logging; it is read before being incremented, so
                // the up to three attempts log 0, 1 and 2.
                int count = 0;
                //返回500时重新询问微信侧，最多重试2次

                GetPayTransactionByIdResponse transactionResponse = await Policy.HandleResult<GetPayTransactionByIdResponse>(x => x.RawStatus == 500).RetryAsync(2).ExecuteAsync(async () => {
                    // The policy reruns this lambda while RawStatus is 500, at most two more times
                    // and with no delay, so up to three calls are made; if the last one still
                    // returns 500 that response is passed on and handled as a failure below.
                    // Exceptions from the call are not retried.
                    _logger.LogInformation($"微信支付订单号查询第{count++}次");
                    var clientResponse = await client.ExecuteGetPayTransactionByIdAsync(payTransaction).ConfigureAwait(false);

                    return clientResponse;
                }).ConfigureAwait(false);

                // Any unsuccessful response, including a 500 that outlasted the retries, ends as
                // FAIL with the SDK error message.
                if (transactionResponse.IsSuccessful())
                {
                    // Fields are mapped one to one; Payer, Amount, Scene and PromotionList stay as
                    // SDK objects.
                    response.Data = new GetWechatPayTransactionResponseDto
                    {
                        MerchantId = transactionResponse.MerchantId,
                        AppId = transactionResponse.AppId,
                        OutTradeNumber = transactionResponse.OutTradeNumber,
                        TransactionId = transactionResponse.TransactionId,
                        TradeType = transactionResponse.TradeType,
                        TradeState = transactionResponse.TradeState,
                        TradeStateDescription = transactionResponse.TradeStateDescription,
                        BankType = transactionResponse.BankType,
                        Attachment = transactionResponse.Attachment,
                        SuccessTime = transactionResponse.SuccessTime,
                        Payer = transactionResponse.Payer,
                        Amount = transactionResponse.Amount,
                        Scene = transactionResponse.Scene,
                        PromotionList = transactionResponse.PromotionList
                    };
                    response.Status = ResponseStatus.SUCCESS;
                }
                else
                {
                    response.Message = transactionResponse.ErrorMessage;
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, "微信支付订单号查询遇到异常。");
                throw;
            }
            return response;
        }

        /// <summary>
        /// 微信支付商户号订单查询
        /// </summary>
        /// <param name="appId"></param>
        /// <param name="outTradeNo"></param>
        /// <returns></returns>
        [RemoteService(false)]
        public async virtual Task<ResponseData<GetWechatPayTransactionResponseDto>> GetPayTransactionsByOutTradeNoAsync(Guid appId, string outTradeNo)
        {
            // Same flow as GetPayTransactionsByIdAsync, but the order is looked up by the
            // merchant's own order number; Status starts as FAIL.
            var response = new ResponseData<GetWechatPayTransactionResponseDto>
            {
                Status = ResponseStatus.FAIL,
            };
            try
            {
                WechatTenpayClient client = _wechatTenpayHttpClientFactory.Create(appId);
                var payTransaction = new GetPayTransactionByOutTradeNumberRequest
                {
                    OutTradeNumber = outTradeNo
                };
                // Logging counter, read before increment, so attempts log 0, 1 and 2.
                int count = 0;
                //返回500时重新询问微信侧，最多重试2次
                GetPayTransactionByOutTradeNumberResponse transactionResponse = await Policy.HandleResult<GetPayTransactionByOutTradeNumberResponse>(x => x.RawStatus == 500).RetryAsync(2).ExecuteAsync(async () => { 
                    // Rerun while RawStatus is 500, at most two more times with no delay, giving
                    // up to three calls.
                    _logger.LogInformation($"微信支付商户号订单查询第{count++}次");
                    var clientResponse = await client.ExecuteGetPayTransactionByOutTradeNumberAsync(payTransaction).ConfigureAwait(false);

                    return clientResponse;
                }).ConfigureAwait(false);
                // A final unsuccessful response, 500 included, ends as FAIL with the SDK error
                // message.
                if (transactionResponse.IsSuccessful())
                {
                    response.Data = new GetWechatPayTransactionResponseDto
                    {
                        MerchantId = transactionResponse.MerchantId,
                        AppId = transactionResponse.AppId,
                        OutTradeNumber = transactionResponse.OutTradeNumber,
                        TransactionId = transactionResponse.TransactionId,
                        TradeType = transactionResponse.TradeType,
                        TradeState = transactionResponse.TradeState,
                        TradeStateDescription = transactionResponse.TradeStateDescription,
                        BankType = transactionResponse.BankType,
                        Attachment = transactionResponse.Attachment,
                        SuccessTime = transactionResponse.SuccessTime,
                        Payer = transactionResponse.Payer,
                        Amount = transactionResponse.Amount,
                        Scene = transactionResponse.Scene,
                        PromotionList = transactionResponse.PromotionList
                    };
                    response.Status = ResponseStatus.SUCCESS;
                }
                else
                {
                    response.Message = transactionResponse.ErrorMessage;
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, "商户订单号查询遇到异常。");
                throw;
            }
            return response;
        }

        /// <summary>
        /// 关闭订单
        /// </summary>
        /// <param name="appId"></param>
        /// <param name="outTradeNo"></param>
        /// <returns></returns>
        [RemoteService(false)]
        public async virtual Task<ResponseData<string>> ClosePayTransactionsByOutTradeNoAsync(Guid appId,string outTradeNo)
        {
            // Status starts as FAIL; success is signalled only by Data set to the string true.
            var response = new ResponseData<string>
            {
                Status = ResponseStatus.FAIL,
            };
            try
            {
                WechatTenpayClient client = _wechatTenpayHttpClientFactory.Create(appId);
                var closePayTransactionRequest = new ClosePayTransactionRequest
                {
                    OutTradeNumber = outTradeNo
                };

                // Close is sent once without retry; only IsSuccessful decides the result, as no
                // business data is read from the response.
                var closeResponse = await client.ExecuteClosePayTransactionAsync(closePayTransactionRequest).ConfigureAwait(false);
                if (closeResponse.IsSuccessful())
                {
                    response.Status = ResponseStatus.SUCCESS;
                    response.Data = "true";
                }
                else {
                    response.Message = closeResponse.ErrorMessage;
                }
            }
            catch (Exception e)
            {

                _logger.LogError(e, "关闭订单遇到异常。");
                throw;
            }
            return response;
        }
        /// <summary>
        /// 微信支付单笔退款查询
        /// </summary>
        /// <param name="appId"></param>
        /// <param name="outRefundNo"></param>
        /// <returns></returns>
        [RemoteService(false)]
        public async virtual Task<ResponseData<GetWechatPayRefundResponseDto>> GetRefundsByOutRefundNoAsync(Guid appId, string outRefundNo)
        {
            // Status starts as FAIL; Data is filled only on a successful refund query.
            var response = new ResponseData<GetWechatPayRefundResponseDto>
            {
                Status = ResponseStatus.FAIL,
            };
            try
            {
                WechatTenpayClient client = _wechatTenpayHttpClientFactory.Create(appId);
                var refundRequest = new GetRefundDomesticRefundByOutRefundNumberRequest
                {
                    OutRefundNumber = outRefundNo
                };
                // Logging counter, read before increment, so attempts log 0, 1 and 2.
                int count = 0;

                //返回500时重新询问微信侧，最多重试2次
                GetRefundDomesticRefundByOutRefundNumberResponse refundResponse = await Policy.HandleResult<GetRefundDomesticRefundByOutRefundNumberResponse>(x => x.RawStatus == 500).RetryAsync(2).ExecuteAsync(async () => {
                    // Rerun while RawStatus is 500, at most two more times with no delay, giving
                    // up to three calls.
                    _logger.LogInformation($"微信支付单笔退款查询第{count++}次");
                    var clientResponse = await client.ExecuteGetRefundDomesticRefundByOutRefundNumberAsync(refundRequest).ConfigureAwait(false);
                    
                    return clientResponse;
                }).ConfigureAwait(false);
               
                
                // Success here means the query itself worked; the refund's own progress is carried
                // in the Status field of the mapped DTO.
                if (refundResponse.IsSuccessful())
                {
                    response.Data = new GetWechatPayRefundResponseDto
                    {
                        RefundId = refundResponse.RefundId,
                        OutRefundNumber = refundResponse.OutRefundNumber,
                        TransactionId = refundResponse.TransactionId,
                        Channel = refundResponse.Channel,
                        Amount = refundResponse.Amount,
                        CreateTime = refundResponse.CreateTime,
                        FundsAccount = refundResponse.FundsAccount,
                        OutTradeNumber = refundResponse.OutTradeNumber,
                        PromotionList = refundResponse.PromotionList,
                        Status = refundResponse.Status,
                        SuccessTime = refundResponse.SuccessTime,
                        UserReceivedAccount = refundResponse.UserReceivedAccount
                    };
                    response.Status = ResponseStatus.SUCCESS;
                }
                else
                {
                    response.Message = refundResponse.ErrorMessage;
                }
            }
            catch (Exception e)
            {

                _logger.LogError(e, "查询单笔退款遇到异常。");
                throw;
            }
            return response;
        }

        #region 下载账单

        /// <summary>
        /// 下载交易账单
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        [RemoteService(false)]
        public async virtual Task<IActionResult> DownLoadTradeBillAsync(WechatPayTradeBillRequestDto input)
        {

            try
            {
                // The bill endpoints find the application by Code equal to input.ClientId; the
                // row's ApplicationId then selects the client.
                var appConfig = await _applicationClientsRepository.FindAsync(x => x.Code == input.ClientId).ConfigureAwait(false);
                if (appConfig == null)
                {
                    // An unknown ClientId returns a JSON body with APPLICATIONCLIENT_APPID_NOTHAVE
                    // instead of throwing.
                    return new JsonResult(new { Status = ResponseStatus.APPLICATIONCLIENT_APPID_NOTHAVE, Message = "ClientId不存在" });
                }

                // Maps the enum to the API's bill type text; a value other than ALL, SUCCESS or
                // REFUND keeps the initial ALL. For example BillType REFUND sends REFUND and later
                // names the file REFUND_ followed by the bill date.
                string billType = "ALL";
                if (input.BillType == Common.Enum.WeChat.WechatPayTradeBillType.ALL)
                {
                    billType = "ALL";
                }
                else if (input.BillType == Common.Enum.WeChat.WechatPayTradeBillType.SUCCESS)
                {
                    billType = "SUCCESS";
                }
                else if (input.BillType == Common.Enum.WeChat.WechatPayTradeBillType.REFUND)
                {
                    billType = "REFUND";
                }
                WechatTenpayClient client = _wechatTenpayHttpClientFactory.Create(appConfig.ApplicationId);
                // BillDate is passed on as text without parsing here, and is reused in the
                // download file name.
                var billRequest = new GetBillTradeBillRequest()
                {
                    BillDateString = input.BillDate,
                    BillType = billType
                };
                // Logging counter, read before increment, so attempts log 0, 1 and 2.
                int count = 0;

                //返回500时重新询问微信侧，最多重试2次
                GetBillTradeBillResponse billResponse = await Policy.HandleResult<GetBillTradeBillResponse>(x => x.RawStatus == 500).RetryAsync(2).ExecuteAsync(async () => {
                    // The bill lookup is rerun on status 500 at most two more times with no delay;
                    // the file download that follows is not retried.
                    _logger.LogInformation($"微信支付交易订单查询第{count++}次");
                    var clientResponse = await client.ExecuteGetBillTradeBillAsync(billRequest).ConfigureAwait(false);
                    return clientResponse;
                }).ConfigureAwait(false);

                // Two-step download: this first call yields only a DownloadUrl, which the second
                // call fetches as raw bytes.
                if (billResponse.IsSuccessful())
                {
                    var downLoadRequest = new DownloadBillFileRequest()
                    {
                        DownloadUrl = billResponse.DownloadUrl
                    };

                    var downLoadResponse = await client.ExecuteDownloadBillFileAsync(downLoadRequest).ConfigureAwait(false);

                    if(downLoadResponse.IsSuccessful())
                    {
                        // The name joins the bill type and the bill date string as given; the
                        // bytes are returned unchanged as a binary download.
                        var fileName = $"{billType}_{input.BillDate}.xlsx";

                        var fileStreamResult = new FileContentResult(downLoadResponse.RawBytes, "application/octet-stream")
                        {
                            FileDownloadName = fileName
                        };
                        
                        return fileStreamResult;

                    }
                    else {
                        // A failed download returns a JSON object with Code and Message instead of
                        // a file, so callers of this endpoint get either a file or JSON.
                        return new JsonResult(new { 
                            Code = downLoadResponse.ErrorCode,
                            Message = downLoadResponse.ErrorMessage
                        });

                    }
                }
                else {
                    // A failed bill lookup, including a 500 after the retries, also returns JSON
                    // with the SDK error code and message.
                    return new JsonResult(new { 
                        Code= billResponse.ErrorCode,
                        Message= billResponse.ErrorMessage 
                    });
                }

            }
            catch (Exception e)
            {

                // Exceptions, including those from the repository or the SDK, are logged and
                // rethrown; only API-level failures become JSON results.
                _logger.LogError(e, "下载交易账单遇到异常。");
                throw;
            }
        }

        /// <summary>
        /// 下载资金账单
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        [RemoteService(false)]
        public async virtual Task<IActionResult> DownLoadFundFlowBillAsync(WechatPayFundFlowBillRequestDto input)
        {

            try
            {
                // The application is found by Code equal to input.ClientId, and its ApplicationId
                // selects the client, as for trade bills.
                var appConfig = await _applicationClientsRepository.FindAsync(x => x.Code == input.ClientId).ConfigureAwait(false);
                if (appConfig == null)
                {
                    // An unknown ClientId returns the same JSON error shape as the trade bill
                    // download.
                    return new JsonResult(new { Status = ResponseStatus.APPLICATIONCLIENT_APPID_NOTHAVE, Message = "ClientId不存在" });
                }

                // Maps the enum to the API's account type text; a value other than BASIC,
                // OPERATION or FEES keeps the initial BASIC.
                string accountType = "BASIC";
                if (input.AccountType == Common.Enum.WeChat.WechatPayFundFlowBillAccountType.BASIC)
                {
                    accountType = "BASIC";
                }
                else if (input.AccountType == Common.Enum.WeChat.WechatPayFundFlowBillAccountType.OPERATION)
                {
                    accountType = "OPERATION";
                }
                else if (input.AccountType == Common.Enum.WeChat.WechatPayFundFlowBillAccountType.FEES)
                {
                    accountType = "FEES";
                }

                WechatTenpayClient client = _wechatTenpayHttpClientFactory.Create(appConfig.ApplicationId);
                // BillDate is passed on as text and reused in the file name below.
                var fundRequest = new GetBillFundflowBillRequest()
                {
                    BillDateString = input.BillDate,
                    AccountType = accountType
                };
                // Logging counter, read before increment, so attempts log 0, 1 and 2.
                int count = 0;

                //返回500时重新询问微信侧，最多重试2次
                GetBillFundflowBillResponse fundResponse = await Policy.HandleResult<GetBillFundflowBillResponse>(x => x.RawStatus == 500).RetryAsync(2).ExecuteAsync(async () => {
                    // The fund-flow bill lookup is rerun on status 500 at most two more times with
                    // no delay; the download is sent once.
                    _logger.LogInformation($"微信支付资金订单查询第{count++}次");
                    var clientResponse = await client.ExecuteGetBillFundflowBillAsync(fundRequest).ConfigureAwait(false);
                    return clientResponse;
                }).ConfigureAwait(false);

                // The first call only returns a DownloadUrl; the second fetches the file bytes
                // from it.
                if (fundResponse.IsSuccessful())
                {
                    var downLoadRequest = new DownloadBillFileRequest()
                    {
                        DownloadUrl = fundResponse.DownloadUrl
                    };

                    var downLoadResponse = await client.ExecuteDownloadBillFileAsync(downLoadRequest).ConfigureAwait(false);
                   
                    if (downLoadResponse.IsSuccessful())
                    {
                        // For example AccountType FEES gives a name of FEES_ followed by the bill
                        // date string.
                        var fileName = $"{accountType}_{input.BillDate}.xlsx";

                        var fileStreamResult = new FileContentResult(downLoadResponse.RawBytes, "application/octet-stream")
                        {
                            FileDownloadName = fileName
                        };

                        return fileStreamResult;
                    }
                    else
                    {
                        // A failed download returns JSON with Code and Message rather than
                        // throwing.
                        return new JsonResult(new
                        {
                            Code = downLoadResponse.ErrorCode,
                            Message = downLoadResponse.ErrorMessage
                        });

                    }
                }
                else
                {
                    // A failed bill lookup returns JSON with the SDK error code and message.
                    return new JsonResult(new
                    {
                        Code = fundResponse.ErrorCode,
                        Message = fundResponse.ErrorMessage
                    });
                }

            }
            catch (Exception e)
            {

                _logger.LogError(e, "下载资金账单遇到异常。");
                throw;
            }
        } 
        #endregion

        /// <summary>
        /// 商家转账到零钱
        /// </summary>
        /// <param name="appId"></param>
        /// <param name="transferBatchRequest"></param>
        /// <returns></returns>
        [RemoteService(false)]
        public async virtual Task<ResponseData<CreateTransferBatchResponse>> TransferAsync(Guid appId, CreateTransferBatchRequest transferBatchRequest) {

            // No initial Status is set here, unlike the order and refund methods, so a refresh
            // failure or a non-500 API failure returns ResponseData with its default Status and
            // only Message filled.
            var response = new ResponseData<CreateTransferBatchResponse>();
            try
            {
                WechatTenpayClient client = _wechatTenpayHttpClientFactory.Create(appId);
                // Copies all stored platform certificates into a list so they can be sorted by
                // expiry.
                var certificateEntries = client.PlatformCertificateManager.AllEntries().ToList();
                // A refresh runs when the store is empty or the newest entry's expiry date, taken
                // at midnight through .Date, is before now; a certificate expiring at 18:00 today
                // already counts as stale, since midnight today is earlier than any time today.
                if (certificateEntries.IsNullOrEmpty() || certificateEntries.OrderByDescending(x => x.ExpireTime).ToList()[0].ExpireTime.Date < DateTime.Now)
                {
                    _logger.LogInformation("--发起商家转账刷新商户平台证书开始--");
                    var request = new QueryCertificatesRequest();
                    var queryCertificatesResponse = await client.ExecuteQueryCertificatesAsync(request).ConfigureAwait(false);
                    if (queryCertificatesResponse.IsSuccessful())
                    {
                        // Certificates are decrypted before being added to the client's store.
                        queryCertificatesResponse = client.DecryptResponseSensitiveProperty(queryCertificatesResponse);
                        foreach (var certificate in queryCertificatesResponse.CertificateList)
                        {
                            client.PlatformCertificateManager.AddEntry(new CertificateEntry(certificate));

                        }

                        _logger.LogInformation("发起商家转账刷新微信商户平台证书成功。");
                        // The list is read again after adding, so the serial picked below comes
                        // from the refreshed store.
                        certificateEntries = client.PlatformCertificateManager.AllEntries().ToList();
                    }
                    else
                    {
                        _logger.LogWarning("发起商家转账刷新微信商户平台证书失败（状态码：{0}，错误代码：{1}，错误描述：{2}）。",
                            queryCertificatesResponse.RawStatus, queryCertificatesResponse.ErrorCode, queryCertificatesResponse.ErrorMessage);
                        response.Message = "发起商家转账刷新微信商户平台证书失败";
                        return response;
                    }
                }
                // Takes the serial of the entry with the latest ExpireTime; if the refresh
                // succeeded but returned no certificates and the store was empty, indexing the
                // empty list throws and the catch rethrows.
                var serialNumber = certificateEntries.OrderByDescending(x => x.ExpireTime).ToList()[0].SerialNumber;
                // Writes the serial into the caller's request object, which is therefore changed
                // by this call.
                transferBatchRequest.WechatpayCertificateSerialNumber = serialNumber;
                // This counter starts at 1, so attempts log 1, 2 and 3.
                int transferBatchCount = 1;
                // Reruns on status 500 at most two more times with a fixed 300 ms pause between
                // attempts, sending the same request object each time.
                var transferResponse = await Policy.HandleResult<CreateTransferBatchResponse>(x => x.RawStatus == 500).WaitAndRetryAsync(2, t => TimeSpan.FromMilliseconds(300)).ExecuteAsync(async () =>
                {
                    _logger.LogInformation($"发起商家转账到零钱第{transferBatchCount++}次");
                    var clientResponse = await client.ExecuteCreateTransferBatchAsync(transferBatchRequest).ConfigureAwait(false);
                    return clientResponse;
                }).ConfigureAwait(false);

                if (transferResponse.IsSuccessful())
                {
                    // The whole SDK response is returned as Data, not a mapped DTO.
                    response.Data = transferResponse;
                    response.Status = ResponseStatus.SUCCESS;
                }
                else {
                    _logger.LogError($"发起商家转账失败,状态码:{transferResponse.RawStatus},错误代码:{transferResponse.ErrorCode},错误描述:{transferResponse.ErrorMessage}");
                    response.Message = transferResponse.ErrorMessage;
                    // A 500 that outlasted the retries is reported as WECHATPAY_PARAMETER_ERRROR;
                    // other failures keep the default Status with only Message set.
                    if (transferResponse.RawStatus==500) {
                        response.Status = ResponseStatus.WECHATPAY_PARAMETER_ERRROR;
                    }
                }
            }catch (Exception e) {
                _logger.LogError(e, "发起商家转账出现异常");
                throw;
            }
            return response;
        }

        /// <summary>
        /// 微信批次单号查询批次单
        /// </summary>
        /// <param name="appId"></param>
        /// <param name="transferBatchRequest"></param>
        /// <returns></returns>
        [RemoteService(false)]
        public async virtual Task<ResponseData<GetTransferBatchByBatchIdResponse>> GetTransferBatchByBatchIdAsync(Guid appId, GetTransferBatchByBatchIdRequest transferBatchRequest)
        {

            // No initial Status is set, so a non-500 failure returns the default Status with
            // Message filled.
            var response = new ResponseData<GetTransferBatchByBatchIdResponse>();
            try
            {
                WechatTenpayClient client = _wechatTenpayHttpClientFactory.Create(appId);
                // This counter starts at 1, so attempts log 1, 2 and 3.
                int transferBatchCount = 1;
                // Reruns on status 500 at most two more times with a fixed 500 ms pause; the
                // caller's SDK request is sent unchanged each time.
                var transferBatchResponse = await Policy.HandleResult<GetTransferBatchByBatchIdResponse>(x => x.RawStatus == 500).WaitAndRetryAsync(2, t=>TimeSpan.FromMilliseconds(500)).ExecuteAsync(async () => {
                    _logger.LogInformation($"微信批次单号查询批次单第{transferBatchCount++}次");
                    var clientResponse = await client.ExecuteGetTransferBatchByBatchIdAsync(transferBatchRequest).ConfigureAwait(false);
                    return clientResponse;
                }).ConfigureAwait(false);

                if (transferBatchResponse.IsSuccessful())
                {
                    // The whole SDK response is returned as Data.
                    response.Data = transferBatchResponse;
                    response.Status = ResponseStatus.SUCCESS;
                }
                else
                {
                    _logger.LogError($"微信批次单号查询批次单失败,状态码:{transferBatchResponse.RawStatus},错误代码:{transferBatchResponse.ErrorCode},错误描述:{transferBatchResponse.ErrorMessage}");
                    response.Message = transferBatchResponse.ErrorMessage;
                    // A final 500 after the retries is reported as WECHATPAY_PARAMETER_ERRROR;
                    // other failures keep the default Status.
                    if (transferBatchResponse.RawStatus == 500)
                    {
                        response.Status = ResponseStatus.WECHATPAY_PARAMETER_ERRROR;
                    }
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, "微信批次单号查询批次单出现异常");
                // Exceptions are logged and rethrown unchanged, as in every other method here.
                throw;
            }
            return response;
        }
    }
}
