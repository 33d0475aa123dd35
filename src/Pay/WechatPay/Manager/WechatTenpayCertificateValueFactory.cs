using Microsoft.Extensions.Logging;
using System.Collections.Concurrent;
using Volo.Abp;
using Volo.Abp.Data;
using Volo.Abp.DependencyInjection;
using QuaviNia.XTime.Common.Helper.Crypt;
using QuaviNia.XTime.Site.Pay.WechatPay.Dto;

namespace QuaviNia.XTime.Site.Pay.WechatPay.Manager
{
    /// <summary>
    /// 微信证书值工厂
    /// </summary>
    public class WechatTenpayCertificateValueFactory : IWechatTenpayCertificateValueFactory, ISingletonDependency
    {
        /// <summary>
        /// Wrapping in Lazy makes the certificate parse run at most once per key even when several
        /// threads add the same key at once.
        /// </summary>
        private readonly ConcurrentDictionary<string, Lazy<CertificatePrivateKeyAndSerialNumberDto>> _dictionary;
        public WechatTenpayCertificateValueFactory()
        {
            _dictionary = new ConcurrentDictionary<string, Lazy<CertificatePrivateKeyAndSerialNumberDto>>();
        }

        /// <inheritdoc/>
        public CertificatePrivateKeyAndSerialNumberDto Create(string wxAppId, string pkcsCert, string platformPayId)
        {
            // Keyed by app id, merchant id and certificate: a renewed or corrected certificate, or
            // another merchant under the same app id, is parsed anew.
            var certificate = _dictionary.GetOrAdd(
                key: string.Join("|", wxAppId, platformPayId, pkcsCert),
                valueFactory: (_) => new Lazy<CertificatePrivateKeyAndSerialNumberDto>(() =>
                {
                    var payInfo = CertificateHelper.GetPrivateKeyAndSerialNumber(pkcsCert, platformPayId);
                    // A null private key means the certificate could not be parsed; the exception
                    // is cached by Lazy and rethrown on every later call with the same certificate.
                    if (payInfo[0] == null)
                    {
                        throw new BusinessException(code: "商户证书解析失败", message: "商户证书解析失败", logLevel: LogLevel.Warning);
                    }

                    return new CertificatePrivateKeyAndSerialNumberDto
                    {
                        PrivateKey = payInfo[0],
                        SerialNumber = payInfo[1],
                    };
                })
            );
            // Reading Value triggers the parse on first access; subsequent calls return the cached
            // key and serial number.
            return certificate.Value;
        }
    }
}
