/*
 * Builds a mystery code entity from plain values. Config goes through SetConfig because its setter
 * is private. Nothing is saved, so the caller must insert the result.
 */
using QuaviNia.XTime.Site.Enum.MysteryCode;
using Volo.Abp.Domain.Services;

namespace QuaviNia.XTime.Site.Common.Manager;

public class MysteryCodesManager : DomainService
{
    public Task<MysteryCodes> CreateAsync(string code, string config, Guid? userId, MysteryCodeType type, DateTime expirationDate)
    {
        var model = new MysteryCodes
        {
            Code = code,
            UserId = userId,
            Type = type,
            ExpirationDate = expirationDate
        };
        model.SetConfig(config);
        return Task.FromResult(model);
    }
}
