namespace QuaviNia.XTime.Site.User;
/// <summary>
/// 用户资金日志
/// </summary>
public class UserCapitalLogs : UserLogs
{
    public decimal OriginalCapital { get; set; }
    public decimal CurrentCapital { get; set; }
}
