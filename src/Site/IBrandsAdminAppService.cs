/*
 * Admin brand contract covering fetch, paging, insert, update and delete. Update takes the id
 * separately from the body, and delete returns no result, unlike the channel admin delete.
 */
using QuaviNia.XTime.Site.Site.Admin.Dtos;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.Site.Site
{
    public interface IBrandsAdminAppService : IApplicationService
    {
        Task<BrandsDto> GetAsync(Guid id);
        Task<PagedResultDto<BrandsPageDto>> GetPageAsync(BrandsPageRequestDto input);
        Task<BrandsCreateResponseDto> InsertAsync(BrandsCreateDto input);
        Task<BrandsUpdateResponseDto> UpdateAsync(Guid id, BrandsUpdateDto input);
        Task DeleteAsync(Guid id);
    }
}
