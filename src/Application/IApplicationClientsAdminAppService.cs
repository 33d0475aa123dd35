/*
 * Admin contract for application clients: get one by id with its Config, create under an
 * application, update by id, and page within one application.
 */
using Volo.Abp.Application.Services;
using Volo.Abp.Application.Dtos;
using QuaviNia.XTime.Site.Application.Admin.Dtos;

namespace QuaviNia.XTime.Site.Application;

public interface IApplicationClientsAdminAppService : IApplicationService
{
    Task<ApplicationClientsDto> GetAsync(Guid id);
    Task<ApplicationClientsCreateResponseDto> InsertAsync(ApplicationClientsCreateDto input);
    Task<ApplicationClientsUpdateResponseDto> UpdateAsync(Guid id, ApplicationClientsUpdateDto input);
    Task<PagedResultDto<ApplicationClientsPageResponseDto>> GetPageAsync(ApplicationClientsPageRequestDto input);
}
