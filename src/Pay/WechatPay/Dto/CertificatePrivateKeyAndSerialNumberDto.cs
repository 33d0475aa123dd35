/*
 * Merchant certificate private key and serial number, as produced by the certificate value
 * factory.
 */
namespace QuaviNia.XTime.Site.Pay.WechatPay.Dto
{
    /// <summary>
    /// 商户证书私钥和序列号
    /// </summary>
    public class CertificatePrivateKeyAndSerialNumberDto
    {
        public string PrivateKey { get; set; }

        public string SerialNumber { get; set; }
    }
}
