/*
 * Public read-only category contract: a paged list driven by a page request, and one category
 * fetched by id.
 */
using QuaviNia.XTime.Site.Site.Public.Dtos;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.Site.Public.Site;

public interface ICategoriesPublicAppService : IApplicationService
{
    Task<PagedResultDto<CategoriesPageDto>> GetPageAsync(CategoriesPageRequestDto input);
    Task<CategoriesDto> SelectAsync(Guid id);
}
