/*
 * ABP module for the site application layer, pulling in the DDD application, AutoMapper, caching
 * and identity domain modules.
 */
using Volo.Abp.Application;
using Volo.Abp.AutoMapper;
using Volo.Abp.Caching;
using Volo.Abp.Identity;
using Volo.Abp.Modularity;

namespace QuaviNia.XTime.Site;

/// <summary>
/// 站点应用模块
/// </summary>
[DependsOn(
    typeof(AbpDddApplicationModule),
    typeof(AbpAutoMapperModule),
    typeof(AbpCachingModule),
    typeof(AbpIdentityDomainModule)
)]
public class SiteApplicationModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        // Registers every AutoMapper profile in this assembly, including
        // SiteApplicationAutoMapperProfile.
        Configure<AbpAutoMapperOptions>(options => options.AddMaps<SiteApplicationModule>());
        // Registers IHttpClientFactory for injection.
        context.Services.AddHttpClient();
    }
}
