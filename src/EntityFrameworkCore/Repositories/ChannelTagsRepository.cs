/*
 * EF Core repository for ChannelTags on SiteDbContext, Guid-keyed, with only the inherited base
 * operations.
 */
using QuaviNia.XTime.Site.Common;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace QuaviNia.XTime.Site.EntityFrameworkCore;

public class ChannelTagsRepository : EfCoreRepository<SiteDbContext, ChannelTags, Guid>, IChannelTagsRepository
{
    public ChannelTagsRepository(IServiceProvider sp) : base(sp) { }
}
