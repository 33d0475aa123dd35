/*
 * Public region listing that filters the same way as the admin region list and returns the same
 * response DTO type. Matching rows are loaded in full and mapped, with no paging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using QuaviNia.XTime.Site.Common.Public.Dtos;
using System.Linq.Expressions;
using Volo.Abp.Application.Services;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Security.Claims;
using QuaviNia.XTime.Site.Common;

namespace QuaviNia.XTime.Site.Common;

public class RegionsPublicAppService : SiteAppService, IRegionsPublicAppService
{
    private readonly IRegionsRepository _regionsRepository;
    public RegionsPublicAppService(IRegionsRepository regionsRepository)
    {
        _regionsRepository = regionsRepository;
    }
    /// <summary>
    /// 获取
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public virtual async Task<List<RegionsListResponseDto>> GetListAsync(RegionsListRequestDto input)
    {
        var response = new List<RegionsListResponseDto>();

        var queryable = await _regionsRepository.GetQueryableAsync().ConfigureAwait(false);

        // The filters combine with AND and each one is skipped when unset. For example, Level 2
        // with the keyword "an" returns level-2 regions whose names contain "an" under any parent.
        var list = queryable.WhereIf(input.ParentId > 0, x => x.ParentId == input.ParentId)
            .WhereIf(input.Level > 0, x => x.Level == input.Level)
            .WhereIf(!string.IsNullOrEmpty(input.Keyword), x => x.Name.Contains(input.Keyword))
            .ToList();

        response = this.ObjectMapper.Map<List<Regions>, List<RegionsListResponseDto>>(list);
        return response;
    }
}
