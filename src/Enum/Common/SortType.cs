/*
 * Two ordering choices: by sort value or by content quantity.
 */
namespace QuaviNia.XTime.Site.Enum.Common;

public enum SortType
{
    Sort,
    ContentQuantity
}
