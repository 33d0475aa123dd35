/*
 * Builds a new channel-tag link from plain values, mapping quantity to ContentQuantity. It returns
 * a completed task and saves nothing, so the caller must insert the result.
 */
using Volo.Abp.Domain.Services;

namespace QuaviNia.XTime.Site.Common.Manager;

public class ChannelTagsManager : DomainService
{
    public Task<ChannelTags> CreateAsync(Guid? tenantId, Guid channelId, Guid tagId, string tagName, int quantity, int sort, bool isTop)
    {
        return Task.FromResult(new ChannelTags
        {
            TenantId = tenantId,
            ChannelId = channelId,
            TagId = tagId,
            TagName = tagName,
            ContentQuantity = quantity,
            Sort = sort,
            IsTop = isTop
        });
    }
}
