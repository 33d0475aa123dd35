/*
 * Builds one page of capital-flow log entries that belong to the signed-in user's capital
 * accounts. The log query is filtered by the ids of that user's accounts, inner-joined to sites
 * and left-joined to channels, all composed as one query before anything is read. The total is
 * counted over the full filtered set, and then the rows are sorted, paged and projected into page
 * DTOs that carry the site and channel names.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using QuaviNia.XTime.Site.Site;
using QuaviNia.XTime.Site.User.App.Dtos;

namespace QuaviNia.XTime.Site.User;
public class UserCapitalLogsAppService : SiteAppService, IUserCapitalLogsAppService
{
    private readonly IUserCapitalLogsRepository _userCapitalLogsRepository;
    private readonly ISitesRepository _sitesRepository;
    private readonly IChannelsRepository _channelsRepository;
    public UserCapitalLogsAppService(IUserCapitalLogsRepository userCapitalLogsRepository, IChannelsRepository channelsRepository, ISitesRepository sitesRepository)
    {
        _userCapitalLogsRepository = userCapitalLogsRepository;
        _channelsRepository = channelsRepository;
        _sitesRepository = sitesRepository;
    }

    #region 前台 - 获取日志分页列表
    /// <summary>
    /// 获取分页列表
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public async virtual Task<PagedResultDto<UserCapitalLogsPageDto>> GetPageAsync(UserCapitalLogsPageRequestDto input)
    {
        var response = new PagedResultDto<UserCapitalLogsPageDto>();
        // The caller's page size and skip count are copied into the paging request that PageBy
        // uses below.
        var pagedRequest = new PagedAndSortedResultRequestDto();
        pagedRequest.MaxResultCount = input.PageSize;
        pagedRequest.SkipCount = input.GetSkipCount();

        var userCapitalLogsQueryable = await _userCapitalLogsRepository.GetQueryableAsync();
        var sitesQueryable = await _sitesRepository.GetQueryableAsync();
        var channelsQueryable = await _channelsRepository.GetQueryableAsync();
        // The accounts repository is resolved on demand through the lazy service provider rather
        // than injected in the constructor.
        var userCapitalAccountsQueryable = await LazyServiceProvider.LazyGetRequiredService<IUserCapitalAccountsRepository>().GetQueryableAsync();
        // This stays an unexecuted query, so the Contains filter below is composed into the log
        // query instead of loading the ids first.
        var currentAccountIds = userCapitalAccountsQueryable.Where(account => account.UserId == CurrentUser.Id).Select(account => account.Id);
        // The site join is an inner join, so a log whose SiteId matches no site is left out. The
        // GroupJoin plus DefaultIfEmpty keeps a log with no matching channel and pairs it with a
        // null channel.
        var queryable = userCapitalLogsQueryable
             .Where(logs => currentAccountIds.Contains(logs.AccountId))
             .Join(sitesQueryable, logs => logs.SiteId, sites => sites.Id, (logs, sites) => new { logs, sites })
             .GroupJoin(channelsQueryable, q1 => q1.logs.ChannelPageId, channel => channel.Id, (q1, channels) => new { logs = q1.logs, sites = q1.sites, channels })
             .SelectMany(q2 => q2.channels.DefaultIfEmpty(), (q2, channel) => new { logs = q2.logs, sites = q2.sites, channels = channel });


        var list = new List<UserCapitalLogsPageDto>();
        // The count runs before paging, so the total covers every matching log and not just the
        // current page.
        var totalCount = queryable.Count();

        // Newest first, then by id, so every page sees the same row order.
        list = queryable.OrderByDescending(x => x.logs.CreationTime).ThenBy(x => x.logs.Id).PageBy(pagedRequest).Select(x => new UserCapitalLogsPageDto()
        {
            AccountId = x.logs.AccountId,
            ChannelPageName = x.channels != null ? x.channels.ChannelName : "无",
            SiteName = x.sites != null ? x.sites.Name : "未知",
            CreationTime = x.logs.CreationTime,
            CurrentCapital = x.logs.CurrentCapital,
            FlowType = x.logs.FlowType,
            Id = x.logs.Id,
            OperationTime = x.logs.OperationTime,
            OperationType = x.logs.OperationType,
            OriginalCapital = x.logs.OriginalCapital,
            RemarkWord = x.logs.RemarkWord,
            ReviewStatus = x.logs.ReviewStatus,
            Reviewer = x.logs.Reviewer,
        }).ToList();

        response = new PagedResultDto<UserCapitalLogsPageDto>(totalCount, list);
        return response;
    }
    #endregion
}
