/*
 * Public paged listing of logistics companies, using the public aliases of the admin page types.
 */
using QuaviNia.XTime.Site.Common.Public.Dtos;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.Site.Common;

public interface ILogisticsCompaniesPublicAppService : IApplicationService
{
    Task<PagedResultDto<LogisticsCompaniesPageDto>> GetPageAsync(LogisticsCompaniesPageRequestDto input);
}
