using Volo.Abp.Domain.Entities.Auditing;
using QuaviNia.XTime.Site.Enum.User;

namespace QuaviNia.XTime.Site.User;
/// <summary>
/// 用户资金/积分日志的共同字段
/// </summary>
public abstract class UserLogs : CreationAuditedEntity<Guid>
{
    public Guid AccountId { get; set; }
    public Guid SiteId { get; set; }
    /// <summary>
    /// 频道Id（无频道为 Guid.Empty）
    /// </summary>
    public Guid ChannelPageId { get; set; }
    public UserLogFlowType FlowType { get; set; }
    public UserLogOperationType OperationType { get; set; }
    public DateTime OperationTime { get; set; }
    public string RemarkWord { get; set; }
    public UserLogReviewStatus ReviewStatus { get; set; }
    public string Reviewer { get; set; }
}
