/*
 * Yields a private key and serial number from a WeChat app id, a PKCS certificate and a platform
 * pay id.
 */
using QuaviNia.XTime.Site.Pay.WechatPay.Dto;

namespace QuaviNia.XTime.Site.Pay.WechatPay
{
    /// <summary>
    /// 微信证书值工厂
    /// </summary>
    public interface IWechatTenpayCertificateValueFactory
    {
        CertificatePrivateKeyAndSerialNumberDto Create(string wxAppId, string pkcsCert, string platformPayId);
    }
}
