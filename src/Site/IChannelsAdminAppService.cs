/*
 * Admin channel contract for fetch, paging, insert, update and delete. Delete answers with a DTO
 * holding a bool Result, and update cannot change SiteId or ModuleCode because its input lacks
 * them.
 */
using QuaviNia.XTime.Site.Site.Admin.Dtos;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.Site.Site
{
    public interface IChannelsAdminAppService : IApplicationService
    {
        Task<ChannelsDto> GetAsync(Guid id);
        Task<PagedResultDto<ChannelsPageDto>> GetPageAsync(ChannelsPageRequestDto input);
        Task<ChannelsCreateResponseDto> InsertAsync(ChannelsCreateDto input);
        Task<ChannelsUpdateResponseDto> UpdateAsync(Guid id, ChannelsUpdateDto input);
        Task<ChannelsDeleteResponseDto> DeleteAsync(Guid id);
    }
}
