/*
 * Service for capital accounts that only stores the injected account repository; it defines no
 * operations of its own.
 */
namespace QuaviNia.XTime.Site.User;
public class UserCapitalAccountsAppService : SiteAppService, IUserCapitalAccountsAppService
{
    private readonly IUserCapitalAccountsRepository _userCapitalAccountsRepository;

    public UserCapitalAccountsAppService(IUserCapitalAccountsRepository userCapitalAccountsRepository)
    {
        _userCapitalAccountsRepository = userCapitalAccountsRepository;
    }
}
