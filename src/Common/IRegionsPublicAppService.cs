/*
 * Public region listing that uses the same request and row shapes as admin.
 */
using QuaviNia.XTime.Site.Common.Public.Dtos;
using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.Site.Common;

public interface IRegionsPublicAppService : IApplicationService
{
    Task<List<RegionsListResponseDto>> GetListAsync(RegionsListRequestDto input);
}
