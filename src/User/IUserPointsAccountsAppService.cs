using Volo.Abp.Application.Services;
using QuaviNia.XTime.Site.User.App.Dtos;

namespace QuaviNia.XTime.Site.User;
public interface IUserPointsAccountsAppService : IApplicationService
{
    Task<UserPointsAccountsDto> SelectCurrentAsync();
}
