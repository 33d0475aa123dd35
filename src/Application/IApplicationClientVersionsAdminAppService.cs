/*
 * Admin contract for client versions: select by id, create, update, delete and page. Create and
 * update responses carry the numeric parts that ApplicationClientVersionsManager takes from the
 * version text.
 */
using Volo.Abp.Application.Services;
using Volo.Abp.Application.Dtos;
using QuaviNia.XTime.Site.Application.Admin.Dtos;

namespace QuaviNia.XTime.Site.Application;

public interface IApplicationClientVersionsAdminAppService : IApplicationService
{
    Task<ApplicationClientVersionsDto> SelectAsync(Guid id);
    Task<ApplicationClientVersionsCreateResponseDto> InsertAsync(ApplicationClientVersionsCreateDto input);
    Task<ApplicationClientVersionsUpdateResponseDto> UpdateAsync(Guid id, ApplicationClientVersionsUpdateDto input);
    Task DeleteAsync(Guid id);
    Task<PagedResultDto<ApplicationClientVersionsPageResponseDto>> GetPageAsync(ApplicationClientVersionsPageRequestDto input);
}
