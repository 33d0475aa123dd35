namespace QuaviNia.XTime.Site.Application.Admin.Params;

/// <summary>
/// 审计日志分页项, 成员同 ABP 的 AuditLog
/// </summary>
public class AuditLogPageResponse
{
    public Guid Id { get; set; }
    public Guid? UserId { get; set; }
    public string UserName { get; set; }
    public DateTime ExecutionTime { get; set; }
    public int ExecutionDuration { get; set; }
    public string ClientIpAddress { get; set; }
    public string HttpMethod { get; set; }
    public string Url { get; set; }
    public int? HttpStatusCode { get; set; }
    public string ApplicationName { get; set; }
}
