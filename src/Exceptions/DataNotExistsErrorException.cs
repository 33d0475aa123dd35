/*
 * Raised when a record is missing; Program answers 403 with Site:DataNotExistsError.
 */
using Volo.Abp;

namespace QuaviNia.XTime.Site.Exceptions;

/// <summary>
/// 数据不存在
/// </summary>
public class DataNotExistsErrorException : BusinessException
{
    public DataNotExistsErrorException(string name) : base("Site:DataNotExistsError", $"数据不存在: {name}") { }
}
