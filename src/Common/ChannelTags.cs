/*
 * Tenant-scoped link between a channel and a tag that stores its own copy of the tag name, a
 * content count, a sort order and a pin flag.
 */
using Volo.Abp.Domain.Entities;
using Volo.Abp.MultiTenancy;

namespace QuaviNia.XTime.Site.Common;

public class ChannelTags : Entity<Guid>, IMultiTenant
{
    public Guid? TenantId { get; set; }
    public Guid ChannelId { get; set; }
    public Guid TagId { get; set; }
    public string TagName { get; set; }
    public int ContentQuantity { get; set; }
    public int Sort { get; set; }
    public bool IsTop { get; set; }
}
