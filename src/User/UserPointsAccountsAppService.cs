/*
 * Fetches the signed-in user's points account and returns it as a DTO.
 */
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;
using QuaviNia.XTime.Site.User.App.Dtos;
using QuaviNia.XTime.Site.Exceptions;

namespace QuaviNia.XTime.Site.User;
public class UserPointsAccountsAppService : SiteAppService, IUserPointsAccountsAppService
{
    private readonly IUserPointsAccountsRepository _userPointsAccountsRepository;

    public UserPointsAccountsAppService(IUserPointsAccountsRepository userPointsAccountsRepository)
    {
        _userPointsAccountsRepository = userPointsAccountsRepository;
    }

    #region 获取当前用户积分资金账户
    /// <summary>
    /// 获取当前用户积分资金账户
    /// </summary>
    /// <returns></returns>
    public async virtual Task<UserPointsAccountsDto> SelectCurrentAsync()
    {
        var response = new UserPointsAccountsDto();

        // The first account with the current user's id is taken. If none exists, a not-found
        // exception is thrown rather than returning an empty DTO.
        var userPointsAccount = await _userPointsAccountsRepository.FirstOrDefaultAsync(x => x.UserId == CurrentUser.Id);
        if (userPointsAccount == null) throw new DataNotExistsErrorException(nameof(userPointsAccount));

        // The mapped result replaces the empty DTO created above.
        response = ObjectMapper.Map<UserPointsAccounts, UserPointsAccountsDto>(userPointsAccount);

        return response;
    }
    #endregion
}
