/*
 * Admin management of third-party app configurations: lookup by id or by site and code, a paged
 * keyword list, and create and update. Writes go through ThirdPartyAppConfigsManager, which builds
 * or changes the entity. The repository then saves it with autoSave so that the returned DTO
 * reflects the stored row. The Config object is always serialized to JSON before it reaches the
 * manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;
using QuaviNia.XTime.Helper;
using QuaviNia.XTime.Site.Common.Manager;
using QuaviNia.XTime.Site.Common.Admin.Dtos;
using QuaviNia.XTime.Site.Exceptions;
using QuaviNia.XTime.Site.Common;

namespace QuaviNia.XTime.Site.Common;

public class ThirdPartyAppConfigsAdminAppService : SiteAppService, IThirdPartyAppConfigsAdminAppService
{
    private readonly IThirdPartyAppConfigsRepository _thirdPartyAppConfigsRepository;
    private readonly ThirdPartyAppConfigsManager _thirdPartyAppConfigsManager;

    public ThirdPartyAppConfigsAdminAppService(IThirdPartyAppConfigsRepository thirdPartyAppConfigsRepository,ThirdPartyAppConfigsManager thirdPartyAppConfigsManager)
    {
        _thirdPartyAppConfigsRepository = thirdPartyAppConfigsRepository;
        _thirdPartyAppConfigsManager = thirdPartyAppConfigsManager;
    }

    /// <summary>
    /// 详情
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public async Task<ThirdPartyAppConfigsDto> SelectAsync(Guid id)
    {
        // An unknown id yields a null model, which goes straight to the mapper, whereas
        // UpdateAsync throws DataNotExistsErrorException for the same case.
        var model = await _thirdPartyAppConfigsRepository.FirstOrDefaultAsync(x => x.Id == id).ConfigureAwait(false);
        return this.ObjectMapper.Map<ThirdPartyAppConfigs, ThirdPartyAppConfigsDto>(model);
    }

    /// <summary>
    /// 详情
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public async Task<ThirdPartyAppConfigsDto> SelectAsync(ThirdPartyAppConfigsSelectRequestDto input)
    {
        // Both the site and the code are required, and either one missing throws before any query
        // runs.
        if(input.SiteId == Guid.Empty)throw new ParameterValueErrorException(nameof(input.SiteId));
        if(string.IsNullOrEmpty(input.Code))throw new ParameterValueErrorException(nameof(input.Code));


        // Codes are compared case-insensitively by lowering both sides, and only within the given
        // site. For example, "Pay" finds a stored "pay" only when the SiteId also matches.
        var model = await _thirdPartyAppConfigsRepository.FirstOrDefaultAsync(x => x.Code.ToLower() == input.Code.ToLower() && x.SiteId == input.SiteId).ConfigureAwait(false);
        return this.ObjectMapper.Map<ThirdPartyAppConfigs, ThirdPartyAppConfigsDto>(model);
    }

    /// <summary>
    /// 分页获取列表
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public virtual async Task<PagedResultDto<ThirdPartyAppConfigsPageResponseDto>> GetPageAsync(ThirdPartyAppConfigsPageRequestDto input)
    {
        var response = new PagedResultDto<ThirdPartyAppConfigsPageResponseDto>();

        // Translates the page-style input into ABP's skip and take request, using PageSize as the
        // maximum result count.
        var requestDto = new PagedAndSortedResultRequestDto
        {
            MaxResultCount = input.PageSize,
            SkipCount = input.GetSkipCount()
        };

        var configQueryable = await _thirdPartyAppConfigsRepository.GetQueryableAsync().ConfigureAwait(false);

        var query = configQueryable.WhereIf(!string.IsNullOrEmpty(input.Keyword), s => s.Title.Contains(input.Keyword));

        // The count is taken before paging, so TotalCount covers every keyword match rather than
        // just the current page.
        long count = query.Count();

        // PageBy applies SkipCount and MaxResultCount to the filtered query, and ToList then loads
        // only that page.
        var list = query.PageBy(requestDto).ToList();

        var dtos = ObjectMapper.Map<List<ThirdPartyAppConfigs>, List<ThirdPartyAppConfigsPageResponseDto>>(list);

        return new PagedResultDto<ThirdPartyAppConfigsPageResponseDto>(count, dtos);
    }

    /// <summary>
    /// 插入
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public virtual async Task<ThirdPartyAppConfigsCreateResponseDto> InsertAsync(ThirdPartyAppConfigsCreateDto input)
    {
        // The SiteId, credentials and serialized config are handed to the manager, which builds
        // the entity.
        var model = await _thirdPartyAppConfigsManager.CreateAsync(input.SiteId, input.Title, input.Code, input.Synopsis,input.Logo, input.AppID, input.APIKey, input.SecretKey,JsonHelper.SerializeObject(input.Config)).ConfigureAwait(false);
        // The true argument saves at once, so the mapped response carries what was actually
        // stored.
        model = await _thirdPartyAppConfigsRepository.InsertAsync(model, true).ConfigureAwait(false);

        return this.ObjectMapper.Map<ThirdPartyAppConfigs, ThirdPartyAppConfigsCreateResponseDto>(model);
    }

    /// <summary>
    /// 更新
    /// </summary>
    /// <param name="id"></param>
    /// <param name="input"></param>
    /// <returns></returns>
    public virtual async Task<ThirdPartyAppConfigsCreateResponseDto> UpdateAsync(Guid id, ThirdPartyAppConfigsUpdateDto input)
    {
        var model = await _thirdPartyAppConfigsRepository.FirstOrDefaultAsync(x => x.Id == id).ConfigureAwait(false);
        if (model == null) throw new DataNotExistsErrorException("id");
        
        // SiteId is not passed to the manager, so an update cannot move a configuration to another
        // site.
        model = await _thirdPartyAppConfigsManager.UpdateAsync(model,input.Title, input.Code, input.Synopsis, input.Logo, input.AppID, input.APIKey, input.SecretKey, JsonHelper.SerializeObject(input.Config)).ConfigureAwait(false);

        // Saved immediately, as on insert, before the mapped result is returned.
        model = await _thirdPartyAppConfigsRepository.UpdateAsync(model, true).ConfigureAwait(false);

        return this.ObjectMapper.Map<ThirdPartyAppConfigs, ThirdPartyAppConfigsCreateResponseDto>(model);
    }
}
