/*
 * EF Core repository for Regions on SiteDbContext, keyed by int rather than Guid.
 */
using QuaviNia.XTime.Site.Common;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace QuaviNia.XTime.Site.EntityFrameworkCore;

public class RegionsRepository : EfCoreRepository<SiteDbContext, Regions, int>, IRegionsRepository
{
    public RegionsRepository(IServiceProvider sp) : base(sp) { }
}
