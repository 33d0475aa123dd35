/*
 * EF Core repository for Sites on SiteDbContext, Guid-keyed, with only inherited operations.
 */
using QuaviNia.XTime.Site.Site;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace QuaviNia.XTime.Site.EntityFrameworkCore
{
    public class SitesRepository : EfCoreRepository<SiteDbContext, Sites, Guid>, ISitesRepository
    {
        public SitesRepository(IServiceProvider sp) : base(sp) { }
    }
}
