/*
 * EF Core repository for Brands on SiteDbContext, Guid-keyed, with only the inherited base
 * operations.
 */
using QuaviNia.XTime.Site.Site;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace QuaviNia.XTime.Site.EntityFrameworkCore
{
    public class BrandsRepository : EfCoreRepository<SiteDbContext, Brands, Guid>, IBrandsRepository
    {
        public BrandsRepository(IServiceProvider sp) : base(sp) { }
    }
}
