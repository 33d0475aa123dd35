using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.Site;

/// <summary>
/// 站点应用服务基类
/// </summary>
public abstract class SiteAppService : ApplicationService
{
}
