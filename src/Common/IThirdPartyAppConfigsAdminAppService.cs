/*
 * Admin management of third-party app settings: select one by Id or by SiteId plus Code, page by
 * keyword, create, and update. Update returns the create response type, which holds every field
 * including SecretKey.
 */
using QuaviNia.XTime.Site.Common.Admin.Dtos;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.Site.Common;

public interface IThirdPartyAppConfigsAdminAppService : IApplicationService
{
    Task<ThirdPartyAppConfigsDto> SelectAsync(Guid id);
    Task<ThirdPartyAppConfigsDto> SelectAsync(ThirdPartyAppConfigsSelectRequestDto input);
    Task<PagedResultDto<ThirdPartyAppConfigsPageResponseDto>> GetPageAsync(ThirdPartyAppConfigsPageRequestDto input);
    Task<ThirdPartyAppConfigsCreateResponseDto> InsertAsync(ThirdPartyAppConfigsCreateDto input);
    Task<ThirdPartyAppConfigsCreateResponseDto> UpdateAsync(Guid id, ThirdPartyAppConfigsUpdateDto input);
}
