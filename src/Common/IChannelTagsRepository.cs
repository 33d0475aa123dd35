/*
 * Generic Guid-keyed repository contract for channel-tag links, adding no methods.
 */
using Volo.Abp.Domain.Repositories;

namespace QuaviNia.XTime.Site.Common;

public interface IChannelTagsRepository : IRepository<ChannelTags, Guid> { }
