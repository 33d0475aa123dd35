/*
 * Handles user invitation relationships. Creation goes through UserRelationshipsManager, and the
 * entity it returns is mapped to a response. Paging lists the relationships in which the signed-in
 * user is the inviter. The paging query joins relationship rows to identity users, counts every
 * match, then fetches one page and maps it to response DTOs.
 */
using Microsoft.AspNetCore.Authorization;
using Volo.Abp.Application.Dtos;
using QuaviNia.XTime.Site.Enum.User;
using QuaviNia.XTime.Site.User.App.Dtos;
using QuaviNia.XTime.Site.User.Dtos;
using QuaviNia.XTime.Site.User.Manager;

namespace QuaviNia.XTime.Site.User
{
    public class UserRelationshipsAppService : SiteAppService, IUserRelationshipsAppService
    {
        private readonly IUserRelationshipsRepository _userRelationshipsRepository;
        private readonly UserRelationshipsManager _userRelationshipsManager;
        private readonly IIdentityUserRepository _identityUserRepository;
        public UserRelationshipsAppService(
            IUserRelationshipsRepository userRelationshipsRepository,
            UserRelationshipsManager userRelationshipsManager,
            IIdentityUserRepository identityUserRepository
            ) : base()
        {
            _userRelationshipsRepository = userRelationshipsRepository;
            _userRelationshipsManager = userRelationshipsManager;
            _identityUserRepository = identityUserRepository;
        }

        /// <summary>
        /// 添加用户关系
        /// </summary>
        public virtual async Task<UserRelationshipsCreateResponseDto> InsertAsync(UserRelationshipsCreateDto input)
        {
            var response = new UserRelationshipsCreateResponseDto();

            // All rules for resolving the inviter code and building the relationship sit in the
            // manager. This method only maps the entity the manager returns.
            var model = await _userRelationshipsManager.CreateAsync(input.UserId, input.InviterCode, input.Status);

            response = ObjectMapper.Map<UserRelationships, UserRelationshipsCreateResponseDto>(model);

            return response;
        }

        /// <summary>
        /// 获取用户关系列表
        /// </summary>
        public virtual async Task<PagedResultDto<UserRelationshipsPageResponseDto>> GetPageAsync(UserRelationshipsPageRequestDto input)
        {
            var userRelationQueryable = await _userRelationshipsRepository.GetQueryableAsync();
            var userQueryable = await _identityUserRepository.GetQueryableAsync();

            // The inner join on UserId drops relationships that have no matching identity user.
            // Only rows whose InviterId equals the current user's id are kept, ordered newest
            // CreateDate first.
            var userRelationQueryResult = from userRelation in userRelationQueryable
                                          join user in userQueryable on userRelation.UserId equals user.Id
                                          where userRelation.InviterId == CurrentUser.Id
                                          orderby userRelation.CreateDate descending
                                          select new { userRelation, user };

            var userRelationResult = userRelationQueryResult.Select(x => new
            {
                UserRelation = x.userRelation,
                User = x.user
            });

            #region 分页

            var pageQuery = new PagedAndSortedResultRequestDto();
            pageQuery.MaxResultCount = input.PageSize;
            pageQuery.SkipCount = input.GetSkipCount();

            // The total is counted over the whole filtered query before paging. It is therefore
            // the full number of matches, not the page size, and it runs as a separate query from
            // the page fetch.
            var totalCount = userRelationResult.Count();

            // PageBy skips SkipCount rows and then takes MaxResultCount rows. With a page size of
            // 10 and a skip count of 20, it yields rows 21 to 30 of the newest-first order.
            var queryResult = userRelationResult.PageBy(pageQuery);

            // ToList runs the paged query, and the projection keeps only the listed columns.
            // InviterName comes from the joined user, which is the account matched on the
            // relationship's UserId.
            var pageResult = queryResult.Select(x => new
            {
                CreateDate = x.UserRelation.CreateDate,
                Id = x.UserRelation.Id,
                InviterId = x.UserRelation.InviterId,
                InviterName = x.User.Name,
                Layer = x.UserRelation.Layer,
                Status = x.UserRelation.Status
            }).ToList();

            // Each fetched row is mapped in memory to one response DTO, keeping the page order.
            var pageResponse = pageResult.Select(x => new UserRelationshipsPageResponseDto()
            {
                CreateDate = x.CreateDate,
                Id = x.Id,
                InviterId = x.InviterId,
                InviterName = x.InviterName,
                Layer = x.Layer,
                Status = x.Status
            }).ToList();

            // The result pairs the full count with only this page's items, so callers can work out
            // the number of pages.
            var pageEntity = new PagedResultDto<UserRelationshipsPageResponseDto>(totalCount, pageResponse);

            #endregion

            return pageEntity;
        }
    }
}
