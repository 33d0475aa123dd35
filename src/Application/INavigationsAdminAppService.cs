/*
 * Admin navigation contract over the site-scoped DTOs. It matches the host contract except that
 * creation goes through InsertSiteAsync, whose input carries a SiteId. UpdateParentIdAsync
 * reparents one node and returns a list of navigation rows.
 */
using Volo.Abp.Application.Services;
using Volo.Abp.Application.Dtos;
using QuaviNia.XTime.Site.Application.Admin.Dtos;

namespace QuaviNia.XTime.Site.Application;

public interface INavigationsAdminAppService : IApplicationService
{
    Task<NavigationsDto> GetAsync(Guid id);
    Task<PagedResultDto<NavigationsPageResponseDto>> GetPageAsync(NavigationsPageRequestDto input);
    Task<NavigationsCreateResponseDto> InsertSiteAsync(NavigationsCreateDto input);
    Task<NavigationsUpdateResponseDto> UpdateAsync(Guid id, NavigationsUpdateDto input);
    Task<List<NavigationsPageResponseDto>> GetListAsync(NavigationsListRequestDto input);
    Task DeleteAsync(Guid id);
    Task<List<NavigationsPageResponseDto>> UpdateParentIdAsync(Guid id, NavigationsUpdateParentIdRequestDto input);
}
