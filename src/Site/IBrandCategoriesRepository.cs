/*
 * Guid-keyed repository for brand-category links that adds nothing to the standard repository.
 */
using Volo.Abp.Domain.Repositories;

namespace QuaviNia.XTime.Site.Site
{
    public interface IBrandCategoriesRepository : IRepository<BrandCategories, Guid> { }
}
