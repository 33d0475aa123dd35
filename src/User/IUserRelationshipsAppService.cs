using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using QuaviNia.XTime.Site.User.App.Dtos;
using QuaviNia.XTime.Site.User.Dtos;

namespace QuaviNia.XTime.Site.User;
public interface IUserRelationshipsAppService : IApplicationService
{
    Task<UserRelationshipsCreateResponseDto> InsertAsync(UserRelationshipsCreateDto input);
    Task<PagedResultDto<UserRelationshipsPageResponseDto>> GetPageAsync(UserRelationshipsPageRequestDto input);
}
