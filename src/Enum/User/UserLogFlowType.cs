namespace QuaviNia.XTime.Site.Enum.User;
/// <summary>
/// 资金/积分日志流向
/// </summary>
public enum UserLogFlowType
{
    Income = 1,
    Expense = 2
}
