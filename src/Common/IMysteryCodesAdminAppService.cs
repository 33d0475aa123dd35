/*
 * Admin operations on mystery codes: create one, and fetch or delete one by its Code string.
 */
using QuaviNia.XTime.Site.Common.Admin.Dtos;
using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.Site.Common;

public interface IMysteryCodesAdminAppService : IApplicationService
{
    Task<MysteryCodesCreateResponseDto> InsertAsync(MysteryCodesCreateDto input);
    Task<MysteryCodesDto> GetAsync(string code);
    Task DeleteAsync(string code);
}
