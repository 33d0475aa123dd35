/*
 * WeChat Pay operations for a configured app. They cover trade and fund-flow bills, JSAPI
 * ordering, refunds, transaction and refund lookups, closing an order, verifying and decrypting
 * payment and refund notifications, and batch transfers. Most calls take an app id Guid and wrap
 * their answer in ResponseData. Program serves the interface as both WechatPay and WechatPayApp.
 */
using Microsoft.AspNetCore.Mvc;
using SKIT.FlurlHttpClient.Wechat.TenpayV3.Models;
using Volo.Abp.Application.Services;
using QuaviNia.XTime.Site.Pay.WechatPay.Dto;

namespace QuaviNia.XTime.Site.Pay.WechatPay
{
    /// <summary>
    /// 微信支付
    /// </summary>
    public interface IWechatPayAppService : IApplicationService
    {
        /// <summary>
        /// Bill calls return IActionResult, which Program executes straight into the response
        /// instead of serialising it as JSON.
        /// </summary>
        Task<IActionResult> GetTradeBill(WechatPayTradeBillRequestDto input);
        Task<IActionResult> GetFundFlowBill(WechatPayFundFlowBillRequestDto input);
        Task<ResponseData<IDictionary<string, string?>>> CreateOrderByJsapiAsync(CreateOrderByJsapiRequestDto input);
        Task<ResponseData<WechatPayNotifyTransactionValidDecryptResponseDto>> TransactionValidAndDecryptMessageAsync(WechatPayNotifyValidDecryptRequestDto input);
        Task<ResponseData<string>> RefundAsync(WechatPayRefundRequestDto input);
        Task<ResponseData<WechatPayNotifyRefundValidDecryptResponseDto>> RefundValidAndDecryptMessageAsync(WechatPayNotifyValidDecryptRequestDto input);
        Task<ResponseData<GetWechatPayTransactionResponseDto>> GetPayTransactionsByIdAsync(Guid appId, string transactionId);
        Task<ResponseData<GetWechatPayTransactionResponseDto>> GetPayTransactionsByOutTradeNoAsync(Guid appId, string outTradeNo);
        Task<ResponseData<string>> ClosePayTransactionsByOutTradeNoAsync(Guid appId, string outTradeNo);
        Task<ResponseData<GetWechatPayRefundResponseDto>> GetRefundsByOutRefundNoAsync(Guid appId, string outRefundNo);
        Task<IActionResult> DownLoadTradeBillAsync(WechatPayTradeBillRequestDto input);
        Task<IActionResult> DownLoadFundFlowBillAsync(WechatPayFundFlowBillRequestDto input);
        Task<ResponseData<CreateTransferBatchResponse>> TransferAsync(Guid appId, CreateTransferBatchRequest transferBatchRequest);
        Task<ResponseData<GetTransferBatchByBatchIdResponse>> GetTransferBatchByBatchIdAsync(Guid appId, GetTransferBatchByBatchIdRequest transferBatchRequest);
    }
}
