/*
 * Domain service that fills version entities without saving them; the caller persists the returned
 * model. Create sets the client and sort once and then delegates to UpdateAsync, so both paths
 * parse the version text the same way, and an update cannot change the sort.
 */
using Volo.Abp.Domain.Services;
using QuaviNia.XTime.Site.Exceptions;
using QuaviNia.XTime.Site.Site.Enum.Application.ApplicationClients;

namespace QuaviNia.XTime.Site.Application.Manager;

/// <summary>
/// 终端版本领域服务: 从版本文本 "1.2.3.4" 填出 Major/Minor/Build/Revision, 缺的段为 0, 非数字段报参数错误
/// </summary>
public class ApplicationClientVersionsManager : DomainService
{
    public virtual async Task<ApplicationClientVersions> CreateAsync(Guid applicationClientId, string version, string synopsis,
        ApplicationClientVersionStatus status, string config, int sort)
    {
        var model = new ApplicationClientVersions { ApplicationClientId = applicationClientId, Sort = sort };
        return await UpdateAsync(model, version, synopsis, status, config);
    }

    public virtual async Task<ApplicationClientVersions> UpdateAsync(ApplicationClientVersions model, string version, string synopsis,
        ApplicationClientVersionStatus status, string config)
    {
        // The appended ".0.0.0" pads short text: "2.5" becomes "2.5.0.0.0", which splits to
        // 2,5,0,0,0, and Take(4) keeps 2,5,0,0. Only the first four parts are parsed, so
        // "1.2.3.4.x" is accepted. A null or empty version leaves an empty first part, which fails
        // to parse and throws.
        var parts = (version + ".0.0.0").Split('.').Take(4).Select(p => int.TryParse(p, out var n) ? n : throw new ParameterValueErrorException(nameof(version))).ToArray();
        model.Version = version;
        model.Major = parts[0];
        model.Minor = parts[1];
        model.Build = parts[2];
        model.Revision = parts[3];
        model.Synopsis = synopsis;
        model.Status = status;
        model.Config = config;
        return model;
    }
}
