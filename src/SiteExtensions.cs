/*
 * Small helpers for collection checks, Guid parsing and appending to the item lists of paged
 * results.
 */
namespace QuaviNia.XTime.Site;

public static class SiteExtensions
{
    /// <summary>
    /// 非空且有元素(字符串即有字符)
    /// </summary>
    public static bool IsNotNullOrEmpty<T>(this IEnumerable<T> source) => source != null && source.Any();

    /// <summary>
    /// Guid.Parse throws on null or malformed text instead of returning a default.
    /// </summary>
    public static Guid ToGuid(this string value) => Guid.Parse(value);

    /// <summary>
    /// 向分页结果的 Items(其下是 List)追加
    /// </summary>
    public static void Add<T>(this IReadOnlyList<T> list, T item) => ((ICollection<T>)list).Add(item);
}
