/*
 * Raised when children still exist; Program answers 403 with Site:HaveSonCategoryError.
 */
using Volo.Abp;

namespace QuaviNia.XTime.Site.Exceptions;

/// <summary>
/// 存在子级
/// </summary>
public class HaveSonCategoryErrorException : BusinessException
{
    public HaveSonCategoryErrorException(string name) : base("Site:HaveSonCategoryError", $"存在子级: {name}") { }
}
