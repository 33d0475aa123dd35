/*
 * Public paged listing of navigations, taking a request that adds ParentCode to the host paging
 * fields.
 */
using Volo.Abp.Application.Services;
using Volo.Abp.Application.Dtos;
using QuaviNia.XTime.Site.Application.Public.Dtos;

namespace QuaviNia.XTime.Site.Application.Public;

public interface INavigationsPublicAppService : IApplicationService
{
    Task<PagedResultDto<NavigationsPageResponseDto>> GetPageAsync(NavigationsPageRequestDto input);
}
