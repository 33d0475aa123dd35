/*
 * Non-admin lookup of a single third-party app configuration by site and code, matching the admin
 * version's validation and query.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;
using QuaviNia.XTime.Site.Common;
using QuaviNia.XTime.Site.Common.App.Dtos;
using QuaviNia.XTime.Site.Exceptions;

namespace QuaviNia.XTime.Site.Common;

public class ThirdPartyAppConfigsAppService : SiteAppService, IThirdPartyAppConfigsAppService
{
    private readonly IThirdPartyAppConfigsRepository _thirdPartyAppConfigsRepository;

    public ThirdPartyAppConfigsAppService(IThirdPartyAppConfigsRepository thirdPartyAppConfigsRepository)
    {
        _thirdPartyAppConfigsRepository = thirdPartyAppConfigsRepository;
    }

    /// <summary>
    /// 详情
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public async Task<ThirdPartyAppConfigsDto> SelectAsync(ThirdPartyAppConfigsSelectRequestDto input)
    {
        // An empty SiteId or an empty Code throws ParameterValueErrorException before the
        // repository is queried.
        if (input.SiteId == Guid.Empty) throw new ParameterValueErrorException(nameof(input.SiteId));
        if (string.IsNullOrEmpty(input.Code))throw new ParameterValueErrorException(nameof(input.Code));

        // The code matches case-insensitively within the site, and when nothing matches, a null
        // model is handed to the mapper.
        var model = await _thirdPartyAppConfigsRepository.FirstOrDefaultAsync(x => x.Code.ToLower() == input.Code.ToLower() && x.SiteId == input.SiteId).ConfigureAwait(false);
        return this.ObjectMapper.Map<ThirdPartyAppConfigs, ThirdPartyAppConfigsDto>(model);
    }
}
