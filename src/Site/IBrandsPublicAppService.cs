/*
 * Read-only public brand contract: one brand by id, or a page built from channel, initial and
 * keyword.
 */
using QuaviNia.XTime.Site.Site.Public.Dtos;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.Site.Site
{
    public interface IBrandsPublicAppService : IApplicationService
    {
        Task<BrandsDto> GetAsync(Guid id);
        Task<PagedResultDto<BrandsPageDto>> GetPageAsync(BrandsPageRequestDto input);
    }
}
