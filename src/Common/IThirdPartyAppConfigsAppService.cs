/*
 * App-side lookup of one site's third-party settings by SiteId and Code.
 */
using QuaviNia.XTime.Site.Common.App.Dtos;
using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.Site.Common;

public interface IThirdPartyAppConfigsAppService : IApplicationService
{
    Task<ThirdPartyAppConfigsDto> SelectAsync(ThirdPartyAppConfigsSelectRequestDto input);
}
