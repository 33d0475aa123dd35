using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using QuaviNia.XTime.Site.User.App.Dtos;

namespace QuaviNia.XTime.Site.User;
public interface IUserPointsLogsAppService : IApplicationService
{
    Task<PagedResultDto<UserPointsLogsPageDto>> GetPageAsync(UserPointsLogsPageRequestDto input);
}
