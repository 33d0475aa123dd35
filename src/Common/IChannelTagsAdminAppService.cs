/*
 * Admin write operations on channel-tag links; update receives both the old and the new
 * channel-tag sets.
 */
using QuaviNia.XTime.Site.Common.Admin.Dtos;
using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.Site.Common;

public interface IChannelTagsAdminAppService : IApplicationService
{
    Task InsertAsync(ChannelTagsCreateDto input);
    Task DeleteAsync(ChannelTagsCreateDto input);
    Task UpdateAsync(ChannelTagsCreateDto oldTag, ChannelTagsCreateDto newTag);
}
