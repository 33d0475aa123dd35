/*
 * Raised for a bad parameter value; Program answers 403 with Site:ParameterValueError.
 */
using Volo.Abp;

namespace QuaviNia.XTime.Site.Exceptions;

/// <summary>
/// 参数错误
/// </summary>
public class ParameterValueErrorException : BusinessException
{
    public ParameterValueErrorException(string name) : base("Site:ParameterValueError", $"参数错误: {name}") { }
}
