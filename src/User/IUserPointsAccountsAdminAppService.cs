using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using QuaviNia.XTime.Site.User.Admin.Dtos;

namespace QuaviNia.XTime.Site.User;
public interface IUserPointsAccountsAdminAppService : IApplicationService
{
    Task<PagedResultDto<UserPointsAccountsPageDto>> GetPageAsync(UserPointsAccountsPageRequestDto input);
}
