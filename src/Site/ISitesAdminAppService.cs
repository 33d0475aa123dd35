/*
 * Admin site contract for fetch, paging, insert and update; it offers no delete. Update passes the
 * id apart from the body.
 */
using QuaviNia.XTime.Site.Site.Admin.Dtos;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.Site.Site
{
    public interface ISitesAdminAppService : IApplicationService
    {
        Task<SitesDto> GetAsync(Guid id);
        Task<PagedResultDto<SitesPageDto>> GetPageAsync(SitesPageRequestDto input);
        Task<SitesCreateResponseDto> InsertAsync(SitesCreateDto input);
        Task<SitesUpdateResponseDto> UpdateAsync(Guid id, SitesUpdateDto input);
    }
}
