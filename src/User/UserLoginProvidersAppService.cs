/*
 * Returns the signed-in user's login-provider record for one application client, mapped to a DTO.
 */
using System;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;
using QuaviNia.XTime.Site.User.App.Dtos;
using QuaviNia.XTime.Site.Exceptions;

namespace QuaviNia.XTime.Site.User;
public class UserLoginProvidersAppService : SiteAppService, IUserLoginProvidersAppService
{
    private readonly IUserLoginProvidersRepository _userLoginProvidersRepository;

    public UserLoginProvidersAppService(IUserLoginProvidersRepository userLoginProvidersRepository)
    {
        _userLoginProvidersRepository = userLoginProvidersRepository;
    }

    #region 获取用户登录提供者(根据应用客户端Id)(前台/开放平台)
    public async Task<UserLoginProviderDto> SelectAsync(Guid applicationClientId)
    {
        // An empty client id is rejected before any query is made.
        if (applicationClientId == Guid.Empty) throw new ParameterValueErrorException(nameof(applicationClientId));
        // The filter matches on both the current user and the client id, so records of other users
        // are never returned.
        var userLoginProvider = await _userLoginProvidersRepository.FirstOrDefaultAsync(x => x.UserId == CurrentUser.Id&&x.ApplicationClientId == applicationClientId);
        // When nothing matches, a not-found exception is thrown instead of returning null.
        if (userLoginProvider == null) throw new DataNotExistsErrorException(nameof(userLoginProvider));
        return ObjectMapper.Map<UserLoginProviders, UserLoginProviderDto>(userLoginProvider);
    }
    #endregion
}
