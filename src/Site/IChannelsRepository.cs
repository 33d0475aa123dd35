/*
 * Guid-keyed repository for Channels that adds nothing to the standard repository.
 */
using Volo.Abp.Domain.Repositories;

namespace QuaviNia.XTime.Site.Site
{
    public interface IChannelsRepository : IRepository<Channels, Guid> { }
}
