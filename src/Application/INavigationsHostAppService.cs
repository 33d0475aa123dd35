/*
 * Host navigation contract over the Host.Dtos shapes: get, page, insert, update, list and delete,
 * with requests scoped by application client rather than by site. UpdateParentIdAsync reparents
 * one node and returns a list of rows.
 */
using Volo.Abp.Application.Services;
using Volo.Abp.Application.Dtos;
using QuaviNia.XTime.Site.Application.Host.Dtos;

namespace QuaviNia.XTime.Site.Application;

public interface INavigationsHostAppService : IApplicationService
{
    Task<NavigationsDto> GetAsync(Guid id);
    Task<PagedResultDto<NavigationsPageResponseDto>> GetPageAsync(NavigationsPageRequestDto input);
    Task<NavigationsCreateResponseDto> InsertAsync(NavigationsCreateDto input);
    Task<NavigationsUpdateResponseDto> UpdateAsync(Guid id, NavigationsUpdateDto input);
    Task<List<NavigationsPageResponseDto>> GetListAsync(NavigationsListRequestDto input);
    Task DeleteAsync(Guid id);
    Task<List<NavigationsPageResponseDto>> UpdateParentIdAsync(Guid id, NavigationsUpdateParentIdRequestDto input);
}
