/*
 * Guid-keyed repository for Categories that adds nothing to the standard repository.
 */
using Volo.Abp.Domain.Repositories;

namespace QuaviNia.XTime.Site.Site
{
    public interface ICategoriesRepository : IRepository<Categories, Guid> { }
}
