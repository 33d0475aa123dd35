/*
 * One-based paging: GetSkipCount turns page 3 of size 10 into 20 skipped rows.
 */
namespace QuaviNia.XTime.Site;

/// <summary>
/// 分页请求
/// </summary>
public class PagedRequestDto
{
    public int PageIndex { get; set; } = 1;

    public int PageSize { get; set; } = 10;

    public int GetSkipCount()
    {
        return (PageIndex - 1) * PageSize;
    }
}
