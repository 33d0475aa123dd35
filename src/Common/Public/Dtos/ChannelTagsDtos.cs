/*
 * Public paging request for one channel's tags, with a SortType and a nullable IsTop. The row
 * shape mirrors the ChannelTags entity without TenantId.
 */
using QuaviNia.XTime.Site.Enum.Common;

namespace QuaviNia.XTime.Site.Common.Public.Dtos;

public class ChannelTagsPageRequestDto : PagedRequestDto
{
    public Guid ChannelId { get; set; }
    public SortType SortType { get; set; }
    public bool? IsTop { get; set; }
}

public class ChannelTagsPageDto
{
    public Guid Id { get; set; }
    public Guid ChannelId { get; set; }
    public Guid TagId { get; set; }
    public string TagName { get; set; }
    public int ContentQuantity { get; set; }
    public int Sort { get; set; }
    public bool IsTop { get; set; }
}
