/*
 * Generic Guid-keyed repository for advert aggregates, with no extra queries.
 */
using Volo.Abp.Domain.Repositories;

namespace QuaviNia.XTime.Site.Advert
{
    public interface IAdvertsRepository : IRepository<Adverts, Guid> { }
}
