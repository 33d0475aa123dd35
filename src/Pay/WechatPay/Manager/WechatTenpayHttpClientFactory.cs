/*
 * Builds a WechatTenpayClient for an application Guid. It loads the application and its client
 * record with the multi-tenant filter off, then deserializes the client's JSON config. It takes
 * the merchant private key and serial number from the certificate value factory, adds the platform
 * certificate manager for the config's PlatformAppId, and sends the client's HTTP traffic through
 * the injected IHttpClientFactory. This factory is transient, but both certificate factories are
 * singletons, so parsed certificates and platform managers are kept across instances.
 */
using Flurl.Http;
using Flurl.Http.Configuration;
using Microsoft.Extensions.Logging;
using SKIT.FlurlHttpClient.Wechat.TenpayV3;
using System;
using System.Net.Http;
using IHttpClientFactory = System.Net.Http.IHttpClientFactory;
using Volo.Abp;
using Volo.Abp.Data;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.MultiTenancy;
using QuaviNia.XTime.Helper;
using QuaviNia.XTime.Site.Application;
using QuaviNia.XTime.Site.Application.App.Dtos;
using QuaviNia.XTime.Site.Pay.WechatPay.Dto;

namespace QuaviNia.XTime.Site.Pay.WechatPay.Manager
{
    /// <summary>
    /// 微信支付客户端工厂
    /// </summary>
    public class WechatTenpayHttpClientFactory : IWechatTenpayHttpClientFactory, ITransientDependency
    {
        /// <summary>
        /// HttpClientFactory
        /// </summary>
        private readonly IHttpClientFactory _httpClientFactory;


        /// <summary>
        /// 微信支付证书管理器工厂
        /// </summary>
        private readonly IWechatTenpayCertificateManagerFactory _wechatTenpayCertificateManagerFactory;

        /// <summary>
        /// 微信证书值工厂
        /// </summary>
        private readonly IWechatTenpayCertificateValueFactory _wechatTenpayCertificateValueFactory;
        
        /// <summary>
        /// 应用仓储
        /// </summary>
        private readonly IApplicationsRepository _applicationsRepository;

        /// <summary>
        /// 应用客户端仓储
        /// </summary>
        private readonly IApplicationClientsRepository _applicationClientsRepository;

        /// <summary>
        /// 日志实例
        /// </summary>
        private readonly ILogger<WechatPayAppService> _logger;

        /// <summary>
        /// 数据过滤器
        /// </summary>
        private readonly IDataFilter _dataFilter;

        public WechatTenpayHttpClientFactory(
            IHttpClientFactory httpClientFactory,
            IWechatTenpayCertificateManagerFactory wechatTenpayCertificateManagerFactory,
            IWechatTenpayCertificateValueFactory wechatTenpayCertificateValueFactory,
            IApplicationsRepository applicationsRepository,
            IApplicationClientsRepository applicationClientsRepository,
            ILogger<WechatPayAppService> logger,
            IDataFilter dataFilter)
        {
            _httpClientFactory = httpClientFactory;
            _wechatTenpayCertificateManagerFactory = wechatTenpayCertificateManagerFactory;
            _wechatTenpayCertificateValueFactory = wechatTenpayCertificateValueFactory;
            _applicationsRepository = applicationsRepository;
            _applicationClientsRepository = applicationClientsRepository;
            _logger = logger;
            _dataFilter = dataFilter;
        }

        /// <inheritdoc/>
        public WechatTenpayClient Create(Guid appId)
        {
            try
            {
                Applications? application = null;
                ApplicationClients? applicationClient = null;
                // Disabling the tenant filter lets the lookups find records of any tenant. The
                // filter comes back when the using block ends, so both queries must stay inside
                // it.
                using (_dataFilter.Disable<IMultiTenant>())
                {
                    // Create is synchronous, so the async query is waited on with .Result.
                    application = _applicationsRepository.FindAsync(x => x.Id == appId).Result;
                    if (application == null)
                    {
                        throw new BusinessException(message: "application不存在");
                    }
                    // A missing client record and a record with an empty Config both end in the
                    // same business error, so nothing below runs without a config string.
                    applicationClient = _applicationClientsRepository.FindAsync(x => x.ApplicationId == application.Id).Result;
                    if (applicationClient == null || applicationClient.Config.IsNullOrEmpty())
                    {
                        throw new BusinessException(code: "未在支付配置中找到该 AppId 对应的配置。", message: "未在支付配置中找到该 AppId 对应的配置。");
                    }
                }

                
                // The config supplies the platform app id, merchant id, APIv3 secret and PKCS
                // certificate used below.
                var appConfig = JsonHelper.Deserialize<ApplicationClientConfigDto>(applicationClient.Config);

                _logger.LogInformation("开始执行商户证书解析");
                // Cached per PlatformAppId, merchant id and certificate, so the parsed key and serial
                // number are reused for every client of the same app and certificate.
                var merchantCertificate = _wechatTenpayCertificateValueFactory.Create(appConfig.PlatformAppId, appConfig.PKCSCert, appConfig.PlatfromPayId);
                
                // The platform certificate manager is keyed by PlatformAppId, not by the
                // application Guid, so applications with the same PlatformAppId share one manager.
                // AutoEncryptRequestSensitiveProperty makes the client encrypt sensitive request
                // fields itself.
                var options = new WechatTenpayClientOptions
                {
                    MerchantId = appConfig.PlatfromPayId,
                    MerchantV3Secret = appConfig.PlatfromPaySecret,
                    MerchantCertificateSerialNumber = merchantCertificate.SerialNumber,
                    MerchantCertificatePrivateKey = merchantCertificate.PrivateKey,
                    PlatformCertificateManager = _wechatTenpayCertificateManagerFactory.Create(appConfig.PlatformAppId),
                    
                    AutoEncryptRequestSensitiveProperty = true,
                };
                

                var client = new WechatTenpayClient(options);
                // Swapping the Flurl client factory makes every request of this client use
                // HttpClient instances from the injected IHttpClientFactory.
                client.Configure(settings => settings.FlurlHttpClientFactory = new DelegatingFlurlClientFactory(_httpClientFactory));
                return client;
            }
            catch (Exception ex)
            {
                // The failure is logged here and rethrown with its stack trace kept, so callers
                // still receive the original exception.
                _logger.LogError(ex, "wechatTenpayHttpClientFactory.Create方法异常");
                throw;
            }
        }
        
        
      

        /// <summary>
        /// Flurl asks this factory for its HttpClient. The handler that Flurl passes in is ignored.
        /// </summary>
        public class DelegatingFlurlClientFactory : DefaultHttpClientFactory
        {
            private readonly IHttpClientFactory _httpClientFactory;
            public DelegatingFlurlClientFactory(IHttpClientFactory httpClientFactory)
            {
                _httpClientFactory = httpClientFactory ?? throw new ArgumentNullException(nameof(httpClientFactory));
            }
            public override HttpClient CreateHttpClient(HttpMessageHandler handler)
            {
                // With no name given, this returns a client built from the default
                // IHttpClientFactory configuration.
                return _httpClientFactory.CreateClient();
            }
        }
    }
}
