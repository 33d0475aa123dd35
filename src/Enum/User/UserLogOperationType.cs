/*
 * Values start at 1, so a default 0 matches no operation.
 */
namespace QuaviNia.XTime.Site.Enum.User;
/// <summary>
/// 资金/积分日志操作类型
/// </summary>
public enum UserLogOperationType
{
    Recharge = 1,
    Consume = 2,
    Withdraw = 3,
    Reward = 4,
    Refund = 5
}
