/*
 * EF Core repository for BrandCategories on SiteDbContext, Guid-keyed, adding nothing beyond
 * inherited base operations.
 */
using QuaviNia.XTime.Site.Site;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace QuaviNia.XTime.Site.EntityFrameworkCore
{
    public class BrandCategoriesRepository : EfCoreRepository<SiteDbContext, BrandCategories, Guid>, IBrandCategoriesRepository
    {
        public BrandCategoriesRepository(IServiceProvider sp) : base(sp) { }
    }
}
