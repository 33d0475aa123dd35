/*
 * Guid-keyed repository for Brands that adds nothing to the standard repository.
 */
using Volo.Abp.Domain.Repositories;

namespace QuaviNia.XTime.Site.Site
{
    public interface IBrandsRepository : IRepository<Brands, Guid> { }
}
