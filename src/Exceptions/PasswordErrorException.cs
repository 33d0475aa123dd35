/*
 * Raised on a wrong password; Program answers 403 with code Site:PasswordError.
 */
using Volo.Abp;

namespace QuaviNia.XTime.Site.Exceptions;

/// <summary>
/// 密码错误
/// </summary>
public class PasswordErrorException : BusinessException
{
    public PasswordErrorException(string name) : base("Site:PasswordError", $"密码错误: {name}") { }
}
