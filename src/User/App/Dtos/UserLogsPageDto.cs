using QuaviNia.XTime.Site.Enum.User;

namespace QuaviNia.XTime.Site.User.App.Dtos;
public abstract class UserLogsPageDto
{
    public Guid Id { get; set; }
    public Guid AccountId { get; set; }
    public string SiteName { get; set; }
    public string ChannelPageName { get; set; }
    public UserLogFlowType FlowType { get; set; }
    public UserLogOperationType OperationType { get; set; }
    public DateTime OperationTime { get; set; }
    public string RemarkWord { get; set; }
    public UserLogReviewStatus ReviewStatus { get; set; }
    public string Reviewer { get; set; }
    public DateTime CreationTime { get; set; }
}
