/*
 * Admin region listing that takes parent, level and keyword and returns flat rows.
 */
using QuaviNia.XTime.Site.Common.Admin.Dtos;
using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.Site.Common;

public interface IRegionsAdminAppService : IApplicationService
{
    Task<List<RegionsListResponseDto>> GetListAsync(RegionsListRequestDto input);
}
