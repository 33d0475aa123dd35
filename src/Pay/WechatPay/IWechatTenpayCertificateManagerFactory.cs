/*
 * Produces an SDK CertificateManager for a WeChat app id string.
 */
using SKIT.FlurlHttpClient.Wechat.TenpayV3.Settings;

namespace QuaviNia.XTime.Site.Pay.WechatPay
{
    /// <summary>
    /// 微信支付证书管理器工厂
    /// </summary>
    public interface IWechatTenpayCertificateManagerFactory
    {
        CertificateManager Create(string appId);
    }
}
