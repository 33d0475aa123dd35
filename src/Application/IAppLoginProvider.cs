/*
 * Contract that returns a provider string for an app code and platform app id.
 */
using Volo.Abp.Application.Services;
using QuaviNia.XTime.Site.Application.App.Dtos;

namespace QuaviNia.XTime.Site.Application;

public interface IAppLoginProvider : IApplicationService
{
    Task<string> GetProviderAsync(AppProviderRequestDto input);
}
