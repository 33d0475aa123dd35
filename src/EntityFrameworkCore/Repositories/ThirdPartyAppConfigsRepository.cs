/*
 * EF Core repository for ThirdPartyAppConfigs on SiteDbContext, Guid-keyed, adding nothing beyond
 * inherited base operations.
 */
using QuaviNia.XTime.Site.Common;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace QuaviNia.XTime.Site.EntityFrameworkCore;

public class ThirdPartyAppConfigsRepository : EfCoreRepository<SiteDbContext, ThirdPartyAppConfigs, Guid>, IThirdPartyAppConfigsRepository
{
    public ThirdPartyAppConfigsRepository(IServiceProvider sp) : base(sp) { }
}
