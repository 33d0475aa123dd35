/*
 * Admin contract for advert spaces: get, page, create, update and delete, plus SelectAdvertAsync,
 * which pages the adverts themselves, keyed by space code, rather than the spaces.
 */
using QuaviNia.XTime.Site.Advert.Admin.Dtos;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.Site.Advert
{
    public interface IAdvertSpacesAdminAppService : IApplicationService
    {
        Task<AdvertSpacesDto> GetAsync(Guid id);
        Task<PagedResultDto<AdvertSpacesPageDto>> GetPageAsync(AdvertSpacePageRequestDto input);
        Task<PagedResultDto<AdvertsPageDto>> SelectAdvertAsync(AdvertPageAdminRequest input);
        Task<AdvertSpacesCreateResponseDto> InsertAsync(AdvertSpacesCreateDto input);
        Task<AdvertSpacesUpdateResponseDto> UpdateAsync(Guid id, AdvertSpacesUpdateDto input);
        /// <summary>
        /// Deletion reports its outcome through the Result flag of a DTO.
        /// </summary>
        Task<AdvertSpacesDeleteResponseDto> DeleteAsync(Guid id);
    }
}
