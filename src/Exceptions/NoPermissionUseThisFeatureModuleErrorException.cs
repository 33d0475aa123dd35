/*
 * Raised on use of a feature module without permission; Program answers 403 with
 * Site:NoPermissionUseThisFeatureModuleError.
 */
using Volo.Abp;

namespace QuaviNia.XTime.Site.Exceptions;

/// <summary>
/// 无权使用此功能模块
/// </summary>
public class NoPermissionUseThisFeatureModuleErrorException : BusinessException
{
    public NoPermissionUseThisFeatureModuleErrorException(string name) : base("Site:NoPermissionUseThisFeatureModuleError", $"无权使用此功能模块: {name}") { }
}
