/*
 * Admin service contract for applications: read one by id, create, update by id, and fetch a
 * filtered page.
 */
using Volo.Abp.Application.Services;
using Volo.Abp.Application.Dtos;
using QuaviNia.XTime.Site.Application.Admin.Dtos;

namespace QuaviNia.XTime.Site.Admin.Application;

public interface IApplicationsAdminAppService : IApplicationService
{
    Task<ApplicationsDto> GetAsync(Guid id);
    Task<ApplicationsCreateResponseDto> InsertAsync(ApplicationsCreateDto input);
    Task<ApplicationsUpdateResponseDto> UpdateAsync(Guid id, ApplicationsUpdateDto input);
    /// <summary>
    /// Filters and paging come from ApplicationsPageRequestDto, and the rows are wrapped in a
    /// PagedResultDto.
    /// </summary>
    Task<PagedResultDto<ApplicationsPageResponseDto>> GetPageAsync(ApplicationsPageRequestDto input);
}
