/*
 * EF Core repository for LogisticsCompanies on SiteDbContext, Guid-keyed, adding nothing beyond
 * inherited base operations.
 */
using QuaviNia.XTime.Site.Common;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace QuaviNia.XTime.Site.EntityFrameworkCore;

public class LogisticsCompaniesRepository : EfCoreRepository<SiteDbContext, LogisticsCompanies, Guid>, ILogisticsCompaniesRepository
{
    public LogisticsCompaniesRepository(IServiceProvider sp) : base(sp) { }
}
