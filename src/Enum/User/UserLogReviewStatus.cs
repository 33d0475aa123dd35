/*
 * Values are numbered from 1, so an unset 0 is none of these states.
 */
namespace QuaviNia.XTime.Site.Enum.User;
/// <summary>
/// 资金/积分日志审核状态
/// </summary>
public enum UserLogReviewStatus
{
    Pending = 1,
    Approved = 2,
    Rejected = 3
}
