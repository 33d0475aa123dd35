/*
 * Raised for a duplicate code; Program answers with 403 and code Site:CodeAlreadyExistsError.
 */
using Volo.Abp;

namespace QuaviNia.XTime.Site.Exceptions;

/// <summary>
/// 编码已存在
/// </summary>
public class CodeAlreadyExistsErrorException : BusinessException
{
    public CodeAlreadyExistsErrorException(string name) : base("Site:CodeAlreadyExistsError", $"编码已存在: {name}") { }
}
