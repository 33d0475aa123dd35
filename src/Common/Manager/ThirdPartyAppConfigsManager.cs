/*
 * Fills third-party app settings entities from plain values. CreateAsync starts a new entity
 * holding only SiteId and delegates to UpdateAsync, so both paths set the same eight fields, and
 * UpdateAsync never touches SiteId.
 */
using Volo.Abp.Domain.Services;

namespace QuaviNia.XTime.Site.Common.Manager;

public class ThirdPartyAppConfigsManager : DomainService
{
    public Task<ThirdPartyAppConfigs> CreateAsync(Guid siteId, string title, string code, string synopsis, string logo, string appId, string apiKey, string secretKey, string config)
    {
        return UpdateAsync(new ThirdPartyAppConfigs { SiteId = siteId }, title, code, synopsis, logo, appId, apiKey, secretKey, config);
    }

    /// <summary>
    /// Mutates and returns the passed instance; config must already be in its stored string form.
    /// </summary>
    public Task<ThirdPartyAppConfigs> UpdateAsync(ThirdPartyAppConfigs model, string title, string code, string synopsis, string logo, string appId, string apiKey, string secretKey, string config)
    {
        model.Title = title;
        model.Code = code;
        model.Synopsis = synopsis;
        model.Logo = logo;
        model.AppID = appId;
        model.APIKey = apiKey;
        model.SecretKey = secretKey;
        model.Config = config;
        return Task.FromResult(model);
    }
}
