/*
 * EF Core repository for Channels on SiteDbContext, Guid-keyed, with only the inherited base
 * operations.
 */
using QuaviNia.XTime.Site.Site;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace QuaviNia.XTime.Site.EntityFrameworkCore
{
    public class ChannelsRepository : EfCoreRepository<SiteDbContext, Channels, Guid>, IChannelsRepository
    {
        public ChannelsRepository(IServiceProvider sp) : base(sp) { }
    }
}
