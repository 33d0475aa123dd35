/*
 * Serves read-only public queries over categories: a filtered, paged list within one channel, and
 * one category's detail together with its channel's id and title. Both methods take IQueryable
 * sources from the injected repositories, then compose filters and projections. Nothing runs
 * against the data store until Count, ToList or FirstOrDefault is called. The methods share no
 * state beyond the two repositories.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.DependencyInjection;
using QuaviNia.XTime.Site.Exceptions;
using QuaviNia.XTime.Site.Site;
using QuaviNia.XTime.Site.Site.Public.Dtos;

namespace QuaviNia.XTime.Site.Public.Site;

public class CategoriesPublicAppService : SiteAppService, ICategoriesPublicAppService
{
    private readonly ICategoriesRepository _categoriesRepository;
    private readonly IChannelsRepository _channelsRepository;

    /// <summary>
    /// 文章分类公共API
    /// </summary>
    /// <param name="categoriesRepository"></param>
    /// <param name="channelsRepository"></param>
    public CategoriesPublicAppService(ICategoriesRepository categoriesRepository, IChannelsRepository channelsRepository)
    {
        _categoriesRepository = categoriesRepository;
        _channelsRepository = channelsRepository;
    }

    /// <summary>
    /// 列表
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public virtual async Task<PagedResultDto<CategoriesPageDto>> GetPageAsync(CategoriesPageRequestDto input)
    {
        PagedResultDto<CategoriesPageDto> result = new PagedResultDto<CategoriesPageDto>();
        //分页请求
        PagedAndSortedResultRequestDto pagedRequest = new PagedAndSortedResultRequestDto
        {
            MaxResultCount = input.PageSize,
            SkipCount = input.GetSkipCount()
        };

        // The channel filter always applies, so results never cross channels; the anonymous
        // wrapper only carries the entity through the later filters.
        IQueryable<Categories> queryable = await _categoriesRepository.GetQueryableAsync().ConfigureAwait(false);
        //获取关联表查询条件
        var query = from categories in queryable
                    where categories.ChannelId == input.ChannelId
                    select new
                    {
                        Category = categories
                    };
        // Each WhereIf adds its condition only when the test holds: an empty keyword means no
        // title filter, and a null or Guid.Empty ParentId returns categories at every level of the
        // channel rather than top-level ones only.
        var queryResult = query
            //关键词搜索
            .WhereIf(!string.IsNullOrEmpty(input.Keyword), x => x.Category.Title.Contains(input.Keyword!))
            //父级ID
            .WhereIf(input.ParentId != null && input.ParentId != Guid.Empty, x => x.Category.ParentId == input.ParentId);
        //获取总数
        var totalCount = queryResult.Count();

        // Counting happens before paging, so totalCount covers all matches while list holds at
        // most PageSize rows; for example, 45 matches with PageSize 20 and skip 40 give totalCount
        // 45 and 5 items.
        var list = queryResult
            .Select(x => x.Category)
            .PageBy(pagedRequest)
            .ToList();

        //以上是查询条件，以下是输出格式
        IReadOnlyList<CategoriesPageDto> items = ObjectMapper.Map<List<Categories>, List<CategoriesPageDto>>(list);

        // Replaces the empty result built at the start with the counted, mapped page.
        result = new PagedResultDto<CategoriesPageDto>(
            totalCount,
            items
        );

        //最后需要返回这2个
        return result;
    }

    /// <summary>
    /// 详情
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public virtual async Task<CategoriesDto> SelectAsync(Guid id)
    {
        //校验参数
        if (id == Guid.Empty)
            throw new Exceptions.ParameterValueErrorException(nameof(id));


        // Both sources are needed for the join below, which copies the channel's id and title into
        // the detail.
        IQueryable<Categories> queryable = await _categoriesRepository.GetQueryableAsync().ConfigureAwait(false);
        IQueryable<Channels> channelQueryable = await _channelsRepository.GetQueryableAsync().ConfigureAwait(false);

        // This is an inner join, so a category whose ChannelId has no matching channel row
        // produces no result.
        var query = from category in queryable
                    join channel in channelQueryable on category.ChannelId equals channel.Id
                    where category.Id == id
                    select new
                    {
                        category,
                        channel
                    };

        // The projection runs inside the query, so only the listed columns are read;
        // FirstOrDefault yields null when the id matches nothing.
        var queryResult = query
                            .Select(x => new CategoriesDto()
                            {
                                Channel = new CategoriesDtoChannel()
                                {
                                    Id = x.channel.Id,
                                    Title = x.channel.Title
                                },
                                Code = x.category.Code,
                                ICO = x.category.ICO,
                                ContentQuantity = x.category.ContentQuantity,
                                Id = x.category.Id,
                                Title = x.category.Title,
                                SEODescription = x.category.SEODescription,
                                SEOKeywords = x.category.SEOKeywords,
                                SEOTitle = x.category.SEOTitle,
                                SubTitle = x.category.SubTitle,
                                Synopsis = x.category.Synopsis,
                                Thumb = x.category.Thumb
                            })
                            .FirstOrDefault();


        // The value may be null, since this method does not throw when no category is found.
        return queryResult;
    }
}
