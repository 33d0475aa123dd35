/*
 * EF Core repository for Categories on SiteDbContext, Guid-keyed, with only the inherited base
 * operations.
 */
using QuaviNia.XTime.Site.Site;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace QuaviNia.XTime.Site.EntityFrameworkCore
{
    public class CategoriesRepository : EfCoreRepository<SiteDbContext, Categories, Guid>, ICategoriesRepository
    {
        public CategoriesRepository(IServiceProvider sp) : base(sp) { }
    }
}
