/*
 * Guid-keyed repository for Sites; SitesManager uses it to load a site before updating it.
 */
using Volo.Abp.Domain.Repositories;

namespace QuaviNia.XTime.Site.Site
{
    public interface ISitesRepository : IRepository<Sites, Guid> { }
}
