/*
 * Admin request that pairs one channel with a list of tags.
 */
namespace QuaviNia.XTime.Site.Common.Admin.Dtos;

public class ChannelTagsCreateDto
{
    public Guid ChannelId { get; set; }
    public List<TagsDto> Tags { get; set; }
}
