/*
 * Raised when permission is insufficient; Program answers 403 with Site:PermissionExceededError.
 */
using Volo.Abp;

namespace QuaviNia.XTime.Site.Exceptions;

/// <summary>
/// 权限不足
/// </summary>
public class PermissionExceededErrorException : BusinessException
{
    public PermissionExceededErrorException(string name) : base("Site:PermissionExceededError", $"权限不足: {name}") { }
}
