/*
 * Admin operations for logistics companies: fetch one by Id, page by keyword, create, and update
 * by Id. Each operation returns its matching response DTO.
 */
using QuaviNia.XTime.Site.Common.Admin.Dtos;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.Site.Common;

public interface ILogisticsCompaniesAdminAppService : IApplicationService
{
    Task<LogisticsCompaniesDto> GetAsync(Guid id);
    Task<PagedResultDto<LogisticsCompaniesPageDto>> GetPageAsync(LogisticsCompaniesPageRequestDto input);
    Task<LogisticsCompaniesCreateResponseDto> InsertAsync(LogisticsCompaniesCreateDto input);
    Task<LogisticsCompaniesUpdateResponseDto> UpdateAsync(Guid id, LogisticsCompaniesUpdateDto input);
}
