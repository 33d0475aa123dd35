/*
 * Transaction lookup result: the decrypted payment-callback fields plus merchant id, scene and
 * promotion list, typed from the SDK's lookup response.
 */
using SKIT.FlurlHttpClient.Wechat.TenpayV3.Models;

namespace QuaviNia.XTime.Site.Pay.WechatPay.Dto
{
    /// <summary>
    /// 微信支付订单
    /// </summary>
    public class GetWechatPayTransactionResponseDto : WechatPayNotifyTransactionValidDecryptResponseDto
    {
        public string MerchantId { get; set; }

        public GetPayTransactionByOutTradeNumberResponse.Types.Scene Scene { get; set; }

        public GetPayTransactionByOutTradeNumberResponse.Types.Promotion[] PromotionList { get; set; }
    }
}
