/*
 * Hands out one platform certificate manager per app id, held by a singleton for the life of the
 * process. The first call for an id creates an empty in-memory manager, and every later call for
 * that id returns the same instance.
 */
using SKIT.FlurlHttpClient.Wechat.TenpayV3.Settings;
using System.Collections.Concurrent;
using Volo.Abp.DependencyInjection;

namespace QuaviNia.XTime.Site.Pay.WechatPay.Manager
{
    /// <summary>
    /// 微信支付证书管理器工厂
    /// </summary>
    public class WechatTenpayCertificateManagerFactory : IWechatTenpayCertificateManagerFactory, ISingletonDependency
    {
        private readonly ConcurrentDictionary<string, CertificateManager> _dictionary;
        public WechatTenpayCertificateManagerFactory()
        {
            _dictionary = new ConcurrentDictionary<string, CertificateManager>();
        }

        /// <inheritdoc/>
        public CertificateManager Create(string appId)
        {
            // Under a race the factory may run more than once, but only one manager is stored and
            // returned to all callers.
            var certManager = _dictionary.GetOrAdd(
                key: appId,
                valueFactory: (_) => new InMemoryCertificateManager());
            return certManager;
        }
    }
}
