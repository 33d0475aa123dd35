/*
 * Lists users' points accounts one page at a time for the admin side. Each account is inner-joined
 * to its identity user, ordered by the user's creation time with the newest first, and optionally
 * narrowed to one user name. The total is counted before paging, and each page row carries the
 * account's point balances together with the user name.
 */
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Identity;
using QuaviNia.XTime.Site.User.Admin.Dtos;

namespace QuaviNia.XTime.Site.User;
public class UserPointsAccountsAdminAppService : SiteAppService, IUserPointsAccountsAdminAppService
{
    private readonly IUserPointsAccountsRepository _userPointsAccountsRepository;
    private readonly IIdentityUserRepository _identityUserRepository;
    public UserPointsAccountsAdminAppService(IUserPointsAccountsRepository userPointsAccountsRepository, IIdentityUserRepository identityUserRepository)
    {
        _userPointsAccountsRepository = userPointsAccountsRepository;
        _identityUserRepository = identityUserRepository;
    }

    #region 获取分页
    /// <summary>
    /// 获取分页
    /// </summary>
    /// <returns></returns>
    public virtual async Task<PagedResultDto<UserPointsAccountsPageDto>> GetPageAsync(UserPointsAccountsPageRequestDto input)
    {
        var response = new PagedResultDto<UserPointsAccountsPageDto>();
        var pagedRequest = new PagedAndSortedResultRequestDto();
        pagedRequest.MaxResultCount = input.PageSize;
        pagedRequest.SkipCount = input.GetSkipCount();

        var userPointsAccountsQueryable = await _userPointsAccountsRepository.GetQueryableAsync();
        var identityUserQueryable = await _identityUserRepository.GetQueryableAsync();
        // The inner join drops any account whose UserId matches no identity user. The name filter
        // applies only when a keyword is given, and it needs an exact match, so the keyword "bob"
        // does not match "bobby".
        var queryable = userPointsAccountsQueryable
            .Join(identityUserQueryable, account => account.UserId, user => user.Id, (account, user) => new { account, user })
            .OrderByDescending(x => x.user.CreationTime)
            .Select(x => new
        {
            x.account,
            x.user
        }).WhereIf(!string.IsNullOrEmpty(input.Keyword), x => x.user.UserName == input.Keyword);

        // The count runs before PageBy, so the total covers all matching accounts.
        var totalCount = queryable.Count();
        // PageBy skips SkipCount rows and then takes at most MaxResultCount rows of the ordered
        // result.
        var list = queryable.PageBy(pagedRequest).Select(x => new UserPointsAccountsPageDto()
        {
            ExchangeMoneyPoints = x.account.ExchangeMoneyPoints,
            UserName = x.user.UserName,
            NormalPoints = x.account.NormalPoints,
            TotalPoints = x.account.TotalPoints,
            UserId = x.account.UserId
        }).ToList();

        response = new PagedResultDto<UserPointsAccountsPageDto>(totalCount, list);
        return response;
    }

    #endregion
}
