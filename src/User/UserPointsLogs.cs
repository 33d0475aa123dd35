using Volo.Abp.Domain.Entities.Auditing;
using QuaviNia.XTime.Site.Enum.User;

namespace QuaviNia.XTime.Site.User;
/// <summary>
/// 用户积分日志
/// </summary>
public class UserPointsLogs : CreationAuditedEntity<Guid>
{
    public Guid AccountId { get; set; }
    public Guid SiteId { get; set; }
    /// <summary>
    /// 频道Id（无频道为 Guid.Empty）
    /// </summary>
    public Guid ChannelPageId { get; set; }
    public decimal OriginalPoints { get; set; }
    public decimal CurrentPoints { get; set; }
    public UserLogFlowType FlowType { get; set; }
    public UserLogOperationType OperationType { get; set; }
    public DateTime OperationTime { get; set; }
    public string RemarkWord { get; set; }
    public UserLogReviewStatus ReviewStatus { get; set; }
    public string Reviewer { get; set; }
}
