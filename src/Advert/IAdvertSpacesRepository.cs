/*
 * Generic Guid-keyed repository for advert space aggregates, with no extra queries.
 */
using Volo.Abp.Domain.Repositories;

namespace QuaviNia.XTime.Site.Advert
{
    public interface IAdvertSpacesRepository : IRepository<AdvertSpaces, Guid> { }
}
