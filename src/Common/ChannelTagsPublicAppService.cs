/*
 * Returns one page of the tags that belong to a single channel, ordered by the requested sort type
 * and optionally limited to pinned or unpinned tags. The request's page size and skip count go
 * into an ABP paging request. The filtered query is counted, then paged, loaded and mapped to page
 * DTOs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuaviNia.XTime.Site.Common;
using Volo.Abp.Domain.Repositories;
using Microsoft.AspNetCore.Authorization;
using Volo.Abp.Application.Services;
using Volo.Abp.Application.Dtos;
using QuaviNia.XTime.Site.Common.Public.Dtos;
using QuaviNia.XTime.Site.Enum.Common;

namespace QuaviNia.XTime.Site.Common
{
    public class ChannelTagsPublicAppService: SiteAppService, IChannelTagsPublicAppService
    {
        private readonly IChannelTagsRepository _channelTagsRepository;

        public ChannelTagsPublicAppService(
            IChannelTagsRepository channelTagsRepository)
        {
            _channelTagsRepository = channelTagsRepository;
        }

        /// <summary>
        /// ByGetPage的分页查询
        /// </summary>
        public async Task<PagedResultDto<ChannelTagsPageDto>> GetPageAsync(ChannelTagsPageRequestDto input)
        {
            var response = new PagedResultDto<ChannelTagsPageDto>();

            #region 构造分页请求
            var requestDto = new PagedAndSortedResultRequestDto();
            requestDto.MaxResultCount = input.PageSize; // 每页大小
            requestDto.SkipCount = input.GetSkipCount(); // 跳过记录数
            #endregion

            var channelTagsQueryable = await _channelTagsRepository.GetQueryableAsync();
            var query = channelTagsQueryable
                .Where(tags => tags.ChannelId == input.ChannelId);
            // Any sort type other than these two adds no ordering, so the database decides the row
            // order.
            switch (input.SortType)
            {
                case SortType.Sort:
                    query = query.OrderByDescending(tags => tags.Sort);
                    break;
                case SortType.ContentQuantity:
                    query = query.OrderByDescending(tags => tags.ContentQuantity);
                    break;
            }

            // When IsTop is null the filter is skipped, and both pinned and unpinned tags are
            // returned.
            query = query
                .WhereIf(input.IsTop.HasValue, x => x.IsTop == input.IsTop);

            // The total is counted before paging, so it reflects every matching tag of the
            // channel, not just the rows on the current page.
            var count = query.Count();

            // 分页
            var request = query
                .PageBy(requestDto);
            var list = request.ToList();
            var dtos = ObjectMapper.Map<List<ChannelTags>, List<ChannelTagsPageDto>>(list);

            response = new PagedResultDto<ChannelTagsPageDto>(
                count,
                dtos
            );
            return response;
        }
    }
}
