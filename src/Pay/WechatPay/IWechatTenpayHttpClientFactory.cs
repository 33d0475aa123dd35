/*
 * Builds the SDK's WechatTenpayClient for an app record's Guid.
 */
using SKIT.FlurlHttpClient.Wechat.TenpayV3;

namespace QuaviNia.XTime.Site.Pay.WechatPay
{
    /// <summary>
    /// 微信支付客户端工厂
    /// </summary>
    public interface IWechatTenpayHttpClientFactory
    {
        WechatTenpayClient Create(Guid appId);
    }
}
