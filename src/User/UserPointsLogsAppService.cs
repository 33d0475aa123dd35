/*
 * Pages through points-flow log entries recorded against the signed-in user's points accounts. The
 * current user's account ids form a subquery that filters the logs, and each log is then
 * inner-joined to its site and left-joined to its channel. After the whole result is counted, the
 * query is ordered, paged and projected into DTOs that hold the original and current points plus
 * the site and channel names.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using QuaviNia.XTime.Site.Site;
using QuaviNia.XTime.Site.User.App.Dtos;

namespace QuaviNia.XTime.Site.User;
public class UserPointsLogsAppService : SiteAppService, IUserPointsLogsAppService
{
    private readonly IUserPointsLogsRepository _userPointsLogsRepository;
    private readonly ISitesRepository _sitesRepository;
    private readonly IChannelsRepository _channelsRepository;
    public UserPointsLogsAppService(IUserPointsLogsRepository userPointsLogsRepository, ISitesRepository sitesRepository, IChannelsRepository channelsRepository)
    {
        _userPointsLogsRepository = userPointsLogsRepository;
        _sitesRepository = sitesRepository;
        _channelsRepository = channelsRepository;
    }
    #region 前台 - 获取日志分页列表
    /// <summary>
    /// 获取分页列表
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public async virtual Task<PagedResultDto<UserPointsLogsPageDto>> GetPageAsync(UserPointsLogsPageRequestDto input)
    {
        var response = new PagedResultDto<UserPointsLogsPageDto>();
        var pagedRequest = new PagedAndSortedResultRequestDto();
        // The paging values come from the request. PageBy later skips SkipCount rows and takes up
        // to MaxResultCount, so with SkipCount 20 and MaxResultCount 10 it returns rows 21 to 30.
        pagedRequest.MaxResultCount = input.PageSize;
        pagedRequest.SkipCount = input.GetSkipCount();

        var userPointsLogsQueryable = await _userPointsLogsRepository.GetQueryableAsync();
        var sitesQueryable = await _sitesRepository.GetQueryableAsync();
        var channelsQueryable = await _channelsRepository.GetQueryableAsync();
        // The repository is resolved lazily from the service provider, and only its queryable is
        // needed here.
        var userPointsAccountsQueryable = await LazyServiceProvider.LazyGetRequiredService<IUserPointsAccountsRepository>().GetQueryableAsync();
        var currentAccountIds = userPointsAccountsQueryable.Where(account => account.UserId == CurrentUser.Id).Select(account => account.Id);

        // The inner join excludes logs with no matching site. A log with no matching channel is
        // kept with a null channel, which is later shown as 无.
        var queryable = userPointsLogsQueryable
             .Where(logs => currentAccountIds.Contains(logs.AccountId))
             .Join(sitesQueryable, logs => logs.SiteId, sites => sites.Id, (logs, sites) => new { logs, sites })
             .GroupJoin(channelsQueryable, q1 => q1.logs.ChannelPageId, channel => channel.Id, (q1, channels) => new { logs = q1.logs, sites = q1.sites, channels })
             .SelectMany(q2 => q2.channels.DefaultIfEmpty(), (q2, channel) => new { logs = q2.logs, sites = q2.sites, channels = channel });

        var list = new List<UserPointsLogsPageDto>();
        // Counting the unpaged query gives the full total that is returned alongside the page.
        var totalCount = queryable.Count();

        // Newest first, then by id, so every page sees the same row order.
        list = queryable.OrderByDescending(x => x.logs.CreationTime).ThenBy(x => x.logs.Id).PageBy(pagedRequest).Select(x => new UserPointsLogsPageDto()
        {
            AccountId = x.logs.AccountId,
            ChannelPageName = x.channels != null ? x.channels.ChannelName : "无",
            SiteName = x.sites != null ? x.sites.Name : "未知",
            CreationTime = x.logs.CreationTime,
            CurrentPoints = x.logs.CurrentPoints,
            FlowType = x.logs.FlowType,
            Id = x.logs.Id,
            OperationTime = x.logs.OperationTime,
            OperationType = x.logs.OperationType,
            OriginalPoints = x.logs.OriginalPoints,
            RemarkWord = x.logs.RemarkWord,
            ReviewStatus = x.logs.ReviewStatus,
            Reviewer = x.logs.Reviewer,
        }).ToList();

        response = new PagedResultDto<UserPointsLogsPageDto>(totalCount, list);
        return response;
    }
    #endregion
}
