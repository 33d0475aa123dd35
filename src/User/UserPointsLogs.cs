namespace QuaviNia.XTime.Site.User;
/// <summary>
/// 用户积分日志
/// </summary>
public class UserPointsLogs : UserLogs
{
    public decimal OriginalPoints { get; set; }
    public decimal CurrentPoints { get; set; }
}
